/*
 * Derives, for HIL ports and frames held in m_torneTecNodeData, which alive-counter, TRC-variable,
 * block-generation and raw-data parameters stay editable and what values they take, reading
 * ECU-side data through kMatrixData. ConfigureAliveCounterProperty decides whether an out port may
 * act as an alive counter, resets it to false and can copy counter settings from a sibling port
 * through SetAliveCounterProperty. SetAliveCounterProperty hands off to AliveCounterInitialValue,
 * which either enables the counter range fields or falls back to SetInitialHILPortParameters for
 * block-generation flags. UpdateTRCVariableProperty runs ConfigureTRCVariableProperty in mode 3
 * over the in and out ports, and CheckRawDataAccessConsistency locks raw-data access on frames
 * whose payload length is zero. CastValue is a standalone helper that clamps and rounds a double
 * into an integer type's range.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using TorneTec.Hbc.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        #region Methods

        /// <summary>
        /// Decides whether the out port's IsUsedAsAliveCounter parameter may be edited, resets it
        /// to false and, when the ECU signal is carried by several instances, copies counter
        /// settings from a sibling port. Throws ElementDoesNotExistException for an unknown id.
        /// Ports that are not HILOutPorts, or that have no signal instance, get no parameter
        /// changes.
        /// </summary>
        public void ConfigureAliveCounterProperty(string portId)
        {
            IKMatrixECURelations uECURelations = kMatrixData.Entities.ECU.Relations;
            IKMatrixChannelData uChannelData = kMatrixData.Entities.Channel.Data;
            IKMatrixAbstractPortRelations uAbstractPortRel = kMatrixData.Entities.AbstractPort.Relations;
            IKMatrixSignalRelations uSignalRelations = kMatrixData.Entities.Signal.Relations;
            IKMatrixSignalInstanceData uSignalInstanceData = kMatrixData.Entities.SignalInstance.Data;
            IKMatrixCodingData uCodingData = kMatrixData.Entities.Coding.Data;
            IKMatrixSignalInstanceRelations uSignalInstanceRel = kMatrixData.Entities.SignalInstance.Relations;

            // The two flags are set in a fixed order. configurable is true only when several ECU
            // instances exist and all of them repeat in cycle. checkPhysicalRangeValidity then
            // stays true only if the data type and frame checks below also pass.
            bool checkPhysicalRangeValidity = false;
            bool configurable = false;
            // Collects the instances of the port's ECU signal that sit on ECU out ports on the
            // same FlexRay channel as this port.
            IList<IObjectBase> ecuSignalInstances = new List<IObjectBase>();
            if (!m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }

            IElement HILPort = m_torneTecNodeData.GetElement(portId);
            // The channel name comes from the first HILChannel parent. It is compared as an exact,
            // case-sensitive string with the channel of each ECU out port.
            string HILPortChannelName = HILPort.GetParents(EElementType.HILChannel)[0].GetParameter("FlexRayChannelName").Value.ToString();

            if (HILPort.Type == EElementType.HILOutPort && HILPort.GetChildren(EElementType.HILSignalInstance).Count > 0)
            {
                // Only the first signal instance is followed, so its HILSignal parent defines the
                // ECU signal that all later checks use.
                IElement HILSignalElement = HILPort.GetChildren(EElementType.HILSignalInstance)[0].GetParents(EElementType.HILSignal)[0];
                IObjectBase ecuSignalRef = (IObjectBase)HILSignalElement.GetParameter("ECUSignalRef").Value;
                IObjectBase ecuRef = (IObjectBase)HILPort.GetParameter("ECURef").Value;
                foreach (IObjectBase outPort in uECURelations.IsParentOfKMatrixOutPort.Children(ecuRef))
                {
                    // Each ECU out port is judged by the name of its first channel child, and
                    // First throws if an out port has no channel. Ports on other channels add
                    // nothing.
                    string flexRayChannelName = uChannelData.FlexRayChannelName.GetValue(uAbstractPortRel.IsChildOfKMatrixChannel.Children(outPort).First()).ToString();
                    if (HILPortChannelName.Equals(flexRayChannelName))
                    {
                        foreach (IObjectBase signalInstance in uAbstractPortRel.IsParentOfKMatrixSignalInstance.Children(outPort))
                        {
                            // Keeps only instances of the same ECU signal. For example, an ECU
                            // sending that signal on two out ports of the port's channel yields
                            // two entries.
                            if (uSignalRelations.IsParentOfKMatrixSignalInstance.Children(ecuSignalRef).Contains(signalInstance))
                            {
                                ecuSignalInstances.Add(signalInstance);
                            }
                        }
                    }
                }

                // With two or more instances, the port becomes configurable only if every instance
                // has InCycleRepeated true. One false value clears both flags and stops the loop.
                // With zero or one instance, configurable stays false, but the data type check
                // still runs.
                if (ecuSignalInstances.Count > 1)
                {
                    checkPhysicalRangeValidity = true;
                    configurable = true;
                    foreach (IObjectBase ecuSignalInstance in ecuSignalInstances)
                    {
                        if (uSignalInstanceData.InCycleRepeated.GetValue(ecuSignalInstance) == false)
                        {
                            checkPhysicalRangeValidity = false;
                            configurable = false;
                            break;
                        }
                    }
                }
                else
                {
                    checkPhysicalRangeValidity = true;
                }

                if (checkPhysicalRangeValidity)
                {
                    // The flag is cleared first and restored only in one case. The coded data type
                    // of the signal's first coding must lie outside the listed floating-point,
                    // 64-bit, string and boolean types. The frame of the signal's first instance
                    // must also be one for which IsFrameUsedForXCP is false.
                    var Coding = uSignalRelations.IsParentOfKMatrixCoding.Children(ecuSignalRef).First();
                    checkPhysicalRangeValidity = false;
                    EDataTypes ECUSignalDataType = uCodingData.CodedDataType.GetValue(Coding).Value;
                    if (ECUSignalDataType != EDataTypes.Double && ECUSignalDataType != EDataTypes.Float
                        && ECUSignalDataType != EDataTypes.Int64 && ECUSignalDataType != EDataTypes.UInt64
                        && ECUSignalDataType != EDataTypes.SingleFloat && ECUSignalDataType != EDataTypes.String
                        && ECUSignalDataType != EDataTypes.Boolean)
                    {
                        var ECUSignalInstance = uSignalRelations.IsParentOfKMatrixSignalInstance.Children(ecuSignalRef).First();
                        var ECUFrame = uSignalInstanceRel.IsChildOfKMatrixFrame.Children(ECUSignalInstance).First();
                        if (!IsFrameUsedForXCP(ECUFrame))
                        {
                            checkPhysicalRangeValidity = true;
                        }
                    }
                }
                // Both branches reset the alive counter to false and apply the non-counter
                // defaults. The flag only decides whether IsUsedAsAliveCounter can later be
                // switched on.
                if (checkPhysicalRangeValidity)
                {
                    HILPort.GetParameter("IsUsedAsAliveCounter").Configurable = true;
                    HILPort.GetParameter("IsUsedAsAliveCounter").Value = false;
                    AliveCounterInitialValue(HILPort, false);
                }
                else
                {
                    HILPort.GetParameter("IsUsedAsAliveCounter").Configurable = false;
                    HILPort.GetParameter("IsUsedAsAliveCounter").Value = false;
                    AliveCounterInitialValue(HILPort, false);
                }
            }
            // configurable can only be true here after the out port branch above.
            // checkPhysicalRangeValidity at this point reflects the data type and frame checks.
            if (configurable)
            {
                if (checkPhysicalRangeValidity)
                {
                    IElement HILConfiguration = HILPort.GetParents(EElementType.HILConfiguration)[0];
                    // Scans every out port of the same HILConfiguration for a signal instance that
                    // refers to one of the collected ECU instances, skipping this port's own first
                    // instance. There is no break, so when several sibling ports match, the last
                    // one visited supplies the copied settings.
                    foreach (IElement HILController in HILConfiguration.GetChildren(EElementType.HILOutPort))
                    {
                        foreach (IElement HILSignalInstance in HILController.GetChildren(EElementType.HILSignalInstance))
                        {
                            if (ecuSignalInstances.Contains((IObjectBase)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value))
                            {
                                if (!HILSignalInstance.Equals(HILPort.GetChildren(EElementType.HILSignalInstance)[0]))
                                {
                                    HILPort.GetParameter("IsUsedAsAliveCounter").Configurable = HILController.GetParameter("IsUsedAsAliveCounter").Configurable;
                                    HILPort.GetParameter("IsUsedAsAliveCounter").Value = HILController.GetParameter("IsUsedAsAliveCounter").Value;
                                    // Runs before the counter fields are copied, because it calls
                                    // AliveCounterInitialValue, which overwrites
                                    // AliveCounterStart, Stop and Increment with 0, 1, 1 or with
                                    // null. Copying afterwards keeps the sibling's values instead
                                    // of those defaults.
                                    this.SetAliveCounterProperty(HILPort.Id, true);

                                    HILPort.GetParameter("AliveCounterStart").Configurable = HILController.GetParameter("AliveCounterStart").Configurable;
                                    HILPort.GetParameter("AliveCounterStop").Configurable = HILController.GetParameter("AliveCounterStop").Configurable;
                                    HILPort.GetParameter("AliveCounterIncrement").Configurable = HILController.GetParameter("AliveCounterIncrement").Configurable;
                                    HILPort.GetParameter("AliveCounterStart").Value = HILController.GetParameter("AliveCounterStart").Value;
                                    HILPort.GetParameter("AliveCounterStop").Value = HILController.GetParameter("AliveCounterStop").Value;
                                    HILPort.GetParameter("AliveCounterIncrement").Value = HILController.GetParameter("AliveCounterIncrement").Value;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Applies the parameter defaults that follow from the alive-counter choice. Ports that are
        /// not HILOutPorts are left unchanged.
        /// </summary>
        private void AliveCounterInitialValue(IElement HILPort, bool isUsedAsAliveCounter)
        {
            IKMatrixSignalInstanceRelations uKMatrixSignalInstanceRel = kMatrixData.Entities.SignalInstance.Relations;

            if (HILPort.Type == EElementType.HILOutPort)
            {
                if (isUsedAsAliveCounter)
                {
                    // Every HILOutPort that shares one of this port's signal instances, this port
                    // included, gets SLBlockGeneration editable but off while the port acts as a
                    // counter.
                    foreach (IElement HILSignalInstance in HILPort.GetChildren(EElementType.HILSignalInstance))
                    {
                        foreach (IElement parentHILPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
                        {
                            parentHILPort.GetParameter("SLBlockGeneration").Configurable = true;
                            parentHILPort.GetParameter("SLBlockGeneration").Value = false;
                        }
                    }
                    // Counter defaults are start 0, stop 1 and increment 1, all editable. TRC
                    // signal variable generation is forced on and locked.
                    HILPort.GetParameter("AliveCounterStart").Configurable = true;
                    HILPort.GetParameter("AliveCounterStop").Configurable = true;
                    HILPort.GetParameter("AliveCounterIncrement").Configurable = true;
                    HILPort.GetParameter("AliveCounterStart").Value = 0;
                    HILPort.GetParameter("AliveCounterStop").Value = 1;
                    HILPort.GetParameter("AliveCounterIncrement").Value = 1;
                    HILPort.GetParameter("GenerateTRCSignalVariable").Configurable = false;
                    HILPort.GetParameter("GenerateTRCSignalVariable").Value = true;
                }
                else
                {
                    // In the non-counter case, block-generation flags are recomputed for every out
                    // port sharing a signal instance. The frame used is the first frame parent of
                    // that instance's ECUSignalInstanceRef.
                    foreach (IElement HILSignalInstance in HILPort.GetChildren(EElementType.HILSignalInstance))
                    {
                        IObjectBase ECUSignalInstanceRef = (IObjectBase)HILSignalInstance.GetParameter("ECUSignalInstanceRef").Value;
                        IObjectBase ECUFrame = uKMatrixSignalInstanceRel.IsChildOfKMatrixFrame.Children(ECUSignalInstanceRef).First();
                        foreach (IElement parentHILPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
                        {
                            SetInitialHILPortParameters(ECUFrame, parentHILPort);
                        }
                    }
                    // The counter fields are cleared to null and locked. TRC signal variable
                    // generation is turned off but left editable.
                    HILPort.GetParameter("AliveCounterStart").Configurable = false;
                    HILPort.GetParameter("AliveCounterStop").Configurable = false;
                    HILPort.GetParameter("AliveCounterIncrement").Configurable = false;
                    HILPort.GetParameter("AliveCounterStart").Value = null;
                    HILPort.GetParameter("AliveCounterStop").Value = null;
                    HILPort.GetParameter("AliveCounterIncrement").Value = null;
                    HILPort.GetParameter("GenerateTRCSignalVariable").Configurable = true;
                    HILPort.GetParameter("GenerateTRCSignalVariable").Value = false;
                }
            }
        }

        /// <summary>
        /// Sets SLBlockGeneration and ReadStatusPort from two facts: whether the frame is used for
        /// XCP, and whether the ECU port is an in port or the HIL port is not simulated.
        /// IsSimulated is unboxed directly, so it must hold a boolean.
        /// </summary>
        private void SetInitialHILPortParameters(IObjectBase ECUFrame, IElement HILPort)
        {
            bool isSimulated = (bool)HILPort.GetParameter("IsSimulated").Value;
            IObjectBase ECUPortRef = (IObjectBase)HILPort.GetParameter("ECUPortRef").Value;
            // For XCP frames, SLBlockGeneration is locked off. ReadStatusPort is locked off only
            // when the ECU port is an in port or the HIL port is not simulated; otherwise it keeps
            // its current state.
            if (IsFrameUsedForXCP(ECUFrame))
            {
                if (kMatrixData.Entities.InPort.CanHandleEntity(ECUPortRef) || !isSimulated)
                {
                    HILPort.GetParameter("SLBlockGeneration").Configurable = false;
                    HILPort.GetParameter("SLBlockGeneration").Value = false;
                    HILPort.GetParameter("ReadStatusPort").Configurable = false;
                    HILPort.GetParameter("ReadStatusPort").Value = false;
                }
                else
                {
                    HILPort.GetParameter("SLBlockGeneration").Configurable = false;
                    HILPort.GetParameter("SLBlockGeneration").Value = false;
                }
            }
            else
            {
                // Outside XCP frames, SLBlockGeneration stays editable and its value equals
                // IsSimulated in both branches. A non-simulated port gets false, while a simulated
                // port referencing a non-in port reaches the else branch and gets true.
                if (kMatrixData.Entities.InPort.CanHandleEntity(ECUPortRef) || !isSimulated)
                {
                    HILPort.GetParameter("SLBlockGeneration").Configurable = true;
                    if (!isSimulated)
                    {
                        HILPort.GetParameter("SLBlockGeneration").Value = false;
                    }
                    else
                    {
                        HILPort.GetParameter("SLBlockGeneration").Value = true;
                    }
                    // ReadStatusPort is reset to false but left editable only on this branch. A
                    // simulated port referencing a non-in port keeps its current ReadStatusPort.
                    HILPort.GetParameter("ReadStatusPort").Configurable = true;
                    HILPort.GetParameter("ReadStatusPort").Value = false;
                }
                else
                {
                    HILPort.GetParameter("SLBlockGeneration").Configurable = true;
                    HILPort.GetParameter("SLBlockGeneration").Value = true;
                }
            }
        }

        /// <summary>
        /// Public entry point that re-applies the defaults for the current IsUsedAsAliveCounter
        /// value, passing silentMode as false.
        /// </summary>
        public void SetAliveCounterProperty(string portId)
        {
            SetAliveCounterProperty(portId, false);
        }

        /// <summary>
        /// In silent mode the effect is the same as the public overload; silentMode is not read in
        /// this method. Throws if the id is unknown or is not a HILOutPort.
        /// </summary>
        internal void SetAliveCounterProperty(string portId, bool silentMode)
        {
            if (!m_torneTecNodeData.ContainsElement(portId))
            {
                throw new ElementDoesNotExistException(portId);
            }

            IElement HILPort = m_torneTecNodeData.GetElement(portId);
            if (HILPort.Type != EElementType.HILOutPort)
            {
                throw new IncorrectElementTypeException(portId, EElementType.HILOutPort);
            }

            // A null value counts as false. Any other value goes through Convert.ToBoolean with
            // formatProvider, so the string "True" or the boolean true selects the counter
            // defaults.
            if (HILPort.GetParameter("IsUsedAsAliveCounter").Value != null)
            {
                if (Convert.ToBoolean(HILPort.GetParameter("IsUsedAsAliveCounter").Value, formatProvider))
                {
                    AliveCounterInitialValue(HILPort, true);

                }
                else
                {
                    AliveCounterInitialValue(HILPort, false);
                }
            }
            else
            {
                AliveCounterInitialValue(HILPort, false);
            }
        }



        /// <summary>
        /// Recomputes TRC variable options in mode 3, for all HILOutPorts first and then all
        /// HILInPorts. Mode 3 never reaches the branch that copies settings from sibling ports.
        /// </summary>
        internal void UpdateTRCVariableProperty()
        {
            foreach (IElementSuperUser outPort in this.m_torneTecNodeData.GetElements(EElementType.HILOutPort))
            {
                ConfigureTRCVariableProperty(outPort.Id, 3);
            }
            foreach (IElementSuperUser inPort in this.m_torneTecNodeData.GetElements(EElementType.HILInPort))
            {
                ConfigureTRCVariableProperty(inPort.Id, 3);
            }
        }

        /// <summary>
        /// Sets GenerateTRCSignalVariable and GenerateTRCFrameVariable for one port. Modes 0 and 3
        /// derive them from IsMonitored, and mode 3 also looks at the frame's RX raw data flag. Any
        /// other mode first tries to copy the signal flag from another port of the same ECU. Throws
        /// ElementDoesNotExistException for an unknown id.
        /// </summary>
        private void ConfigureTRCVariableProperty(string portId, uint Mode)
        {
            #region Local Variables

            if (!(m_torneTecNodeData.ContainsElement(portId)))
            {
                throw new ElementDoesNotExistException(portId);
            }

            IElement HILElement = (IElement)m_torneTecNodeData.GetElement(portId);
            // The first HILPDU child is taken as the port's frame, so the port must have at least
            // one.
            IElement HILFrame = HILElement.GetChildren(EElementType.HILPDU)[0];
            IObjectBase ECUFrameRef = (IObjectBase)HILFrame.GetParameter("ECUFrameRef").Value;
            #endregion Local Variables

            // For a frame used for XCP, both options are locked off and no mode logic runs.
            if (this.IsFrameUsedForXCP(ECUFrameRef))
            {
                HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = false;
                HILElement.GetParameter("GenerateTRCSignalVariable").Value = false;
                HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = false;
                HILElement.GetParameter("GenerateTRCFrameVariable").Value = false;
                return;
            }

            if ((Mode == 0) || (Mode == 3))
            {
                // IsMonitored is unboxed directly, so it must hold a boolean. Monitored ports get
                // the signal variable on and the frame variable off, both editable.
                if ((bool)HILElement.GetParameter("IsMonitored").Value)
                {
                    HILElement.GetParameter("GenerateTRCSignalVariable").Value = true;
                    HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = true;
                    HILElement.GetParameter("GenerateTRCFrameVariable").Value = false;
                    HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                    // Only mode 3 looks at the frame. If RXRawDataSLGeneration is true, the frame
                    // variable is switched on as well, so a monitored port with RX raw data
                    // generation ends with both options true.
                    if (Mode == 3)
                    {
                        IElement HILFrameElement = HILElement.GetChildren(EElementType.HILPDU)[0];
                        if ((bool)HILFrameElement.GetParameter("RXRawDataSLGeneration").Value)
                        {
                            HILElement.GetParameter("GenerateTRCFrameVariable").Value = true;
                            HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                        }
                    }
                }
                else
                {
                    HILElement.GetParameter("GenerateTRCFrameVariable").Value = false;
                    HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                    HILElement.GetParameter("GenerateTRCSignalVariable").Value = false;
                    HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = true;
                }
            }
            else
            {
                bool valueSet = false;
                // Takes the HILSignal behind the port's first signal instance and walks all of
                // that signal's instances. It looks only at parent ports of the same direction as
                // this port.
                IElement HILSignal = HILElement.GetChildren(EElementType.HILSignalInstance)[0].GetParents(EElementType.HILSignal)[0];
                foreach (IElement HILSignalInstance in HILSignal.GetChildren(EElementType.HILSignalInstance))
                {
                    if (HILElement.Type == EElementType.HILOutPort)
                    {
                        foreach (IElement otherHILPort in HILSignalInstance.GetParents(EElementType.HILOutPort))
                        {
                            // A match is another port whose ECURef has the same string form. Only
                            // GenerateTRCSignalVariable is copied; GenerateTRCFrameVariable is
                            // left untouched. The break ends only the inner loop, so a match on a
                            // later signal instance overwrites an earlier one.
                            if (!otherHILPort.Equals(HILElement) &&
                                ((otherHILPort.GetParameter("ECURef").Value.ToString()).Equals(HILElement.GetParameter("ECURef").Value.ToString())))
                            {
                                HILElement.GetParameter("GenerateTRCSignalVariable").Value = otherHILPort.GetParameter("GenerateTRCSignalVariable").Value;
                                HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = otherHILPort.GetParameter("GenerateTRCSignalVariable").Configurable;
                                valueSet = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (IElement otherHILPort in HILSignalInstance.GetParents(EElementType.HILInPort))
                        {
                            if (!otherHILPort.Equals(HILElement) &&
                                ((otherHILPort.GetParameter("ECURef").Value.ToString()).Equals(HILElement.GetParameter("ECURef").Value.ToString())))
                            {
                                HILElement.GetParameter("GenerateTRCSignalVariable").Value = otherHILPort.GetParameter("GenerateTRCSignalVariable").Value;
                                HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = otherHILPort.GetParameter("GenerateTRCSignalVariable").Configurable;
                                valueSet = true;
                                break;
                            }
                        }
                    }
                }

                // Without a matching sibling, the mode 0 rules apply. The one difference is that
                // the frame variable is switched on when the frame has no signal instances of its
                // own.
                if (!valueSet)
                {
                    if ((bool)HILElement.GetParameter("IsMonitored").Value)
                    {
                        HILElement.GetParameter("GenerateTRCSignalVariable").Value = true;
                        HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = true;
                        if (HILElement.GetChildren(EElementType.HILPDU)[0].GetChildren(EElementType.HILSignalInstance).Count == 0)
                        {
                            HILElement.GetParameter("GenerateTRCFrameVariable").Value = true;
                            HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                        }
                        else
                        {
                            HILElement.GetParameter("GenerateTRCFrameVariable").Value = false;
                            HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                        }
                    }
                    else
                    {
                        HILElement.GetParameter("GenerateTRCFrameVariable").Value = false;
                        HILElement.GetParameter("GenerateTRCFrameVariable").Configurable = true;
                        HILElement.GetParameter("GenerateTRCSignalVariable").Value = false;
                        HILElement.GetParameter("GenerateTRCSignalVariable").Configurable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the specified values to it's corresponding base data type
        /// like byte, sbyte ...
        /// </summary>
        /// <param name="dataType">base data type</param>
        /// <param name="value">specified value</param>
        internal static void CastValue(EDataTypes dataType, ref double value)
        {
            // The bounds come from DeduceMinMaxValues for the type and bit width. A value outside
            // them is replaced by the bound itself. A value inside is rounded with Math.Round,
            // which rounds halves to even, then narrowed to the type and widened back to double.
            // For Int8, 2.5 gives 2 and 3.5 gives 4.
            object minPossibleValue, maxPossibleValue;
            // Data types without a case, such as Double or Int64, leave value unchanged. A NaN
            // value fails both comparisons, reaches the rounding branch and makes the Convert call
            // throw OverflowException.
            switch (dataType)
            {
                case EDataTypes.Int8:
                    DeduceMinMaxValues(EDataTypes.Int8, 8, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToSByte(Math.Round(value));
                    }
                    break;
                case EDataTypes.Int16:
                    DeduceMinMaxValues(EDataTypes.Int16, 16, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToInt16(Math.Round(value));
                    }
                    break;
                case EDataTypes.Int32:
                    DeduceMinMaxValues(EDataTypes.Int32, 32, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToInt32(Math.Round(value));
                    }
                    break;
                case EDataTypes.UInt8:
                    DeduceMinMaxValues(EDataTypes.UInt8, 8, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToByte(Math.Round(value));
                    }
                    break;
                case EDataTypes.UInt16:
                    DeduceMinMaxValues(EDataTypes.UInt16, 16, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToUInt16(Math.Round(value));
                    }
                    break;
                case EDataTypes.UInt32:
                    DeduceMinMaxValues(EDataTypes.UInt32, 32, out minPossibleValue, out maxPossibleValue);
                    if (value < Convert.ToDouble(minPossibleValue))
                    {
                        value = Convert.ToDouble(minPossibleValue);
                    }
                    else if (value > Convert.ToDouble(maxPossibleValue))
                    {
                        value = Convert.ToDouble(maxPossibleValue);
                    }
                    else
                    {
                        value = Convert.ToUInt32(Math.Round(value));
                    }
                    break;
            }

        }

        /// <summary>
        /// Visits every HILPDU whose TX or RX raw data generation is on. If the referenced ECU
        /// frame has payload length 0, both raw data flags and both payload-length manipulation
        /// flags are switched off and locked. An information message with the frame's ShortName is
        /// then sent through m_SendMessage. Frames with a nonzero length are left unchanged.
        /// </summary>
        internal void CheckRawDataAccessConsistency()
        {
            foreach (IElementSuperUser HILFrameElement in m_torneTecNodeData.GetElements(EElementType.HILPDU))
            {
                // Both flags are unboxed directly, so each must hold a boolean.
                if ((bool)HILFrameElement.GetParameter("TXRawDataSLGeneration").Value ||
                    (bool)HILFrameElement.GetParameter("RXRawDataSLGeneration").Value)
                {
                    if (GetPayloadLength(HILFrameElement) == 0)
                    {
                        HILFrameElement.GetParameter("TXRawDataSLGeneration").Value = false;
                        HILFrameElement.GetParameter("RXRawDataSLGeneration").Value = false;
                        HILFrameElement.GetParameter("TXRawDataSLGeneration").Configurable = false;
                        HILFrameElement.GetParameter("RXRawDataSLGeneration").Configurable = false;
                        HILFrameElement.GetParameter("IsRXPayloadLengthManipulable").Value = false;
                        HILFrameElement.GetParameter("IsRXPayloadLengthManipulable").Configurable = false;
                        HILFrameElement.GetParameter("IsTXPayloadLengthManipulable").Value = false;
                        HILFrameElement.GetParameter("IsTXPayloadLengthManipulable").Configurable = false;
                        this.m_SendMessage.Invoke(MessageIDList.DSPACEasMls_FlexRayMM_FULL_HILFrameRawdataAccessNotSupported, MessagePriority.Information, this, HILFrameElement.GetParameter("ShortName").Value);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the PayloadLength of the frame referenced by ECUFrameRef and converts it with
        /// formatProvider. A null value converts to 0, so the caller treats it as an empty payload.
        /// </summary>
        private uint GetPayloadLength(IElementSuperUser HILFrame)
        {
            IKMatrixFrameData uFrameData = kMatrixData.Entities.Frame.Data;
            IObjectBase ECUFrame = (IObjectBase)HILFrame.GetParameter("ECUFrameRef").Value;
            return Convert.ToUInt32(uFrameData.PayloadLength.GetValue(ECUFrame), formatProvider);
        }
        #endregion Methods
    }
}
