/*
 * Tests FlexRayProjectMigrator and FlexRayOldProjectMigration. The project migrator takes an old
 * project either as a node DataStructure or as a dictionary holding it under "DataManager" with
 * GUI settings under "GUIComponent"; it fills a BusDataAccess and answers an IResult.
 * FlexRayOldProjectMigration brings node data up to the current versions and returns the migrated
 * structure. A structure whose root names an ECU network file goes the KMatrix route and yields
 * frames, while the other forms yield the cluster. A project that fails to load answers false and
 * sends a message, whereas MigrateKMatrixData wraps an exception in ProjectMigrationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Bus.Common.BusDataAccessSupporter;
using torneTec.Bus.Common.FlexRayProjectMigrator.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using TorneTec.Hbc.Data.Helpers.Misc;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J1-J3: the migration routes.</summary>
    public class MigrationTests
    {
        /// <summary>
        /// The root names a network file. There is an XCP TX frame in slot 3 and an RX frame of
        /// payload 16 whose SlotId is the caller's text, so "7" parses and "slot seven" does not.
        /// </summary>
        private static DataStructure EcuNetwork(string slotId)
        {
            var network = new DataStructure(EDataStructureType.torneTecFlexRayData, null);
            network.GetRootElement().GetParameter("ECUNetworkFileName").Value = "network.xml";
            OldProject.Set(network.CreateElement("tx", EElementType.ET_TX_FRAME), "ShortName", "Tx", "SlotId", 3,
                "FrameContentType", EFrameContentType.XCPFrame);
            OldProject.Set(network.CreateElement("rx", EElementType.ET_RX_FRAME), "ShortName", "Rx", "SlotId", slotId,
                "PayloadLength", 16u);
            return network;
        }

        private static bool Success(IResult result)
        {
            // The cast throws InvalidCastException for any IResult that is not a Result.
            return ((Result)result).Success;
        }

        [Fact]
        public void MigrateRoutesByTheEcuNetworkFileName()
        {
            var cfg = new OldProject();
            var cfgDictionary = new OldProject();
            cfgDictionary.Add("crc", EElementType.CRCDataStructure,
                cfgDictionary.Add("settings", EElementType.ProjectSettings, cfgDictionary.Root));
            var network = new BusDataAccess();
            var migrator = new FlexRayProjectMigrator(null);

            Assert.True(Success(migrator.Migrate(cfg.NodeData, cfg.Bdas)));
            Assert.True(Success(migrator.Migrate(EcuNetwork("7"), network)));
            // In this dictionary form GUIComponent is a plain string, not a settings dictionary,
            // and the migration still succeeds.
            Assert.True(Success(migrator.Migrate(new Dictionary<string, object>
                { { "DataManager", cfgDictionary.NodeData }, { "GUIComponent", "Dummy" } }, cfgDictionary.Bdas)));

            // The cfg route migrates the node cluster, the KMatrix route the frames of the ECU network.
            Assert.True(cfg.KMatrix.Cluster.ContainsEntity("cluster"));
            // The cfg route makes no frames here, just as the KMatrix route below makes no
            // cluster.
            Assert.Empty(cfg.KMatrix.Frame.TopNodes);
            Assert.True(cfgDictionary.KMatrix.Cluster.ContainsEntity("cluster"));
            var entities = network.FlexRayDataModel.KMatrixData(null).Entities;
            // Both tx and rx became frames.
            Assert.Equal(2, entities.Frame.TopNodes.Count());
            Assert.Empty(entities.Cluster.TopNodes);
        }

        [Fact]
        public void CfgProjectMigratesItsClusterAndLeavesTheInputAsItIs()
        {
            var project = new OldProject();
            // project.SendMessage receives the reports; later tests search project.Messages by
            // message id.
            var result = new FlexRayProjectMigrator(project.SendMessage).Migrate(project.NodeData, project.Bdas);

            Assert.True(Success(result));
            var cluster = project.KMatrix.Cluster.GetEntity("cluster");
            // The cluster values arrive typed as uint 40, uint 100 and double 5000.0; Speed stays
            // null.
            Assert.Equal(40u, project.KMatrix.Cluster.Data.GdStaticSlot.GetValue(cluster));
            Assert.Equal(100u, project.KMatrix.Cluster.Data.GNumberOfMinislots.GetValue(cluster));
            Assert.Equal(5000.0, project.KMatrix.Cluster.Data.GdCycle.GetValue(cluster));
            Assert.Null(project.KMatrix.Cluster.Data.Speed.GetValue(cluster));
            Assert.Equal(new Version(1, 9, 0, 1), project.Root.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
        }

        /// <summary>
        /// A dictionary-form project: GUI settings, the CC memberships of ECU "ecu1" and one CRC algorithm, with
        /// a HIL in-port of that ECU whose PDU uses the algorithm.
        /// </summary>
        private static Dictionary<string, object> DictionaryProject(OldProject project)
        {
            // On the KMatrix side, ecu1 owns outPort1, and frame1 (Frame1, slot 5) is related to
            // outPort1.
            var ecu = project.KMatrix.ECU.Generate("ecu1");
            var outPort = project.KMatrix.OutPort.Generate("outPort1");
            project.KMatrix.ECU.Relations.IsParentOfKMatrixOutPort.Add(outPort, ecu);
            var frame = project.KMatrix.Frame.Generate("frame1");
            project.KMatrix.Frame.Data.ShortName.SetValue(frame, "Frame1");
            project.KMatrix.Frame.Data.SlotId.SetValue(frame, 5);
            project.KMatrix.Frame.Relations.IsChildOfKMatrixOutPort.Add(outPort, frame);

            var settings = project.Add("settings", EElementType.ProjectSettings, project.Root);
            project.Add("membership", EElementType.HILMembership, settings, "EcuID", "ecu1");
            // The node port and its PDU name their ECU, port and frame by id only, and the PDU
            // uses CRC algorithm 1.
            var port = project.Add("port1", EElementType.HILInPort, project.Node, "ECUPortId", "outPort1", "ECUId", "ecu1",
                "IsSimulated", false, "IsMonitored", true, "CCMembership", 0);
            project.Add("pdu1", EElementType.HILPDU, port, "ECUFrameId", "frame1", "ShortName", "Frame1", "RXCRCAlgorithmId", 1);

            // ArePhysicalDataTypesDeduced has no key here. ecu1's memberships are TX 2, RX 1 and
            // Monitoring 3, and the single algorithm CRC8 has index 1, the one pdu1 uses.
            var gui = new Dictionary<string, object>
            {
                { "Version", 3 },
                { "UseFillBits", true },
                { "BufferTransmissionMode", EBufferTransmissionMode.TransmitEvenIfLPDUHasNotBeenUpdated },
                { "EcuToMembershipDictionary", new Dictionary<string, object>
                    { { "ecu1", new Dictionary<string, int> { { "TX", 2 }, { "RX", 1 }, { "Monitoring", 3 } } } } },
                { "AlgorithmDefinitionList", new List<IDictionary<string, object>>
                    { new Dictionary<string, object> { { "Name", "CRC8" }, { "Index", 1 } } } },
            };
            return new Dictionary<string, object> { { "DataManager", project.NodeData }, { "GUIComponent", gui } };
        }

        [Fact]
        public void DictionaryFormLoadsGuiSettingsMembershipsAndCrcData()
        {
            var project = new OldProject();
            var dictionary = DictionaryProject(project);
            // The first run fills Bdas. The second runs FlexRayOldProjectMigration directly, so
            // its returned structure and its event can be checked.
            Assert.True(Success(new FlexRayProjectMigrator(project.SendMessage).Migrate(dictionary, project.Bdas)));

            var migration = new FlexRayOldProjectMigration(project.SendMessage);
            int raised = 0;
            migration.DataSetOrClearedEvent += (sender, args) => raised++;
            var migrated = migration.Migrate(project.Bdas.FlexRayDataModel.KMatrixData(null), project.NodeData, dictionary);

            // One DataSetOrClearedEvent for this Migrate call.
            Assert.Equal(1, raised);
            var settings = migrated.GetElement("settings");
            Assert.Equal(true, settings.GetParameter("UseFillBits").Value);
            Assert.Equal(EBufferTransmissionMode.TransmitEvenIfLPDUHasNotBeenUpdated, settings.GetParameter("BufferTransmissionMode").Value);
            // The missing key is set to its default and reported.
            Assert.Equal(false, settings.GetParameter("ArePhysicalDataTypesDeduced").Value);
            Assert.Contains(project.Messages, m => m.Item1 == MessageIDList.MssAlgorithmSetToDefault);

            var membership = migrated.GetElement("membership");
            // The membership takes the TX value 2 from the GUI dictionary, and port1 takes 2 as
            // well.
            Assert.Equal(2, membership.GetParameter("TxCCMembership").Value);
            Assert.Equal(true, membership.GetParameter("IsInMonitoring").Value);
            Assert.Equal(2, migrated.GetElement("port1").GetParameter("CCMembership").Value);

            var algorithm = migrated.GetElements(EElementType.CRCAlgorithm).Single();
            Assert.Equal("CRC8", algorithm.GetParameter("Name").Value);
            // Marked used because pdu1's RXCRCAlgorithmId 1 matches the algorithm's Index 1.
            Assert.Equal(true, algorithm.GetParameter("IsUsed").Value);
        }

        [Fact]
        public void ProjectOlderThanVersion1_1RunsTheVersionChain()
        {
            var project = new OldProject();
            OldProject.Set(project.Root, "FlexRayConfigurationManagerAssemblyVersion", null, "DataManagerAssemblyVersion", null,
                "TXSlotSafetyMarginFactor", null, "RXSlotSafetyMarginFactor", null);
            var controller = project.AddTransmittingPort();
            // A frames element becomes a parent of port1.
            project.NodeData.ConnectElements(project.Add("frames", EElementType.EElementType_Frame, project.Node).Id, "port1");
            project.AddSignal();
            // The counter is on with start 7; the end of the test shows that the chain does not
            // keep these values.
            OldProject.Set(controller, "IsUsedAsAliveCounter", true, "AliveCounterStart", 7);

            // No GUI dictionary is passed.
            var migrated = project.Migration().Migrate(project.Bdas.FlexRayDataModel.KMatrixData(null), project.NodeData, null);

            var root = migrated.GetRootElement();
            Assert.Equal(new Version(1, 9, 0, 1), root.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
            Assert.Equal(new Version(1, 10, 0, 1), root.GetParameter("DataManagerAssemblyVersion").Value);
            Assert.Equal(1.5, root.GetParameter("TXSlotSafetyMarginFactor").Value);
            // The LPDU is rebuilt from the KMatrix between the port and its PDU.
            var lpdu = migrated.GetElement("lpdu1");
            Assert.Equal("Lpdu1", lpdu.ShortName);
            Assert.Contains(migrated.GetElement("pdu1"), lpdu.GetChildren(EElementType.HILPDU));
            Assert.Contains(lpdu, migrated.GetElement("port1").GetChildren(EElementType.HILLPDU));
            // The channel hint now carries the KMatrix channel id, and the ECU got its CC membership.
            Assert.False(migrated.ContainsElement("hint"));
            Assert.Contains(migrated.GetElement("port1"), migrated.GetElement("channelA").GetChildren(EElementType.HILOutPort));
            var membership = migrated.GetElements(EElementType.HILMembership).Single();
            Assert.Equal("ecu1", membership.GetParameter("EcuID").Value);
            Assert.Equal(true, membership.GetParameter("IsInConfiguration").Value);
            // A CRC data structure exists afterwards, exactly once.
            Assert.Single(migrated.GetElements(EElementType.CRCDataStructure));
            // The controller's alive counter is configured off, editable, with its counter values cleared and locked.
            Assert.Equal(false, controller.GetParameter("IsUsedAsAliveCounter").Value);
            Assert.True(controller.GetParameter("IsUsedAsAliveCounter").Configurable);
            Assert.Null(controller.GetParameter("AliveCounterStart").Value);
            Assert.False(controller.GetParameter("AliveCounterStart").Configurable);
        }

        [Fact]
        public void Version1_8ProjectGetsItsDataModelCorrections()
        {
            var project = new OldProject();
            project.Root.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = new Version(1, 8, 0, 1);
            var settings = project.Add("settings", EElementType.ProjectSettings, project.Root);
            var crc = project.Add("crc", EElementType.CRCDataStructure, settings);
            // Index is a long 1L here; afterwards it reads int 1, since Assert.Equal(1, ...) is
            // false for a boxed long.
            project.Add("algorithm", EElementType.CRCAlgorithm, crc, "Name", "CRC8", "Index", 1L, "IsUsed", true);
            // stray has no parent and is deleted by the 1.8 corrections.
            project.Add("stray", EElementType.CRCAlgorithm, null, "Name", "Old", "Index", 2, "IsUsed", false);

            var migrated = project.Migration().Migrate(project.Bdas.FlexRayDataModel.KMatrixData(null), project.NodeData, null);

            Assert.Equal(new Version(1, 9, 0, 1), migrated.GetRootElement().GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value);
            Assert.False(migrated.ContainsElement("stray"));
            // The algorithm is created anew under the CRC root, with its index as int.
            var algorithm = migrated.GetElement("algorithm");
            Assert.Equal(new[] { algorithm }, migrated.GetElement("crc").GetChildren(EElementType.CRCAlgorithm));
            Assert.Equal(1, algorithm.GetParameter("Index").Value);
            Assert.Equal(true, algorithm.GetParameter("IsUsed").Value);
        }

        [Fact]
        public void ProjectThatFailsToLoadAnswersFalse()
        {
            var project = new OldProject();
            // pdu1 refers to a frame id absent from the KMatrix, so Migrate answers false instead
            // of throwing and reports FRAMEREFERENCENOTFOUND.
            project.Add("pdu1", EElementType.HILPDU, null, "ECUFrameId", "missingFrame", "ShortName", "Frame1");
            Assert.False(Success(new FlexRayProjectMigrator(project.SendMessage).Migrate(project.NodeData, project.Bdas)));
            Assert.Contains(project.Messages, m => m.Item1 == MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND);
        }

        [Fact]
        public void EcuNetworkFramesAreCreatedWithTheirValues()
        {
            var bdas = new BusDataAccess();
            // MigrateKMatrixData is called directly, without the routing of Migrate.
            Assert.True(Success(new FlexRayProjectMigrator(null).MigrateKMatrixData(EcuNetwork("7"), bdas)));

            var frames = bdas.FlexRayDataModel.KMatrixData(null).Entities.Frame;
            var tx = frames.GetEntity("tx");
            var rx = frames.GetEntity("rx");
            Assert.Equal("Tx", frames.Data.ShortName.GetValue(tx));
            // A SlotId given as int 3 stays 3.
            Assert.Equal(3, frames.Data.SlotId.GetValue(tx));
            Assert.Equal(EFrameContentType.XCPFrame, frames.Data.FrameContentType.GetValue(tx));
            // "7" is converted to the accessor's int?.
            Assert.Equal(7, frames.Data.SlotId.GetValue(rx));
            Assert.Equal(16u, frames.Data.PayloadLength.GetValue(rx));
        }

        [Fact]
        public void EcuNetworkFailureIsWrappedWithTheInnerMessage()
        {
            // The unparseable slot text raises a FormatException. The wrapper's message is a fixed
            // prefix followed by the inner message.
            var exception = Assert.Throws<ProjectMigrationException>(
                () => new FlexRayProjectMigrator(null).MigrateKMatrixData(EcuNetwork("slot seven"), new BusDataAccess()));
            Assert.IsType<FormatException>(exception.InnerException);
            Assert.Equal("Exception occured during project migration: " + exception.InnerException.Message, exception.Message);
        }
    }
}
