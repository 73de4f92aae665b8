// Stand-in for the enumerations of the outside FlexRay data model (torneTec.FlexRayMM.FlexRayDataModel.Interfaces).
// Each source file of the migrator spells these enums in its own way; spellings that the code hands from
// file to file as one thing share one value (see ../shared/notes/api-surface.md, section 5).
namespace torneTec.FlexRayMM.FlexRayDataModel.Interfaces
{
    public enum EElementType
    {
        EtRoot,

        // The first cluster under the root, with its timing, protocol and XCP master settings.
        CLUSTER,
        eCluster = CLUSTER, EElementType_Root = CLUSTER, EtFlexRayCluster = CLUSTER, FlexRayClusterTopology = CLUSTER,
        Cluster = CLUSTER, HILCluster = CLUSTER, Protocol = CLUSTER, HILFrCluster = CLUSTER, IFRMC_CC = CLUSTER,
        FlexRay_Node = CLUSTER, ET_ECU = CLUSTER,

        // The HIL node (cycle) that holds the tasks, the board type and the CC type.
        CYCLE,
        eCommunicationCluster = CYCLE, FR_DATA_ACCESS_TASK = CYCLE, HILCN = CYCLE, torneTecNode = CYCLE,
        TORNETECNode = CYCLE, Node = CYCLE, HILNode = CYCLE,

        // Task kinds: communication, application (dynamic part) and global symbolic table tasks.
        TASKNORMAL,
        eSymbolicPDU = TASKNORMAL, FR_COM_TASK = TASKNORMAL, HILPortTask = TASKNORMAL, Task = TASKNORMAL,
        TASKDYNAMICPART,
        eTransmissionTask = TASKDYNAMICPART, FR_APP_TASK = TASKDYNAMICPART,
        TASKGST,
        ePeriodicTask = TASKGST, FR_GFI_TASK = TASKGST, GlobalSymbolicTable_Task = TASKGST, ISRTask = TASKGST,

        // The computation node that carries the multiple-busses ConfigurationId.
        CN,
        HILFlexRayVA = CN, ApplicationPlatform = CN,

        // Project settings and the CC memberships below them.
        EtGeneralSettings,
        HILTestCell = EtGeneralSettings, PRJSettings = EtGeneralSettings, ProjectSettings = EtGeneralSettings,
        FlexRay_FlexRay = EtGeneralSettings,
        EtECU,
        HILMembership = EtECU, FlexRayCCMembership = EtECU,
        EtPDU,
        HILPortMembership = EtPDU,
        EtSeparateHILPortCombination,

        // CRC settings.
        EtRootCRCDataStructure,
        CRCDataStructure = EtRootCRCDataStructure, FlexRay_CRCAlgorithmContainer = EtRootCRCDataStructure,
        EtCRCDataStructure,
        FlexRay_CRCAlgorithmDefinition = EtCRCDataStructure, CRCAlgorithm = EtCRCDataStructure,

        // Channels, ports, LPDUs, PDUs (frames), signals and signal instances of the HIL model.
        FlexRayChannel,
        HILChannel = FlexRayChannel, Channel = FlexRayChannel, HILHintType = FlexRayChannel, FrNodeConfig = FlexRayChannel,
        EElementType_Port,
        HILL2RxPortInstance = EElementType_Port, HILInPort = EElementType_Port, HILPortReceiver = EElementType_Port,
        HILPhysicalEcu = EElementType_Port, ECUConfig = EElementType_Port, FR_BASIC_MSG_RECEPTION = EElementType_Port,
        EElementType_BusBlock,
        HILL2TxPortInstance = EElementType_BusBlock, HILOutPort = EElementType_BusBlock,
        FlexRay_HILOutPort = EElementType_BusBlock, HILPortTransmitter = EElementType_BusBlock,
        HILController = EElementType_BusBlock, ECUOutPortConfig = EElementType_BusBlock,
        PduToSignalInstance = EElementType_BusBlock, FR_BASIC_MSG_NOTIFICATION = EElementType_BusBlock,
        EElementType_LPDU,
        ECULPDU = EElementType_LPDU, HILLPDU = EElementType_LPDU, LPDU = EElementType_LPDU,
        FR_BASIC_HIL_LPDU_PORT = EElementType_LPDU,
        EElementType_PDU,
        HILPDU = EElementType_PDU, FlexRay_HILPDUConnection = EElementType_PDU, IECU_LPDU_PORT = EElementType_PDU,
        HILInternalECUFrameRef = EElementType_PDU, IPdu = EElementType_PDU, ECUFrame = EElementType_PDU,
        HILFrame = EElementType_PDU, eFrameInstance = EElementType_PDU, ECUFrameConfig = EElementType_PDU,
        HILSignal,
        ECUSignal = HILSignal, ECUSignalConfig = HILSignal, FlexRay_HILSignal = HILSignal,
        HILSignalInstance,
        ECUSignalInstance = HILSignalInstance, ECUSignalInstanceConfig = HILSignalInstance,
        eConfiguredSignalInstance = HILSignalInstance, FlexRay_HILPipeline = HILSignalInstance,
        EElementType_ECU,
        IECU_LPDU_OR_MCD_CHANNEL = EElementType_ECU,

        // Types without a known twin.
        EElementType_Frame, EElementType_BusPort, EElementType_LogCom, EtRootSignal, EtPLDURoot, EtPLDUInstance,
        HILConfiguration, eReceive, eSend, eConfiguredSignalGroupInstance, ECUFrameConfigGroup, ClusterStaticSlots, Buffer,
        ET_TX_FRAME, ET_RX_FRAME
    }

    public enum EDataTypes
    {
        Int8, int8_type = Int8,
        Int16, int16_type = Int16,
        Int32, int32_type = Int32,
        Int64, int64_type = Int64,
        UInt8, uint8_type = UInt8,
        UInt16, uint16_type = UInt16,
        UInt32, uint32_type = UInt32,
        UInt64, uint64_type = UInt64,
        Float, SingleFloat = Float, float_type = Float, single_type = Float,
        Double, DoubleFloat = Double, double_type = Double,
        Boolean, boolean_type = Boolean,
        String, string_type = String,
        SingleFloat2Pack,
        SingleFloat4Pack
    }

    public enum EFrameTriggeringType
    {
        // "Use the channel-2 triggering type".
        eSingleChannel, FIBEX_ST_AndDY_BothChannels = eSingleChannel, CHANNEL_SPECIFIC = eSingleChannel,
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
        EFrameContentType_Null,
        XCPOnDynamicPart, XCP_Stimulation = XCPOnDynamicPart, DEBUG = XCPOnDynamicPart,
        XCPOnStaticPart, XCP_Response = XCPOnStaticPart, CALIBRATION = XCPOnStaticPart,
        FCT_PDU, XCP_Frame = FCT_PDU
    }

    public enum EFlexRayKeySlotType
    {
        EFlexRayKeySlotType_NoKeySlot, NoAdditionalKeyFrame = EFlexRayKeySlotType_NoKeySlot, NONE = EFlexRayKeySlotType_NoKeySlot,
        EFlexRayKeySlotType_SyncFrame, SyncFrame = EFlexRayKeySlotType_SyncFrame,
        EFlexRayKeySlotType_StartupAndSyncFrame, SyncNStartupFrame = EFlexRayKeySlotType_StartupAndSyncFrame
    }

    public enum ESupportedCCType
    {
        ES992, MFR4300_FILTER_DISABLED = ES992,
        ES995, MFR4300_FILTER_ENABLED = ES995,
        MFR4200, MFR4200_FILTER_DISABLED = MFR4200,
        MFR4300, ERAY_OEM_FILTER_DISABLED = MFR4300,
        MFR4300XP, ERAY_RCP_FILTER_DISABLED = MFR4300XP,
        DS4340, ds4340 = DS4340,
        ERay
    }

    public enum ESupportedIOBoardType { DS2671, ds2671 = DS2671 }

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
