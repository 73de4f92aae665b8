/*
 * Tests how CC memberships are spread out. ECU memberships under the project settings are kept in
 * line with the ECUs that own HIL ports. Each port of a membership's ECU takes its separate port
 * membership, a slot membership or one of the ECU's direction values, as the cases below show. A
 * changed port membership recalculates the WCET of communication tasks, so the tests read the
 * task's WCET to see whether a recalculation ran. Undefining a separate port membership deletes it
 * and falls back to the ECU values, but keeps the old state when the configuration then fails.
 */
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J9: CC memberships of the ECUs and their HIL ports.</summary>
    public class MembershipTests
    {
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser settings;
        private readonly IElementSuperUser membership;
        private readonly IElementSuperUser task;

        /// <summary>
        /// ECU "ecu1" has the simulated out-port port1 and the in-ports port3 (separately defined as 7) and
        /// port5; ECU "ecu2" has the in-port port4. Every port's frame is in slot 5. A port membership of a
        /// port that is gone assigns 4 to slot 5. Communication task "task" sends frame1 through port1 and
        /// receives it through port3.
        /// </summary>
        public MembershipTests()
        {
            var port1 = project.AddTransmittingPort();
            var kMatrix = project.KMatrix;
            var frame = kMatrix.Frame.GetEntity("frame1");
            OldProject.Set(project.NodeData.GetElement("pdu1"), "ECUFrameRef", frame);
            OldProject.Set(port1, "ECURef", kMatrix.ECU.GetEntity("ecu1"));
            kMatrix.ECU.Generate("ecu2");
            var port3 = InPort("port3", "ecu1");
            InPort("port4", "ecu2");
            InPort("port5", "ecu1");

            settings = project.Add("settings", EElementType.ProjectSettings, project.Root);
            membership = project.Add("m1", EElementType.HILMembership, settings, "EcuID", "ecu1",
                "TxCCMembership", 2, "RxCCMembership", 1, "MonitoringCCMembership", 3);
            // A membership of ecu3, which owns no HIL port.
            project.Add("mOld", EElementType.HILMembership, settings, "EcuID", "ecu3");
            project.Add("pm3", EElementType.HILPortMembership, membership, "HilPort", port3, "HilPortID", "port3", "Membership", 7, "SlotID", 5);
            // A port membership whose port id names no element; it carries only a slot and a
            // value.
            project.Add("pmSlot", EElementType.HILPortMembership, membership, "HilPortID", "gonePort", "Membership", 4, "SlotID", 5);

            task = project.Add("task", EElementType.TASKNORMAL, project.Node, "ShortName", "Task", "WCETAdjustmentFactor", 1.0, "WCET", 0u,
                "Offset", 100u, "BaseCycle", 0, "CycleRepetition", 1, "TaskType", ECommunciationTaskType.CommunicationIn);
            // Both ports are children of the task and parents of its LPDU.
            var kLpdu = kMatrix.LPDU.GetEntity("lpdu1");
            // The KMatrix LPDU timing (base cycle 0, repetition 1, payload 8) is an input to the
            // task's WCET.
            project.Add("lpdu", EElementType.HILLPDU, task, "ECULPDURef", kLpdu, "CommonTXBufferMode", false);
            kMatrix.LPDU.Data.BaseCycle.SetValue(kLpdu, 0);
            kMatrix.LPDU.Data.CycleRepetition.SetValue(kLpdu, 1);
            kMatrix.LPDU.Data.PayloadLength.SetValue(kLpdu, 8u);
            foreach (var id in new[] { "port1", "port3" })
            {
                project.NodeData.ConnectElements(task.Id, id);
                project.NodeData.ConnectElements(id, "lpdu");
            }
            // Completes the chain task, port, lpdu, pdu1, frame1.
            project.NodeData.ConnectElements("lpdu", "pdu1");
            project.Add("gst", EElementType.TASKGST, project.Node, "ShortName", "Gst", "WCET", 100u, "Offset", 4500u,
                "BaseCycle", 0, "CycleRepetition", 1);
        }

        private IElementSuperUser InPort(string id, string ecuId)
        {
            // In-ports are not simulated and start at CCMembership 0; each gets a PDU named "pdu"
            // plus its id, for example "pduport3", on frame1.
            var port = project.Add(id, EElementType.HILInPort, project.Node, "ECUId", ecuId, "ECURef", project.KMatrix.ECU.GetEntity(ecuId),
                "IsSimulated", false, "CCMembership", 0);
            project.Add("pdu" + id, EElementType.HILPDU, port, "ECUFrameRef", project.KMatrix.Frame.GetEntity("frame1"));
            return port;
        }

        private object Membership(string portId)
        {
            // Reads from the node structure on each call, so values written by the migration are
            // seen.
            return project.NodeData.GetElement(portId).GetParameter("CCMembership").Value;
        }

        [Fact]
        public void EcuMembershipsFollowTheEcusOfTheHilPorts()
        {
            project.Migration().SynchronizeEcuMemberhships();

            var memberships = settings.GetChildren(EElementType.HILMembership);
            // mOld of ecu3 is dropped, and a membership for ecu2 is added after the kept m1
            // object.
            Assert.Equal(new[] { "ecu1", "ecu2" }, memberships.Select(m => m.GetParameter("EcuID").Value));
            Assert.Same(membership, memberships[0]);
            Assert.Equal(true, membership.GetParameter("IsInConfiguration").Value);
            Assert.Equal(true, membership.GetParameter("IsInMonitoring").Value);
            // ecu2, whose only port is the non-simulated in-port port4, is monitored but not in
            // the configuration.
            Assert.Equal(false, memberships[1].GetParameter("IsInConfiguration").Value);
            Assert.Equal(true, memberships[1].GetParameter("IsInMonitoring").Value);
        }

        [Fact]
        public void PortsTakeTheirSeparateSlotOrDirectionMembership()
        {
            var migration = project.Migration();
            migration.SynchronizeMemberships(membership);

            // port1 takes the RX value 1, port3 its separate 7, and port5 the value 4 from the
            // membership of slot 5. port4 belongs to another ECU and keeps 0.
            Assert.Equal(1, Membership("port1"));
            Assert.Equal(7, Membership("port3"));
            Assert.Equal(4, Membership("port5"));
            Assert.Equal(0, Membership("port4"));
            // port5's slot-derived value becomes a port membership of its own under m1, and the
            // gonePort entry no longer appears among the children.
            Assert.Contains(membership, project.NodeData.GetElement("port5").GetParents(EElementType.HILMembership));
            var portMemberships = membership.GetChildren(EElementType.HILPortMembership);
            Assert.Equal(new object[] { "port3", "port5" }, portMemberships.Select(m => m.GetParameter("HilPortID").Value));
            // A changed membership recalculates the tasks; an unchanged one does not. The task's receiver port3 (7)
            // is on another CC than its transmitter port1 (1): it counts as external.
            Assert.Equal(18u, task.GetParameter("WCET").Value);
            // A sentinel: if the next sync recalculated the task, this value would change.
            task.GetParameter("WCET").Value = 999u;
            migration.SynchronizeMemberships(membership);
            Assert.Equal(999u, task.GetParameter("WCET").Value);
            // With port1 on CC 7 as well, the receiver is internal and its frame is not read from the CC again.
            membership.GetParameter("RxCCMembership").Value = 7;
            migration.SynchronizeMemberships(membership);
            Assert.Equal(7, Membership("port1"));
            Assert.Equal(17u, task.GetParameter("WCET").Value);
        }

        [Fact]
        public void AChangeThroughTheSlotMembershipAloneRecalculatesTheTasks()
        {
            // port1 and port3 already hold their final values, so only port5's change through the
            // slot membership remains.
            OldProject.Set(project.NodeData.GetElement("port1"), "CCMembership", 1);
            OldProject.Set(project.NodeData.GetElement("port3"), "CCMembership", 7);
            project.Migration().SynchronizeMemberships(membership);
            Assert.Equal(4, Membership("port5"));
            Assert.Equal(18u, task.GetParameter("WCET").Value);
        }

        [Fact]
        public void UndefinedSeparateMembershipFallsBackToTheEcuUnlessTheConfigurationBreaks()
        {
            var port3 = project.NodeData.GetElement("port3");
            // Without pm3, port3 falls back to the ECU's TX value 2, and pm3 is deleted.
            project.Migration().UndefineSeparateHilPortMembership(port3, membership);
            Assert.Equal(2, Membership("port3"));
            Assert.False(project.NodeData.ContainsElement("pm3"));
            Assert.Equal(18u, task.GetParameter("WCET").Value);

            project.Add("pm3b", EElementType.HILPortMembership, membership, "HilPort", port3, "HilPortID", "port3", "Membership", 7);
            // After this rename the undefine is not kept: port3 and its new port membership both
            // stay at 7.
            task.GetParameter("ShortName").Value = "1Task";
            project.Migration().UndefineSeparateHilPortMembership(port3, membership);
            Assert.Equal(7, Membership("port3"));
            Assert.Equal(7, membership.GetChildren(EElementType.HILPortMembership).Single(m => m.GetParameter("HilPortID").Value.Equals("port3"))
                .GetParameter("Membership").Value);
        }
    }
}
