// Migrates a small old project (node data and its KMatrix), then an ECU network with two frames, as a
// caller of the library does; the data is built through the stand-ins in stubs/.
using System;
using System.Linq;
using torneTec.Bus.Common.BusDataAccessSupporter;
using torneTec.Bus.Common.FlexRayProjectMigrator;
using torneTec.FlexRayMM.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using TorneTec.Hbc.Data.Helpers.Misc;

public static class Program
{
    public static int Main()
    {
        // Writes each migrator message as one console line; a null args array becomes an empty
        // one, since string.Join throws on a null array.
        SendMessage print = (id, priority, sender, args) =>
            Console.WriteLine("  message {0} ({1}): {2}", id, priority, string.Join(", ", args ?? new object[0]));
        // One migrator serves both runs below; each run passes its own node data and its own
        // BusDataAccess.
        var migrator = new FlexRayProjectMigrator(print);

        // An old cfg project: a root without ECU network file, one cluster with one HIL node, and a KMatrix
        // with the same cluster.
        var bdas = new BusDataAccess();
        // The stub's KMatrixData ignores the filter and returns the single KMatrix of this
        // BusDataAccess, so these entities are the same ones read back after the cfg migration.
        var entities = bdas.FlexRayDataModel.KMatrixData(null).Entities;
        var network = entities.Root.Generate("network");
        entities.Root.Data.ECUNetworkFileFormat.SetValue(network, "FIBEX+");
        var kMatrixCluster = entities.Cluster.Generate("kmatrixCluster");
        // Add takes the child first, so the cluster becomes a child of the network root.
        entities.Root.Relations.IsParentOfKMatrixCluster.Add(kMatrixCluster, network);
        entities.Cluster.Data.GdStaticSlot.SetValue(kMatrixCluster, 40u);

        var nodeData = new DataStructure(EDataStructureType.torneTecFlexRayData, print);
        var root = nodeData.GetRootElement();
        root.GetParameter("FlexRayConfigurationManagerAssemblyVersion").Value = new Version(1, 9, 0, 1);
        root.GetParameter("DataManagerAssemblyVersion").Value = new Version(1, 10, 0, 1);
        var cluster = nodeData.CreateElement("cluster", EElementType.HILCluster);
        // The literal types match the KMatrix cluster properties (uint for slots and minislots,
        // double for gdMacrotick and gdCycle), and gdStaticSlot equals the 40 set on the KMatrix
        // cluster above.
        cluster.GetParameter("gdMacrotick").Value = 1.0;
        cluster.GetParameter("gdStaticSlot").Value = 40u;
        cluster.GetParameter("gNumberOfStaticSlots").Value = 60u;
        cluster.GetParameter("gdMinislot").Value = 5u;
        cluster.GetParameter("gNumberOfMinislots").Value = 100u;
        cluster.GetParameter("gdCycle").Value = 5000.0;
        nodeData.ConnectElements(root.Id, cluster.Id);
        // In both calls the upper element's id comes first, giving the tree root, cluster, node.
        nodeData.ConnectElements(cluster.Id, nodeData.CreateElement("node", EElementType.HILNode).Id);

        Console.WriteLine("cfg project:");
        // Migrate returns IResult; the cast throws InvalidCastException if the returned object is
        // not a Result.
        var cfgResult = (Result)migrator.Migrate(nodeData, bdas);
        Console.WriteLine("  success: {0}", cfgResult.Success);
        // Leaving out the cluster made above shows only the cluster objects added during
        // migration; a property that was never set prints empty, as the stub returns null for it.
        foreach (var clusterEntity in entities.Cluster.TopNodes.Where(entity => entity != kMatrixCluster))
        {
            Console.WriteLine("  cluster entity {0}: gdStaticSlot {1}, gdCycle {2}", clusterEntity,
                entities.Cluster.Data.GdStaticSlot.GetValue(clusterEntity), entities.Cluster.Data.GdCycle.GetValue(clusterEntity));
        }

        // An ECU network (file format 3.0) with a TX and an RX frame.
        var ecuNetwork = new DataStructure(EDataStructureType.torneTecFlexRayData, print);
        // Naming an ECU network file on the root sends this data to the KMatrix migration instead
        // of the cfg one.
        ecuNetwork.GetRootElement().GetParameter("ECUNetworkFileName").Value = "network.xml";
        AddFrame(ecuNetwork, "frame1", EElementType.ET_TX_FRAME, "EngineStatus", 3);
        AddFrame(ecuNetwork, "frame2", EElementType.ET_RX_FRAME, "BrakeRequest", 7);

        Console.WriteLine("ECU network:");
        // A fresh BusDataAccess keeps the cfg run's objects out of the frame list read below.
        var networkBdas = new BusDataAccess();
        var networkResult = (Result)migrator.Migrate(ecuNetwork, networkBdas);
        Console.WriteLine("  success: {0}", networkResult.Success);
        var frames = networkBdas.FlexRayDataModel.KMatrixData(null).Entities.Frame;
        foreach (var frame in frames.TopNodes)
        {
            Console.WriteLine("  frame entity {0}: {1}, slot {2}, {3}", frame, frames.Data.ShortName.GetValue(frame),
                frames.Data.SlotId.GetValue(frame), frames.Data.FrameTriggeringType.GetValue(frame));
        }
        // Exit code 0 needs both runs to succeed and exactly two frame objects, one per AddFrame
        // call.
        return cfgResult.Success && networkResult.Success && frames.TopNodes.Count() == 2 ? 0 : 1;
    }

    private static void AddFrame(DataStructure ecuNetwork, string id, EElementType type, string name, int slot)
    {
        var frame = ecuNetwork.CreateElement(id, type);
        frame.GetParameter("ShortName").Value = name;
        frame.GetParameter("SlotId").Value = slot;
        frame.GetParameter("FrameTriggeringType").Value = EFrameTriggeringType.eStatic;
    }
}
