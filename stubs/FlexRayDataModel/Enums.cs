// Stand-in for the enumerations of the outside FlexRay data model (torneTec.FlexRayMM.FlexRayDataModel.Interfaces).
// Where the migrator's code reads one value under two names, the second name shares the first one's value.
namespace torneTec.FlexRayMM.FlexRayDataModel.Interfaces
{
    public enum EElementType
    {
        EtRoot,

        // The first cluster under the root, with its timing, protocol and XCP master settings.
        HILCluster,

        // The HIL node (cycle) that holds the tasks, the board type and the CC type.
        HILNode,

        // Task kinds: communication, application (dynamic part) and global symbolic table tasks.
        TASKNORMAL, TASKDYNAMICPART, TASKGST,

        // The computation node that carries the multiple-busses ConfigurationId.
        CN,

        // Project settings and the CC memberships below them.
        ProjectSettings, HILMembership, HILPortMembership, EtSeparateHILPortCombination,

        // CRC settings.
        CRCDataStructure, CRCAlgorithm,

        // Channels, ports, LPDUs, PDUs (frames), signals, signal instances and ECUs of the HIL model.
        HILChannel, HILInPort, HILOutPort, HILLPDU, HILPDU, HILSignal, HILSignalInstance, ECU,

        EElementType_Frame, EElementType_BusPort, EElementType_LogCom, EtRootSignal, EtPLDURoot, EtPLDUInstance,
        HILConfiguration, eReceive, eSend, eConfiguredSignalGroupInstance, ECUFrameConfigGroup, ClusterStaticSlots, Buffer,
        ET_TX_FRAME, ET_RX_FRAME
    }

    public enum EDataTypes
    {
        Int8, Int16, Int32, Int64, UInt8, UInt16, UInt32, UInt64,
        // A single float coding is read under both names.
        Float, SingleFloat = Float,
        Double, Boolean, String, SingleFloat2Pack, SingleFloat4Pack
    }

    public enum EFrameTriggeringType
    {
        // "Use the channel-2 triggering type".
        CHANNEL_SPECIFIC,
        // The six types that count as sending / static.
        eStatic, FIBEX_ST_ChannelA = eStatic, Tx_Buffer_Dynamic = eStatic,
        eStaticTransmittedTwice, FIBEX_ST_ChannelB = eStaticTransmittedTwice,
        Rx_V11x_Buffer_Dynamic_SingleChannel = eStaticTransmittedTwice,
        eDynamicReceivedIfSent, FIBEX_ST_AndDY_FrameFilterOnly = eDynamicReceivedIfSent,
        Rx_V11x_Buffer_Dynamic_DualChannel = eDynamicReceivedIfSent,
        eDynamic, FIBEX_ST__ChannelFilterOnly = eDynamic, Background = eDynamic,
        eFireAndForget, FIBEX_ST_ChannelMask = eFireAndForget, Rx_Buffer_Dynamic = eFireAndForget,
        eNmEvent, FIBEX_ST_AndDY = eNmEvent, Rx_Buffer_AllSlots = eNmEvent,
        // Switch-code triggering types of multiplexed PDUs.
        ShotCyclic, LongEventCyclic, ShotEvent, DoubleShotEvent, SingleShotCyclicAndDoubleShotEvent,
        SingleShotCyclicAndEvent
    }

    public enum EFrameContentType
    {
        EFrameContentType_Null, XCPOnDynamicPart, XCPOnStaticPart, XCPFrame
    }

    public enum EFlexRayKeySlotType { NoKeySlot, SyncFrame, StartupAndSyncFrame }

    public enum ESupportedCCType
    {
        ES992, MFR4300_FILTER_DISABLED = ES992,
        ES995, MFR4300_FILTER_ENABLED = ES995,
        MFR4200, MFR4200_FILTER_DISABLED = MFR4200,
        MFR4300, ERAY_OEM_FILTER_DISABLED = MFR4300,
        MFR4300XP, ERAY_RCP_FILTER_DISABLED = MFR4300XP,
        DS4340,
        ERay
    }

    public enum ESupportedIOBoardType { DS2671 }

    public enum ESupportedBoardType { DS1005, DS1006, DS1401, SCALEXIO }

    public enum ECommunciationTaskType
    {
        CommunicationIn, CommunicationOut, CommunicationOutEvent, CommunicationOutDynamic, CommunicationOutEventDynamic,
        FES_StartA, FES_StartB, eApplication, eECUAssemblyInput, eECUAssemblyOutput
    }

    public enum EECUDisableMode { ALWAYS, NEVER, CommunicationControllerOff }

    public enum ECodedToPhysConversionType { Identical, Linear, Lookup }

    public enum EBufferTransmissionMode { EBTMCombined, TransmitEvenIfLPDUHasNotBeenUpdated }

    public enum EBufferDirection { TxBuffer }

    public enum ESubPDUType { Normal }

    public enum EDataStructureType { torneTecFlexRayData }
}
