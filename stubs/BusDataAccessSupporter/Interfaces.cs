// Stand-in for the interfaces of the outside bus data access supporter
// (torneTec.Bus.Common.BusDataAccessSupporter.Interfaces and its FlexRayDataModel namespace): the KMatrix data
// with its entities, property accessors (Data) and relation accessors (Relations), as the migrator uses them.
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Filter;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporter.Interfaces
{
    public interface IBusDataAccessSupporter
    {
        IFlexRayDataModelAccess FlexRayDataModel { get; }
    }

    public interface IFlexRayDataModelAccess
    {
        IKMatrixData KMatrixData(IPartitionFilterSet partitionFilterSet);
    }
}

namespace torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel
{
    public interface IKMatrixData
    {
        KMatrixEntities Entities { get; }
    }

    public interface IKMatrixRootData
    {
        IDataAccessor<string> ECUNetworkFileFormat { get; }
        IDataAccessor<string> ECUNetworkFileVersion { get; }
        IDataAccessor<bool?> ECUNetworkFileIsPDUBased { get; }
    }

    public interface IKMatrixElementData
    {
        IDataAccessor<string> Id { get; }
        IDataAccessor<string> FibexId { get; }
        IDataAccessor<string> ShortName { get; }
    }

    public interface IKMatrixAbstractNamedElementData
    {
        IDataAccessor<string> DescriptionDe { get; }
        IDataAccessor<string> DescriptionEn { get; }
        IDataAccessor<string> LongNameDe { get; }
        IDataAccessor<string> LongNameEn { get; }
    }

    public interface IKMatrixFrameData
    {
        IDataAccessor<string> ShortName { get; }
        IDataAccessor<int?> SlotId { get; }
        IDataAccessor<bool?> IsSyncFrame { get; }
        IDataAccessor<bool?> IsStartUpFrame { get; }
        IDataAccessor<EFrameContentType?> FrameContentType { get; }
        IDataAccessor<EFrameTriggeringType?> FrameTriggeringType { get; }
        IDataAccessor<EFrameTriggeringType?> FrameTriggeringTypeCh2 { get; }
        IDataAccessor<uint?> PayloadLength { get; }
    }

    public interface IKMatrixLPDUData
    {
        IDataAccessor<string> ShortName { get; }
        IDataAccessor<uint?> Offset { get; }
        IDataAccessor<int?> BaseCycle { get; }
        IDataAccessor<int?> CycleRepetition { get; }
        IDataAccessor<uint?> PayloadLength { get; }
        IDataAccessor<EFrameContentType?> FrameContentType { get; }
        IDataAccessor<bool?> IsDynamicFlexRayFrame { get; }
    }

    public interface IKMatrixSignalData
    {
        IDataAccessor<string> ShortName { get; }
    }

    public interface IKMatrixSignalInstanceData
    {
        IDataAccessor<bool?> InCycleRepeated { get; }
        IDataAccessor<int?> BitPosition { get; }
    }

    public interface IKMatrixCodingData
    {
        IDataAccessor<EDataTypes?> CodedDataType { get; }
        IDataAccessor<uint?> CodedBitLength { get; }
        IDataAccessor<bool?> InvalidValueCorrectness { get; }
        IDataAccessor<bool?> IsPhysicalDataTypeUsable { get; }
        IDataAccessor<ECodedToPhysConversionType?> CodedToPhysConversionType { get; }
        IDataAccessor<double?> N0 { get; }
        IDataAccessor<double?> N1 { get; }
        IDataAccessor<EDataTypes?> PhysicalDataType { get; }
    }

    public interface IKMatrixChannelData
    {
        IDataAccessor<string> Id { get; }
        IDataAccessor<string> FlexRayChannelName { get; }
    }

    public interface IKMatrixECUData
    {
        IDataAccessor<string> Id { get; }
        IDataAccessor<string> ShortName { get; }
    }

    public interface IKMatrixSubFrameData
    {
        IDataAccessor<ESubPDUType?> SubPDUType { get; }
        IDataAccessor<EFrameTriggeringType?> FrameTriggeringType { get; }
        IDataAccessor<uint?> SwitchCode { get; }
    }

    public interface IKMatrixAbsolutelyScheduledTimingData
    {
        IDataAccessor<short?> PDUUpdateBitPosition { get; }
        IDataAccessor<ushort?> PDUPosition { get; }
    }

    public interface IKMatrixClusterData : IKMatrixAbstractNamedElementData, IKMatrixElementData
    {
        IDataAccessor<string> BitCountingPolicy { get; }
        IDataAccessor<uint?> DynamicPartLength { get; }
        IDataAccessor<uint?> GColdStartAttempts { get; }
        IDataAccessor<uint?> GListenNoise { get; }
        IDataAccessor<uint?> GMacroInitialOffset { get; }
        IDataAccessor<uint?> GMacroPerCycle { get; }
        IDataAccessor<uint?> GMaxPayloadLengthDynamic { get; }
        IDataAccessor<uint?> GMaxWithoutClockCorrectionFatal { get; }
        IDataAccessor<uint?> GMaxWithoutClockCorrectionPassive { get; }
        IDataAccessor<uint?> GNetworkManagementVectorLength { get; }
        IDataAccessor<uint?> GNumberOfMinislots { get; }
        IDataAccessor<uint?> GNumberOfStaticSlots { get; }
        IDataAccessor<uint?> GOffsetCorrectionStart { get; }
        IDataAccessor<uint?> GPayloadLengthStatic { get; }
        IDataAccessor<uint?> GSyncNodeMax { get; }
        IDataAccessor<uint?> GdActionPointOffset { get; }
        IDataAccessor<double?> GdBit { get; }
        IDataAccessor<uint?> GdCASRxLowMax { get; }
        IDataAccessor<double?> GdCycle { get; }
        IDataAccessor<uint?> GdDynamicSlotIdlePhase { get; }
        IDataAccessor<double?> GdMacrotick { get; }
        IDataAccessor<uint?> GdMinislot { get; }
        IDataAccessor<uint?> GdMinislotActionPointOffset { get; }
        IDataAccessor<uint?> GdNIT { get; }
        IDataAccessor<double?> GdSampleClockPeriod { get; }
        IDataAccessor<uint?> GdStaticSlot { get; }
        IDataAccessor<uint?> GdSymbolWindow { get; }
        IDataAccessor<uint?> GdTSSTransmitter { get; }
        IDataAccessor<uint?> GdWakeupSymbolRxIdle { get; }
        IDataAccessor<uint?> GdWakeupSymbolRxLow { get; }
        IDataAccessor<uint?> GdWakeupSymbolRxWindow { get; }
        IDataAccessor<uint?> GdWakeupSymbolTxIdle { get; }
        IDataAccessor<uint?> GdWakeupSymbolTxLow { get; }
        IDataAccessor<uint?> NumberOfCycles { get; }
        IDataAccessor<uint?> NumberOfDynamicCycles { get; }
        IDataAccessor<uint?> NumberOfStaticCycles { get; }
        IDataAccessor<string> Physical { get; }
        IDataAccessor<string> PhysicalLayer { get; }
        IDataAccessor<string> PhysicalVersion { get; }
        IDataAccessor<string> SingleChannelCRCSelection { get; }
        IDataAccessor<double?> Speed { get; }
        IDataAccessor<uint?> StaticPartLength { get; }
    }

    public interface IKMatrixRootRelations
    {
        IRelationAccessor IsParentOfKMatrixCluster { get; }
    }

    public interface IKMatrixClusterRelations
    {
        IRelationAccessor IsParentOfKMatrixChannel { get; }
        IRelationAccessor IsParentOfKMatrixECU { get; }
    }

    public interface IKMatrixECURelations
    {
        IRelationAccessor IsParentOfKMatrixInPort { get; }
        IRelationAccessor IsParentOfKMatrixOutPort { get; }
    }

    public interface IKMatrixFrameRelations
    {
        IRelationAccessor IsChildOfKMatrixLPDU { get; }
        IRelationAccessor IsChildOfKMatrixInPort { get; }
        IRelationAccessor IsChildOfKMatrixOutPort { get; }
        IRelationAccessor IsParentOfKMatrixSignalInstance { get; }
        IRelationAccessor IsParentOfKMatrixFrameMultiplexer { get; }
        IRelationAccessor IsParentOfKMatrixAbsolutelyScheduledTiming { get; }
    }

    public interface IKMatrixLPDURelations
    {
        IRelationAccessor IsParentOfKMatrixFrame { get; }
    }

    public interface IKMatrixAbstractPortRelations
    {
        IRelationAccessor IsChildOfKMatrixChannel { get; }
        IRelationAccessor IsChildOfKMatrixECU { get; }
        IRelationAccessor IsParentOfKMatrixSignalInstance { get; }
        IRelationAccessor IsParentOfKMatrixFrame { get; }
        IRelationAccessor IsParentOfKMatrixLPDU { get; }
    }

    public interface IKMatrixInPortRelations
    {
    }

    public interface IKMatrixOutPortRelations
    {
        IRelationAccessor IsChildOfKMatrixChannel { get; }
        IRelationAccessor IsChildOfKMatrixECU { get; }
    }

    public interface IKMatrixSignalRelations
    {
        IRelationAccessor IsParentOfKMatrixSignalInstance { get; }
        IRelationAccessor IsParentOfKMatrixCoding { get; }
    }

    public interface IKMatrixSignalInstanceRelations
    {
        IRelationAccessor IsChildOfKMatrixFrame { get; }
        IRelationAccessor IsChildOfKMatrixSubFrame { get; }
        IRelationAccessor IsChildOfKMatrixSignal { get; }
        IRelationAccessor IsChildOfKMatrixInPort { get; }
        IRelationAccessor IsChildOfKMatrixOutPort { get; }
    }

    public interface IKMatrixSubFrameRelations
    {
        IRelationAccessor IsChildOfKMatrixFrameMultiplexer { get; }
        IRelationAccessor IsParentOfKMatrixSignalInstance { get; }
    }

    public interface IKMatrixFrameMultiplexerRelations
    {
        IRelationAccessor IsChildOfKMatrixFrame { get; }
        IRelationAccessor IsParentOfKMatrixSubFrame { get; }
    }
}
