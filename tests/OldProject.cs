/*
 * Builds, in memory, a matching pair of data sets for migration tests: a KMatrix held by a
 * BusDataAccess and a node-data DataStructure, tied together only by the string ids stored in
 * node-data parameters such as ECUPortId and ECUFrameId. The constructor creates the shared base,
 * and AddTransmittingPort and AddSignal extend both sides in step. AddSignal looks up frame1,
 * outPort1, port1 and pdu1 by id, so it must run after AddTransmittingPort. Every node-data
 * element goes through Add, which creates it, hangs it under an optional parent and fills its
 * parameters through Set. Migration hands both data sets to a FlexRayOldProjectMigration whose
 * reports land in Messages.
 */
using System;
using System.Collections.Generic;
using torneTec.Bus.Common.BusDataAccessSupporter;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>
    /// A consistent old project built through the stand-ins: a FIBEX+ KMatrix with one cluster, and node data
    /// (version 1.9) with the same cluster and one HIL node. Tests add what their job reads.
    /// </summary>
    internal class OldProject
    {
        /// <summary>
        /// Holds every message the migration sends through SendMessage, in order, as its id and its
        /// arguments; priority and sender are dropped. Tests assert on this list to see what the
        /// migration reported.
        /// </summary>
        internal readonly List<Tuple<MessageIDList, object[]>> Messages = new List<Tuple<MessageIDList, object[]>>();
        internal readonly BusDataAccess Bdas = new BusDataAccess();
        internal readonly KMatrixEntities KMatrix;
        internal readonly IObjectBase Network;
        internal readonly IObjectBase KMatrixCluster;
        internal readonly DataStructure NodeData = new DataStructure(EDataStructureType.torneTecFlexRayData, null);
        internal readonly IElementSuperUser Root;
        internal readonly IElementSuperUser Cluster;
        internal readonly IElementSuperUser Node;

        internal OldProject()
        {
            // Migration calls KMatrixData(null) again and passes that to the migration, so the
            // objects generated on these Entities are the ones the tests expect the migration to
            // find.
            KMatrix = Bdas.FlexRayDataModel.KMatrixData(null).Entities;
            Network = KMatrix.Root.Generate("network");
            // The "FIBEX+" format picks the migration path; ReferenceTests switch it to "FIBEX"
            // with a version to reach the port rematching branch.
            KMatrix.Root.Data.ECUNetworkFileFormat.SetValue(Network, "FIBEX+");
            KMatrixCluster = KMatrix.Cluster.Generate("kmatrixCluster");
            KMatrix.Root.Relations.IsParentOfKMatrixCluster.Add(KMatrixCluster, Network);
            // 40 matches gdStaticSlot on the HIL cluster below; ProjectDataConsistencyTests change
            // this side to 48 so that the consistency check names the parameter.
            KMatrix.Cluster.Data.GdStaticSlot.SetValue(KMatrixCluster, 40u);

            Root = NodeData.GetRootElement();
            // ReferenceTests set FlexRayConfigurationManagerAssemblyVersion to null to run the
            // path for projects that carry no version.
            Set(Root, "FlexRayConfigurationManagerAssemblyVersion", new Version(1, 9, 0, 1),
                "DataManagerAssemblyVersion", new Version(1, 10, 0, 1),
                "TXSlotSafetyMarginFactor", 1.5, "RXSlotSafetyMarginFactor", 0.5);
            // Values keep the boxed types given here (double, uint), since Set stores them without
            // conversion; gdStaticSlot must equal the KMatrix cluster's value for the consistency
            // check to pass.
            Cluster = Add("cluster", EElementType.HILCluster, Root, "gdMacrotick", 1.0, "gdStaticSlot", 40u,
                "gNumberOfStaticSlots", 60u, "gdMinislot", 5u, "gNumberOfMinislots", 100u, "gdCycle", 5000.0);
            // SignalBeyondThePayloadOfTheControllerIsWarned swaps the MFR4300 controller for
            // MFR4200 to get a payload warning.
            Node = Add("node", EElementType.HILNode, Cluster, "BoardType", ESupportedBoardType.DS1005,
                "IOBoardType", ESupportedIOBoardType.DS2671, "CCType", ESupportedCCType.MFR4300);
        }

        /// <summary>
        /// Adds a HIL out-port "port1" that transmits frame "frame1" (slot 5, LPDU "lpdu1") of ECU "ecu1" on
        /// channel "channelA", with its PDU "pdu1"; the port sits under the HIL node and the channel element.
        /// </summary>
        internal IElementSuperUser AddTransmittingPort(string channelElementId = "hint")
        {
            var channel = KMatrix.Channel.Generate("channelA");
            KMatrix.Channel.Data.FlexRayChannelName.SetValue(channel, "A");
            var ecu = KMatrix.ECU.Generate("ecu1");
            var outPort = KMatrix.OutPort.Generate("outPort1");
            // In each relation Add, the second argument is an entity of the kind that owns the
            // relation and the first is the other end. Here the ECU owns IsParentOfKMatrixOutPort
            // and takes the out-port as its child.
            KMatrix.ECU.Relations.IsParentOfKMatrixOutPort.Add(outPort, ecu);
            KMatrix.OutPort.Relations.IsChildOfKMatrixChannel.Add(channel, outPort);
            var frame = KMatrix.Frame.Generate("frame1");
            var frameData = KMatrix.Frame.Data;
            frameData.ShortName.SetValue(frame, "Frame1");
            frameData.SlotId.SetValue(frame, 5);
            // The consistency test later sets IsSyncFrame to true and expects the PDU's key frame
            // type to follow it.
            frameData.IsSyncFrame.SetValue(frame, false);
            frameData.IsStartUpFrame.SetValue(frame, false);
            frameData.FrameContentType.SetValue(frame, EFrameContentType.EFrameContentType_Null);
            frameData.FrameTriggeringType.SetValue(frame, EFrameTriggeringType.eStatic);
            frameData.PayloadLength.SetValue(frame, 8u);
            KMatrix.Frame.Relations.IsChildOfKMatrixOutPort.Add(outPort, frame);
            var lpdu = KMatrix.LPDU.Generate("lpdu1");
            KMatrix.LPDU.Data.ShortName.SetValue(lpdu, "Lpdu1");
            KMatrix.LPDU.Data.IsDynamicFlexRayFrame.SetValue(lpdu, false);
            KMatrix.LPDU.Relations.IsParentOfKMatrixFrame.Add(frame, lpdu);

            // The channel element id defaults to "hint", which ReferenceTests look up by that id;
            // ProjectDataConsistencyTests pass "channelA" instead.
            var hint = Add(channelElementId, EElementType.HILChannel, Cluster, "FlexRayChannelName", "A");
            // ECUPortId and ECUId hold KMatrix ids as plain strings; restoring references resolves
            // them into objects in ECUPortRef and ECURef.
            var port = Add("port1", EElementType.HILOutPort, Node, "ECUPortId", "outPort1", "ECUId", "ecu1",
                "IsSimulated", true, "IsMonitored", false, "CCMembership", 0, "IsUsedAsAliveCounter", false);
            // The port is also connected under the channel element, so it has two parents: the
            // node and the channel.
            NodeData.ConnectElements(hint.Id, port.Id);
            // ECUFrameId and ShortName must match frame1's id and its short name "Frame1", or
            // restoring references fails unless short-name differences are ignored.
            Add("pdu1", EElementType.HILPDU, port, "ECUFrameId", "frame1", "ShortName", "Frame1",
                "RXRawDataSLGeneration", false, "TXRawDataSLGeneration", false, "FlexRayKeyFrameType", EFlexRayKeySlotType.NoKeySlot);
            return port;
        }

        /// <summary>
        /// Adds signal "signal1" (8-bit unsigned coding) with its instance "si1" in frame1, sent through outPort1,
        /// and the HIL signal "signal" with its instance "instance" under the PDU and the transmitting port.
        /// </summary>
        internal IElementSuperUser AddSignal()
        {
            var signal = KMatrix.Signal.Generate("signal1");
            KMatrix.Signal.Data.ShortName.SetValue(signal, "Signal1");
            var coding = KMatrix.Coding.Generate("coding1");
            KMatrix.Coding.Data.CodedDataType.SetValue(coding, EDataTypes.UInt8);
            KMatrix.Coding.Data.CodedBitLength.SetValue(coding, 8u);
            KMatrix.Coding.Data.InvalidValueCorrectness.SetValue(coding, true);
            KMatrix.Coding.Data.IsPhysicalDataTypeUsable.SetValue(coding, false);
            KMatrix.Signal.Relations.IsParentOfKMatrixCoding.Add(coding, signal);
            var instance = KMatrix.SignalInstance.Generate("si1");
            // The instance gets three owners: the frame that carries it, the signal it
            // instantiates and the out-port that sends it.
            KMatrix.Frame.Relations.IsParentOfKMatrixSignalInstance.Add(instance, KMatrix.Frame.GetEntity("frame1"));
            KMatrix.Signal.Relations.IsParentOfKMatrixSignalInstance.Add(instance, signal);
            KMatrix.SignalInstance.Relations.IsChildOfKMatrixOutPort.Add(KMatrix.OutPort.GetEntity("outPort1"), instance);

            // The HIL signal has no parent and is tied in through the connection below.
            // ECUSignalRef is set here directly. 0 and 255 both fit the 8-bit unsigned coding, and
            // ValidityPort true is what the check turns off once InvalidValueCorrectness is false.
            var hilSignal = Add("signal", EElementType.HILSignal, null, "ECUSignalId", "signal1", "ShortName", "Signal1",
                "ECUSignalRef", signal, "CodedDefaultValue", 0, "CodedInitialValue", 255, "ValidityPort", true);
            Add("instance", EElementType.HILSignalInstance, NodeData.GetElement("pdu1"), "ECUSignalInstanceId", "si1",
                "ECUSignalInstanceRef", instance);
            // Connecting both the HIL signal and port1 to the instance gives it three parents:
            // pdu1, the signal and the transmitting port.
            NodeData.ConnectElements(hilSignal.Id, "instance");
            NodeData.ConnectElements("port1", "instance");
            return hilSignal;
        }

        internal SendMessage SendMessage
        {
            // Each get returns a new delegate, but all of them append to the same Messages list.
            get { return (id, priority, sender, args) => Messages.Add(Tuple.Create(id, args)); }
        }

        /// <summary>Creates an element with the given parameter values under the given parents.</summary>
        internal IElementSuperUser Add(string id, EElementType type, IElement parent, params object[] nameValuePairs)
        {
            // The element is created before it is connected, since ConnectElements links existing
            // elements by id. A null parent leaves it unattached, for elements a test connects by
            // hand.
            IElementSuperUser element = NodeData.CreateElement(id, type);
            if (parent != null)
            {
                NodeData.ConnectElements(parent.Id, id);
            }
            Set(element, nameValuePairs);
            return element;
        }

        internal static void Set(IElement element, params object[] nameValuePairs)
        {
            // Walks the array as name, value pairs: for ("WCET", 120u), index 0 is the name and
            // index 1 the value. An odd-length array throws IndexOutOfRangeException at i + 1, and
            // a name that is not a string fails the cast.
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                element.GetParameter((string)nameValuePairs[i]).Value = nameValuePairs[i + 1];
            }
        }

        internal FlexRayOldProjectMigration Migration()
        {
            // Each call builds a new migration over the same data, so a test can run several
            // restores while the messages of all of them pile up in one list.
            var migration = new FlexRayOldProjectMigration(SendMessage);
            migration.SetDataStructuresReferences(Bdas.FlexRayDataModel.KMatrixData(null), NodeData);
            return migration;
        }
    }
}
