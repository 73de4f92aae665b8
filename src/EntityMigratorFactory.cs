/*
 * Builds the entity migrators for a FlexRay project migration from the data model reached through
 * the stored parameter object. CreateEntityMigrators creates one migrator for the cluster on the
 * BusCfg layer, then one each for TX and RX frames on the KMatrix layer. It fills each migrator's
 * property list through AddPropertyMigration. That helper pairs a data accessor with a FlexRay
 * parameter name and the standard mapping method, closed over the accessor's value type. The
 * factory keeps no other state, and the same parameter object is handed to every migrator it
 * creates.
 */
using System;
using System.Collections.Generic;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal.PropertyMapping;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Factory class for creating entity migrators dependent to a given migration context.
    /// </summary>
    // #15032: must not be public
    internal partial class EntityMigratorFactory
    {
        #region Fields

        #region public

        #endregion public

        #region private

        /// <summary>
        /// Set once in the constructor and passed unchanged into every EntityMigrator, so all
        /// migrators from one factory share the same migration context.
        /// </summary>
        private readonly IParameterObject parameterObject;

        #endregion private

        #endregion Fields

        #region Constructors

        #region public

        public EntityMigratorFactory(IParameterObject parameterObject)
        {
            // Stored as given; nothing is read from it until CreateEntityMigrators, which reaches
            // the data model through BDAS.FlexRayDataModel.
            this.parameterObject = parameterObject;
        }

        #endregion public

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates the migrators of every element type and layer that is migrated. The list is
        /// materialised, so that the relation pass works on the instances the first pass created.
        /// </summary>
        internal IEnumerable<EntityMigrator> CreateEntityMigrators()
        {
            // Entities supplies both the Cluster and the Frame entity used below, so both kinds of
            // migrator read the same KMatrix data.
            var entities = parameterObject.BDAS.FlexRayDataModel.KMatrixData(null).Entities;
            // The result order is fixed: the cluster migrator first, then the TX frame, then the
            // RX frame, three migrators in all.
            var entityMigrators = new List<EntityMigrator>();

            // The cluster of the node data, with the parameters that CompareClusterParameters
            // checks against the KMatrix cluster.
            var clusterData = entities.Cluster.Data;
            // The tuple keys the migrator by element type and data layer; the cluster is the one
            // entry here on the BusCfg layer.
            var cluster = new EntityMigrator(parameterObject, entities.Cluster,
                Tuple.Create(EElementType.HILCluster, EFlexRayDataLayer.BusCfg), "Cluster");
            // Each call appends one entry, so the cluster migrator ends up with 39 property
            // migrations in the order written. The parameter strings are copied exactly and their
            // casing does not always follow the accessor names: GColdStartAttempts maps to
            // "gColdStartAttempts", while BitCountingPolicy keeps its capital. No check for
            // duplicate entries is made here.
            AddPropertyMigration(cluster, clusterData.BitCountingPolicy, "BitCountingPolicy");
            AddPropertyMigration(cluster, clusterData.DynamicPartLength, "DynamicPartLength");
            AddPropertyMigration(cluster, clusterData.GColdStartAttempts, "gColdStartAttempts");
            AddPropertyMigration(cluster, clusterData.GListenNoise, "gListenNoise");
            AddPropertyMigration(cluster, clusterData.GMacroInitialOffset, "gMacroInitialOffset");
            AddPropertyMigration(cluster, clusterData.GMacroPerCycle, "gMacroPerCycle");
            AddPropertyMigration(cluster, clusterData.GMaxWithoutClockCorrectionFatal, "gMaxWithoutClockCorrectionFatal");
            AddPropertyMigration(cluster, clusterData.GMaxWithoutClockCorrectionPassive, "gMaxWithoutClockCorrectionPassive");
            AddPropertyMigration(cluster, clusterData.GNetworkManagementVectorLength, "gNetworkManagementVectorLength");
            AddPropertyMigration(cluster, clusterData.GNumberOfMinislots, "gNumberOfMinislots");
            AddPropertyMigration(cluster, clusterData.GNumberOfStaticSlots, "gNumberOfStaticSlots");
            AddPropertyMigration(cluster, clusterData.GOffsetCorrectionStart, "gOffsetCorrectionStart");
            AddPropertyMigration(cluster, clusterData.GPayloadLengthStatic, "gPayloadLengthStatic");
            AddPropertyMigration(cluster, clusterData.GSyncNodeMax, "gSyncNodeMax");
            AddPropertyMigration(cluster, clusterData.GdActionPointOffset, "gdActionPointOffset");
            AddPropertyMigration(cluster, clusterData.GdBit, "gdBit");
            AddPropertyMigration(cluster, clusterData.GdCASRxLowMax, "gdCASRxLowMax");
            AddPropertyMigration(cluster, clusterData.GdCycle, "gdCycle");
            AddPropertyMigration(cluster, clusterData.GdDynamicSlotIdlePhase, "gdDynamicSlotIdlePhase");
            AddPropertyMigration(cluster, clusterData.GdMacrotick, "gdMacrotick");
            AddPropertyMigration(cluster, clusterData.GdMinislot, "gdMinislot");
            AddPropertyMigration(cluster, clusterData.GdMinislotActionPointOffset, "gdMinislotActionPointOffset");
            AddPropertyMigration(cluster, clusterData.GdNIT, "gdNIT");
            AddPropertyMigration(cluster, clusterData.GdSampleClockPeriod, "gdSampleClockPeriod");
            AddPropertyMigration(cluster, clusterData.GdStaticSlot, "gdStaticSlot");
            AddPropertyMigration(cluster, clusterData.GdSymbolWindow, "gdSymbolWindow");
            AddPropertyMigration(cluster, clusterData.GdTSSTransmitter, "gdTSSTransmitter");
            AddPropertyMigration(cluster, clusterData.GdWakeupSymbolRxIdle, "gdWakeupSymbolRxIdle");
            AddPropertyMigration(cluster, clusterData.GdWakeupSymbolRxLow, "gdWakeupSymbolRxLow");
            AddPropertyMigration(cluster, clusterData.GdWakeupSymbolRxWindow, "gdWakeupSymbolRxWindow");
            AddPropertyMigration(cluster, clusterData.GdWakeupSymbolTxIdle, "gdWakeupSymbolTxIdle");
            AddPropertyMigration(cluster, clusterData.GdWakeupSymbolTxLow, "gdWakeupSymbolTxLow");
            AddPropertyMigration(cluster, clusterData.NumberOfCycles, "NumberOfCycles");
            AddPropertyMigration(cluster, clusterData.Physical, "Physical");
            AddPropertyMigration(cluster, clusterData.PhysicalLayer, "PhysicalLayer");
            AddPropertyMigration(cluster, clusterData.PhysicalVersion, "PhysicalVersion");
            AddPropertyMigration(cluster, clusterData.SingleChannelCRCSelection, "SingleChannelCRCSelection");
            AddPropertyMigration(cluster, clusterData.Speed, "Speed");
            AddPropertyMigration(cluster, clusterData.StaticPartLength, "StaticPartLength");
            entityMigrators.Add(cluster);

            // The TX and RX frames of an ECU network, with the frame properties the migration reads.
            foreach (EElementType frameType in new[] { EElementType.ET_TX_FRAME, EElementType.ET_RX_FRAME })
            {
                // Both loop passes read the same Frame entity and accessors, so the TX and RX
                // migrators differ only in the element type of their key.
                var frameData = entities.Frame.Data;
                // Frames are keyed on the KMatrix layer, unlike the cluster's BusCfg layer; each
                // frame migrator receives the same eight properties.
                var frame = new EntityMigrator(parameterObject, entities.Frame,
                    Tuple.Create(frameType, EFlexRayDataLayer.KMatrix), "Frame");
                AddPropertyMigration(frame, frameData.ShortName, "ShortName");
                AddPropertyMigration(frame, frameData.SlotId, "SlotId");
                AddPropertyMigration(frame, frameData.IsSyncFrame, "IsSyncFrame");
                AddPropertyMigration(frame, frameData.IsStartUpFrame, "IsStartUpFrame");
                AddPropertyMigration(frame, frameData.FrameContentType, "FrameContentType");
                AddPropertyMigration(frame, frameData.FrameTriggeringType, "FrameTriggeringType");
                AddPropertyMigration(frame, frameData.FrameTriggeringTypeCh2, "FrameTriggeringTypeCh2");
                AddPropertyMigration(frame, frameData.PayloadLength, "PayloadLength");
                entityMigrators.Add(frame);
            }

            // The filled List is returned as IEnumerable, so callers enumerating it twice see the
            // same migrator instances rather than fresh ones.
            return entityMigrators;
        }

        /// <summary>
        /// Maps a FlexRay parameter onto a bus entity property of the accessor's value type.
        /// </summary>
        private static void AddPropertyMigration<T>(EntityMigrator entityMigrator, IDataAccessor<T> dataAccessor, string frParameterName)
        {
            // T is inferred from the accessor, so MigratePropertyStandard<T> is bound to the
            // accessor's value type. The tuple itself stores the accessor as object. For an
            // IDataAccessor<int>, the entry holds that accessor, the given parameter name and
            // MigratePropertyStandard<int>. The entry is appended to the migrator's list in call
            // order.
            entityMigrator.PropertyMigrations.Add(Tuple.Create<object, string, ApplyPropertyMapping<object>>(
                dataAccessor, frParameterName, PropertyMappingMethods.MigratePropertyStandard<T>));
        }

        #endregion Methods
    }
}
