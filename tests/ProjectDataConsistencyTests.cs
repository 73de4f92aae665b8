/*
 * Tests the migration's project data consistency check. Each run uses a new migration, restores
 * references with RestoreReferencesBetweenDataStructures(true, false), then runs the check and
 * reports problems through the project's Messages. The constructor builds a project in which both
 * sides match. Each test changes one thing on the KMatrix or the node data, then checks the
 * boolean result, the messages and, where the check repairs values, the corrected parameters. In
 * these tests errors make the result false, while corrections and warnings leave it true.
 */
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J5: the project data consistency check, after the references are restored.</summary>
    public class ProjectDataConsistencyTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser pdu;
        private readonly IElementSuperUser signal;

        /// <summary>
        /// The transmitting port's frame carries signal instance si1 of signal1 (8-bit unsigned coding); the
        /// node data configures the port, a monitoring port, the frame, the signal and the instance.
        /// </summary>
        public ProjectDataConsistencyTests()
        {
            // Passes "channelA" so the channel element's id equals the KMatrix channel id.
            project.AddTransmittingPort("channelA");
            signal = project.AddSignal();
            pdu = project.NodeData.GetElement("pdu1");
            // A second port on the same node monitors outPort1 and is connected to pdu1, so the
            // frame is configured for both sending and monitoring.
            var monitor = project.Add("port2", EElementType.HILInPort, project.Node, "ECUPortId", "outPort1", "ECUId", "ecu1",
                "IsMonitored", true, "IsSimulated", false);
            project.NodeData.ConnectElements(monitor.Id, pdu.Id);
        }

        private bool Check()
        {
            var migration = project.Migration();
            // Restoring first fills the Ref parameters that the check reads. With true as the
            // first argument, a failed lookup throws without a message, as ReferenceTests show.
            migration.RestoreReferencesBetweenDataStructures(true, false);
            return migration.CheckProjectDataConsistency();
        }

        [Fact]
        public void ConsistentProjectPasses()
        {
            Assert.True(Check());
            Assert.Empty(project.Messages);
        }

        [Fact]
        public void ClusterParameterThatDiffersFromTheKMatrixIsNamed()
        {
            project.KMatrix.Cluster.Data.GdStaticSlot.SetValue(project.KMatrixCluster, 48u);
            Assert.False(Check());
            var message = Assert.Single(project.Messages);
            Assert.Equal((MessageIDList)911, message.Item1);
            Assert.Equal(new object[] { "gdStaticSlot" }, message.Item2);
        }

        [Fact]
        public void XcpMasterThatIsNoKMatrixEcuFails()
        {
            // ecu9 exists nowhere in the KMatrix, whose only ECU is ecu1.
            project.Cluster.GetParameter("XCPMasterNodeId").Value = "ecu9";
            Assert.False(Check());
            var message = Assert.Single(project.Messages);
            Assert.Equal(MessageIDList.FIBEXData_PerformMigration_MasterNodeIsNotAvailable, message.Item1);
            Assert.Equal(new object[] { "ecu9" }, message.Item2);
        }

        [Fact]
        public void ConfiguredFrameWithoutItsSignalInstanceFails()
        {
            // Removing the instance leaves si1 in frame1 with no node-data counterpart. The test
            // only requires a message naming the frame, among possibly others.
            project.NodeData.DeleteElement("instance");
            Assert.False(Check());
            Assert.Contains(project.Messages, m => m.Item1 == MessageIDList.FIBEXData_PerformMigration_Frame_MissingSignal_FIBEX
                && (string)m.Item2[0] == "Frame1");
        }

        [Fact]
        public void KeyFrameTypeCodedValuesAndValidityPortAreCorrected()
        {
            // Changes three things at once: a sync frame whose PDU has KeySlotWasUsed set, a
            // default value of 300 that an 8-bit unsigned coding cannot hold, and a coding without
            // invalid-value correctness.
            project.KMatrix.Frame.Data.IsSyncFrame.SetValue(project.KMatrix.Frame.GetEntity("frame1"), true);
            pdu.GetParameter("KeySlotWasUsed").Value = true;
            signal.GetParameter("CodedDefaultValue").Value = 300;
            project.KMatrix.Coding.Data.InvalidValueCorrectness.SetValue(project.KMatrix.Coding.GetEntity("coding1"), false);

            Assert.True(Check());

            // The key frame type follows the KMatrix sync flag and stays configurable, 300 is
            // reset to 0 while the in-range 255 is kept, and ValidityPort is forced to false and
            // locked.
            Assert.Equal(EFlexRayKeySlotType.SyncFrame, pdu.GetParameter("FlexRayKeyFrameType").Value);
            Assert.True(pdu.GetParameter("FlexRayKeyFrameType").Configurable);
            Assert.Equal(0, signal.GetParameter("CodedDefaultValue").Value);
            Assert.Equal(255, signal.GetParameter("CodedInitialValue").Value);
            Assert.Equal(false, signal.GetParameter("ValidityPort").Value);
            Assert.False(signal.GetParameter("ValidityPort").Configurable);
            // Messages arrive in this order, default value first and then validity port. The key
            // frame change sends none.
            Assert.Equal(new[] { MessageIDList.FIBEXData_PerformMigration_InvalidDefaultValueOfSignal, MessageIDList.FIBEXData_PerformMigration_ValidityPortFalse },
                project.Messages.Select(m => m.Item1));
        }

        [Fact]
        public void SignalBeyondThePayloadOfTheControllerIsWarned()
        {
            // Switches to the MFR4200 controller, gives the LPDU a payload length of 40 and puts
            // the PDU at position 250. The check still passes but warns once, naming the frame and
            // signal by short name.
            OldProject.Set(project.Node, "CCType", ESupportedCCType.MFR4200);
            // The config group and an LPDU element whose ECULPDUId names lpdu1 both become parents
            // of pdu1.
            project.NodeData.ConnectElements(project.Add("group", EElementType.ECUFrameConfigGroup, null).Id, pdu.Id);
            project.NodeData.ConnectElements(project.Add("lpdu", EElementType.HILLPDU, null, "ECULPDUId", "lpdu1", "ShortName", "Lpdu1").Id, pdu.Id);
            var kMatrix = project.KMatrix;
            kMatrix.LPDU.Data.PayloadLength.SetValue(kMatrix.LPDU.GetEntity("lpdu1"), 40u);
            var timing = kMatrix.AbsolutelyScheduledTiming.Generate("timing1");
            kMatrix.AbsolutelyScheduledTiming.Data.PDUPosition.SetValue(timing, (ushort)250);
            kMatrix.Frame.Relations.IsParentOfKMatrixAbsolutelyScheduledTiming.Add(timing, kMatrix.Frame.GetEntity("frame1"));

            Assert.True(Check());
            var warning = Assert.Single(project.Messages);
            Assert.Equal(MessageIDList.MSG_FRAME_SIGNAL_PAYLOAD_LENGTH_WARNING, warning.Item1);
            Assert.Equal(new object[] { "Frame1", "Signal1" }, warning.Item2);
        }
    }
}
