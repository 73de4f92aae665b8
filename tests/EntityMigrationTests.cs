/*
 * Tests call the property mappings and EntityMigrator directly, on a fresh BusDataAccess and an
 * empty node DataStructure, without running the full migration. A standard mapping reads a node
 * parameter, converts it to the accessor's type and writes it to the KMatrix entity. The
 * conversion mapping does the same for values such as versions. EntityMigrator works in two
 * passes, first creating entities with their properties and then adding relations. Every migrator
 * must finish the first pass before any starts the second, since a relation can name entities made
 * by another migrator.
 */
using System;
using torneTec.Bus.Common.BusDataAccessSupporter;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal.PropertyMapping;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>The rules the entity migration rests on: property mappings and the relation pass.</summary>
    public class EntityMigrationTests
    {
        /// <summary>
        /// Field initializers and the constructor run for each test, so no entity carries over
        /// between tests.
        /// </summary>
        private readonly BusDataAccess bdas = new BusDataAccess();
        private readonly DataStructure nodeData = new DataStructure(EDataStructureType.torneTecFlexRayData, null);
        private readonly KMatrixEntities entities;

        public EntityMigrationTests()
        {
            entities = bdas.FlexRayDataModel.KMatrixData(null).Entities;
        }

        [Fact]
        public void StandardMappingConvertsToTheAccessorTypeAndSkipsNullValues()
        {
            var cluster = nodeData.CreateElement("cluster", EElementType.HILCluster);
            // Set takes name and value pairs; the gdMacrotick value is fed below to two accessors
            // of different types.
            OldProject.Set(cluster, "gdStaticSlot", 40, "gdMacrotick", 1.5, "gdCycle", "not a number");
            var entity = entities.Cluster.Generate("entity");
            var data = entities.Cluster.Data;
            // Preset so that a null Speed parameter can show that the target is left alone.
            data.Speed.SetValue(entity, 10.0);

            // Worked cases: int 40 becomes uint 40. Double 1.5 becomes both the string "1.5" and
            // the double 1.5. Speed, left null on the element, keeps its 10.0.
            PropertyMappingMethods.MigratePropertyStandard<uint?>(data.GdStaticSlot, entity, cluster, "gdStaticSlot");
            PropertyMappingMethods.MigratePropertyStandard<string>(data.Physical, entity, cluster, "gdMacrotick");
            PropertyMappingMethods.MigratePropertyStandard<double?>(data.GdMacrotick, entity, cluster, "gdMacrotick");
            PropertyMappingMethods.MigratePropertyStandard<double?>(data.Speed, entity, cluster, "Speed");

            Assert.Equal(40u, data.GdStaticSlot.GetValue(entity));
            Assert.Equal("1.5", data.Physical.GetValue(entity));
            Assert.Equal(1.5, data.GdMacrotick.GetValue(entity));
            Assert.Equal(10.0, data.Speed.GetValue(entity));
            // Text that does not parse as a number lets the FormatException escape the mapping.
            Assert.Throws<FormatException>(() => PropertyMappingMethods.MigratePropertyStandard<double?>(data.GdCycle, entity, cluster, "gdCycle"));
        }

        [Fact]
        public void ConversionMappingWritesVersionsAsTextAndNeedsAValue()
        {
            var root = nodeData.GetRootElement();
            root.GetParameter("DataManagerAssemblyVersion").Value = new Version(1, 10, 0, 1);
            var entity = entities.Cluster.Generate("entity");

            PropertyMappingMethods.MigratePropertyWithConversion<string>(entities.Cluster.Data.PhysicalVersion, entity, root, "DataManagerAssemblyVersion");

            Assert.Equal("1.10.0.1", entities.Cluster.Data.PhysicalVersion.GetValue(entity));
            // Unlike the standard mapping, this one does not skip a parameter without a value: it
            // throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => PropertyMappingMethods.MigratePropertyWithConversion<string>(
                entities.Cluster.Data.PhysicalVersion, entity, root, "FlexRayConfigurationManagerAssemblyVersion"));
        }

        [Fact]
        public void RelationPassLinksChildrenAndReferencedElementsById()
        {
            var frame = nodeData.CreateElement("frame", EElementType.HILPDU);
            nodeData.CreateElement("instance", EElementType.HILSignalInstance);
            nodeData.ConnectElements("frame", "instance");
            var lpdu1 = nodeData.CreateElement("lpdu1", EElementType.HILLPDU);
            // The parameter holds the element lpdu2 itself, not its id.
            lpdu1.GetParameter("RelatedHILLPDUOnTheSecondChannel").Value = nodeData.CreateElement("lpdu2", EElementType.HILLPDU);
            var parameterObject = new ParameterObject(null, nodeData, bdas);

            var frames = new EntityMigrator(parameterObject, entities.Frame, Tuple.Create(EElementType.HILPDU, EFlexRayDataLayer.BusCfg), "Frame");
            // A normal relation mapping names the relation, the child element type and layer to
            // look for under each frame element, and the entity set those children were migrated
            // into.
            frames.NormalRelationMappings.Add(Tuple.Create(entities.Frame.Relations.IsParentOfKMatrixSignalInstance,
                EElementType.HILSignalInstance, EFlexRayDataLayer.BusCfg, (BusDataAccessSupporterBase.Interfaces.Common.IAbstractBusEntity)entities.SignalInstance));
            var instances = new EntityMigrator(parameterObject, entities.SignalInstance, Tuple.Create(EElementType.HILSignalInstance, EFlexRayDataLayer.BusCfg), "SignalInstance");
            var lpdus = new EntityMigrator(parameterObject, entities.LPDU, Tuple.Create(EElementType.HILLPDU, EFlexRayDataLayer.BusCfg), "LPDU");
            // A property relation mapping instead follows the element held in the named parameter.
            lpdus.PropertyRelationMappings.Add(Tuple.Create(entities.Frame.Relations.IsChildOfKMatrixLPDU,
                "RelatedHILLPDUOnTheSecondChannel", EFlexRayDataLayer.BusCfg, (BusDataAccessSupporterBase.Interfaces.Common.IAbstractBusEntity)entities.LPDU));
            var migrators = new[] { frames, instances, lpdus };
            // All entities must exist before any relation is made: the frame's relation needs the
            // entity of "instance", which a later migrator creates.
            foreach (var migrator in migrators) migrator.CreateInstancesAndSetProperties();
            foreach (var migrator in migrators) migrator.CreateRelations();

            var frameEntity = entities.Frame.GetEntity("frame");
            var instanceEntity = entities.SignalInstance.GetEntity("instance");
            Assert.Equal(new[] { instanceEntity }, entities.Frame.Relations.IsParentOfKMatrixSignalInstance.Children(frameEntity));
            // The single mapping also filled the inverse relation, seen from the signal instance.
            Assert.Equal(new[] { frameEntity }, entities.SignalInstance.Relations.IsChildOfKMatrixFrame.Children(instanceEntity));
            Assert.Equal(new[] { entities.LPDU.GetEntity("lpdu2") }, entities.Frame.Relations.IsChildOfKMatrixLPDU.Children(entities.LPDU.GetEntity("lpdu1")));
            // lpdu2 has no second-channel LPDU of its own, and the relation is not added in the
            // reverse direction.
            Assert.Empty(entities.Frame.Relations.IsChildOfKMatrixLPDU.Children(entities.LPDU.GetEntity("lpdu2")));
        }
    }
}
