/*
 * Builds an old project with three tasks: a GST task, a normal input task and a dynamic-part
 * application task. It then runs the migration's consistency, name and timing checks on them,
 * against a cycle of 5000 and a static part of 2400. Each test changes a few parameters, then
 * builds a fresh migration with Migration(), which refreshes from the network data before any
 * check runs. Checks report problems as messages in project.Messages, which hold an id and
 * arguments. Messages pile up over the migrations within a test unless the test clears them.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using Xunit;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Tests
{
    /// <summary>J6: configuration and task timing, on a cycle of 5000 with a static part of 2400.</summary>
    public class TaskTimingTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from this untouched
        /// three-task project.
        /// </summary>
        private readonly OldProject project = new OldProject();
        private readonly IElementSuperUser com;
        private readonly IElementSuperUser app;
        private readonly IElementSuperUser gst;

        public TaskTimingTests()
        {
            // The GST task runs from 4500 to 4600, which ends before the 32 margin at the cycle
            // end (5000 - 32 = 4968).
            gst = Task("gst", EElementType.TASKGST, "Gst", 4500u, 100u);
            // The input task runs from 100 to 300, well before the limit of 2400 - 60 = 2340.
            com = Task("com", EElementType.TASKNORMAL, "ComIn", 100u, 200u);
            // The application task spans 1000 to 1300; the input task is later moved onto this
            // range to cause an overlap.
            app = Task("app", EElementType.TASKDYNAMICPART, "App", 1000u, 300u);
            app.GetParameter("OffsetsVector").Value = new List<uint> { 3000u };
        }

        /// <summary>
        /// Adds a task directly under the node with base cycle 0 and repetition 1, so it runs in
        /// every cycle, and with the input communication type, which the static-part end limit
        /// applies to.
        /// </summary>
        private IElementSuperUser Task(string id, EElementType type, string name, uint offset, uint wcet)
        {
            return project.Add(id, type, project.Node, "ShortName", name, "Offset", offset, "WCET", wcet, "BaseCycle", 0,
                "CycleRepetition", 1, "TaskType", ECommunciationTaskType.CommunicationIn);
        }

        /// <summary>
        /// Tests call this again after changing parameters, so each check works on a migration
        /// built from the current values.
        /// </summary>
        private FlexRayOldProjectMigration Migration()
        {
            var migration = project.Migration();
            migration.RefreshAfterECUNetworkRead();
            return migration;
        }

        /// <summary>
        /// The ids come in the order the checks added them, which is why tests use Single, First or
        /// Last.
        /// </summary>
        private IEnumerable<MessageIDList> MessageIds
        {
            get { return project.Messages.Select(m => m.Item1); }
        }

        [Fact]
        public void WellPlacedAndWellNamedTasksAreConsistent()
        {
            var migration = Migration();
            // The argument false is the strict mode, in which timing errors count as
            // inconsistencies.
            Assert.True(migration.CheckConfigurationConsistency(false));
            Assert.True(migration.IsTaskNameValid("app"));
            Assert.True(migration.IsTaskTimingValid("com"));
            Assert.Empty(project.Messages);
        }

        [Fact]
        public void NamesMustBeIdentifiersAndUnique()
        {
            // A short name that starts with a digit is not a valid identifier.
            com.GetParameter("ShortName").Value = "1Com";
            Assert.False(Migration().IsTaskNameValid("com"));
            Assert.Equal(MessageIDList.eMTimingCommunicationSchedulingOffsetTaskNameIsIncorrect, MessageIds.Single());

            // "App" duplicates the application task's short name, and a duplicate is reported even
            // though the id "com" differs.
            com.GetParameter("ShortName").Value = "App";
            Assert.False(Migration().IsTaskNameValid("com"));
            // Last is used because the earlier name message from this test is still in the list.
            Assert.Equal(MessageIDList.eMTimingCommunicationSchedulingTasksUniqueShortNameReferCluster, MessageIds.Last());
            // A name error is not tolerated with the timing errors.
            Assert.False(Migration().CheckConfigurationConsistency(true));
        }

        [Fact]
        public void OverlappingTasksAreInvalidUnlessTimingErrorsAreAllowed()
        {
            // The input task now spans 1100 to 1300, inside the application task's 1000 to 1300.
            com.GetParameter("Offset").Value = 1100u;
            var migration = Migration();
            Assert.False(migration.IsTaskTimingValid("com"));
            Assert.Equal(MessageIDList.eMTimingCommunicationSchedulingTaskIntersectionDetected, MessageIds.First());
            // The message arguments are the short names, with the checked task first and the task
            // it overlaps second.
            Assert.Equal(new object[] { "ComIn", "App" }, project.Messages[0].Item2);
            Assert.False(migration.CheckConfigurationConsistency(false));
            Assert.True(migration.CheckConfigurationConsistency(true));
        }

        [Fact]
        public void TasksMustEndInsideTheirPartOfTheCycle()
        {
            // 4950 + 100 = 5050, which runs past the cycle end of 5000.
            gst.GetParameter("Offset").Value = 4950u;
            Assert.False(Migration().IsTaskTimingValid("gst"));
            Assert.Contains(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayEndBeyondCycleMessage, MessageIds);

            // An input task has to end before the margin ahead of the static part's end (2400 - 60).
            gst.GetParameter("Offset").Value = 4500u;
            // 2200 + 200 = 2400, past 2340; the GST task is put back first so that only this one
            // message appears.
            com.GetParameter("Offset").Value = 2200u;
            project.Messages.Clear();
            Assert.False(Migration().IsTaskTimingValid("com"));
            Assert.Equal(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage, MessageIds.Single());
        }

        [Fact]
        public void ARepetitionOfZeroIsInvalidTiming()
        {
            // A repetition of 0 gives no cycle in which the task runs, and even that one change
            // makes the strict check fail.
            app.GetParameter("CycleRepetition").Value = 0;
            Assert.False(Migration().CheckConfigurationConsistency(false));
        }

        [Fact]
        public void OutputTaskStartMarginCountsTheTasksInADynamicPartOnce()
        {
            // 12 tasks in the dynamic part share its slot: 3 slots leave no margin at the static part's start.
            for (int i = 0; i < 12; i++)
            {
                // Each nested task sits inside the application task's dynamic part instead of
                // taking a place of its own in the cycle.
                project.NodeData.ConnectElements(app.Id, Task("inApp" + i, EElementType.TASKNORMAL, "InApp" + i, 100u, 1u).Id);
            }
            // An output task at offset 10 would collide with any margin at the static part's
            // start, so this passes only if the margin is 0.
            OldProject.Set(com, "Offset", 10u, "TaskType", ECommunciationTaskType.CommunicationOut);
            Assert.True(Migration().IsTaskTimingValid("com"));
        }

        [Fact]
        public void CycleHoldsAtMost125Tasks()
        {
            // 124 extra tasks plus the three from the constructor make 127, above the limit of
            // 125; this fails even when timing errors are allowed.
            for (int i = 0; i < 124; i++)
            {
                Task("extra" + i, EElementType.TASKNORMAL, "Extra" + i, 100u, 1u);
            }
            Assert.False(Migration().CheckConfigurationConsistency(true));
            Assert.Equal(MessageIDList.eMTimingCommunicationSchedulingCycleHasTooManyTasks, MessageIds.Last());
        }
    }
}
