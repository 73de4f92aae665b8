/*
 * Checks whether a FlexRay cluster read as an IElement through string-keyed GetParameter lookups
 * matches a cluster object read through the kMatrixData cluster accessors, one parameter at a
 * time. Each pair of values is compared by its ToString text, and a pair where either side is null
 * is skipped rather than counted as a difference. The first mismatch sets the result to false and
 * stops all later text comparisons. Unless silentMode is set, it also sends message 911 with that
 * parameter's name through m_SendMessage. The method returns true only when no compared pair
 * differed, so the order of the blocks decides which name gets reported.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    #region using declarations
    using System;
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;
    using TorneTec.Hbc.Data;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    #endregion

    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Compare Cluster
        /// </summary>
        private bool CompareClusterParameters(IElement HILCluster, TorneTec.Hbc.Data.IObjectBase ECUCluster, bool silentMode)
        {

            // Fetches the accessor set once. Every later block asks one of its properties for that
            // parameter's value on ECUCluster through GetValue, so the same accessors serve
            // whatever cluster object is passed in.
            IKMatrixClusterData eCUClusterData = kMatrixData.Entities.Cluster.Data;
            // Starts true and is only ever set to false. Every comparison below also reads it as a
            // gate, so after the first difference no more values are turned into text and no more
            // messages can be sent. If no pair mismatches, including when every pair has a null
            // side, the method returns true.
            bool clusterEqual = true;


            // BitCountingPolicy
            if (HILCluster.GetParameter("BitCountingPolicy").Value != null && eCUClusterData.BitCountingPolicy.GetValue(ECUCluster) != null)
            {
                // Values match when their ToString results are equal under string.Equals, which is
                // ordinal and case-sensitive. An int 5 and a string "5" therefore match, while "5"
                // and "05", or "True" and "true", do not. Because clusterEqual == true comes
                // first, && skips both conversions once a difference is already known.
                if (clusterEqual == true && ((HILCluster.GetParameter("BitCountingPolicy").Value).ToString().Equals(eCUClusterData.BitCountingPolicy.GetValue(ECUCluster).ToString()) == false))
                {
                    // This assignment is the only one after initialization, so once false the
                    // result can never flip back to true within this call.
                    clusterEqual = false;
                    // In silent mode a mismatch still makes the method return false, but nothing
                    // is reported. A caller can use this to test equality without producing a
                    // message.
                    if (silentMode == false)
                    {
                        // The parameter name passed here is the same literal used as the
                        // GetParameter key above. Renaming a parameter means changing the key, the
                        // message text and the ECU property together.
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "BitCountingPolicy");
                    }
                }
            }

            // DynamicPartLength
            if (HILCluster.GetParameter("DynamicPartLength").Value != null && eCUClusterData.DynamicPartLength.GetValue(ECUCluster) != null)
            {
                // DynamicPartLength is only compared as text if BitCountingPolicy matched or was
                // skipped for a null. Otherwise clusterEqual is already false and this check is
                // passed over.
                if (clusterEqual == true && ((HILCluster.GetParameter("DynamicPartLength").Value).ToString().Equals(eCUClusterData.DynamicPartLength.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "DynamicPartLength");
                    }
                }
            }

            // gColdStartAttempts
            if (HILCluster.GetParameter("gColdStartAttempts").Value != null && eCUClusterData.GColdStartAttempts.GetValue(ECUCluster) != null)
            {
                // The HIL key is "gColdStartAttempts" with a lower-case g, while the ECU property
                // is GColdStartAttempts. The two are paired only by how this block is written, not
                // by any lookup, so each key must be matched to its property by hand.
                if (clusterEqual == true && ((HILCluster.GetParameter("gColdStartAttempts").Value).ToString().Equals(eCUClusterData.GColdStartAttempts.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gColdStartAttempts");
                    }
                }
            }

            // gListenNoise
            if (HILCluster.GetParameter("gListenNoise").Value != null && eCUClusterData.GListenNoise.GetValue(ECUCluster) != null)
            {
                // The enclosing null check still calls GetParameter and GetValue for this
                // parameter after an earlier mismatch. Only the text conversion and the message
                // are gated by clusterEqual.
                if (clusterEqual == true && ((HILCluster.GetParameter("gListenNoise").Value).ToString().Equals(eCUClusterData.GListenNoise.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gListenNoise");
                    }
                }
            }

            // gMacroInitialOffset
            if (HILCluster.GetParameter("gMacroInitialOffset").Value != null && eCUClusterData.GMacroInitialOffset.GetValue(ECUCluster) != null)
            {
                // Suppose gMacroInitialOffset and gMacroPerCycle both differ. gMacroInitialOffset
                // is reported and sets clusterEqual to false, so the gMacroPerCycle block finds
                // the gate closed and sends nothing.
                if (clusterEqual == true && ((HILCluster.GetParameter("gMacroInitialOffset").Value).ToString().Equals(eCUClusterData.GMacroInitialOffset.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gMacroInitialOffset");
                    }
                }
            }

            // gMacroPerCycle
            if (HILCluster.GetParameter("gMacroPerCycle").Value != null && eCUClusterData.GMacroPerCycle.GetValue(ECUCluster) != null)
            {
                // A null on either side counts as a match for this parameter. For example, an ECU
                // value of null against a HIL value of 3000 leaves clusterEqual unchanged.
                if (clusterEqual == true && ((HILCluster.GetParameter("gMacroPerCycle").Value).ToString().Equals(eCUClusterData.GMacroPerCycle.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gMacroPerCycle");
                    }
                }
            }

            // gMaxWithoutClockCorrectionFatal
            if (HILCluster.GetParameter("gMaxWithoutClockCorrectionFatal").Value != null && eCUClusterData.GMaxWithoutClockCorrectionFatal.GetValue(ECUCluster) != null)
            {
                // The Fatal and Passive clock-correction limits are separate keys and separate ECU
                // properties. Each is checked in its own block, and either one alone can make the
                // clusters unequal.
                if (clusterEqual == true && ((HILCluster.GetParameter("gMaxWithoutClockCorrectionFatal").Value).ToString().Equals(eCUClusterData.GMaxWithoutClockCorrectionFatal.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gMaxWithoutClockCorrectionFatal");
                    }
                }
            }

            // gMaxWithoutClockCorrectionPassive
            if (HILCluster.GetParameter("gMaxWithoutClockCorrectionPassive").Value != null && eCUClusterData.GMaxWithoutClockCorrectionPassive.GetValue(ECUCluster) != null)
            {
                // A difference here can only be reported if every earlier block matched or was
                // skipped. The block order is in effect a reporting priority.
                if (clusterEqual == true && ((HILCluster.GetParameter("gMaxWithoutClockCorrectionPassive").Value).ToString().Equals(eCUClusterData.GMaxWithoutClockCorrectionPassive.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gMaxWithoutClockCorrectionPassive");
                    }
                }
            }

            // gNetworkManagementVectorLength
            if (HILCluster.GetParameter("gNetworkManagementVectorLength").Value != null && eCUClusterData.GNetworkManagementVectorLength.GetValue(ECUCluster) != null)
            {
                // Every block sends the same message ID 911 with the same priority 0. The
                // parameter name string is the only detail that tells one report from another.
                if (clusterEqual == true && ((HILCluster.GetParameter("gNetworkManagementVectorLength").Value).ToString().Equals(eCUClusterData.GNetworkManagementVectorLength.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gNetworkManagementVectorLength");
                    }
                }
            }

            // gNumberOfMinislots
            if (HILCluster.GetParameter("gNumberOfMinislots").Value != null && eCUClusterData.GNumberOfMinislots.GetValue(ECUCluster) != null)
            {
                // If the HIL value and the ECU value have different runtime types, they match only
                // when their text happens to agree. For example, an int 8 and a long 8 both render
                // as "8" and match.
                if (clusterEqual == true && ((HILCluster.GetParameter("gNumberOfMinislots").Value).ToString().Equals(eCUClusterData.GNumberOfMinislots.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gNumberOfMinislots");
                    }
                }
            }

            // gNumberOfStaticSlots
            if (HILCluster.GetParameter("gNumberOfStaticSlots").Value != null && eCUClusterData.GNumberOfStaticSlots.GetValue(ECUCluster) != null)
            {
                // The HIL side reads GetParameter("gNumberOfStaticSlots") twice, once for the null
                // test and once for the comparison. Each block relies on both lookups returning
                // the same parameter.
                if (clusterEqual == true && ((HILCluster.GetParameter("gNumberOfStaticSlots").Value).ToString().Equals(eCUClusterData.GNumberOfStaticSlots.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gNumberOfStaticSlots");
                    }
                }
            }

            // gOffsetCorrectionStart
            if (HILCluster.GetParameter("gOffsetCorrectionStart").Value != null && eCUClusterData.GOffsetCorrectionStart.GetValue(ECUCluster) != null)
            {
                // A mismatch here yields false for the whole cluster, even if every parameter that
                // follows would have matched.
                if (clusterEqual == true && ((HILCluster.GetParameter("gOffsetCorrectionStart").Value).ToString().Equals(eCUClusterData.GOffsetCorrectionStart.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gOffsetCorrectionStart");
                    }
                }
            }

            // gPayloadLengthStatic
            if (HILCluster.GetParameter("gPayloadLengthStatic").Value != null && eCUClusterData.GPayloadLengthStatic.GetValue(ECUCluster) != null)
            {
                // If silentMode is true, a mismatch in this parameter is still part of the result
                // but leaves no trace beyond the returned false.
                if (clusterEqual == true && ((HILCluster.GetParameter("gPayloadLengthStatic").Value).ToString().Equals(eCUClusterData.GPayloadLengthStatic.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gPayloadLengthStatic");
                    }
                }
            }

            // gSyncNodeMax
            if (HILCluster.GetParameter("gSyncNodeMax").Value != null && eCUClusterData.GSyncNodeMax.GetValue(ECUCluster) != null)
            {
                // gSyncNodeMax follows the same rule as every other block. Nulls are skipped, the
                // values are compared as text only while clusterEqual is true, and at most one
                // report is sent.
                if (clusterEqual == true && ((HILCluster.GetParameter("gSyncNodeMax").Value).ToString().Equals(eCUClusterData.GSyncNodeMax.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gSyncNodeMax");
                    }
                }
            }

            // gdActionPointOffset
            if (HILCluster.GetParameter("gdActionPointOffset").Value != null && eCUClusterData.GdActionPointOffset.GetValue(ECUCluster) != null)
            {
                // The HIL key "gdActionPointOffset" pairs with the ECU property
                // GdActionPointOffset. Only the first letter's case differs, and a typo in either
                // would make this block compare the wrong values or fail to build.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdActionPointOffset").Value).ToString().Equals(eCUClusterData.GdActionPointOffset.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdActionPointOffset");
                    }
                }
            }

            // gdBit
            if (HILCluster.GetParameter("gdBit").Value != null && eCUClusterData.GdBit.GetValue(ECUCluster) != null)
            {
                // Example: a HIL gdBit value whose text is "0.1" against an ECU value whose text
                // is "0.10" counts as a difference, even if both stand for the same number,
                // because only the strings are compared.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdBit").Value).ToString().Equals(eCUClusterData.GdBit.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdBit");
                    }
                }
            }

            // gdCASRxLowMax
            if (HILCluster.GetParameter("gdCASRxLowMax").Value != null && eCUClusterData.GdCASRxLowMax.GetValue(ECUCluster) != null)
            {
                // Once this block finds a difference, none of the wakeup, cycle or length
                // parameters further down are compared or reported.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdCASRxLowMax").Value).ToString().Equals(eCUClusterData.GdCASRxLowMax.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdCASRxLowMax");
                    }
                }
            }

            // gdCycle
            if (HILCluster.GetParameter("gdCycle").Value != null && eCUClusterData.GdCycle.GetValue(ECUCluster) != null)
            {
                // gdCycle is compared independently of gMacroPerCycle and gdMacrotick. No
                // cross-check between related parameters happens here, only the pairwise text
                // comparison.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdCycle").Value).ToString().Equals(eCUClusterData.GdCycle.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdCycle");
                    }
                }
            }

            // gdDynamicSlotIdlePhase
            if (HILCluster.GetParameter("gdDynamicSlotIdlePhase").Value != null && eCUClusterData.GdDynamicSlotIdlePhase.GetValue(ECUCluster) != null)
            {
                // When clusterEqual is already false, the whole condition ends at the first
                // operand and neither ToString is called for this parameter.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdDynamicSlotIdlePhase").Value).ToString().Equals(eCUClusterData.GdDynamicSlotIdlePhase.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdDynamicSlotIdlePhase");
                    }
                }
            }

            // gdMacrotick
            if (HILCluster.GetParameter("gdMacrotick").Value != null && eCUClusterData.GdMacrotick.GetValue(ECUCluster) != null)
            {
                // gdMacrotick and gdMinislot sit next to each other in the order. If both differ,
                // gdMacrotick is the one named in the message.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdMacrotick").Value).ToString().Equals(eCUClusterData.GdMacrotick.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdMacrotick");
                    }
                }
            }

            // gdMinislot
            if (HILCluster.GetParameter("gdMinislot").Value != null && eCUClusterData.GdMinislot.GetValue(ECUCluster) != null)
            {
                // gdMinislot is compared only as text and on its own. Its relation to
                // gdMinislotActionPointOffset or gNumberOfMinislots is not checked here.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdMinislot").Value).ToString().Equals(eCUClusterData.GdMinislot.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdMinislot");
                    }
                }
            }

            // gdMinislotActionPointOffset
            if (HILCluster.GetParameter("gdMinislotActionPointOffset").Value != null && eCUClusterData.GdMinislotActionPointOffset.GetValue(ECUCluster) != null)
            {
                // To add a new parameter, copy this pattern: a null check on both sides, a
                // comparison gated by clusterEqual, and a message carrying the same name string.
                // Where the block is placed decides its reporting priority.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdMinislotActionPointOffset").Value).ToString().Equals(eCUClusterData.GdMinislotActionPointOffset.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdMinislotActionPointOffset");
                    }
                }
            }

            // gdNIT
            if (HILCluster.GetParameter("gdNIT").Value != null && eCUClusterData.GdNIT.GetValue(ECUCluster) != null)
            {
                // Example: a HIL gdNIT whose text is "2" against an ECU value whose text is "2"
                // leaves clusterEqual true. If the ECU side were "3", this would become the
                // reported mismatch, as long as no earlier block had already failed.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdNIT").Value).ToString().Equals(eCUClusterData.GdNIT.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdNIT");
                    }
                }
            }

            // gdSampleClockPeriod
            if (HILCluster.GetParameter("gdSampleClockPeriod").Value != null && eCUClusterData.GdSampleClockPeriod.GetValue(ECUCluster) != null)
            {
                // gdSampleClockPeriod counts as a match when either side is missing, so an unset
                // value on one project never blocks equality on its own.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdSampleClockPeriod").Value).ToString().Equals(eCUClusterData.GdSampleClockPeriod.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdSampleClockPeriod");
                    }
                }
            }

            // gdStaticSlot
            if (HILCluster.GetParameter("gdStaticSlot").Value != null && eCUClusterData.GdStaticSlot.GetValue(ECUCluster) != null)
            {
                // Only the first difference is reported. A user who fixes that parameter and
                // compares again may then see the next differing one, such as this block's.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdStaticSlot").Value).ToString().Equals(eCUClusterData.GdStaticSlot.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdStaticSlot");
                    }
                }
            }

            // gdSymbolWindow
            if (HILCluster.GetParameter("gdSymbolWindow").Value != null && eCUClusterData.GdSymbolWindow.GetValue(ECUCluster) != null)
            {
                // gdSymbolWindow is compared by exact, case-sensitive text. If the two sides
                // format values differently, the clusters count as unequal.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdSymbolWindow").Value).ToString().Equals(eCUClusterData.GdSymbolWindow.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdSymbolWindow");
                    }
                }
            }

            // gdTSSTransmitter
            if (HILCluster.GetParameter("gdTSSTransmitter").Value != null && eCUClusterData.GdTSSTransmitter.GetValue(ECUCluster) != null)
            {
                // gdTSSTransmitter follows the shared pattern. Its only special detail is the name
                // string, used as the HIL key and as the message argument.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdTSSTransmitter").Value).ToString().Equals(eCUClusterData.GdTSSTransmitter.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdTSSTransmitter");
                    }
                }
            }

            // gdWakeupSymbolRxIdle
            if (HILCluster.GetParameter("gdWakeupSymbolRxIdle").Value != null && eCUClusterData.GdWakeupSymbolRxIdle.GetValue(ECUCluster) != null)
            {
                // The five wakeup-symbol parameters that start here are compared one after
                // another. Only the first differing one among them, and only if nothing earlier
                // differed, appears in a message.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdWakeupSymbolRxIdle").Value).ToString().Equals(eCUClusterData.GdWakeupSymbolRxIdle.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdWakeupSymbolRxIdle");
                    }
                }
            }

            // gdWakeupSymbolRxLow
            if (HILCluster.GetParameter("gdWakeupSymbolRxLow").Value != null && eCUClusterData.GdWakeupSymbolRxLow.GetValue(ECUCluster) != null)
            {
                // A mismatch in RxLow stops the RxWindow, TxIdle and TxLow comparisons that
                // follow.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdWakeupSymbolRxLow").Value).ToString().Equals(eCUClusterData.GdWakeupSymbolRxLow.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdWakeupSymbolRxLow");
                    }
                }
            }

            // gdWakeupSymbolRxWindow
            if (HILCluster.GetParameter("gdWakeupSymbolRxWindow").Value != null && eCUClusterData.GdWakeupSymbolRxWindow.GetValue(ECUCluster) != null)
            {
                // As in every block, a null on either side skips this parameter, so only pairs
                // with both values present can affect the result.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdWakeupSymbolRxWindow").Value).ToString().Equals(eCUClusterData.GdWakeupSymbolRxWindow.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdWakeupSymbolRxWindow");
                    }
                }
            }

            // gdWakeupSymbolTxIdle
            if (HILCluster.GetParameter("gdWakeupSymbolTxIdle").Value != null && eCUClusterData.GdWakeupSymbolTxIdle.GetValue(ECUCluster) != null)
            {
                // The Tx wakeup parameters are separate from the Rx ones. Matching Rx values say
                // nothing about whether these match.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdWakeupSymbolTxIdle").Value).ToString().Equals(eCUClusterData.GdWakeupSymbolTxIdle.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdWakeupSymbolTxIdle");
                    }
                }
            }

            // gdWakeupSymbolTxLow
            if (HILCluster.GetParameter("gdWakeupSymbolTxLow").Value != null && eCUClusterData.GdWakeupSymbolTxLow.GetValue(ECUCluster) != null)
            {
                // The last wakeup block. The general cluster properties from NumberOfCycles onward
                // follow.
                if (clusterEqual == true && ((HILCluster.GetParameter("gdWakeupSymbolTxLow").Value).ToString().Equals(eCUClusterData.GdWakeupSymbolTxLow.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "gdWakeupSymbolTxLow");
                    }
                }
            }

            // NumberOfCycles
            if (HILCluster.GetParameter("NumberOfCycles").Value != null && eCUClusterData.NumberOfCycles.GetValue(ECUCluster) != null)
            {
                // NumberOfCycles is compared as text. Example: HIL "64" against ECU "64" matches,
                // while "64" against "32" sets clusterEqual to false and reports "NumberOfCycles"
                // unless silent.
                if (clusterEqual == true && ((HILCluster.GetParameter("NumberOfCycles").Value).ToString().Equals(eCUClusterData.NumberOfCycles.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "NumberOfCycles");
                    }
                }
            }

            // Physical
            if (HILCluster.GetParameter("Physical").Value != null && eCUClusterData.Physical.GetValue(ECUCluster) != null)
            {
                // Physical, PhysicalLayer and PhysicalVersion are three separate keys with three
                // separate ECU properties. Each is compared on its own, without combining them.
                if (clusterEqual == true && ((HILCluster.GetParameter("Physical").Value).ToString().Equals(eCUClusterData.Physical.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "Physical");
                    }
                }
            }

            // PhysicalLayer
            if (HILCluster.GetParameter("PhysicalLayer").Value != null && eCUClusterData.PhysicalLayer.GetValue(ECUCluster) != null)
            {
                // For enum-typed values, ToString gives the member name, so both sides must
                // produce identical names to match. An enum member and its numeric value as a
                // string would differ.
                if (clusterEqual == true && ((HILCluster.GetParameter("PhysicalLayer").Value).ToString().Equals(eCUClusterData.PhysicalLayer.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "PhysicalLayer");
                    }
                }
            }

            // PhysicalVersion
            if (HILCluster.GetParameter("PhysicalVersion").Value != null && eCUClusterData.PhysicalVersion.GetValue(ECUCluster) != null)
            {
                // PhysicalVersion is compared like every other value. Two versions that mean the
                // same but are written differently count as a difference.
                if (clusterEqual == true && ((HILCluster.GetParameter("PhysicalVersion").Value).ToString().Equals(eCUClusterData.PhysicalVersion.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "PhysicalVersion");
                    }
                }
            }

            // SingleChannelCRCSelection
            if (HILCluster.GetParameter("SingleChannelCRCSelection").Value != null && eCUClusterData.SingleChannelCRCSelection.GetValue(ECUCluster) != null)
            {
                // SingleChannelCRCSelection follows the shared pattern. If it differs, it is
                // reported only when every earlier block matched or was skipped.
                if (clusterEqual == true && ((HILCluster.GetParameter("SingleChannelCRCSelection").Value).ToString().Equals(eCUClusterData.SingleChannelCRCSelection.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "SingleChannelCRCSelection");
                    }
                }
            }

            // Speed
            if (HILCluster.GetParameter("Speed").Value != null && eCUClusterData.Speed.GetValue(ECUCluster) != null)
            {
                // Example: HIL Speed text "10" against ECU text "10" matches. If the ECU text were
                // "5", the method would return false and report "Speed", provided no earlier
                // parameter had already differed.
                if (clusterEqual == true && ((HILCluster.GetParameter("Speed").Value).ToString().Equals(eCUClusterData.Speed.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "Speed");
                    }
                }
            }

            // StaticPartLength
            if (HILCluster.GetParameter("StaticPartLength").Value != null && eCUClusterData.StaticPartLength.GetValue(ECUCluster) != null)
            {
                // StaticPartLength is the last block, so it can only be reported when all other
                // compared parameters matched.
                if (clusterEqual == true && ((HILCluster.GetParameter("StaticPartLength").Value).ToString().Equals(eCUClusterData.StaticPartLength.GetValue(ECUCluster).ToString()) == false))
                {
                    clusterEqual = false;
                    if (silentMode == false)
                    {
                        this.m_SendMessage((MessageIDList)911, (MessagePriority)0, this, "StaticPartLength");
                    }
                }
            }
            // True means no compared pair differed, whether or not any pair was actually compared.
            // False means exactly one difference was found, and it was reported unless silentMode
            // was set.
            return clusterEqual;
        }
    }
}
