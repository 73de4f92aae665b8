/*
 * Tests frame-level migration steps on pdu1 of the transmitting port port1; its ECUFrameRef points
 * at KMatrix frame1, so each step reads that frame's values. The key slot type follows the frame's
 * sync and startup flags, limited by which ports the owning ECU allows, both for a PDU and for an
 * LPDU created during loading. IgnoreUpdateBit depends on a timing of the frame that has an update
 * bit position. Further tests cover which static TX buffers take a transmission mode and the
 * default slot safety margins.
 */
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J11: frame, PDU and buffer properties.</summary>
    public class FramePropertyTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser pdu;
        private readonly IObjectBase frame;

        public FramePropertyTests()
        {
            project.AddTransmittingPort();
            pdu = project.NodeData.GetElement("pdu1");
            frame = project.KMatrix.Frame.GetEntity("frame1");
            pdu.GetParameter("ECUFrameRef").Value = frame;
        }

        [Fact]
        public void PduTypeFollowsTheSyncAndStartupFlagsWhereKeySlotsAreAllowed()
        {
            var data = project.KMatrix.Frame.Data;
            // Both flags true give StartupAndSyncFrame, editable, even though the frame is an XCP
            // frame.
            data.IsSyncFrame.SetValue(frame, true);
            data.IsStartUpFrame.SetValue(frame, true);
            data.FrameContentType.SetValue(frame, EFrameContentType.XCPFrame);
            var migration = project.Migration();

            migration.ConfigureFlexRayPDUType(frame, pdu);
            Assert.Equal(EFlexRayKeySlotType.StartupAndSyncFrame, pdu.GetParameter("FlexRayKeyFrameType").Value);
            Assert.True(pdu.GetParameter("FlexRayKeyFrameType").Configurable);

            // An ECU that keeps its controller on allows key slots only on its bus ports.
            var ecu = project.Add("ecu", EElementType.ECU, null, "ECUDisableMode", EECUDisableMode.NEVER);
            // With ecu as parent of port1 and no bus port of ecu naming port1, the sync flag alone
            // gives NoKeySlot, locked (startup is now off, slot 61).
            project.NodeData.ConnectElements(ecu.Id, "port1");
            data.IsStartUpFrame.SetValue(frame, false);
            data.SlotId.SetValue(frame, 61);
            migration.ConfigureFlexRayPDUType(frame, pdu);
            Assert.Equal(EFlexRayKeySlotType.NoKeySlot, pdu.GetParameter("FlexRayKeyFrameType").Value);
            Assert.False(pdu.GetParameter("FlexRayKeyFrameType").Configurable);

            // A bus port of ecu whose HilPortID is port1 allows key slots again; only the sync
            // flag is set, so the type is SyncFrame.
            project.Add("busPort", EElementType.EElementType_BusPort, ecu, "HilPortID", "port1");
            migration.ConfigureFlexRayPDUType(frame, pdu);
            Assert.Equal(EFlexRayKeySlotType.SyncFrame, pdu.GetParameter("FlexRayKeyFrameType").Value);
        }

        [Fact]
        public void LpduCreatedForAnOldProjectGetsTheKeySlotTypeThatItsPortAllows()
        {
            // The same rule applies during LPDU creation: a sync frame on port1, whose ECU has no
            // bus port for it, gives lpdu1 NoKeySlot.
            project.KMatrix.Frame.Data.IsSyncFrame.SetValue(frame, true);
            project.Add("frames", EElementType.EElementType_Frame, project.Node);
            var ecu = project.Add("ecu", EElementType.ECU, null, "ECUDisableMode", EECUDisableMode.NEVER);
            project.NodeData.ConnectElements(ecu.Id, "port1");

            project.Migration().CreateLPDUsAfterOldProjecLoad(false);
            Assert.Equal(EFlexRayKeySlotType.NoKeySlot, project.NodeData.GetElement("lpdu1").GetParameter("FlexRayKeyFrameType").Value);
        }

        [Fact]
        public void IgnoreUpdateBitIsConfigurableOnlyWithAnUpdateBit()
        {
            var migration = project.Migration();
            // Without a timing of frame1 that has an update bit position, the requested true is
            // not written: the value stays null and locked.
            migration.SetIgnoreUpdateBitParameter(pdu, true);
            Assert.Null(pdu.GetParameter("IgnoreUpdateBit").Value);
            Assert.False(pdu.GetParameter("IgnoreUpdateBit").Configurable);

            var timing = project.KMatrix.AbsolutelyScheduledTiming.Generate("timing1");
            project.KMatrix.AbsolutelyScheduledTiming.Data.PDUUpdateBitPosition.SetValue(timing, (short)3);
            // Add(child, parent) makes timing1, with update bit position 3, a child of frame1.
            project.KMatrix.Frame.Relations.IsParentOfKMatrixAbsolutelyScheduledTiming.Add(timing, frame);
            migration.SetIgnoreUpdateBitParameter(pdu, true);
            Assert.Equal(true, pdu.GetParameter("IgnoreUpdateBit").Value);
            Assert.True(pdu.GetParameter("IgnoreUpdateBit").Configurable);
        }

        [Fact]
        public void TransmissionModeIsSetOnStaticTxBuffersAndForcedForXcpLpdus()
        {
            project.Cluster.GetParameter("XCPMasterNodeId").Value = "ecu1";
            project.KMatrix.Frame.Data.FrameContentType.SetValue(frame, EFrameContentType.XCPFrame);
            // Three TX buffers in the node's static slots: two plain ones in slots 5 and 61, and
            // one in slot 6 holding an LPDU that refers to KMatrix lpdu1.
            var slots = project.Add("slots", EElementType.ClusterStaticSlots, project.Node);
            var inSlot5 = project.Add("b5", EElementType.Buffer, slots, "BufferDirection", EBufferDirection.TxBuffer, "SlotId", 5u);
            var inSlot61 = project.Add("b61", EElementType.Buffer, slots, "BufferDirection", EBufferDirection.TxBuffer, "SlotId", 61u);
            var xcp = project.Add("b6", EElementType.Buffer, slots, "BufferDirection", EBufferDirection.TxBuffer, "SlotId", 6u);
            project.Add("bufferLpdu", EElementType.HILLPDU, xcp, "ECULPDURef", project.KMatrix.LPDU.GetEntity("lpdu1"));

            project.Migration().SetStaticTXBuffersTransmissionMode("node", EBufferTransmissionMode.EBTMCombined);

            // Slot 5 takes the requested mode and slot 61 is left unset. The slot 6 buffer gets
            // TransmitEvenIfLPDUHasNotBeenUpdated whatever mode is requested.
            Assert.Equal(EBufferTransmissionMode.EBTMCombined, inSlot5.GetParameter("BufferTransmissionMode").Value);
            Assert.Null(inSlot61.GetParameter("BufferTransmissionMode").Value);
            Assert.Equal(EBufferTransmissionMode.TransmitEvenIfLPDUHasNotBeenUpdated, xcp.GetParameter("BufferTransmissionMode").Value);
            // The node is looked up by id, so an unknown id throws.
            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().SetStaticTXBuffersTransmissionMode("none", EBufferTransmissionMode.EBTMCombined));
        }

        [Fact]
        public void DefaultSlotSafetyMarginsAreWrittenOnTheRoot()
        {
            // Both factors start at 3.0 and are overwritten with fixed defaults: 1.5 for TX and
            // 0.5 for RX.
            OldProject.Set(project.Root, "TXSlotSafetyMarginFactor", 3.0, "RXSlotSafetyMarginFactor", 3.0);
            project.Migration().SetDefaultSlotSafetyMarginsFactor();
            Assert.Equal(1.5, project.Root.GetParameter("TXSlotSafetyMarginFactor").Value);
            Assert.Equal(0.5, project.Root.GetParameter("RXSlotSafetyMarginFactor").Value);
        }
    }
}
