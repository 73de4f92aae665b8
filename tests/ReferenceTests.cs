/*
 * Tests RestoreReferencesBetweenDataStructures, which resolves the string ids in node-data
 * parameters (ECUFrameId, ECUPortId, ECUId, ECUSignalId, ECUSignalInstanceId, ECULPDUId) to
 * KMatrix objects and stores them in the matching Ref parameters. Going by these tests, the first
 * flag suppresses messages and the second ignores short-name differences. A failed lookup throws
 * ElementDoesNotExistException either way and is reported only when not silent, except for a
 * transmitter that names no out-port. Two paths rebuild instead of looking up: a FIBEX 3 network
 * rematches a stale port id, and a FIBEX+ project without a version recreates its LPDU elements
 * from the KMatrix.
 */
using System;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J4: restoring the references between the node data and the KMatrix.</summary>
    public class ReferenceTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser pdu;
        private readonly IElementSuperUser receiver;

        /// <summary>
        /// On top of the transmitting port: signal "signal1" with instance "si1" in frame1, a receiver that
        /// monitors outPort1, and the LPDU element of lpdu1.
        /// </summary>
        public ReferenceTests()
        {
            // Keeps the default channel element id "hint", which the constructor and the FIBEX 3
            // test look up.
            project.AddTransmittingPort();
            pdu = project.NodeData.GetElement("pdu1");
            var kMatrix = project.KMatrix;
            var signal = kMatrix.Signal.Generate("signal1");
            kMatrix.Signal.Data.ShortName.SetValue(signal, "Signal1");
            // si1 is generated without relations; resolving it here needs only its id.
            kMatrix.SignalInstance.Generate("si1");
            // The receiver sits under the channel element, monitors outPort1 of ecu1, and owns the
            // HIL signal and its instance.
            receiver = project.Add("port2", EElementType.HILInPort, project.NodeData.GetElement("hint"),
                "ECUPortId", "outPort1", "ECUId", "ecu1", "IsMonitored", true);
            var ecuSignal = project.Add("signal", EElementType.HILSignal, receiver, "ECUSignalId", "signal1", "ShortName", "Signal1");
            project.Add("instance", EElementType.HILSignalInstance, ecuSignal, "ECUSignalInstanceId", "si1");
            // The LPDU element is left unconnected; only its ECULPDUId is resolved.
            project.Add("lpdu", EElementType.HILLPDU, null, "ECULPDUId", "lpdu1", "ShortName", "Lpdu1");
        }

        private object Value(string elementId, string parameter)
        {
            return project.NodeData.GetElement(elementId).GetParameter(parameter).Value;
        }

        [Fact]
        public void EveryReferenceIsSetToItsKMatrixObject()
        {
            // Runs non-silent and strict, yet no messages result, because every id and short name
            // matches.
            project.Migration().RestoreReferencesBetweenDataStructures(false, false);

            var kMatrix = project.KMatrix;
            Assert.Same(kMatrix.Frame.GetEntity("frame1"), Value("pdu1", "ECUFrameRef"));
            Assert.Same(kMatrix.SignalInstance.GetEntity("si1"), Value("instance", "ECUSignalInstanceRef"));
            Assert.Same(kMatrix.Signal.GetEntity("signal1"), Value("signal", "ECUSignalRef"));
            Assert.Same(kMatrix.OutPort.GetEntity("outPort1"), Value("port1", "ECUPortRef"));
            // The receiving in-port's ECUPortRef resolves to the out-port it monitors.
            Assert.Same(kMatrix.OutPort.GetEntity("outPort1"), Value("port2", "ECUPortRef"));
            Assert.Same(kMatrix.ECU.GetEntity("ecu1"), Value("port2", "ECURef"));
            Assert.Same(kMatrix.LPDU.GetEntity("lpdu1"), Value("lpdu", "ECULPDURef"));
            Assert.Empty(project.Messages);
        }

        [Fact]
        public void MissingOrRenamedObjectsStopTheRestore()
        {
            pdu.GetParameter("ECUFrameId").Value = "gone";
            // Silent mode throws but sends nothing; the non-silent run below throws and reports
            // the frame's short name. The tuples are compared through ToString because Tuple
            // equality would compare the object[] arguments by reference.
            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().RestoreReferencesBetweenDataStructures(true, false));
            Assert.Empty(project.Messages);
            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().RestoreReferencesBetweenDataStructures(false, false));
            Assert.Equal(Tuple.Create(MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND, new object[] { "Frame1" }).ToString(),
                project.Messages[0].ToString());

            // An id that names another kind of object is reported as such.
            pdu.GetParameter("ECUFrameId").Value = "signal1";
            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().RestoreReferencesBetweenDataStructures(false, false));
            // Index 1 because Messages[0] still holds the earlier report, since each migration
            // appends to the same list.
            Assert.Equal(MessageIDList.FLEXRAYOLDPROJECT_FRAMEREFERENCENOTFOUND_ELEMENT_SIGNAL, project.Messages[1].Item1);

            // A short-name difference counts as missing unless it is ignored.
            pdu.GetParameter("ECUFrameId").Value = "frame1";
            pdu.GetParameter("ShortName").Value = "Renamed";
            // Strict mode throws on "Renamed" against "Frame1". With the second flag true, the
            // frame resolves by id alone.
            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().RestoreReferencesBetweenDataStructures(true, false));
            project.Migration().RestoreReferencesBetweenDataStructures(true, true);
            Assert.NotNull(Value("pdu1", "ECUFrameRef"));
        }

        [Fact]
        public void TransmitterMustNameAnOutPortAndIsReportedEvenInSilentMode()
        {
            // inPort1 exists, but a HIL out-port must reference a KMatrix out-port. The mismatch
            // is reported even though the first argument asks for silence.
            project.KMatrix.InPort.Generate("inPort1");
            project.NodeData.GetElement("port1").GetParameter("ECUPortId").Value = "inPort1";

            Assert.Throws<ElementDoesNotExistException>(() => project.Migration().RestoreReferencesBetweenDataStructures(true, false));
            Assert.Equal(MessageIDList.FLEXRAYOLDPROJECT_PORT_ELEMENT_IDMATCH, Assert.Single(project.Messages).Item1);
        }

        [Fact]
        public void Fibex3NetworkRematchesAStalePortIdByChannelFrameAndLpdu()
        {
            var kMatrix = project.KMatrix;
            // FIBEX 3.1.0 in place of FIBEX+ selects the rematching path, and lpdu1 is tied to
            // outPort1 as its port.
            kMatrix.Root.Data.ECUNetworkFileFormat.SetValue(project.Network, "FIBEX");
            kMatrix.Root.Data.ECUNetworkFileVersion.SetValue(project.Network, "3.1.0");
            kMatrix.AbstractPort.Relations.IsParentOfKMatrixLPDU.Add(kMatrix.LPDU.GetEntity("lpdu1"), kMatrix.OutPort.GetEntity("outPort1"));
            // Port B of the same ECU carries the same frame on the other channel.
            var channelB = kMatrix.Channel.Generate("channelB");
            kMatrix.Channel.Data.FlexRayChannelName.SetValue(channelB, "B");
            var portB = kMatrix.OutPort.Generate("outPortB");
            kMatrix.ECU.Relations.IsParentOfKMatrixOutPort.Add(portB, kMatrix.ECU.GetEntity("ecu1"));
            kMatrix.OutPort.Relations.IsChildOfKMatrixChannel.Add(channelB, portB);
            kMatrix.Frame.Relations.IsChildOfKMatrixOutPort.Add(portB, kMatrix.Frame.GetEntity("frame1"));
            // frame1 and lpdu1 are now each reachable through two ports of ecu1, which differ only
            // in their channel.
            kMatrix.AbstractPort.Relations.IsParentOfKMatrixLPDU.Add(kMatrix.LPDU.GetEntity("lpdu1"), portB);

            // Channel "A" on the receiver's parent channel element is what selects outPort1 over
            // outPortB.
            project.NodeData.GetElement("hint").GetParameter("FlexRayChannelName").Value = "A";
            // mergedPort names no KMatrix port, so the port has to be rebuilt from the receiver's
            // channel, its pdu2 frame and its connected lpdu element.
            receiver.GetParameter("ECUPortId").Value = "mergedPort";
            project.Add("pdu2", EElementType.HILPDU, receiver, "ECUFrameId", "frame1", "ShortName", "Frame1");
            project.NodeData.ConnectElements(receiver.Id, "lpdu");

            project.Migration().RestoreReferencesBetweenDataStructures(false, false);

            // The stale id is overwritten with the matched port's id, and the reference follows
            // it.
            Assert.Equal("outPort1", Value("port2", "ECUPortId"));
            Assert.Same(kMatrix.OutPort.GetEntity("outPort1"), Value("port2", "ECUPortRef"));
        }

        [Fact]
        public void FibexPlusProjectWithoutVersionRebuildsItsLpdus()
        {
            // Without a version, the LPDU elements are rebuilt. The parameterless oldLpdu hangs
            // under pdu1, and the unconnected lpdu element is removed first.
            project.Root.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = null;
            pdu.GetParameter("FlexRayKeyFrameType").Value = EFlexRayKeySlotType.SyncFrame;
            project.NodeData.ConnectElements(project.NodeData.CreateElement("oldLpdu", EElementType.HILLPDU).Id, pdu.Id);
            project.NodeData.DeleteElement("lpdu");

            project.Migration().RestoreReferencesBetweenDataStructures(false, false);

            // The old element is gone. A new one, with id lpdu1 and the KMatrix short name,
            // references lpdu1, takes pdu1's key frame type, has pdu1 as its only HIL PDU child
            // and sits under port1.
            Assert.False(project.NodeData.ContainsElement("oldLpdu"));
            var lpdu = project.NodeData.GetElement("lpdu1");
            Assert.Equal("Lpdu1", lpdu.ShortName);
            Assert.Same(project.KMatrix.LPDU.GetEntity("lpdu1"), lpdu.GetParameter("ECULPDURef").Value);
            Assert.Equal(EFlexRayKeySlotType.SyncFrame, lpdu.GetParameter("FlexRayKeyFrameType").Value);
            Assert.Equal(new[] { pdu }, lpdu.GetChildren(EElementType.HILPDU));
            Assert.Contains(lpdu, project.NodeData.GetElement("port1").GetChildren(EElementType.HILLPDU));
        }
    }
}
