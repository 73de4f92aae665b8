// Stand-in for the element type definitions of the outside FlexRay data model: which parameters an
// element of each type carries. Every element also carries "ShortName".
using System.Collections.Generic;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.FlexRayMM.FlexRayDataModel
{
    internal static class ElementSchema
    {
        private const string Task = "Offset OffsetsVector WCET BaseCycle CycleRepetition TaskType FunctionWCET WCETAdjustmentFactor";

        private const string Port = "ECUPortId ECUId ECUPortRef ECURef IsMonitored IsSimulated CCMembership SLBlockGeneration " +
            "RXPayloadLengthPort TXPayloadLengthPort ReadStatusPort IsUsedAsAliveCounter GenerateTRCSignalVariable " +
            "GenerateTRCFrameVariable GenerateTRCSignalValueVariables GenerateTRCSignalValidityVariables " +
            "GenerateTRCPDUUpdateBitVariables GenerateTRCPDURawDataVariables GenerateTRCPDUCRCVariables " +
            "GenerateTRCSignalStatusVariables GenerateTRCPDUReceiveStatusVariables GenerateTRCSignalAliveCounterVariables " +
            "GenerateTRCPDUTXControlVariables AliveCounterStart AliveCounterStop AliveCounterIncrement";

        private const string Frame = "SlotId IsSyncFrame IsStartUpFrame FrameContentType FrameTriggeringType FrameTriggeringTypeCh2 PayloadLength";

        private static readonly Dictionary<EElementType, string> parameters = new Dictionary<EElementType, string>
        {
            { EElementType.EtRoot, "ECUNetworkFileName FlexRayConfigurationManagerAssemblyVersion DataManagerAssemblyVersion " +
                "TXSlotSafetyMarginFactor RXSlotSafetyMarginFactor" },
            { EElementType.HILCluster, "XCPMasterNodeId BitCountingPolicy DynamicPartLength gColdStartAttempts gListenNoise " +
                "gMacroInitialOffset gMacroPerCycle gMaxWithoutClockCorrectionFatal gMaxWithoutClockCorrectionPassive " +
                "gNetworkManagementVectorLength gNumberOfMinislots gNumberOfStaticSlots gOffsetCorrectionStart " +
                "gPayloadLengthStatic gSyncNodeMax gdActionPointOffset gdBit gdCASRxLowMax gdCycle gdDynamicSlotIdlePhase " +
                "gdMacrotick gdMinislot gdMinislotActionPointOffset gdNIT gdSampleClockPeriod gdStaticSlot gdSymbolWindow " +
                "gdTSSTransmitter gdWakeupSymbolRxIdle gdWakeupSymbolRxLow gdWakeupSymbolRxWindow gdWakeupSymbolTxIdle " +
                "gdWakeupSymbolTxLow NumberOfCycles Physical PhysicalLayer PhysicalVersion SingleChannelCRCSelection Speed " +
                "StaticPartLength" },
            { EElementType.HILNode, "BoardType IOBoardType CCType" },
            { EElementType.TASKNORMAL, Task },
            { EElementType.TASKDYNAMICPART, Task },
            { EElementType.TASKGST, Task },
            { EElementType.CN, "ConfigurationId" },
            { EElementType.ProjectSettings, "UseFillBits BufferTransmissionMode ArePhysicalDataTypesDeduced" },
            { EElementType.HILMembership, "EcuID TxCCMembership RxCCMembership MonitoringCCMembership IsInConfiguration IsInMonitoring" },
            { EElementType.HILPortMembership, "HilPort HilPortID Membership SlotID" },
            { EElementType.CRCDataStructure, "IsCrcHeaderFilePathRelativeIfPossible IsIncludePathRelativeIfPossible " +
                "IsFrameIdFilePathRelativeIfPossible CrcHeaderFilePath IncludePath FrameIdFilePath" },
            { EElementType.CRCAlgorithm, "Name Index IsUsed" },
            { EElementType.HILChannel, "FlexRayChannelName" },
            { EElementType.HILInPort, Port + " RelatedHILInPortOnTheSecondChannel" },
            { EElementType.HILOutPort, Port + " RelatedHILOutPortOnTheSecondChannel" },
            { EElementType.HILLPDU, "ECULPDUId ECULPDURef FlexRayKeyFrameType IsRXPayloadLengthManipulable " +
                "IsTXPayloadLengthManipulable CommonTXBufferMode RelatedHILLPDUOnTheSecondChannel" },
            { EElementType.HILPDU, "ECUFrameId ECUFrameRef FlexRayKeyFrameType KeySlotWasUsed RXRawDataSLGeneration " +
                "TXRawDataSLGeneration IsRXPayloadLengthManipulable IsTXPayloadLengthManipulable IgnoreUpdateBit " +
                "CommitAPIFunctionGeneration DefaultCyclicSwitchCode DefaultCyclicSwitchCode_IsUserModified " +
                "DefaultEventSwitchCode DefaultEventSwitchCode_IsUserModified RXCRCAlgorithmId TXCRCAlgorithmId " +
                "MaxNumberOfSLTXRawDataBytes MaxNumberOfSLRXRawDataBytes InitSLModelStartHWEnable InitSLModelStartSWEnable" },
            { EElementType.HILSignal, "ECUSignalId ECUSignalRef CodedDefaultValue CodedInitialValue ValidityPort " +
                "PhysicalInitialValue PhysicalDefaultValue" },
            { EElementType.HILSignalInstance, "ECUSignalInstanceId ECUSignalInstanceRef" },
            { EElementType.ECU, "ECUDisableMode" },
            { EElementType.EElementType_BusPort, "HilPortID" },
            { EElementType.EtPLDURoot, "IsTXPayloadLengthManipulable IsRXPayloadLengthManipulable" },
            { EElementType.EtPLDUInstance, "IsTXPayloadLengthManipulable IsRXPayloadLengthManipulable" },
            { EElementType.Buffer, "BufferDirection SlotId BufferTransmissionMode" },
            { EElementType.ET_TX_FRAME, Frame },
            { EElementType.ET_RX_FRAME, Frame },
        };

        /// <summary>The names of the parameters that an element of the given type carries.</summary>
        internal static IEnumerable<string> ParametersOf(EElementType type)
        {
            yield return "ShortName";
            string names;
            if (parameters.TryGetValue(type, out names))
            {
                foreach (string name in names.Split(' '))
                {
                    yield return name;
                }
            }
        }
    }
}
