// Stand-in for the outside message manager (torneTec.FlexRayMM.MessageManager.Interfaces): the delegate
// through which the migrator reports, and the message ids and priorities it uses.
namespace torneTec.FlexRayMM.MessageManager.Interfaces
{
    public delegate void SendMessage(MessageIDList messageId, MessagePriority priority, object sender, params object[] args);

    public enum MessagePriority
    {
        Error,
        Information,
        Medium,
        eHigh,
        important
    }

    /// <summary>Message ids; the cluster parameter mismatch is sent as id 911, which has no name here.</summary>
    public enum MessageIDList
    {
        DSPACEasMls_FlexRayMM_FULL_HILFrameRawdataAccessNotSupported = 1,
        FIBEXData_PerformMigration_DataPool_DataPoolSignal_WrongFrameRefId_FIBEX,
        FIBEXData_PerformMigration_DataPool_DataPoolSignal_WrongSignalId_FIBEX,
        FIBEXData_PerformMigration_DataPool_ExchangeSignal_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_Device_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_Frame_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_Frame_MissingSignal_FIBEX,
        FIBEXData_PerformMigration_Frame_PhysicalFrame_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_Frame_PhysicalSignal_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_Frame_Signal_IncorrectPortId_FIBEX,
        FIBEXData_PerformMigration_InvalidDefaultValueOfSignal,
        FIBEXData_PerformMigration_InvalidInitValueOfSignal,
        FIBEXData_PerformMigration_MasterNodeIsNotAvailable,
        FIBEXData_PerformMigration_RemoveUsedKeySlotId,
        FIBEXData_PerformMigration_UnusedKeySlotId,
        FIBEXData_PerformMigration_ValidityPortFalse,
        FIBEXData_PerformMigration_ValidityPortTrue,
        FLEXRAYOLDPROJECT_ECUREFERENCENOTFOUND,
        FLEXRAYOLDPROJECT_ECU_ELEMENT_IDMATCH,
        FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND,
        FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND_ELEMENT_SIGNAL,
        FLEXRAYOLDPROJECT_PORTREFERENCENOTFOUND,
        FLEXRAYOLDPROJECT_PORT_ELEMENT_IDMATCH,
        FLEXRAYOLDPROJECT_SIGNALINSTANCEREFERENCENOTFOUND,
        FLEXRAYOLDPROJECT_SIGNALINSTANCEREFERENCENOTFOUND_ELEMENT_SIGNAL,
        FLEXRAYOLDPROJECT_SIGNALREFERENCENOTFOUND,
        FLEXRAYOLDPROJECT_SIGNALREFERENCENOTFOUND_ELEMENT_SIGNALINSTANCE,
        FlexRayHILBusConfigurationCheckOutWCETMayEndBeyondCycleMessage,
        FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage,
        FlexRayHILBusConfigurationCheckWCTToStartPositionCheckErrorMessage,
        MSG_FRAME_SIGNAL_PAYLOAD_LENGTH_WARNING,
        MssAlgorithmSetToDefault,
        MssProjectFileWrittenWithNewerVersion,
        eMTimingCommunicationSchedulingBaseCycleLengthInvalidFix,
        eMTimingCommunicationSchedulingBaseCycleRangeInvalidFix,
        eMTimingCommunicationSchedulingCycleHasTooManyTasks,
        eMTimingCommunicationSchedulingCycleLengthInvalidFixSchedule,
        eMTimingCommunicationSchedulingCycleLengthInvalidValueFix,
        eMTimingCommunicationSchedulingOffsetTaskNameIsIncorrect,
        eMTimingCommunicationSchedulingSignalLengthOfTaskInvalid,
        eMTimingCommunicationSchedulingTaskIntersectionDetected,
        eMTimingCommunicationSchedulingTasksUniqueShortNameReferCluster
    }
}
