/*
 * Migrates parameters of an older FlexRay project onto HIL ports, frames, signals and CRC
 * definitions, and computes slot and cycle timing margins. Most setters read flags from an
 * element's parameters and combine them with facts looked up in the K-matrix data, such as signal
 * codings and frame triggering or content types. They write the result back through SetParameter,
 * together with a trailing boolean flag. Several port setters share one XCP check: the port's
 * first HILPDU child leads to the ECU frame, and ports on XCP frames get a false trailing flag.
 * Instance methods depend on the kMatrixData field and m_torneTecNodeData, while the timing
 * helpers are arithmetic over their arguments and per-board constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;


// torneTec Assemblies
using TorneTec.Hbc.Data;

// own project

using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        #region GenerateTRCSignalAliveCounterVariables

        /// <summary>
        /// The value is true only when both GenerateTRCSignalVariable and IsUsedAsAliveCounter are
        /// set, and the trailing flag is true only for alive-counter ports whose frame is not used
        /// for XCP. Example: signal variable true, alive counter true and an XCP frame give value
        /// true with flag false.
        /// </summary>
        private static void SetGenerateTRCSignalAliveCounterVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            SetParameter(hilPort, "GenerateTRCSignalAliveCounterVariables",
                GetGenerateTRCSignalVariable(hilPort) && GetIsUsedAsAliveCounter(hilPort),
                GetIsUsedAsAliveCounter(hilPort) && !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }
        #endregion

        #region GenerateTRCPDUTXControlVariables

        /// <summary>
        /// Always writes false; the trailing flag is set only when the frame reached through the
        /// port's first HILPDU child is not used for XCP.
        /// </summary>
        private static void SetGenerateTRCPDUTXControlVariables(IDataStructureSuperUser torneTecNodeData, IElementSuperUser hilPort, IKMatrixData kMatrixData)
        {
            SetParameter(hilPort, "GenerateTRCPDUTXControlVariables", false,
                !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }

        #endregion

        #region SetSLXCPMasterInitValues

        /// <summary>
        /// Returns every element of type HILOutPort in the given node data, without filtering.
        /// </summary>
        private static IEnumerable<IElementSuperUser> GetAllHilOutPorts(IDataStructureSuperUser torneTecNodeData)
        {
            return torneTecNodeData.GetElements(EElementType.HILOutPort);
        }

        #endregion

        #region PhysicalValueParameters

        /// <summary>
        /// Sets the physical initial and default values.
        /// Currently this method ignores data types for physical values.
        /// </summary>
        /// <param name="hilSignal"></param>
        private void SetPhysicalValueParameters(IElementSuperUser hilSignal)
        {
            var hilSignalId = kMatrixData.Entities.Element.Data.Id;
            var signalRelations = kMatrixData.Entities.Signal.Relations;

            // ECUSignalRef must hold a K-matrix object, and its first coding child is used for the
            // conversion; First throws if the signal has no coding.
            var ecuSignal = (IObjectBase)hilSignal.GetParameter("ECUSignalRef").Value;
            var coding = signalRelations.IsParentOfKMatrixCoding.Children(ecuSignal).First();

            // When the coding allows a physical data type, both physical values are derived from
            // their coded counterparts and written with the flag true. Otherwise both are cleared
            // to null with the flag false, so the two parameters always change together.
            if (IsPhysicalDataTypeUsable(hilSignal, kMatrixData))
            {
                SetParameter(hilSignal, "PhysicalInitialValue",
                             GetPhysicalValue(hilSignal.GetParameter("CodedInitialValue").Value, coding), true);

                SetParameter(hilSignal, "PhysicalDefaultValue",
                             GetPhysicalValue(hilSignal.GetParameter("CodedDefaultValue").Value, coding), true);
            }
            else
            {
                SetParameter(hilSignal, "PhysicalInitialValue", null, false);
                SetParameter(hilSignal, "PhysicalDefaultValue", null, false);
            }
        }

        #endregion

        #region MaxNumberOfSLRawDataBytes

        /// <summary>
        /// If either raw-data direction is enabled on the frame, both the TX and RX byte limits are
        /// set to the payload length; with neither enabled, both are cleared to null with the flag
        /// false.
        /// </summary>
        private void SetMaxNumberOfSLRawDataBytesParameter(IElementSuperUser hilFrame)
        {
            if (IsTXOrRXRawDataAccess(hilFrame))
            {
                SetParameter(hilFrame, "MaxNumberOfSLTXRawDataBytes", GetPayloadLength(hilFrame), true);
                SetParameter(hilFrame, "MaxNumberOfSLRXRawDataBytes", GetPayloadLength(hilFrame), true);
            }
            else
            {
                SetParameter(hilFrame, "MaxNumberOfSLTXRawDataBytes", null, false);
                SetParameter(hilFrame, "MaxNumberOfSLRXRawDataBytes", null, false);
            }
        }

        #endregion

        #region InitSLModelStartEnable/HWEnable

        /// <summary>
        /// Only static frames are touched; other frames keep whatever values they had. The HW
        /// enable gets a false trailing flag on key frames (any key slot type other than
        /// NoKeySlot), while the SW enable always gets true for both value and flag.
        /// </summary>
        internal static void SetInitSLModelStartEnableParameters(IElementSuperUser hilFrame, IKMatrixData kMatrixData)
        {
            if (IsStatic(hilFrame, kMatrixData))
            {
                // "InitSLModelStartHWEnable"
                SetParameter(hilFrame, "InitSLModelStartHWEnable", true, !IsKeyFrame(hilFrame));

                // "InitSLModelStartSWEnable"                        
                SetParameter(hilFrame, "InitSLModelStartSWEnable", true, true);
            }
        }

        /// <summary>
        /// Returns at the first input port whose parameter is true. A null or non-bool parameter
        /// value counts as false, and an empty sequence returns false.
        /// </summary>
        private static bool IsAtLeastOneParameterOfHilInPortsTrue(IEnumerable<IElement> hilInPorts, string parameterName)
        {
            foreach (IElement hilInPort in hilInPorts)
            {
                bool? status = hilInPort.GetParameter(parameterName).Value as bool?;
                if (status ?? false) return true;
            }

            return false;
        }

        #endregion

        #region GenerateTRCSignalValueVariables

        /// <summary>
        /// Copies GenerateTRCSignalVariable as the value; the trailing flag is cleared for ports on
        /// XCP frames.
        /// </summary>
        private static void SetGenerateTRCSignalValueVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            SetParameter(hilPort, "GenerateTRCSignalValueVariables",
                GetGenerateTRCSignalVariable(hilPort),
                !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }
        #endregion

        #region GenerateTRCPDUUpdateBitVariables

        /// <summary>
        /// The value is always false; the flag requires that the port's first HILPDU has an update
        /// bit and that its frame is not used for XCP. The port must have at least one HILPDU
        /// child, or the index throws.
        /// </summary>
        private void SetGenerateTRCPDUUpdateBitVariables(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            SetParameter(hilPort, "GenerateTRCPDUUpdateBitVariables", false,
                HasPDUAnUpdateBit(hilPort.GetChildren(EElementType.HILPDU)[0]) &&
                    !IsHilPortUsedForXCP(hilPort, torneTecNodeData, kMatrixData));
        }

        #endregion

        #region GenerateTRCPDURawDataVariables

        /// <summary>
        /// The value comes from the port's GenerateTRCFrameVariable. The flag mirrors the
        /// Configurable property of the PDU's TX or RX raw data parameter, which
        /// GetRawDataAccessParameter chooses by port direction.
        /// </summary>
        private static void SetGenerateTRCPDURawDataVariables(IElementSuperUser hilPort)
        {
            SetParameter(hilPort, "GenerateTRCPDURawDataVariables", GetGenerateTRCFrameVariable(hilPort), GetRawDataAccessParameter(hilPort).Configurable);
        }

        #endregion

        #region GenerateTRCPDUCRCVariables

        /// <summary>
        /// The value is always false; the flag is true when the port's PDU holds a CRC algorithm id
        /// for the port's direction.
        /// </summary>
        private static void SetGenerateTRCPDUCRCVariables(IElementSuperUser hilPort)
        {
            SetParameter(hilPort, "GenerateTRCPDUCRCVariables", false, IsUsedForCRC(hilPort));
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The parameter must hold a bool; a null value fails the unboxing cast.
        /// </summary>
        private static bool GetGenerateTRCSignalVariable(IElementSuperUser hilPort)
        {
            return (bool)hilPort.GetParameter("GenerateTRCSignalVariable").Value;
        }
        #endregion

        /// <summary>
        /// Resolves the port's HIL signal, then the coding of its ECU signal, and returns that
        /// coding's InvalidValueCorrectness flag. Ports without signal instances return false.
        /// </summary>
        private bool InvalidValueCorrectness(IElementSuperUser hilPort)
        {
            var signalRelations = kMatrixData.Entities.Signal.Relations;
            var codingData = kMatrixData.Entities.Coding.Data;
            IElement hilSignal = GetHilSignal(hilPort);

            if (hilSignal != null)
            {
                var signal = (IObjectBase)hilSignal.GetParameter("ECUSignalRef").Value;
                var coding = signalRelations.IsParentOfKMatrixCoding.Children(signal).First();
                return codingData.InvalidValueCorrectness.GetValue(coding).Value;
            }

            return false;
        }

        /// <summary>
        /// Returns false for ports without signal instances; otherwise returns the ValidityPort
        /// flag of the first HIL signal.
        /// </summary>
        private static bool GetGenerateValidityPort(IElementSuperUser hilPort)
        {
            IElement hilSignal = GetHilSignal(hilPort);
            return (hilSignal != null) && (bool)hilSignal.GetParameter("ValidityPort").Value;
        }
        /// <summary>
        /// Reads ReadStatusPort from the port itself, not from its HIL signal as
        /// GetGenerateValidityPort does; the value must be a bool.
        /// </summary>
        private static bool GetGenerateReadStatusPort(IElementSuperUser hilPort)
        {
            return (bool)hilPort.GetParameter("ReadStatusPort").Value;
        }

        /// <summary>
        /// Follows the port's first HILPDU child to its ECUFrameRef and hands the XCP decision to
        /// IsFrameUsedForXCP with the same node and K-matrix data.
        /// </summary>
        private static bool IsHilPortUsedForXCP(IElementSuperUser hilPort, IDataStructureSuperUser torneTecNodeData, IKMatrixData kMatrixData)
        {
            IElement pduConnection = hilPort.GetChildren(EElementType.HILPDU)[0];
            var ecuFrame = (IObjectBase)pduConnection.GetParameter("ECUFrameRef").Value;
            return IsFrameUsedForXCP(ecuFrame, torneTecNodeData, kMatrixData);
        }
        private static bool GetIsUsedAsAliveCounter(IElementSuperUser hilPort)
        {
            return (bool)hilPort.GetParameter("IsUsedAsAliveCounter").Value;
        }

        /// <summary>
        /// Resolves the coding the same way as SetPhysicalValueParameters and returns its
        /// IsPhysicalDataTypeUsable flag.
        /// </summary>
        private static bool IsPhysicalDataTypeUsable(IElementSuperUser hilSignal, IKMatrixData kMatrixData)
        {
            var signalRelations = kMatrixData.Entities.Signal.Relations;
            var codingData = kMatrixData.Entities.Coding.Data;
            var signal = hilSignal.GetParameter("ECUSignalRef").Value as IObjectBase;
            var coding = signalRelations.IsParentOfKMatrixCoding.Children(signal).First();
            return codingData.IsPhysicalDataTypeUsable.GetValue(coding).Value;
        }

        /// <summary>
        /// Returns null unless the coding allows a physical data type and has a conversion type.
        /// Identical and Lookup return the coded value unchanged, Linear computes a new value, and
        /// any other conversion type yields null.
        /// </summary>
        internal object GetPhysicalValue(object codedValue, IObjectBase coding)
        {
            var codingData = kMatrixData.Entities.Coding.Data;
            object value = null;
            if (codingData.IsPhysicalDataTypeUsable.GetValue(coding).Value)
            {
                var conversionType = codingData.CodedToPhysConversionType.GetValue(coding);
                if (conversionType != null)
                {
                    ECodedToPhysConversionType type = codingData.CodedToPhysConversionType.GetValue(coding).Value;
                    switch (type)
                    {
                        case ECodedToPhysConversionType.Identical:
                            value = codedValue;
                            break;

                        case ECodedToPhysConversionType.Linear:
                            double n0 = 0;
                            double n1 = 0;

                            // Both N0 and N1 must be present and parse as floats with
                            // formatProvider; if either is missing or cannot be parsed, the result
                            // is null rather than an exception.
                            if (codingData.N0.GetValue(coding) != null && codingData.N1.GetValue(coding) != null &&
                                double.TryParse(codingData.N0.GetValue(coding).ToString(), NumberStyles.Float, formatProvider, out n0) &&
                                double.TryParse(codingData.N1.GetValue(coding).ToString(), NumberStyles.Float, formatProvider, out n1))
                            {
                                // linear conversion
                                double result = (Convert.ToDouble(codedValue, formatProvider) * n1) + n0;

                                // The result is coded * N1 + N0; for a coded value of 100 with N1
                                // = 0.5 and N0 = -40, it is 10. CastValue receives the result by
                                // reference together with the physical data type, and whatever it
                                // leaves there is returned as a boxed double.
                                EDataTypes physDataType = codingData.PhysicalDataType.GetValue(coding).Value;

                                CastValue(physDataType, ref result);

                                value = result;
                            }
                            else
                            {
                                // can't calculate physical value because of missing or invalid n0 and n1 values
                                value = null;
                            }
                            break;

                        case ECodedToPhysConversionType.Lookup:
                            value = codedValue;
                            break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// True if either direction's raw data generation flag is set on the frame; TX is read only
        /// when RX is false.
        /// </summary>
        private static bool IsTXOrRXRawDataAccess(IElementSuperUser hilFrame)
        {
            return IsRXRawDataAccess(hilFrame) || IsTXRawDataAccess(hilFrame);
        }

        /// <summary>
        /// A frame counts as static when its triggering type is one of the six FIBEX static types.
        /// For CHANNEL_SPECIFIC frames, the channel 2 triggering type is checked instead; every
        /// other type returns false.
        /// </summary>
        private static bool IsStatic(IElementSuperUser hilFrame, IKMatrixData kMatrixData)
        {
            var frameData = kMatrixData.Entities.Frame.Data;
            var frame = (IObjectBase)hilFrame.GetParameter("ECUFrameRef").Value;
            EFrameTriggeringType type = frameData.FrameTriggeringType.GetValue(frame).Value;

            if (type == EFrameTriggeringType.CHANNEL_SPECIFIC)
            {
                type = frameData.FrameTriggeringTypeCh2.GetValue(frame).Value;
            }

            switch (type)
            {
                case EFrameTriggeringType.FIBEX_ST_ChannelA:
                case EFrameTriggeringType.FIBEX_ST_ChannelB:
                case EFrameTriggeringType.FIBEX_ST_AndDY_FrameFilterOnly:
                case EFrameTriggeringType.FIBEX_ST__ChannelFilterOnly:
                case EFrameTriggeringType.FIBEX_ST_ChannelMask:
                case EFrameTriggeringType.FIBEX_ST_AndDY:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The FlexRayKeyFrameType parameter must hold an EFlexRayKeySlotType, and any value other
        /// than NoKeySlot marks a key frame.
        /// </summary>
        private static bool IsKeyFrame(IElementSuperUser hilFrame)
        {
            var keyslottype = (EFlexRayKeySlotType)hilFrame.GetParameter("FlexRayKeyFrameType").Value;

            return keyslottype != EFlexRayKeySlotType.NoKeySlot;
        }

        private static bool GetGenerateTRCFrameVariable(IElementSuperUser hilPort)
        {
            return (bool)hilPort.GetParameter("GenerateTRCFrameVariable").Value;
        }

        /// <summary>
        /// Out ports read the TX raw data parameter from their first HILPDU child; every other port
        /// type reads the RX one.
        /// </summary>
        private static IParameter GetRawDataAccessParameter(IElementSuperUser hilPort)
        {
            IElement pduConnection = hilPort.GetChildren(EElementType.HILPDU)[0];
            if (hilPort.Type == EElementType.HILOutPort)
            {
                return pduConnection.GetParameter("TXRawDataSLGeneration");
            }
            return pduConnection.GetParameter("RXRawDataSLGeneration");
        }

        /// <summary>
        /// Picks the TX or RX CRC id by port direction, like GetRawDataAccessParameter; any
        /// non-null id on the first HILPDU means CRC is used.
        /// </summary>
        private static bool IsUsedForCRC(IElementSuperUser hilPort)
        {
            // RxCRCAlgorithmId
            string crcName = (hilPort.Type == EElementType.HILOutPort) ? "TXCRCAlgorithmId" : "RXCRCAlgorithmId";

            IElement pdu = hilPort.GetChildren(EElementType.HILPDU)[0];
            return pdu.GetParameter(crcName).Value != null;
        }

        /// <summary>
        /// Returns null when the port has no signal instances. Otherwise it returns the first HIL
        /// signal parent of the first signal instance.
        /// </summary>
        private static IElement GetHilSignal(IElementSuperUser hilPort)
        {
            IList<IElement> hilSignalInstances = hilPort.GetChildren(EElementType.HILSignalInstance);
            if ((hilSignalInstances != null) && (hilSignalInstances.Count > 0))
            {
                // The first signal instance must have at least one HILSignal parent, or the index
                // throws.
                return hilSignalInstances[0].GetParents(EElementType.HILSignal)[0];
            }
            return null;
        }

        /// <summary>
        /// Reads the flag from the frame element itself, unlike GetRawDataAccessParameter, which
        /// reads the same-named parameter from the PDU.
        /// </summary>
        private static bool IsRXRawDataAccess(IElementSuperUser hilFrame)
        {
            return (bool)hilFrame.GetParameter("RXRawDataSLGeneration").Value;
        }

        private static bool IsTXRawDataAccess(IElementSuperUser hilFrame)
        {
            return (bool)hilFrame.GetParameter("TXRawDataSLGeneration").Value;
        }

        /// <summary>
        /// Only the first HIL cluster is checked for an XCP master id.
        /// </summary>
        private static bool IsXCPMasterDefined(IDataStructureSuperUser torneTecNodeData)
        {
            // Requires at least one HILCluster; otherwise the index throws.
            IElement hilCluster = torneTecNodeData.GetElements(EElementType.HILCluster)[0];
            return hilCluster.GetParameter("XCPMasterNodeId").Value != null;
        }

        /// <summary>
        /// True for XCP content on either the static or the dynamic part; all other content types
        /// return false.
        /// </summary>
        private static bool IsXCPContentType(IObjectBase ECUFrame, IKMatrixData kMatrixData)
        {
            var frameData = kMatrixData.Entities.Frame.Data;
            var contentType = frameData.FrameContentType.GetValue(ECUFrame).Value;
            return contentType == EFrameContentType.XCPOnDynamicPart ||
                   contentType == EFrameContentType.XCPOnStaticPart;
        }

        /// <summary>
        /// Creates a CRCAlgorithm element with the given id and rejects a null, empty or
        /// all-whitespace name with an argument exception. It then sets Name, Index and IsUsed and
        /// connects the element under the parent by element id.
        /// </summary>
        private IElement CreateAlgorithmDefinition(string id, string name, int index, bool isUsed, IElement parent)
        {
            // create communication element
            IElement ret = m_torneTecNodeData.CreateElement(id, EElementType.CRCAlgorithm);

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name.Trim().Length == 0)
            {
                throw new ArgumentException("The string contains whitespaces or is empty.", "name");
            }

            SetParameter(ret, "Name", name);
            SetParameter(ret, "Index", index);
            SetParameter(ret, "IsUsed", isUsed);
            m_torneTecNodeData.ConnectElements(parent.Id, ret.Id);

            return ret;
        }

        /// <summary>
        /// Works on the first CRCDataStructure below the first ProjectSettings element. Each
        /// definition's IsUsed becomes true exactly when its Index appears as an RX or TX CRC id on
        /// any HILPDU. For example, PDUs referencing ids 2 and 5 mark the definitions with Index 2
        /// and 5 as used and all others as unused.
        /// </summary>
        internal static void RebuildCRCAlgorithmList(IDataStructureSuperUser torneTecNodeData)
        {
            // Get CRCAlgorithmList
            IElement projectSettings = torneTecNodeData.GetElements(EElementType.ProjectSettings)[0];
            IElement crcAlgorithmList = projectSettings.GetChildren(EElementType.CRCDataStructure)[0];

            // Get CRCAlgorithmDefinitions
            IList<IElement> crcDefinitions = crcAlgorithmList.GetChildren(EElementType.CRCAlgorithm);

            // Get PDUConnections
            ICollection<int> usedIndexes = GetUsedCRCAlgorithmIds(torneTecNodeData);
            foreach (var definition in crcDefinitions)
            {
                SetParameter(definition, "IsUsed", usedIndexes.Contains(GetParameter<int>(definition, "Index")));
            }
        }

        /// <summary>
        /// Collects distinct RX and TX CRC algorithm ids across all HILPDU elements, in first-seen
        /// order. Values that are null or not boxed ints are skipped by the as-cast, and a linear
        /// Contains check filters duplicates.
        /// </summary>
        private static ICollection<int> GetUsedCRCAlgorithmIds(IDataStructureSuperUser torneTecNodeData)
        {
            // Get PDUConnections
            IList<IElementSuperUser> pduConnections = torneTecNodeData.GetElements(EElementType.HILPDU);

            List<int> usedIndexes = new List<int>();
            foreach (var pduConnection in pduConnections)
            {
                Nullable<int> rxId = pduConnection.GetParameter("RXCRCAlgorithmId").Value as Nullable<int>;
                if (rxId != null && !usedIndexes.Contains(rxId.Value))
                {
                    usedIndexes.Add(rxId.Value);
                }

                Nullable<int> txId = pduConnection.GetParameter("TXCRCAlgorithmId").Value as Nullable<int>;
                if (txId != null && !usedIndexes.Contains(txId.Value))
                {
                    usedIndexes.Add(txId.Value);
                }
            }

            return usedIndexes;
        }

        /// <summary>
        /// The margin is gdStaticSlot * factor * gdMacrotick, rounded up to a whole number; for
        /// example, 20 * 1.5 * 1.375 = 41.25 gives 42. Convert.ToInt32 throws OverflowException if
        /// the rounded value exceeds the int range.
        /// </summary>
        public static int FreeSpaceBeforeSlot(double gdStaticSlot, double gdMacrotick, double TXSlotSafetyMarginFactor)
        {
            return Convert.ToInt32(Math.Ceiling(gdStaticSlot * TXSlotSafetyMarginFactor * gdMacrotick), formatProvider);
        }

        /// <summary>
        /// Works like FreeSpaceBeforeSlot but multiplies by (1 + factor), so a factor of 0.5 scales
        /// the slot by 1.5: 20 * 1.5 * 1.375 = 41.25 becomes 42.
        /// </summary>
        public static int FreeSpaceAfterSlot(double gdStaticSlot, double gdMacrotick, double RXSlotSafetyMarginFactor)
        {
            return Convert.ToInt32(Math.Ceiling(gdStaticSlot * (1.0 + RXSlotSafetyMarginFactor) * gdMacrotick), formatProvider);
        }

        /// <summary>
        /// Uses a fixed TX safety factor of 1.5 and never returns less than 10. Example:
        /// gdStaticSlot 4 and gdMacrotick 1 give 6, so 10 is returned; 20 and 1.375 give 42, which
        /// is returned.
        /// </summary>
        public static int FreeSpaceBeforeStaticPartEnd(double gdStaticSlot, double gdMacrotick)
        {
            int iFreeSpaceBeforeStaticPartEnd = 10;
            int iFreeSpaceBeforeSlot = FreeSpaceBeforeSlot(gdStaticSlot, gdMacrotick, 1.5);
            if (iFreeSpaceBeforeSlot > iFreeSpaceBeforeStaticPartEnd)
            {
                iFreeSpaceBeforeStaticPartEnd = iFreeSpaceBeforeSlot;
            }
            return iFreeSpaceBeforeStaticPartEnd;
        }

        /// <summary>
        /// Multiplies the task count by the board's factor, rounds with Convert.ToInt32 (to
        /// nearest, ties to even), subtracts the board's cycle-end reserve and clamps the result at
        /// 0. With a factor of 2.5, three tasks and a reserve of 5, 7.5 rounds to 8 and gives 3;
        /// with a reserve of 10, the negative result becomes 0. Unlisted board types use the timing
        /// constants of the first case.
        /// </summary>
        public static int FreeSpaceAfterStaticPartStart(uint TaskCount, ESupportedBoardType boardType)
        {
            int iFreeSpaceAfterStaticPartStart;
            double freeSpaceAfterCycleStartFactor;
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    freeSpaceAfterCycleStartFactor = DS1005Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                case ESupportedBoardType.DS1006:
                    freeSpaceAfterCycleStartFactor = DS1006Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                case ESupportedBoardType.DS1401:
                    freeSpaceAfterCycleStartFactor = DS1401Timing.FreeSpaceAfterCycleStartFactor;
                    break;
                case ESupportedBoardType.SCALEXIO:
                    freeSpaceAfterCycleStartFactor = SCALEXIOTiming.FreeSpaceAfterCycleStartFactor;
                    break;
                default:
                    freeSpaceAfterCycleStartFactor = DS1005Timing.FreeSpaceAfterCycleStartFactor;
                    break;
            }
            iFreeSpaceAfterStaticPartStart = Convert.ToInt32(TaskCount * freeSpaceAfterCycleStartFactor) - FreeSpaceBeforeCycleEnd(boardType);
            if (iFreeSpaceAfterStaticPartStart <= 0)
            {
                iFreeSpaceAfterStaticPartStart = 0;
            }
            return iFreeSpaceAfterStaticPartStart;
        }

        /// <summary>
        /// Returns the board's fixed cycle-end reserve, which FreeSpaceAfterStaticPartStart also
        /// subtracts; unlisted board types use the same constant as the first case.
        /// </summary>
        public static int FreeSpaceBeforeCycleEnd(ESupportedBoardType boardType)
        {
            int iFreeSpaceBeforeCycleEnd;
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    iFreeSpaceBeforeCycleEnd = DS1005Timing.FreeSpaceBeforeCycleEnd;
                    break;
                case ESupportedBoardType.DS1006:
                    iFreeSpaceBeforeCycleEnd = DS1006Timing.FreeSpaceBeforeCycleEnd;
                    break;
                case ESupportedBoardType.DS1401:
                    iFreeSpaceBeforeCycleEnd = DS1401Timing.FreeSpaceBeforeCycleEnd;
                    break;
                case ESupportedBoardType.SCALEXIO:
                    iFreeSpaceBeforeCycleEnd = SCALEXIOTiming.FreeSpaceBeforeCycleEnd;
                    break;
                default:
                    iFreeSpaceBeforeCycleEnd = DS1005Timing.FreeSpaceBeforeCycleEnd;
                    break;
            }
            return iFreeSpaceBeforeCycleEnd;
        }

        /// <summary>
        /// Uses FreeSpaceAfterSlot with factor 0.5, which scales the slot by 1.5, and never returns
        /// less than 10. gdStaticSlot 4 with gdMacrotick 1 gives 6, so 10 is returned, while 20
        /// with 1.375 gives 42.
        /// </summary>
        public static int FreeSpaceAfterDynamicPartStart(double gdStaticSlot, double gdMacrotick)
        {
            int iFreeSpaceAfterDynamicPartStart = 10;
            int iFreeSpaceAfterSlot = FreeSpaceAfterSlot(gdStaticSlot, gdMacrotick, 0.5);
            if (iFreeSpaceAfterSlot > iFreeSpaceAfterDynamicPartStart)
            {
                iFreeSpaceAfterDynamicPartStart = iFreeSpaceAfterSlot;
            }
            return iFreeSpaceAfterDynamicPartStart;
        }
    }
}
