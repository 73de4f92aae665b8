// Stand-in for the outside bus data access supporter (torneTec.Bus.Common.BusDataAccessSupporter): an
// in-memory KMatrix. Objects are generated per entity and kept by id; property values are kept per object and
// property name, so an accessor read on another entity's object gives that object's value; a relation between
// two entities is one set of links that both directions (IsParentOfKMatrixB on A, IsChildOfKMatrixA on B) read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Filter;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporter
{
    public class BusDataAccess : IBusDataAccessSupporter, IFlexRayDataModelAccess
    {
        private readonly KMatrix kMatrix = new KMatrix();

        public IFlexRayDataModelAccess FlexRayDataModel
        {
            get { return this; }
        }

        public IKMatrixData KMatrixData(IPartitionFilterSet partitionFilterSet)
        {
            return kMatrix;
        }
    }

    public class KMatrix : IKMatrixData
    {
        private readonly KMatrixEntities entities = new KMatrixEntities();

        public KMatrixEntities Entities
        {
            get { return entities; }
        }
    }

    /// <summary>An object of the KMatrix, of one entity kind.</summary>
    public class KMatrixObject : IObjectBase
    {
        internal KMatrixObject(string kind, string id)
        {
            Kind = kind;
            Id = id;
        }

        internal string Kind { get; private set; }
        internal string Id { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }

    internal class KMatrixStore
    {
        internal readonly List<KMatrixObject> Objects = new List<KMatrixObject>();
        internal readonly Dictionary<Tuple<IObjectBase, string>, object> Values = new Dictionary<Tuple<IObjectBase, string>, object>();
        internal readonly Dictionary<Tuple<IObjectBase, string>, bool> Settable = new Dictionary<Tuple<IObjectBase, string>, bool>();
        internal readonly Dictionary<string, List<Tuple<IObjectBase, IObjectBase>>> Links = new Dictionary<string, List<Tuple<IObjectBase, IObjectBase>>>();
        internal readonly Dictionary<string, IAbstractBusEntity> Entities = new Dictionary<string, IAbstractBusEntity>();
        internal KMatrixAccessors Accessors;
    }

    public class KMatrixEntities
    {
        private readonly KMatrixStore store = new KMatrixStore();

        public KMatrixEntities()
        {
            store.Accessors = new KMatrixAccessors(store);
            Root = new KMatrixEntity<IKMatrixRootData, IKMatrixRootRelations>(store, "Root");
            Cluster = new KMatrixEntity<IKMatrixClusterData, IKMatrixClusterRelations>(store, "Cluster");
            Channel = new KMatrixEntity<IKMatrixChannelData, KMatrixRelations>(store, "Channel");
            ECU = new KMatrixEntity<IKMatrixECUData, IKMatrixECURelations>(store, "ECU");
            Frame = new KMatrixEntity<IKMatrixFrameData, IKMatrixFrameRelations>(store, "Frame");
            LPDU = new KMatrixEntity<IKMatrixLPDUData, IKMatrixLPDURelations>(store, "LPDU");
            Signal = new KMatrixEntity<IKMatrixSignalData, IKMatrixSignalRelations>(store, "Signal");
            SignalInstance = new KMatrixEntity<IKMatrixSignalInstanceData, IKMatrixSignalInstanceRelations>(store, "SignalInstance");
            AbstractPort = new KMatrixEntity<IKMatrixElementData, IKMatrixAbstractPortRelations>(store, "AbstractPort", "InPort", "OutPort");
            InPort = new KMatrixEntity<IKMatrixElementData, IKMatrixInPortRelations>(store, "InPort");
            OutPort = new KMatrixEntity<IKMatrixElementData, IKMatrixOutPortRelations>(store, "OutPort");
            Element = new KMatrixEntity<IKMatrixElementData, KMatrixRelations>(store, "Element");
            Coding = new KMatrixEntity<IKMatrixCodingData, KMatrixRelations>(store, "Coding");
            SubFrame = new KMatrixEntity<IKMatrixSubFrameData, IKMatrixSubFrameRelations>(store, "SubFrame");
            FrameMultiplexer = new KMatrixEntity<IKMatrixElementData, IKMatrixFrameMultiplexerRelations>(store, "FrameMultiplexer");
            AbsolutelyScheduledTiming = new KMatrixEntity<IKMatrixAbsolutelyScheduledTimingData, KMatrixRelations>(store, "AbsolutelyScheduledTiming");
        }

        public KMatrixEntity<IKMatrixRootData, IKMatrixRootRelations> Root { get; private set; }
        public KMatrixEntity<IKMatrixClusterData, IKMatrixClusterRelations> Cluster { get; private set; }
        public KMatrixEntity<IKMatrixChannelData, KMatrixRelations> Channel { get; private set; }
        public KMatrixEntity<IKMatrixECUData, IKMatrixECURelations> ECU { get; private set; }
        public KMatrixEntity<IKMatrixFrameData, IKMatrixFrameRelations> Frame { get; private set; }
        public KMatrixEntity<IKMatrixLPDUData, IKMatrixLPDURelations> LPDU { get; private set; }
        public KMatrixEntity<IKMatrixSignalData, IKMatrixSignalRelations> Signal { get; private set; }
        public KMatrixEntity<IKMatrixSignalInstanceData, IKMatrixSignalInstanceRelations> SignalInstance { get; private set; }
        public KMatrixEntity<IKMatrixElementData, IKMatrixAbstractPortRelations> AbstractPort { get; private set; }
        public KMatrixEntity<IKMatrixElementData, IKMatrixInPortRelations> InPort { get; private set; }
        public KMatrixEntity<IKMatrixElementData, IKMatrixOutPortRelations> OutPort { get; private set; }
        /// <summary>Every object of the KMatrix, whatever its entity.</summary>
        public KMatrixEntity<IKMatrixElementData, KMatrixRelations> Element { get; private set; }
        public KMatrixEntity<IKMatrixCodingData, KMatrixRelations> Coding { get; private set; }
        public KMatrixEntity<IKMatrixSubFrameData, IKMatrixSubFrameRelations> SubFrame { get; private set; }
        public KMatrixEntity<IKMatrixElementData, IKMatrixFrameMultiplexerRelations> FrameMultiplexer { get; private set; }
        public KMatrixEntity<IKMatrixAbsolutelyScheduledTimingData, KMatrixRelations> AbsolutelyScheduledTiming { get; private set; }
    }

    /// <summary>
    /// One entity of the KMatrix. It handles the objects of its own kind and of the kinds given to it;
    /// the Element entity handles every object.
    /// </summary>
    public class KMatrixEntity<TData, TRelations> : IBusEntity
    {
        private readonly KMatrixStore store;
        private readonly string kind;
        private readonly string[] handledKinds;
        private readonly KMatrixRelations relations;

        internal KMatrixEntity(KMatrixStore store, string kind, params string[] otherHandledKinds)
        {
            this.store = store;
            this.kind = kind;
            handledKinds = otherHandledKinds.Concat(new[] { kind }).ToArray();
            relations = new KMatrixRelations(store, kind);
            store.Entities[kind] = this;
        }

        public TData Data
        {
            get { return (TData)(object)store.Accessors; }
        }

        public TRelations Relations
        {
            get { return (TRelations)(object)relations; }
        }

        public IEnumerable<IObjectBase> TopNodes
        {
            get { return store.Objects.Where(CanHandleEntity).ToList(); }
        }

        public IObjectBase Generate(string id)
        {
            if (store.Objects.Any(o => o.Id == id))
            {
                throw new ArgumentException("An object with id " + id + " already exists.", "id");
            }
            var entity = new KMatrixObject(kind, id);
            store.Objects.Add(entity);
            store.Values[Tuple.Create((IObjectBase)entity, "Id")] = id;
            return entity;
        }

        public IObjectBase GetEntity(string id)
        {
            KMatrixObject entity = store.Objects.FirstOrDefault(o => o.Id == id && CanHandleEntity(o));
            if (entity == null)
            {
                throw new KeyNotFoundException("The " + kind + " entity has no object " + id + ".");
            }
            return entity;
        }

        public bool ContainsEntity(string id)
        {
            return store.Objects.Any(o => o.Id == id && CanHandleEntity(o));
        }

        public bool CanHandleEntity(IObjectBase entity)
        {
            var kMatrixObject = entity as KMatrixObject;
            return kMatrixObject != null && (kind == "Element" || handledKinds.Contains(kMatrixObject.Kind));
        }
    }

    /// <summary>A property of KMatrix objects, kept per object.</summary>
    public class DataAccessor<T> : IDataAccessor<T>, ISettableSettable
    {
        private readonly KMatrixStore store;
        private readonly string name;

        internal DataAccessor(KMatrixStore store, string name)
        {
            this.store = store;
            this.name = name;
        }

        public T GetValue(IObjectBase entity)
        {
            object value;
            return store.Values.TryGetValue(Tuple.Create(entity, name), out value) ? (T)value : default(T);
        }

        public void SetValue(IObjectBase entity, T value)
        {
            store.Values[Tuple.Create(entity, name)] = value;
        }

        public void SetSettable(IObjectBase entity, bool isSettable)
        {
            store.Settable[Tuple.Create(entity, name)] = isSettable;
        }
    }

    /// <summary>One direction of a relation between two entities.</summary>
    public class RelationAccessor : IRelationAccessor
    {
        private readonly List<Tuple<IObjectBase, IObjectBase>> links;
        private readonly bool fromParent;
        private readonly IAbstractBusEntity related;

        internal RelationAccessor(List<Tuple<IObjectBase, IObjectBase>> links, bool fromParent, IAbstractBusEntity related)
        {
            this.links = links;
            this.fromParent = fromParent;
            this.related = related;
        }

        public IEnumerable<IObjectBase> Children(IObjectBase parent)
        {
            return links.Where(l => (fromParent ? l.Item1 : l.Item2) == parent)
                .Select(l => fromParent ? l.Item2 : l.Item1)
                .Where(related.CanHandleEntity).ToList();
        }

        public void Add(IObjectBase child, IObjectBase parent)
        {
            Tuple<IObjectBase, IObjectBase> link = fromParent ? Tuple.Create(parent, child) : Tuple.Create(child, parent);
            if (!links.Contains(link))
            {
                links.Add(link);
            }
        }
    }

    /// <summary>The relations of one entity, named IsParentOfKMatrixX or IsChildOfKMatrixX.</summary>
    public class KMatrixRelations : IKMatrixRootRelations, IKMatrixClusterRelations, IKMatrixECURelations, IKMatrixFrameRelations,
        IKMatrixLPDURelations, IKMatrixAbstractPortRelations, IKMatrixInPortRelations, IKMatrixOutPortRelations,
        IKMatrixSignalRelations, IKMatrixSignalInstanceRelations, IKMatrixSubFrameRelations, IKMatrixFrameMultiplexerRelations
    {
        private const string ParentPrefix = "IsParentOfKMatrix";
        private const string ChildPrefix = "IsChildOfKMatrix";
        private readonly KMatrixStore store;
        private readonly string kind;

        internal KMatrixRelations(KMatrixStore store, string kind)
        {
            this.store = store;
            this.kind = kind;
        }

        public IRelationAccessor IsParentOfKMatrixCluster { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixChannel { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixECU { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixInPort { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixOutPort { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixSignalInstance { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixFrameMultiplexer { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixAbsolutelyScheduledTiming { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixFrame { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixLPDU { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixCoding { get { return Relation(); } }
        public IRelationAccessor IsParentOfKMatrixSubFrame { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixLPDU { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixInPort { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixOutPort { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixChannel { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixECU { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixFrame { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixSubFrame { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixSignal { get { return Relation(); } }
        public IRelationAccessor IsChildOfKMatrixFrameMultiplexer { get { return Relation(); } }

        private IRelationAccessor Relation([CallerMemberName] string name = null)
        {
            bool fromParent = name.StartsWith(ParentPrefix);
            string relatedKind = name.Substring(fromParent ? ParentPrefix.Length : ChildPrefix.Length);
            // In- and out-ports take part in the relations of their common abstract port.
            string key = fromParent ? PortKind(kind) + ">" + PortKind(relatedKind) : PortKind(relatedKind) + ">" + PortKind(kind);
            List<Tuple<IObjectBase, IObjectBase>> links;
            if (!store.Links.TryGetValue(key, out links))
            {
                links = new List<Tuple<IObjectBase, IObjectBase>>();
                store.Links[key] = links;
            }
            return new RelationAccessor(links, fromParent, store.Entities[relatedKind]);
        }

        private static string PortKind(string entityKind)
        {
            return entityKind == "InPort" || entityKind == "OutPort" ? "AbstractPort" : entityKind;
        }
    }

    /// <summary>The property accessors of all KMatrix entities, one per property name.</summary>
    public class KMatrixAccessors : IKMatrixRootData, IKMatrixClusterData, IKMatrixFrameData, IKMatrixLPDUData,
        IKMatrixSignalData, IKMatrixSignalInstanceData, IKMatrixCodingData, IKMatrixChannelData, IKMatrixECUData,
        IKMatrixSubFrameData, IKMatrixAbsolutelyScheduledTimingData
    {
        private readonly KMatrixStore store;
        private readonly Dictionary<string, object> accessors = new Dictionary<string, object>();

        internal KMatrixAccessors(KMatrixStore store)
        {
            this.store = store;
        }

        public IDataAccessor<string> ECUNetworkFileFormat { get { return Accessor<string>(); } }
        public IDataAccessor<string> ECUNetworkFileVersion { get { return Accessor<string>(); } }
        public IDataAccessor<bool?> ECUNetworkFileIsPDUBased { get { return Accessor<bool?>(); } }
        public IDataAccessor<string> Id { get { return Accessor<string>(); } }
        public IDataAccessor<string> FibexId { get { return Accessor<string>(); } }
        public IDataAccessor<string> ShortName { get { return Accessor<string>(); } }
        public IDataAccessor<string> DescriptionDe { get { return Accessor<string>(); } }
        public IDataAccessor<string> DescriptionEn { get { return Accessor<string>(); } }
        public IDataAccessor<string> LongNameDe { get { return Accessor<string>(); } }
        public IDataAccessor<string> LongNameEn { get { return Accessor<string>(); } }
        public IDataAccessor<int?> SlotId { get { return Accessor<int?>(); } }
        public IDataAccessor<bool?> IsSyncFrame { get { return Accessor<bool?>(); } }
        public IDataAccessor<bool?> IsStartUpFrame { get { return Accessor<bool?>(); } }
        public IDataAccessor<EFrameContentType?> FrameContentType { get { return Accessor<EFrameContentType?>(); } }
        public IDataAccessor<EFrameTriggeringType?> FrameTriggeringType { get { return Accessor<EFrameTriggeringType?>(); } }
        public IDataAccessor<EFrameTriggeringType?> FrameTriggeringTypeCh2 { get { return Accessor<EFrameTriggeringType?>(); } }
        public IDataAccessor<uint?> PayloadLength { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> Offset { get { return Accessor<uint?>(); } }
        public IDataAccessor<int?> BaseCycle { get { return Accessor<int?>(); } }
        public IDataAccessor<int?> CycleRepetition { get { return Accessor<int?>(); } }
        public IDataAccessor<bool?> IsDynamicFlexRayFrame { get { return Accessor<bool?>(); } }
        public IDataAccessor<bool?> InCycleRepeated { get { return Accessor<bool?>(); } }
        public IDataAccessor<int?> BitPosition { get { return Accessor<int?>(); } }
        public IDataAccessor<EDataTypes?> CodedDataType { get { return Accessor<EDataTypes?>(); } }
        public IDataAccessor<uint?> CodedBitLength { get { return Accessor<uint?>(); } }
        public IDataAccessor<bool?> InvalidValueCorrectness { get { return Accessor<bool?>(); } }
        public IDataAccessor<bool?> IsPhysicalDataTypeUsable { get { return Accessor<bool?>(); } }
        public IDataAccessor<ECodedToPhysConversionType?> CodedToPhysConversionType { get { return Accessor<ECodedToPhysConversionType?>(); } }
        public IDataAccessor<double?> N0 { get { return Accessor<double?>(); } }
        public IDataAccessor<double?> N1 { get { return Accessor<double?>(); } }
        public IDataAccessor<EDataTypes?> PhysicalDataType { get { return Accessor<EDataTypes?>(); } }
        public IDataAccessor<string> FlexRayChannelName { get { return Accessor<string>(); } }
        public IDataAccessor<ESubPDUType?> SubPDUType { get { return Accessor<ESubPDUType?>(); } }
        public IDataAccessor<uint?> SwitchCode { get { return Accessor<uint?>(); } }
        public IDataAccessor<short?> PDUUpdateBitPosition { get { return Accessor<short?>(); } }
        public IDataAccessor<ushort?> PDUPosition { get { return Accessor<ushort?>(); } }
        public IDataAccessor<string> BitCountingPolicy { get { return Accessor<string>(); } }
        public IDataAccessor<uint?> DynamicPartLength { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GColdStartAttempts { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GListenNoise { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GMacroInitialOffset { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GMacroPerCycle { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GMaxPayloadLengthDynamic { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GMaxWithoutClockCorrectionFatal { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GMaxWithoutClockCorrectionPassive { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GNetworkManagementVectorLength { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GNumberOfMinislots { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GNumberOfStaticSlots { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GOffsetCorrectionStart { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GPayloadLengthStatic { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GSyncNodeMax { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdActionPointOffset { get { return Accessor<uint?>(); } }
        public IDataAccessor<double?> GdBit { get { return Accessor<double?>(); } }
        public IDataAccessor<uint?> GdCASRxLowMax { get { return Accessor<uint?>(); } }
        public IDataAccessor<double?> GdCycle { get { return Accessor<double?>(); } }
        public IDataAccessor<uint?> GdDynamicSlotIdlePhase { get { return Accessor<uint?>(); } }
        public IDataAccessor<double?> GdMacrotick { get { return Accessor<double?>(); } }
        public IDataAccessor<uint?> GdMinislot { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdMinislotActionPointOffset { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdNIT { get { return Accessor<uint?>(); } }
        public IDataAccessor<double?> GdSampleClockPeriod { get { return Accessor<double?>(); } }
        public IDataAccessor<uint?> GdStaticSlot { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdSymbolWindow { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdTSSTransmitter { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdWakeupSymbolRxIdle { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdWakeupSymbolRxLow { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdWakeupSymbolRxWindow { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdWakeupSymbolTxIdle { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> GdWakeupSymbolTxLow { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> NumberOfCycles { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> NumberOfDynamicCycles { get { return Accessor<uint?>(); } }
        public IDataAccessor<uint?> NumberOfStaticCycles { get { return Accessor<uint?>(); } }
        public IDataAccessor<string> Physical { get { return Accessor<string>(); } }
        public IDataAccessor<string> PhysicalLayer { get { return Accessor<string>(); } }
        public IDataAccessor<string> PhysicalVersion { get { return Accessor<string>(); } }
        public IDataAccessor<string> SingleChannelCRCSelection { get { return Accessor<string>(); } }
        public IDataAccessor<double?> Speed { get { return Accessor<double?>(); } }
        public IDataAccessor<uint?> StaticPartLength { get { return Accessor<uint?>(); } }

        private DataAccessor<T> Accessor<T>([CallerMemberName] string name = null)
        {
            object accessor;
            if (!accessors.TryGetValue(name, out accessor))
            {
                accessor = new DataAccessor<T>(store, name);
                accessors[name] = accessor;
            }
            return (DataAccessor<T>)accessor;
        }
    }
}
