/*
 * Migration steps that bring the HIL model elements of an older FlexRay project in line with the
 * current model. They work on the element tree in m_torneTecNodeData and look things up in the bus
 * matrix in kMatrixData. Each internal method walks the elements of one type, such as HILChannel,
 * HILLPDU, HILPDU or a task. It rewrites parameter values and Configurable flags from matrix facts
 * such as dynamic segment, XCP use, multiplexing and channel. Switch-code defaults come from
 * GetMuxPDUSwitchCodes, which also calls the second-channel check. RecalculateWCET re-estimates a
 * task's run time and shifts its offset to match.
 */
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TorneTec.Hbc.Data;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        #region  HIL Modelling Hints

        // All flag name for HIL-Modelling hints changed, but the backwards compatibility must be maintained

        internal void CorrectHILChannelId()
        {
            #region Elemente mit anderer ID versehen

            // Accessor used only to read the Id of the first channel top node, which becomes the
            // id of the replacement HILChannel element.
            IDataAccessor<string> DAid = kMatrixData.Entities.Element.Data.Id;

            // Assumes exactly one HILChannel element exists. [0] throws if there is none, and any
            // further ones are not migrated.
            IElement hilChannelElement = m_torneTecNodeData.GetElements(EElementType.HILChannel)[0];

            //topnode pro cluster
            IObjectBase topNodeOfHILChannel = kMatrixData.Entities.Channel.TopNodes.First();

            // Erstelle neues Objekt
            IElement newHILChannelElement = m_torneTecNodeData.CreateElement(DAid.GetValue(topNodeOfHILChannel), EElementType.HILChannel);

            // Copies every parameter value by Id onto the new element, which relies on the fresh
            // HILChannel offering the same parameter ids as the old one. Only values are copied,
            // not the Configurable flags.
            foreach (IParameter sourceParameter in hilChannelElement.GetParameters().Values)
            {
                newHILChannelElement.GetParameter(sourceParameter.Id).Value = sourceParameter.Value;
            }

            // Model Elements des alten HILHintObjekts mit dem neuen in Kontakt bringen
            foreach (IElement parentElement in hilChannelElement.GetParents(EElementType.HILCluster))
            {
                // The new element is linked under each HILCluster parent of the old one before the
                // old one is deleted, because deleting first would lose the parent list. Children
                // of the old element are not relinked here.
                m_torneTecNodeData.ConnectElements(parentElement.Id, newHILChannelElement.Id);
            }

            // Removing the old element leaves the replacement in its place as the HILChannel
            // element.
            m_torneTecNodeData.DeleteElement(hilChannelElement.Id);

            #endregion
        }

        /// <summary>
        /// Attaches every Rx and Tx port instance to the single HILChannel element. Port instances
        /// that are already its children are skipped, so running this twice adds no duplicate
        /// connections.
        /// </summary>
        internal void ConnectChannelsWithPortsAfterSingleChannelOldProjectLoad()
        {
            // Index 0 throws if no HILChannel exists. If there are several, only the first one
            // receives the ports.
            IElement hilChannelElement = m_torneTecNodeData.GetElements(EElementType.HILChannel)[0];

            foreach (IElement ecuL2RxPortInstanceElement in m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                // The child list is fetched again on every iteration, so connections made earlier
                // in this loop are taken into account.
                if (!hilChannelElement.GetChildren(EElementType.HILInPort).Contains(ecuL2RxPortInstanceElement))
                {
                    m_torneTecNodeData.ConnectElements(hilChannelElement.Id, ecuL2RxPortInstanceElement.Id);
                    
                }
            }

            // Same pass for the output port instances, checked against the HILOutPort children.
            foreach (IElement ecuL2TxPortInstanceElement in m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                if (!hilChannelElement.GetChildren(EElementType.HILOutPort).Contains(ecuL2TxPortInstanceElement))
                {
                    m_torneTecNodeData.ConnectElements(hilChannelElement.Id, ecuL2TxPortInstanceElement.Id);

                }
            }
        }

        /// <summary>
        /// Applies ResetLPDUCommonTXBufferMode to every HILLPDU element, so after this pass no LPDU
        /// offers the common TX buffer mode.
        /// </summary>
        internal void ResetAllLPDUCommonBufferModeParameters()
        {
            foreach (IElement hILLPDUElement in m_torneTecNodeData.GetElements(EElementType.HILLPDU))
            {
                #region reset/correct commonbuffer-bolean parameter
                this.ResetLPDUCommonTXBufferMode(hILLPDUElement);
                #endregion
            }
        }

        /// <summary>
        /// Sets the value to false first and then locks it, so the parameter ends up unconfigurable
        /// and false whatever the old project stored.
        /// </summary>
        private void ResetLPDUCommonTXBufferMode(IElement HILLPDU)
        {
            HILLPDU.GetParameter("CommonTXBufferMode").Value = false;
            HILLPDU.GetParameter("CommonTXBufferMode").Configurable = false;
        }

        /// <summary>
        /// Makes the TX and/or RX payload-length manipulation parameter editable for HILPDU frames
        /// that are dynamic, carry XCP traffic and map one-to-one to an LPDU, and only while PDU
        /// mode is on. It only ever sets Configurable to true: it never clears the flag or touches
        /// the value.
        /// </summary>
        internal void UpdateXCPFramePayloadLengthManipulationProperty()
        {
            IKMatrixFrameRelations ecuFrameRelData = kMatrixData.Entities.Frame.Relations;
            IKMatrixECURelations ecuRelData = kMatrixData.Entities.ECU.Relations;
            IKMatrixLPDUData ecuLPDUData = kMatrixData.Entities.LPDU.Data;
            IKMatrixLPDURelations ecuLPDURelData = kMatrixData.Entities.LPDU.Relations;
            foreach (IElementSuperUser hilFrameSU in m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                var ecuFrameValue = (IObjectBase)hilFrameSU.GetParameter("ECUFrameRef").Value;

                // First() throws when the matrix frame has no LPDU. The first LPDU alone decides
                // whether the frame counts as dynamic.
                var ecuLPDUs = ecuFrameRelData.IsChildOfKMatrixLPDU.Children(ecuFrameValue);
                var ecuLPDUValue = ecuLPDUs.First();
                bool isDynamicFlexRayFrame = System.Convert.ToBoolean(ecuLPDUData.IsDynamicFlexRayFrame.GetValue(ecuLPDUValue), formatProvider);
                if (isDynamicFlexRayFrame && this.IsFrameUsedForXCP(ecuFrameValue) && m_PDUMode)
                {
                    bool correctConfiguration = true;
                    // A frame referenced by several LPDUs, or an LPDU holding several frames, is
                    // left unchanged. For example, a frame shared by two LPDUs fails the first
                    // test.
                    if (ecuFrameRelData.IsChildOfKMatrixLPDU.Children(ecuFrameValue).Count() > 1)
                    {
                        correctConfiguration = false;
                    }
                    else if (ecuLPDURelData.IsParentOfKMatrixFrame.Children(ecuLPDUValue).Count() > 1)
                    {
                        correctConfiguration = false;
                    }
                    if (correctConfiguration)
                    {
                        // The direction comes from the port parent. A HILOutPort parent unlocks
                        // the TX flag, a HILInPort parent unlocks the RX flag, and a frame under
                        // both gets both.
                        if (hilFrameSU.GetParents(EElementType.HILOutPort).Count > 0)
                        {
                            hilFrameSU.GetParameter("IsTXPayloadLengthManipulable").Configurable = true;
                        }
                        if (hilFrameSU.GetParents(EElementType.HILInPort).Count > 0)
                        {
                            hilFrameSU.GetParameter("IsRXPayloadLengthManipulable").Configurable = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs each HILPDU with its first HILLPDU parent and recomputes its commit API flag.
        /// Index 0 throws for a frame without an LPDU parent.
        /// </summary>
        internal void SetGenerateCommitAPIFunctionParameter()
        {
            foreach (IElement hilFrameElement in m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                IElement hilLPDUElement = hilFrameElement.GetParents(EElementType.HILLPDU)[0];
                this.ConfigureGenerateCommitAPIFunctionParameter(hilFrameElement, hilLPDUElement);
            }
        }

        private void ConfigureGenerateCommitAPIFunctionParameter(IElement HILFrame, IElement HILLPDU)
        {
            IKMatrixLPDUData ecuLPDUData = kMatrixData.Entities.LPDU.Data;
            IObjectBase ecuFrameValue = (IObjectBase)HILFrame.GetParameter("ECUFrameRef").Value;
            IObjectBase ecuLPDUValue = (IObjectBase)HILLPDU.GetParameter("ECULPDURef").Value;
            // Dynamic status is read from the LPDU referenced by the HILLPDU element, not from the
            // matrix frame's own LPDU list as in UpdateXCPFramePayloadLengthManipulationProperty.
            bool isDynamicFlexRayFrame = System.Convert.ToBoolean(ecuLPDUData.IsDynamicFlexRayFrame.GetValue(ecuLPDUValue), formatProvider);

            // Value and flag are forced to false first, so every frame starts from the same state.
            // Below, only the Configurable flag can be reopened; the value stays false.
            HILFrame.GetParameter("CommitAPIFunctionGeneration").Configurable = false;
            HILFrame.GetParameter("CommitAPIFunctionGeneration").Value = false;

            // non-dynamic and non-xcp frames can be committed excplicitly, but there is no specific setting required to do this, bc. this is default if nothing else is specified
            if (m_PDUMode && !isDynamicFlexRayFrame && !this.IsFrameUsedForXCP(ecuFrameValue))
            {
                HILFrame.GetParameter("CommitAPIFunctionGeneration").Configurable = true;
            }
        }

        /// <summary>
        /// Only HILPDU frames whose matrix frame has a frame multiplexer child get default switch
        /// codes. Other frames are left untouched.
        /// </summary>
        internal void SetDefaultSwitchCodes()
        {
            IKMatrixFrameRelations ecuFrameRelData = kMatrixData.Entities.Frame.Relations;
            foreach (IElement hilFrameElement in m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                IObjectBase ecuFrameRef = (IObjectBase)hilFrameElement.GetParameter("ECUFrameRef").Value;

                if (ecuFrameRelData.IsParentOfKMatrixFrameMultiplexer.Children(ecuFrameRef).Any())
                {
                    this.SetDefaultSwitchCode(hilFrameElement, ecuFrameRef);
                }
            }
        }

        private void SetDefaultSwitchCode(IElement HILFrame, IObjectBase ECUFrame)
        {
            IKMatrixFrameRelations ecuFrameRelData = kMatrixData.Entities.Frame.Relations;
            // Repeats the caller's multiplexer test, so a call for a frame without a multiplexer
            // changes nothing.
            if (ecuFrameRelData.IsParentOfKMatrixFrameMultiplexer.Children(ECUFrame).Any())
            {
                IList<uint> eventSwitchCodes;
                IList<uint> cyclicSwitchCodes;

                // Both lists come back sorted in ascending order, so index 0 below is the lowest
                // switch code of that kind.
                GetMuxPDUSwitchCodes(HILFrame, out eventSwitchCodes, out cyclicSwitchCodes);

                if (cyclicSwitchCodes.Count > 0)
                {
                    bool setDefaultCyclicSwitchCode = false;
                    // When cyclic codes exist there are three cases. A locked parameter is
                    // unlocked and given the lowest code. An unmodified one is overwritten with
                    // the lowest code. A user-modified one is kept if its code is still in the
                    // list; otherwise its modified flag is cleared and it is replaced. Example:
                    // with codes [2, 5], user value 5 is kept and user value 7 becomes 2.
                    if (HILFrame.GetParameter("DefaultCyclicSwitchCode").Configurable)
                    {
                        // Convert.ToUInt32 turns a null stored value into 0, and that 0 is then
                        // looked up in the list like any other code.
                        uint defaultSwitchCode = System.Convert.ToUInt32(HILFrame.GetParameter("DefaultCyclicSwitchCode").Value);
                        if ((bool)HILFrame.GetParameter("DefaultCyclicSwitchCode_IsUserModified").Value == false)
                        {
                            setDefaultCyclicSwitchCode = true;
                        }
                        else if (!cyclicSwitchCodes.Contains(defaultSwitchCode))
                        {
                            HILFrame.GetParameter("DefaultCyclicSwitchCode_IsUserModified").Value = false;
                            setDefaultCyclicSwitchCode = true;
                        }
                    }
                    else
                    {
                        setDefaultCyclicSwitchCode = true;
                        HILFrame.GetParameter("DefaultCyclicSwitchCode").Configurable = true;
                    }

                    if (setDefaultCyclicSwitchCode)
                    {
                        HILFrame.GetParameter("DefaultCyclicSwitchCode").Value = cyclicSwitchCodes[0];
                    }
                }
                else
                {
                    // When there are no cyclic sub-PDUs, the default is cleared to null, locked
                    // and marked as not user-modified.
                    HILFrame.GetParameter("DefaultCyclicSwitchCode").Configurable = false;
                    HILFrame.GetParameter("DefaultCyclicSwitchCode").Value = null;
                    HILFrame.GetParameter("DefaultCyclicSwitchCode_IsUserModified").Value = false;
                }

                // Event codes follow the same rules as cyclic codes, using their own default and
                // modified-flag parameters.
                if (eventSwitchCodes.Count > 0)
                {
                    bool setDefaultEventSwitchCode = false;
                    if (HILFrame.GetParameter("DefaultEventSwitchCode").Configurable)
                    {
                        uint defaultSwitchCode = System.Convert.ToUInt32(HILFrame.GetParameter("DefaultEventSwitchCode").Value);
                        if ((bool)HILFrame.GetParameter("DefaultEventSwitchCode_IsUserModified").Value == false)
                        {
                            setDefaultEventSwitchCode = true;
                        }
                        else if (!eventSwitchCodes.Contains(defaultSwitchCode))
                        {
                            HILFrame.GetParameter("DefaultEventSwitchCode_IsUserModified").Value = false;
                            setDefaultEventSwitchCode = true;
                        }
                    }
                    else
                    {
                        setDefaultEventSwitchCode = true;
                        HILFrame.GetParameter("DefaultEventSwitchCode").Configurable = true;
                    }

                    if (setDefaultEventSwitchCode)
                    {
                        HILFrame.GetParameter("DefaultEventSwitchCode").Value = eventSwitchCodes[0];
                    }
                }
                else
                {
                    HILFrame.GetParameter("DefaultEventSwitchCode").Configurable = false;
                    HILFrame.GetParameter("DefaultEventSwitchCode").Value = null;
                    HILFrame.GetParameter("DefaultEventSwitchCode_IsUserModified").Value = false;
                }
            }
        }

        /// <summary>
        /// Collects the switch codes of the Normal sub-PDUs in a multiplexed HILPDU and splits them
        /// into event and cyclic lists, each sorted in ascending order. Both out lists are created
        /// fresh, so they are empty rather than null when nothing matches.
        /// </summary>
        internal void GetMuxPDUSwitchCodes(IElement HILFrame, out IList<uint> EventSwitchCodes, out IList<uint> CyclicSwitchCodes)
        {
            // DataAccessors
            IKMatrixSignalInstanceRelations ecuSignalInstanceData = kMatrixData.Entities.SignalInstance.Relations;
            IKMatrixSubFrameData ecuSubFrameData = kMatrixData.Entities.SubFrame.Data;
            IKMatrixSubFrameRelations ecuSubFrameRelData = kMatrixData.Entities.SubFrame.Relations;
            IKMatrixFrameMultiplexerRelations ecuFrameMultiplexerRelData = kMatrixData.Entities.FrameMultiplexer.Relations;
            IKMatrixFrameData ecuFrameData = kMatrixData.Entities.Frame.Data;

            EventSwitchCodes = new List<uint>();
            CyclicSwitchCodes = new List<uint>();

            ArrayList unordered_eventSwitchCodes = new ArrayList();
            ArrayList unordered_cyclicSwitchCodes = new ArrayList();

            // Problem: triggeringstring in kmatrix depends on in which frame the pdu is referenced. Do not store triggeringstring in hmoEcuSubframe.
            string triggeringstring = "FrameTriggeringType";
            if (this.IsFrameConnectedWithTheSecondChannel(HILFrame))
            {
                triggeringstring = triggeringstring + "Ch2";
            }


            IList<IObjectBase> ecuSubFrameValues = new List<IObjectBase>();
            // Gathers the distinct sub-frames of the frame's signal instances. Only instances with
            // a HILOutPort parent count, so signals that are only received add no codes. A signal
            // instance outside any sub-frame is skipped.
            foreach (IElement signalInstanceElement in HILFrame.GetChildren(EElementType.HILSignalInstance))
            {
                IObjectBase ecuSignalInstanceValue = (IObjectBase)signalInstanceElement.GetParameter("ECUSignalInstanceRef").Value;
                if (ecuSignalInstanceData.IsChildOfKMatrixSubFrame.Children(ecuSignalInstanceValue).Any())
                {
                    IObjectBase ecuSubFrameValue = ecuSignalInstanceData.IsChildOfKMatrixSubFrame.Children(ecuSignalInstanceValue).First();
                    if (signalInstanceElement.GetParents(EElementType.HILOutPort).Count > 0)
                    {
                        if (!ecuSubFrameValues.Contains(ecuSubFrameValue))
                        {
                            ecuSubFrameValues.Add(ecuSubFrameValue);
                        }
                    }
                }
            }

            foreach (IObjectBase ecuSubFrameValue in ecuSubFrameValues)
            {
                // Only sub-frames whose SubPDUType is Normal contribute codes.
                if (ecuSubFrameData.SubPDUType.GetValue(ecuSubFrameValue).Value == ESubPDUType.Normal)
                {
                    EFrameTriggeringType frameTriggeringType;

                    var subFrameTriggeringType = ecuSubFrameData.FrameTriggeringType.GetValue(ecuSubFrameValue);
                    // A sub-frame without its own triggering type takes the type of the frame that
                    // owns its multiplexer. First() throws if either link is missing.
                    if (subFrameTriggeringType != null)
                    {
                        frameTriggeringType = (EFrameTriggeringType)ecuSubFrameData.FrameTriggeringType.GetValue(ecuSubFrameValue);
                    }
                    else
                    {
                        IObjectBase ecuFrameMultiplexerValue = ecuSubFrameRelData.IsChildOfKMatrixFrameMultiplexer.Children(ecuSubFrameValue).First();
                        IObjectBase ecuFrame = ecuFrameMultiplexerRelData.IsChildOfKMatrixFrame.Children(ecuFrameMultiplexerValue).First();


                        // Problem: triggeringstring which includes cluster-dependent information (Ch1 vs Ch2) in kmatrix needs to be resolved here
                        frameTriggeringType = (EFrameTriggeringType)ecuFrameData.FrameTriggeringType.GetValue(ecuFrame);
                    }


                    // Cyclic triggering kinds feed the cyclic list, event kinds feed the event
                    // list, and the two mixed kinds feed both. Any other value adds nothing.
                    // Duplicate codes from different sub-frames are kept.
                    switch (frameTriggeringType)
                    {
                        case EFrameTriggeringType.ShotCyclic:
                            unordered_cyclicSwitchCodes.Add(System.Convert.ToUInt32(ecuSubFrameData.SwitchCode.GetValue(ecuSubFrameValue)));
                            break;
                        case EFrameTriggeringType.LongEventCyclic:
                            unordered_cyclicSwitchCodes.Add(System.Convert.ToUInt32(ecuSubFrameData.SwitchCode.GetValue(ecuSubFrameValue)));
                            break;
                        case EFrameTriggeringType.ShotEvent:
                        case EFrameTriggeringType.DoubleShotEvent:
                            unordered_eventSwitchCodes.Add(System.Convert.ToUInt32(ecuSubFrameData.SwitchCode.GetValue(ecuSubFrameValue)));
                            break;
                        case EFrameTriggeringType.SingleShotCyclicAndDoubleShotEvent:
                        case EFrameTriggeringType.SingleShotCyclicAndEvent:
                            unordered_eventSwitchCodes.Add(System.Convert.ToUInt32(ecuSubFrameData.SwitchCode.GetValue(ecuSubFrameValue)));
                            unordered_cyclicSwitchCodes.Add(System.Convert.ToUInt32(ecuSubFrameData.SwitchCode.GetValue(ecuSubFrameValue)));
                            break;
                        default:
                            break;
                    }
                }
            }

            // ArrayList.Sort compares the boxed uint values in ascending order. For example,
            // cyclic codes added as 7, 3, 5 end up as 3, 5, 7.
            unordered_cyclicSwitchCodes.Sort();
            unordered_eventSwitchCodes.Sort();

            foreach (uint switchCode in unordered_eventSwitchCodes)
            {
                EventSwitchCodes.Add(switchCode);
            }
            foreach (uint switchCode in unordered_cyclicSwitchCodes)
            {
                CyclicSwitchCodes.Add(switchCode);
            }
        }

        /// <summary>
        /// Returns true only for a dual-channel cluster and a frame with a HILOutPort parent whose
        /// matrix port lies on a channel named B, in either letter case. Frames that are only
        /// received, and frames in single-channel clusters, give false.
        /// </summary>
        private bool IsFrameConnectedWithTheSecondChannel(IElement HILFrame)
        {
            IKMatrixChannelData ecuChannelData = kMatrixData.Entities.Channel.Data;
            IKMatrixOutPortRelations ecuOutPortData = kMatrixData.Entities.OutPort.Relations;
            bool isFrameConnectedWithTheSecondChannel = false;
            if (this.IsDualChannelCluster && HILFrame.GetParents(EElementType.HILOutPort).Count > 0)
            {
                IElement parentOfHILFrame = HILFrame.GetParents(EElementType.HILOutPort)[0];
                IObjectBase ecuOutPortValue = (IObjectBase)parentOfHILFrame.GetParameter("ECUPortRef").Value;
                // Only the first output port of the frame and the first channel of that port are
                // examined.
                if (ecuChannelData.FlexRayChannelName.GetValue(ecuOutPortData.IsChildOfKMatrixChannel.Children(ecuOutPortValue).First()).ToString().ToUpper().Equals("B"))
                {
                    isFrameConnectedWithTheSecondChannel = true;
                }
            }
            return isFrameConnectedWithTheSecondChannel;
        }

        internal void RecalculateWCET(string taskId, bool silentMode)
        {
            // Throws for an unknown task id. The task must also have a HILNode parent, because [0]
            // below has no empty check.
            if (!m_torneTecNodeData.ContainsElement(taskId))
            {
                throw new ElementDoesNotExistException(taskId);
            }

            IElement taskElement = m_torneTecNodeData.GetElement(taskId);
            IElement cnElement = taskElement.GetParents(EElementType.HILNode)[0];

            ESupportedBoardType boardType = (ESupportedBoardType)cnElement.GetParameter("BoardType").Value;
            ESupportedIOBoardType ioBoardType = (ESupportedIOBoardType)cnElement.GetParameter("IOBoardType").Value;
            ESupportedCCType ccType = (ESupportedCCType)cnElement.GetParameter("CCType").Value;

            // The old WCET and offset are captured before the estimate overwrites WCET, because
            // the offset corrections below need both the old and the new values.
            uint oldWCETValue = (uint)taskElement.GetParameter("WCET").Value;
            uint oldOffsetValue = (uint)taskElement.GetParameter("Offset").Value;
            
            // The estimate depends on the node's board, IO board and communication controller
            // types, and on whether the node is master or slave in a multi-bus setup.
            taskElement.GetParameter("WCET").Value = EstimateTaskWCET(taskElement, boardType, ioBoardType, ccType, IsPreparedForMultipleBussesOnCNAndIsSlave(), IsPreparedForMultipleBussesOnCNAndIsMaster(), this.kMatrixData);

            #region Modify Offset for Pre_SOC|FES_StartA/B_Tasks

            if (taskElement.Type == EElementType.TASKNORMAL)
            {
                if ((ECommunciationTaskType)taskElement.GetParameter("TaskType").Value == ECommunciationTaskType.FES_StartA
                    || (ECommunciationTaskType)taskElement.GetParameter("TaskType").Value == ECommunciationTaskType.FES_StartB)
                {
                    // For FES start tasks, the offset is reduced by the growth in WCET, so offset
                    // plus WCET stays fixed. Example: with old WCET 10, new WCET 15 and offset 20,
                    // the test 20 > 5 holds, so the offset becomes 20 - 15 + 10 = 15 and the task
                    // still ends at 25. With offset 3 the test fails and the offset is kept.
                    if (oldWCETValue >= 0 && oldOffsetValue > Convert.ToInt32(taskElement.GetParameter("WCET").Value, formatProvider) - Convert.ToInt32(oldWCETValue, formatProvider))
                    {
                        taskElement.GetParameter("Offset").Value = oldOffsetValue - (uint)taskElement.GetParameter("WCET").Value + oldWCETValue;
                    }
                }
            }

            #endregion

            #region Modify Offset for ISR-Tasks ("initial offset")

            if (taskElement.Type == EElementType.TASKGST)
            {
                // For ISR tasks, the cluster comes from the node's first HILCluster parent and the
                // platform from the first CN element. The initial offset is derived from the
                // cluster's gdCycle and gdMacrotick and from the board type.
                IElement clusterElement = cnElement.GetParents(EElementType.HILCluster)[0];
                IElementSuperUser applicationPlatformSU = m_torneTecNodeData.GetElements(EElementType.CN)[0];
                
                bool considerConfigurationIdForTheInitialOffset = false;
                
                if (applicationPlatformSU.GetParameter("ConfigurationId").Configurable)
                {
                    // A configurable, nonzero ConfigurationId means this method leaves the task
                    // offset unchanged.
                    considerConfigurationIdForTheInitialOffset = ((uint)applicationPlatformSU.GetParameter("ConfigurationId").Value != 0);
                }

                uint initialOffsetValue = CalculateInitialTaskOffset(EElementType.TASKGST, default(ECommunciationTaskType), Convert.ToDouble(clusterElement.GetParameter("gdCycle").Value, formatProvider), Convert.ToDouble(clusterElement.GetParameter("gdMacrotick").Value, formatProvider), boardType, considerConfigurationIdForTheInitialOffset);

                if (!considerConfigurationIdForTheInitialOffset)
                {
                    // Places the task so that it finishes at the initial offset, clamped at zero.
                    // Example: initial offset 100 with WCET 30 gives offset 70; with WCET 120 it
                    // gives 0.
                    if (initialOffsetValue >= (uint)taskElement.GetParameter("WCET").Value)
                    {
                        taskElement.GetParameter("Offset").Value = initialOffsetValue - (uint)taskElement.GetParameter("WCET").Value;
                    }
                    else
                    {
                        taskElement.GetParameter("Offset").Value = (uint)0;
                    }
                }
            }
            #endregion

        }

        public bool CheckConfigurationConsistency(bool allowIncorrectTaskTiming)
        {
            // Forwards to the two-argument overload with false as the first argument and passes
            // the timing flag through unchanged.
            return this.CheckConfigurationConsistency(false, allowIncorrectTaskTiming);
        }
        #endregion

    }
}
