/*
 * Validates the communication tasks of a FlexRay node configuration: their names, their timing
 * within the communication cycle, and whether their signals fit the frames they use.
 * CheckConfigurationConsistency walks the GST tasks, the normal tasks not nested in a dynamic
 * part, and the dynamic parts, and runs the name and timing checks on each with fullCheck false.
 * It then limits the total task count. The timing check compares the task with every task of its
 * cluster through AreTasksOverlapped, range-checks the cycle parameters, and passes the task's PDU
 * instances to the signal checks, which match each frame's triggering type against the task type.
 * Outside silentMode, problems are reported through m_SendMessage; an invalid configuration
 * returns false, while an unknown task ID throws ElementDoesNotExistException.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Checks configuration for some particular errors of the communication tasks (timing, names, number of tasks).
        /// </summary>
        /// <param name="silentMode">Defines if the error messages are shown or not.</param>
        /// <param name="allowIncorrectTaskTiming">Defines if invalid task timing is accepted. </param>
        /// <returns>TRUE, if configuration is valid, otherwise FALSE.</returns>
        internal bool CheckConfigurationConsistency(bool silentMode,
            bool allowIncorrectTaskTiming)
        {
            // Starts true and is only ever cleared below. Timing and name results are gathered
            // separately so that allowIncorrectTaskTiming can waive only the timing part.
            bool configConsistency = true;
            bool allTasksTimingValid = true;
            bool allTasksNamesValid = true;
            var parentChild = this.kMatrixData.Entities.Root.Relations;
            // The first top node of the K-matrix root is taken as the cluster, and its K-matrix
            // cluster children decide whether there is anything to check.
            var cluster = ((IAbstractBusEntity)this.kMatrixData.Entities.Root).TopNodes.First();

            // With no K-matrix cluster under that node there are no tasks to validate, so the
            // configuration counts as consistent and the refresh below is skipped.
            if (parentChild.IsParentOfKMatrixCluster.Children(cluster).Count() == 0)
            {
                return true;
            }

            // Refreshes the node data before its task elements are read, so the loops below work
            // on the refreshed elements.
            this.RefreshAfterECUNetworkRead();

            // Every task is checked even after a failure, so outside silent mode all problems are
            // reported in one pass. Because fullCheck is false, each single task stops at its
            // first timing error.
            foreach (IElement taskElement in this.m_torneTecNodeData.GetElements(EElementType.TASKGST))
            {
                if (!(this.IsTaskTimingValid(taskElement.Id, false,
                    silentMode)))
                    allTasksTimingValid = false;
                if (!(this.IsTaskNameValid(taskElement.Id, silentMode)))
                    allTasksNamesValid = false;
            }

            foreach (IElement taskElement in this.m_torneTecNodeData.GetElements(EElementType.TASKNORMAL))
            {
                // Normal tasks that belong to a dynamic part are skipped here. They are reached
                // through their dynamic part, whose timing check validates the signals of each
                // child normal task.
                if (taskElement.GetParents(EElementType.TASKDYNAMICPART).Count == 0)
                {
                    if (!(this.IsTaskTimingValid(taskElement.Id, false,
                        silentMode)))
                        allTasksTimingValid = false;
                    if (!(this.IsTaskNameValid(taskElement.Id, silentMode)))
                        allTasksNamesValid = false;
                }
            }

            // Dynamic parts are checked as whole tasks, including every offset in their
            // OffsetsVector.
            foreach (IElement taskElement in this.m_torneTecNodeData.GetElements(EElementType.TASKDYNAMICPART))
            {
                if (!(this.IsTaskTimingValid(taskElement.Id, false,
                    silentMode)))
                    allTasksTimingValid = false;
                if (!(this.IsTaskNameValid(taskElement.Id, silentMode)))
                    allTasksNamesValid = false;
            }

            // Timing errors only fail the check when allowIncorrectTaskTiming is false; name
            // errors always do.
            if (!allTasksTimingValid && !allowIncorrectTaskTiming)
                configConsistency = false;
            if (!allTasksNamesValid)
                configConsistency = false;

            // The first HILNode element of the node data is the parent whose task children are
            // counted.
            IElement rootElement =
                this.m_torneTecNodeData.GetElements(EElementType.HILNode)[0];

            // Counts the TASKNORMAL and TASKDYNAMICPART children of that node plus a fixed 1 + 2;
            // GST tasks are not counted. For example, 100 normal tasks and 25 dynamic parts give
            // 128, which passes, while 126 tasks in total give 129 and fail.
            uint postProcessingTaskOffset =
                Convert.ToUInt32(
                    rootElement.GetChildren(
                                EElementType.TASKNORMAL).Count +
                            rootElement.GetChildren(
                                EElementType.TASKDYNAMICPART).Count +
                            1 + 2, formatProvider);

            // A total above 128 fails the check. The message is sent only outside silent mode, but
            // the result is false either way.
            if (postProcessingTaskOffset > 128)
            {
                if (!silentMode)
                    this.m_SendMessage(
                        MessageIDList.eMTimingCommunicationSchedulingCycleHasTooManyTasks,
                        MessagePriority.eHigh, this, null);
                configConsistency = false;
            }

            return configConsistency;
        }

        /// <summary>
        /// Checks if task with specified ID has valid name.
        /// </summary>
        /// <param name="taskId">ID of the task.</param>
        /// <returns>TRUE, if name is valid, otherwise FALSE.</returns>
        public bool IsTaskNameValid(string taskId)
        {
            // Convenience overload that always reports problems through m_SendMessage, since
            // silentMode is passed as false.
            return this.IsTaskNameValid(taskId, false);
        }

        /// <summary>
        /// Checks if task with specified ID has valid name.
        /// </summary>
        /// <param name="taskId">ID of the task.</param>
        /// <param name="silentMode">Defines if messages are shown.</param>
        /// <returns>TRUE, if name is valid, otherwise FALSE.</returns>
        internal bool IsTaskNameValid(string taskId, bool silentMode)
        {
            // Stays true unless the syntax check or the uniqueness check below fails.
            bool isTaskNameValid = true;

            // An unknown ID throws instead of returning false.
            if (!(this.m_torneTecNodeData.ContainsElement(taskId)))
                throw new ElementDoesNotExistException(taskId);

            IElement task = this.m_torneTecNodeData.GetElement(taskId);

            // The first HILNode parent is the scope within which the short name must be unique.
            IElement cluster =
                task.GetParents(
                    EElementType.HILNode)[0];

            // GST tasks skip the syntax rule but still take part in the uniqueness check below.
            if (task.Type != EElementType.TASKGST)
            {
                Regex rule = new Regex(@"[_a-zA-Z]+[_a-zA-Z0-9]*");

                // Regex.Match is not anchored and returns the first matching substring, so
                // comparing it with the whole name accepts only names that are identifiers
                // throughout. "Task_1" matches itself, while "1Task" yields "Task" and "My Task"
                // yields "My", and both are rejected. An empty name gives an empty match that
                // equals it, which is why the Trim length test is needed; a blank name fails
                // either way.
                if ((rule.Match(task.ShortName).ToString().CompareTo(task.ShortName) != 0) ||
                    (task.ShortName.Trim().Length == 0))
                {
                    isTaskNameValid = false;
                    if (!silentMode)
                        this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingOffsetTaskNameIsIncorrect,
                            MessagePriority.eHigh, this, task.ShortName);
                }
            }

            // Uniqueness is only checked for names that passed the syntax rule, so a bad name
            // yields one message, not two.
            if (isTaskNameValid)
            {
                // Compares against every dynamic part of the cluster, with currentTask != task
                // excluding the task itself. Each clash sends its own message, so a name used
                // three times reports twice for this task.
                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKDYNAMICPART))
                {
                    if ((currentTask != task) &&
                        task.GetParameter("ShortName").Value.ToString() ==
                        currentTask.GetParameter("ShortName").Value.ToString())
                    {
                        isTaskNameValid = false;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTasksUniqueShortNameReferCluster,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString());
                    }
                }

                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKNORMAL))
                {
                    // Normal tasks inside a dynamic part are left out of the comparison, matching
                    // the set of tasks CheckConfigurationConsistency checks, so their names are
                    // not compared with the cluster's other tasks.
                    if ((currentTask != task) &&
                        currentTask.GetParents(EElementType.TASKDYNAMICPART).Count == 0 &&
                        task.GetParameter("ShortName").Value.ToString() ==
                        currentTask.GetParameter("ShortName").Value.ToString())
                    {
                        isTaskNameValid = false;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTasksUniqueShortNameReferCluster,
                            MessagePriority.eHigh, this, task.GetParameter("ShortName").Value.ToString());
                    }
                }

                // GST tasks share the same name space as normal tasks and dynamic parts.
                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKGST))
                {
                    if ((currentTask != task) &&
                        task.GetParameter("ShortName").Value.ToString() ==
                        currentTask.GetParameter("ShortName").Value.ToString())
                    {
                        isTaskNameValid = false;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTasksUniqueShortNameReferCluster,
                            MessagePriority.eHigh, this, task.GetParameter("ShortName").Value.ToString());
                    }
                }
            }

            return isTaskNameValid;
        }
        /// <summary>
        /// Checks if task with specified ID has valid timing.
        /// </summary>
        /// <param name="taskId">ID of the task.</param>
        /// <returns>TRUE, if timing is valid, otherwise FALSE.</returns>
        public bool IsTaskTimingValid(string taskId)
        {
            // Convenience overload that stops at the first timing error (fullCheck false) and does
            // not run silently.
            return this.IsTaskTimingValid(taskId, false,
                false);
        }

        /// <summary>
        /// Checks if task with specified ID has valid timing.
        /// </summary>
        /// <param name="taskId">ID of the task.</param>
        /// <param name="fullCheck">Defines if all checks are performed instead of stopping at the first error.</param>
        /// <param name="silentMode">Defines if messages are shown.</param>
        /// <returns>TRUE, if timing is valid, otherwise FALSE.</returns>
        internal bool IsTaskTimingValid(string taskId,
            bool fullCheck, bool silentMode)
        {
            // Cleared by each failing check. With fullCheck true all checks run and this value is
            // returned at the end; otherwise the first failure returns at once.
            bool isTaskTimingValid = true;

            var parentChild = this.kMatrixData.Entities.Root.Relations;

            if (!(this.m_torneTecNodeData.ContainsElement(taskId)))
                throw new ElementDoesNotExistException(taskId);

            IElement task = this.m_torneTecNodeData.GetElement(taskId);

            // The task's first HILNode parent supplies the other tasks it is compared with.
            IElement cluster =
                task.GetParents(
                    EElementType.HILNode)[0];

            var kMatrixCluster = parentChild.IsParentOfKMatrixCluster.Children(((IAbstractBusEntity)kMatrixData.Entities.Root).TopNodes.First()).First();


            // CycleRepetition and BaseCycle are read with formatProvider and range-checked further
            // down; AreTasksOverlapped reads them again from the elements itself.
            int cycleRepetition =
                Convert.ToInt32(task.GetParameter("CycleRepetition").Value,
                    formatProvider);
            int baseCycle =
                Convert.ToInt32(task.GetParameter("BaseCycle").Value,
                    formatProvider);
            IList<uint> taskOffsets = new List<uint>();
            // WCET is unboxed directly, so it must be stored as a uint; a value boxed as any other
            // numeric type makes the cast throw InvalidCastException.
            uint taskWCET =
                (uint)task.GetParameter("WCET").Value;
            // The offset list always holds Offset and, for a dynamic part, every entry of
            // OffsetsVector after it.
            taskOffsets.Add(Convert.ToUInt32(
                task.GetParameter("Offset").Value,
                    formatProvider));
            if (task.Type == EElementType.TASKDYNAMICPART)
            {
                foreach (uint offset in (IList<uint>)
                    task.GetParameter("OffsetsVector").Value)
                    taskOffsets.Add(offset);
            }

            {
                bool areOverlapsFound = false;

                // The task is compared with every GST task of the cluster, itself included.
                // AreTasksOverlapped skips the cross check for equal IDs but still compares a
                // dynamic part's own offsets with each other. Each overlap is reported before the
                // optional early return.
                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKGST))
                {
                    if (this.AreTasksOverlapped(currentTask, task))
                    {
                        areOverlapsFound = true;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTaskIntersectionDetected,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString(),
                            currentTask.GetParameter("ShortName").Value.ToString());
                        if (!fullCheck) return false;
                    }
                }

                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKNORMAL))
                {
                    // Normal tasks under a dynamic part are not compared one by one; their dynamic
                    // part is compared in the next loop.
                    if (currentTask.GetParents(EElementType.TASKDYNAMICPART).Count == 0 && this.AreTasksOverlapped(currentTask, task))
                    {
                        areOverlapsFound = true;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTaskIntersectionDetected,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString(),
                            currentTask.GetParameter("ShortName").Value.ToString());
                        if (!fullCheck) return false;
                    }
                }

                foreach (IElement currentTask in cluster.GetChildren(EElementType.TASKDYNAMICPART))
                {
                    if (this.AreTasksOverlapped(currentTask, task))
                    {
                        areOverlapsFound = true;
                        if (!silentMode)
                            this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingTaskIntersectionDetected,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString(),
                            currentTask.GetParameter("ShortName").Value.ToString());
                        if (!fullCheck) return false;
                    }
                }

                // Reached only with fullCheck true or when no overlap was found.
                if (areOverlapsFound) isTaskTimingValid = false;

                // IsTaskPlacementCorrect receives silentMode and reports through its own messages.
                if (!this.IsTaskPlacementCorrect(task, silentMode))
                {
                    isTaskTimingValid = false;
                    if (!fullCheck) return isTaskTimingValid;
                }

                // In this check and the next three, the early return comes before m_SendMessage.
                // With fullCheck false, as CheckConfigurationConsistency uses, the result is false
                // but no message is sent; these messages appear only with fullCheck true.
                if (cycleRepetition < 1)
                {
                    isTaskTimingValid = false;
                    if (!fullCheck) return isTaskTimingValid;
                    if (!silentMode)
                        this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingCycleLengthInvalidFixSchedule,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString());
                }
                // BaseCycle must lie in 0..63, the range of the FlexRay cycle counter.
                if (baseCycle < 0 || baseCycle > 63)

                {
                    isTaskTimingValid = false;
                    if (!fullCheck) return isTaskTimingValid;
                    if (!silentMode)
                        this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingBaseCycleRangeInvalidFix,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString());
                }
                // The base cycle must come before the first repetition: with CycleRepetition 8,
                // base cycles 0 to 7 pass and 8 fails.
                if (baseCycle >= cycleRepetition)
                {
                    isTaskTimingValid = false;
                    if (!fullCheck) return isTaskTimingValid;
                    if (!silentMode)
                        this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingBaseCycleLengthInvalidFix,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString());
                }
                // CycleRepetition must be a power of two from 1 to 64, so that it divides the 64
                // cycles evenly; values such as 6 or 128 fail.
                if (cycleRepetition != 1 &&
                    cycleRepetition != 2 &&
                    cycleRepetition != 4 &&
                    cycleRepetition != 8 &&
                    cycleRepetition != 16 &&
                    cycleRepetition != 32 &&
                    cycleRepetition != 64)
                {
                    isTaskTimingValid = false;
                    if (!fullCheck) return isTaskTimingValid;
                    if (!silentMode)
                        this.m_SendMessage(
                            MessageIDList.eMTimingCommunicationSchedulingCycleLengthInvalidValueFix,
                            MessagePriority.eHigh, this,
                            task.GetParameter("ShortName").Value.ToString());
                }

                // A dynamic part's signals are checked through each of its normal task children,
                // and a normal task is checked itself. GST tasks get no signal check here.
                if (task.Type == EElementType.TASKDYNAMICPART)
                {
                    foreach (IElement pduInstance in task.GetChildren(
                        EElementType.TASKNORMAL))
                    {
                        if (!this.AreSignalsOfTaskCompatible(pduInstance, fullCheck, silentMode))
                        {
                            isTaskTimingValid = false;
                            if (!fullCheck) return isTaskTimingValid;
                        }
                    }
                }
                else if (task.Type == EElementType.TASKNORMAL)
                {
                    if (!this.AreSignalsOfTaskCompatible(task, fullCheck,
                        silentMode))
                    {
                        isTaskTimingValid = false;
                        if (!fullCheck) return isTaskTimingValid;
                    }
                }

                return isTaskTimingValid;
            }
        }

        /// <summary>
        /// Checks if tasks are overlapped.
        /// </summary>
        /// <param name="Task1">First task.</param>
        /// <param name="Task2">Second task.</param>
        /// <returns>TRUE, if tasks are overlapped, otherwise FALSE.
        /// </returns>
        private bool AreTasksOverlapped(IElement Task1, IElement Task2)
        {
            // Both tasks' parameters are read the same way as in IsTaskTimingValid, and a dynamic
            // part contributes every OffsetsVector entry to its offset list.
            bool areTasksOverlapped = false;
            int cycleRepetition1 = Convert.ToInt32(Task1.GetParameter("CycleRepetition").Value, formatProvider);
            int baseCycle1 = Convert.ToInt32(Task1.GetParameter("BaseCycle").Value, formatProvider);
            IList<uint> taskOffsets1 = new List<uint>();
            // As in IsTaskTimingValid, WCET must be stored as a boxed uint for this unboxing cast
            // to succeed.
            uint taskWCET1 = (uint)Task1.GetParameter("WCET").Value;

            int cycleRepetition2 = Convert.ToInt32(Task2.GetParameter("CycleRepetition").Value, formatProvider);
            int baseCycle2 = Convert.ToInt32(Task2.GetParameter("BaseCycle").Value, formatProvider);
            IList<uint> taskOffsets2 = new List<uint>();
            uint taskWCET2 = (uint)Task2.GetParameter("WCET").Value;

            taskOffsets1.Add(Convert.ToUInt32(Task1.GetParameter("Offset").Value, formatProvider));

            if (Task1.Type == EElementType.TASKDYNAMICPART)
            {
                foreach (uint offset in (IList<uint>)Task1.GetParameter("OffsetsVector").Value)
                    taskOffsets1.Add(offset);
            }

            taskOffsets2.Add(Convert.ToUInt32(Task2.GetParameter("Offset").Value, formatProvider));

            if (Task2.Type == EElementType.TASKDYNAMICPART)
            {
                foreach (uint offset in (IList<uint>)Task2.GetParameter("OffsetsVector").Value)
                    taskOffsets2.Add(offset);
            }
            int delta;
            // The cycles of two tasks meet when their base cycles differ by a multiple of the
            // shorter repetition, so the modulus uses the smaller CycleRepetition. Example:
            // repetitions 4 and 8 with base cycles 1 and 5 give |1-5| % 4 = 0, so both run in
            // cycle 5 and the offsets must be compared; base cycles 1 and 3 give 2, so they never
            // share a cycle and the method returns false. A repetition below 1 gives no cycles to
            // compare; the timing check of that task reports the repetition itself.
            if (cycleRepetition1 < 1 || cycleRepetition2 < 1) return false;
            if (cycleRepetition1 > cycleRepetition2)
                delta = Math.Abs(baseCycle1 - baseCycle2) %
                    cycleRepetition2;
            else
                delta = Math.Abs(baseCycle1 - baseCycle2) %
                    cycleRepetition1;

            // Offsets are compared only when the two tasks can run in the same cycle.
            if (delta == 0)
            {
                // Each offset starts an interval of WCET length. Two intervals overlap when the
                // earlier start plus its WCET reaches the later start, boundaries included: offset
                // 100 with WCET 50 overlaps a task at 150 but not one at 151. Equal offsets always
                // overlap through the else branch.
                foreach (uint offset1 in taskOffsets1)
                {
                    foreach (uint offset2 in taskOffsets2)
                    {
                        // Tasks with equal IDs skip this cross check, so a task compared with
                        // itself is never flagged here.
                        if (Task1.Id.CompareTo(Task2.Id) != 0)
                        {
                            if (offset1 < offset2)
                            {
                                if (offset1 + taskWCET1 >= offset2) areTasksOverlapped = true;
                            }
                            else
                            {
                                if (offset2 + taskWCET2 >= offset1) areTasksOverlapped = true;
                            }
                        }
                    }
                }

                // Also checks Task1's own offsets against each other, using Task1's WCET. This
                // catches a dynamic part whose offsets lie too close, including when
                // IsTaskTimingValid compares a task with itself, where delta is always 0. Equal
                // offset values are skipped, and Task2's offsets are not checked against each
                // other.
                foreach (uint offset1 in taskOffsets1)
                {
                    foreach (uint offset2 in taskOffsets1)
                    {
                        if (offset1 != offset2)
                        {
                            if (offset1 < offset2)
                            {
                                if (offset1 + taskWCET1 >= offset2) areTasksOverlapped = true;
                            }
                            else
                            {
                                if (offset2 + taskWCET1 >= offset1) areTasksOverlapped = true;
                            }
                        }
                    }
                }
            }

            return areTasksOverlapped;
        }
        /// <summary>
        /// Checks each signal instance under the task's receive and send ports through
        /// AreSignalParametersWithTaskCompatible, reporting the PDU, signal group instance and task
        /// names for each mismatch. With fullCheck false it returns at the first mismatch;
        /// otherwise it checks all and returns false if any failed.
        /// </summary>
        internal bool AreSignalsOfTaskCompatible(IElement task, bool fullCheck, bool silentMode)
        {
            bool areSignalsOfTaskCompatible = true;

            foreach (IElement pduInstance in task.GetChildren(EElementType.eReceive))
            {
                // The receive port is cast to IElementSuperUser to reach its signal instances and
                // to be passed on as the port argument.
                IElementSuperUser ssGroupInstance = (IElementSuperUser)pduInstance;

                foreach (IElement signalInstance in ssGroupInstance.GetChildren(EElementType.HILSignalInstance))
                {
                    IElementSuperUser currentSignalInstance = (IElementSuperUser)signalInstance;
                    if (!this.AreSignalParametersWithTaskCompatible(currentSignalInstance,
                            (IElementSuperUser)task, ssGroupInstance))
                    {
                        areSignalsOfTaskCompatible = false;
                        // The report names the first HILPDU parent and the first
                        // eConfiguredSignalGroupInstance parent of the signal instance, then the
                        // task.
                        if (!silentMode)
                            this.m_SendMessage(
                                MessageIDList.eMTimingCommunicationSchedulingSignalLengthOfTaskInvalid,
                                MessagePriority.eHigh, this,
                                currentSignalInstance.GetParents(
                                    EElementType.HILPDU)[0].
                                    GetParameter("ShortName").Value.ToString(),
                                currentSignalInstance.GetParents(
                                    EElementType.eConfiguredSignalGroupInstance)[0].
                                    GetParameter("ShortName").Value.ToString(),
                                task.GetParameter("ShortName").Value.ToString());

                        if (!fullCheck) return areSignalsOfTaskCompatible;
                    }
                }
            }

            // Send ports are checked the same way as receive ports; only the port type differs,
            // and AreSignalParametersWithTaskCompatible turns it into sendingHILPort.
            foreach (IElement sendPort in task.GetChildren(EElementType.eSend))
            {
                IElementSuperUser currentSendPort = (IElementSuperUser)sendPort;

                foreach (IElement signalInstance in currentSendPort.GetChildren(EElementType.HILSignalInstance))
                {
                    IElementSuperUser currentSignalInstance = (IElementSuperUser)signalInstance;
                    if (!this.AreSignalParametersWithTaskCompatible(
                            currentSignalInstance, (IElementSuperUser)task, currentSendPort))
                    {
                        areSignalsOfTaskCompatible = false;
                        if (!silentMode)
                            this.m_SendMessage(
                                MessageIDList.eMTimingCommunicationSchedulingSignalLengthOfTaskInvalid,
                                MessagePriority.eHigh, this,
                                currentSignalInstance.GetParents(
                                    EElementType.HILPDU)[0].
                                    GetParameter("ShortName").Value.ToString(),
                                currentSignalInstance.GetParents(
                                    EElementType.eConfiguredSignalGroupInstance)[0].
                                    GetParameter("ShortName").Value.ToString(),
                                task.GetParameter("ShortName").Value.ToString());

                        if (!fullCheck) return areSignalsOfTaskCompatible;
                    }
                }
            }

            return areSignalsOfTaskCompatible;
        }

        /// <summary>
        /// Checks if timing parameters of task and signalinstance are compatible.
        /// </summary>
        /// <param name="signalInstance">Signalinstance.</param>
        /// <param name="task">Task.</param>
        /// <param name="HILPort">HIL Port.</param>
        /// <returns>TRUE, if compatible, otherwise FALSE.</returns>
        private bool AreSignalParametersWithTaskCompatible(
            IElementSuperUser signalInstance,
            IElementSuperUser task,
            IElementSuperUser HILPort)
        {
            // Frame attribute accessors of the K-matrix, used to read the triggering type of the
            // signal's frame.
            var abstractFrameData = this.kMatrixData.Entities.Frame.Data;
            bool areSignalParametersOfTaskCompatible = true;
            bool sendingHILPort;
            bool sendingFrame = false;

            // A receive port sets sendingHILPort to false and any other port type sets it to
            // true; the flag is passed on in this form to AreTimingCompatible.
            if (HILPort.Type == EElementType.eReceive)
            {
                sendingHILPort = false;
            }
            else
            {
                sendingHILPort = true;
            }

            // A signal under a GST task is always incompatible, whatever its frame.
            if (task.Type == EElementType.TASKGST)
            {
                areSignalParametersOfTaskCompatible = false;
            }
            else
            {
                // The frame is found through the first HILPDU parent of the signal instance and
                // that PDU's ECUFrameRef parameter.
                TorneTec.Hbc.Data.IObjectBase kmatrixFrame = 
                    (TorneTec.Hbc.Data.IObjectBase)signalInstance.GetParents(EElementType.HILPDU)[0].GetParameter("ECUFrameRef").Value;
                EFrameTriggeringType frameTriggeringType = abstractFrameData.FrameTriggeringType.GetValue(kmatrixFrame)
                        .Value;

                // A channel-specific frame uses the triggering type configured for channel 2
                // instead.
                if (frameTriggeringType == EFrameTriggeringType.CHANNEL_SPECIFIC)
                {
                    frameTriggeringType = 
                        abstractFrameData.FrameTriggeringTypeCh2.GetValue(kmatrixFrame).Value;
                }
                // The listed triggering types mark a sending frame; any other value, including any
                // unlisted channel 2 type, counts as not sending.
                switch (frameTriggeringType)
                {
                    case EFrameTriggeringType.eStatic:
                    case EFrameTriggeringType.eStaticTransmittedTwice:
                    case EFrameTriggeringType.eDynamicReceivedIfSent:
                    case EFrameTriggeringType.eDynamic:
                    case EFrameTriggeringType.eFireAndForget:
                    case EFrameTriggeringType.eNmEvent:
                        sendingFrame = true; 
                        break;
                    default:   
                        sendingFrame = false; 
                        break;
                }

                // A dynamic part needs a sending frame before its timing is compared; otherwise
                // the signal is incompatible.
                if (task.Type == EElementType.TASKDYNAMICPART)
                {
                    if (!sendingFrame)
                    {
                        areSignalParametersOfTaskCompatible = false;
                    }
                    else
                    {
                        areSignalParametersOfTaskCompatible =
                            this.AreTimingCompatible(task, signalInstance, kmatrixFrame, sendingHILPort, sendingFrame);
                    }
                }
                else
                {
                    // Application, ECU assembly input and ECU assembly output tasks need a sending
                    // frame, and every other task type needs a non-sending one.
                    // AreTimingCompatible is called only when that pairing holds.
                    if ((ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.eApplication ||
                        (ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.eECUAssemblyInput ||
                        (ECommunciationTaskType)task.GetParameter("TaskType").Value == ECommunciationTaskType.eECUAssemblyOutput)
                    {
                        if (!sendingFrame) areSignalParametersOfTaskCompatible = false;
                    }
                    else
                        if (sendingFrame) areSignalParametersOfTaskCompatible = false;
                    if (areSignalParametersOfTaskCompatible)
                    {
                        areSignalParametersOfTaskCompatible =
                                this.AreTimingCompatible(task, signalInstance, kmatrixFrame,
                                sendingHILPort, sendingFrame);
                    }
                }
            }

            return areSignalParametersOfTaskCompatible;
        }

        /// <summary>
        /// Reads gdMacrotick on every access from the first HILCluster child of the root element,
        /// converted to double with formatProvider; the value is not cached.
        /// </summary>
        internal double gdMacrotick
        {
            get
            {
                IElementSuperUser cluster =
                    (IElementSuperUser)
                    this.m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0];
                return Convert.ToDouble(cluster.GetParameter("gdMacrotick").Value, formatProvider);
            }
        }


    }
}
