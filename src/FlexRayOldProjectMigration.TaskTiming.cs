/*
 * Checks whether HIL task timing fits the FlexRay cycle, using the cycle fields gdCycle,
 * gdStaticPart, gdDynamicPart, gdStaticSlot and gdMacrotick together with the FreeSpace helpers.
 * AreTimingCompatible builds the possible start offsets of a task and compares its execution
 * window against every LPDU of an ECU frame, stopping at the first conflict.
 * IsTaskPlacementCorrect runs a chain of bound checks on one task and keeps going after failures
 * so each problem can be reported; it calls IsWizardTaskValid, IsGSTTaskDefaultPlacementCorrect
 * and IsPreparedForMultipleBussesOnCNAndIsSlave. When the CN is a multi-bus slave, the
 * initial-phase and GST limits are skipped.
 */
using System;
using System.Collections;
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
	public partial class FlexRayOldProjectMigration
	{
		/// <summary>
		/// Returns true unless some LPDU of ECUFrame collides with the task's receive window.
		/// Static signals are tested against the LPDU offset, dynamic ones against the whole
		/// dynamic segment. A collision on one LPDU ends the search.
		/// </summary>
		private bool AreTimingCompatible(IElementSuperUser Task, IElementSuperUser HILSignalInstance, TorneTec.Hbc.Data.IObjectBase ECUFrame, bool SignalInstanceIsOut, bool SignalInstanceIsStatic)
		{
			torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel.IKMatrixFrameRelations kmfrRelations =
				this.kMatrixData.Entities.Frame.Relations;
			torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel.IKMatrixLPDUData lpduData =
				this.kMatrixData.Entities.LPDU.Data;

			IElementSuperUser rootNode = this.m_torneTecNodeData.GetRootElement();
			// The direct cast to double throws InvalidCastException unless the parameter value is
			// a boxed double.
			double dTXSlotSafetyMarginFactor = ((double) rootNode.GetParameter("TXSlotSafetyMarginFactor").Value);
			double dRXSlotSafetyMarginFactor = ((double) rootNode.GetParameter("RXSlotSafetyMarginFactor").Value);

			// Both margins are computed once from slot length, macrotick and factor, and reused
			// for every LPDU below.
			int iFreeRXSpaceAfterSlot = FreeSpaceAfterSlot(gdStaticSlot, gdMacrotick, dRXSlotSafetyMarginFactor);
			int iFreeTXSpaceBeforeStaticSlot = FreeSpaceBeforeSlot(gdStaticSlot, gdMacrotick, dTXSlotSafetyMarginFactor);

			bool bIsTaskPlacementCompatible = true;

			// Holds boxed uint values, so Sort and the later (uint) unboxing only work while every
			// item added is a uint.
			ArrayList freeRXPartStart = new ArrayList();
			uint uiFreeRXStart;
			// These are the task's own values. The WCET may be enlarged or replaced below, but
			// base cycle and repetition always stay the task's.
			int iRXPartBaseCycle = (int)Task.GetParameter("BaseCycle").Value;
			int iRXPartCycleRepetition = (int)Task.GetParameter("CycleRepetition").Value;
			uint uiRXWCET = (uint)Task.GetParameter("WCET").Value;

			uint uiTXStart;
			int iTXFrameBaseCycle, iTXFrameCycleRepetition;

			// A dynamic part may start at its offset or any multicast offset, and its window
			// covers its own WCET plus each child's. Example: part WCET 10 with children of 5 and
			// 7 gives 22.
			if (Task.Type == EElementType.TASKDYNAMICPART)
			{
				// Free Starting positions for normal task considered
				freeRXPartStart.Add(Convert.ToUInt32(Task.GetParameter("Offset").Value, formatProvider));  // Freie milticast Offset
				foreach (uint i in (System.Collections.Generic.IList<uint>)Task.GetParameter("OffsetsVector")
				                                                               .Value)
				{
					freeRXPartStart.Add(i);
				}

				// consider wcet of all child tasks of dynamic part 
				foreach (IElement tasknormal in Task.GetChildren(EElementType.TASKNORMAL))
				{
					uiRXWCET += (uint)tasknormal.GetParameter("WCET").Value;
				}
				
			}
			else if (Task.GetParents(EElementType.TASKDYNAMICPART).Count > 0)
			{
				// Free Starting positions for normal task considered
				IElement element = Task.GetParents(EElementType.TASKDYNAMICPART)[0];
				freeRXPartStart.Add(Convert.ToUInt32(element.GetParameter("Offset").Value, formatProvider));  // Freie milticast Offset
				foreach (uint i in (System.Collections.Generic.IList<uint>)element.GetParameter("OffsetsVector")
				                                                                 .Value)
				{
					freeRXPartStart.Add(i);
				}
				uiRXWCET = (uint)element.GetParameter("WCET").Value;	// Wcet of parent
			}
			else
			{
				freeRXPartStart.Add(Convert.ToUInt32(Task.GetParameter("Offset").Value, formatProvider));
			}
			// Sorting ascending makes index 0 the smallest and the last index the largest offset,
			// which the selection below relies on.
			freeRXPartStart.Sort();


			if (SignalInstanceIsOut)
			{
				uiFreeRXStart = (uint)freeRXPartStart[0];  // smallest free offset
			}
			else
			{
				uiFreeRXStart = (uint)freeRXPartStart[freeRXPartStart.Count - 1]; // largest free offset
			}
			
			// Each LPDU child carries its own offset, base cycle and repetition, so the checks run
			// once per LPDU.
			foreach (TorneTec.Hbc.Data.IObjectBase lpdu in kmfrRelations.IsChildOfKMatrixLPDU.Children(ECUFrame))
			{
				uiTXStart = Convert.ToUInt32(lpduData.Offset.GetValue(lpdu), formatProvider);
				iTXFrameBaseCycle = lpduData.BaseCycle.GetValue(lpdu).Value;
				iTXFrameCycleRepetition = lpduData.CycleRepetition.GetValue(lpdu).Value;

				// Zero means the LPDU's base cycle falls on a cycle where the task runs. Example:
				// frame base 5, task base 1, repetition 4 gives 4 % 4 = 0. C# % keeps the sign of
				// the dividend, so frame base 0 with task base 2 gives -2. CycleRepetition must be
				// non-zero or % throws DivideByZeroException.
				int iRelativeStart = (iTXFrameBaseCycle - iRXPartBaseCycle) % iRXPartCycleRepetition;

				if (SignalInstanceIsStatic)                     // If the HIL Signal instance is static
				{
					if (SignalInstanceIsOut)
					{
						// With repetition 1 the task runs every cycle, so this is a plain interval
						// overlap test. Example: start 100, WCET 50, TX 200, margins 20 before and
						// 10 after: 150 > 180 is false, so compatible. Mixing uint with int
						// promotes to long, so the subtraction does not wrap.
						if (iRXPartCycleRepetition == 1)
						{
							if (((uiFreeRXStart + uiRXWCET) > (uiTXStart - iFreeTXSpaceBeforeStaticSlot)) &&
							    (uiFreeRXStart < (uiTXStart + iFreeRXSpaceAfterSlot)))
							{
								bIsTaskPlacementCompatible = false;
							}
						}
						else
						{
							// For a repeating out task, the frame must not start in an earlier
							// base cycle and must not have a smaller repetition. When the cycles
							// coincide, only the window end is tested against the TX start minus
							// its margin.
							if (iTXFrameBaseCycle < iRXPartBaseCycle)
							{
								bIsTaskPlacementCompatible = false;
							}
							else if (iTXFrameCycleRepetition < iRXPartCycleRepetition)
							{
								bIsTaskPlacementCompatible = false;
							}
							else if (iRelativeStart == 0)
							{
								if ((uiFreeRXStart + uiRXWCET) > (uiTXStart - iFreeTXSpaceBeforeStaticSlot))
								{
									bIsTaskPlacementCompatible = false;
								}
							}
						}
					}
					else
					{
						if (iRXPartCycleRepetition == 1)
						{
							if (((uiFreeRXStart + uiRXWCET) > uiTXStart - iFreeTXSpaceBeforeStaticSlot) &&
							    (uiFreeRXStart < (uiTXStart + iFreeRXSpaceAfterSlot)))
							{
								bIsTaskPlacementCompatible = false;
							}
						}
						else
						{
							// Mirror rule for in signals: a later frame base cycle is rejected. On
							// a shared cycle, the task start must lie at or after the TX start
							// plus the RX margin.
							if (iTXFrameBaseCycle > iRXPartBaseCycle)
							{
								bIsTaskPlacementCompatible = false;
							}
							else if (iTXFrameCycleRepetition < iRXPartCycleRepetition)
							{
								bIsTaskPlacementCompatible = false;
							}
							else if (iRelativeStart == 0)    // hil frame occurs in rx slot
							{
								if (uiFreeRXStart < (uiTXStart + iFreeRXSpaceAfterSlot))
								{
									bIsTaskPlacementCompatible = false;
								}
							}
						}
					}
				}
				else    // If the HIL Signal instance is dynamically mapped
				{
					// Dynamic signals use the dynamic segment, from gdStaticPart minus the TX
					// margin to its end plus the RX margin, instead of the LPDU offset.
					if (iRXPartCycleRepetition == 1)
					{
						if (((uiFreeRXStart + uiRXWCET) > (gdStaticPart - iFreeTXSpaceBeforeStaticSlot)) &&
						    (uiFreeRXStart < (gdStaticPart + gdDynamicPart + iFreeRXSpaceAfterSlot)))
						{
							bIsTaskPlacementCompatible = false;
						}
					}
					else if (SignalInstanceIsOut)
					{
						// Out signals here tolerate a frame base cycle one lower than the task's.
						if (iTXFrameBaseCycle < iRXPartBaseCycle - 1)
						{
							bIsTaskPlacementCompatible = false;
						}
						else if (iTXFrameCycleRepetition < iRXPartCycleRepetition)
						{
							// frame occurs less often then rx part
							bIsTaskPlacementCompatible = false;
						}
						else if (iRelativeStart == 0)    // occurs in rx slot
						{
							if ((uiFreeRXStart + uiRXWCET) > (gdStaticPart - iFreeTXSpaceBeforeStaticSlot))
							{
								bIsTaskPlacementCompatible = false;
							}
						}
					}
					else
					{
						// In signals mapped dynamically get only the cycle checks, with no
						// position test inside the cycle.
						if (iTXFrameBaseCycle > iRXPartBaseCycle)
						{
							bIsTaskPlacementCompatible = false;
						}
						else if (iTXFrameCycleRepetition < iRXPartCycleRepetition)
						{
							// frame occurs less often than rx part
							bIsTaskPlacementCompatible = false;
						}
					}
				}

				// All starting positions are considered (task offset & its multicast offsets)
				if (bIsTaskPlacementCompatible)
				{
					// With several starts, each one is tested against the LPDU window on a shared
					// cycle, whatever the direction or mapping. Because uiFreeRXStart is
					// overwritten here, later LPDUs are tested with the largest offset, not the
					// one chosen from SignalInstanceIsOut.
					if (freeRXPartStart.Count > 1)
					{
						foreach (uint i in freeRXPartStart)
						{
							uiFreeRXStart = i;
							if (iRelativeStart == 0)
							{
								if ((uiFreeRXStart + uiRXWCET) > (uiTXStart - iFreeTXSpaceBeforeStaticSlot) &&
								    (uiFreeRXStart < (uiTXStart + iFreeRXSpaceAfterSlot)))
								{
									bIsTaskPlacementCompatible = false;
									break;
								}
							}
						}
					}
				}

				// Leaving the LPDU loop keeps the first conflict's false result.
				if (!bIsTaskPlacementCompatible)
				{
					break;
				}
			}
			return bIsTaskPlacementCompatible;
		}

		/// <summary>
		/// Every check runs and ANDs into the result, so in non-silent mode each violation produces
		/// its own message. The task needs a HILNode parent, or [0] throws.
		/// </summary>
		internal bool IsTaskPlacementCorrect(IElement task, bool silentMode)
		{
			bool bIsTaskOK = true;
			// Collect all Free TX positions
			System.Collections.Generic.IList<uint> freeTXPositions = new System.Collections.Generic.List<uint>();
			IElement hilNode = task.GetParents(EElementType.HILNode)[0];
			uint uiWCET = Convert.ToUInt32(task.GetParameter("WCET").Value, formatProvider);
			// Counts the top-level tasks plus one and feeds FreeSpaceAfterStaticPartStart.
			uint uiStaticSlotCount = StaticSlotCount(hilNode);

			ESupportedBoardType boardType = (ESupportedBoardType)hilNode.GetParameter("BoardType").Value;

			// Unlike AreTimingCompatible, child WCETs of a dynamic part are not added here; only
			// the task's own WCET is used.
			freeTXPositions.Add(Convert.ToUInt32(task.GetParameter("Offset").Value, formatProvider));  // Freie milticast Offset
			if (task.Type == EElementType.TASKDYNAMICPART)
			{
				foreach (uint i in (System.Collections.Generic.IList<uint>)task.GetParameter("OffsetsVector").Value)
				{
					freeTXPositions.Add(i);
				}
			}

			//  All free TX Starting Positions in conflict with  initial phase (After declared FreeBuffer Settings)
			foreach (uint uiFreeStart in freeTXPositions)
			{
				// A start inside the reserved initial phase fails unless the CN is a multi-bus
				// slave.
				if (uiFreeStart < FreeSpaceAfterStaticPartStart(uiStaticSlotCount, boardType))
				{
					if (!this.IsPreparedForMultipleBussesOnCNAndIsSlave())
					{
						bIsTaskOK = false;
						if(!silentMode)
							m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckWCTToStartPositionCheckErrorMessage,
							              MessagePriority.Medium, this,
							              FreeSpaceAfterStaticPartStart(uiStaticSlotCount, boardType).ToString(
							              	formatProvider),
							              ((string)task.GetParameter("ShortName").Value).ToString(formatProvider));
					}
				}
			}

			// Final Out Signal's end time > cycle end contradiction
			foreach (uint uiStart in freeTXPositions)
			{
				// uint plus uint compared with int is done in long. Example: start 4900, WCET 200,
				// gdCycle 5000 gives 5100 > 5000, a failure.
				if ((uiStart + uiWCET) > Convert.ToInt32(gdCycle, formatProvider))
				{
					bIsTaskOK = false;
					if(!silentMode)
						m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayEndBeyondCycleMessage,
						              MessagePriority.Medium, this,
						              ((string)task.GetParameter("ShortName").Value).ToString());
				}
			}

			// Task's end time > Static part end contradiction
			if (task.Type == EElementType.TASKNORMAL)
			{
				// Only CommunicationIn normal tasks must end before the static part end minus its
				// reserved space.
				ECommunciationTaskType taskType = (ECommunciationTaskType)task.GetParameter("TaskType").Value;

				if (taskType == ECommunciationTaskType.CommunicationIn)
				{
					foreach (uint uiStart in freeTXPositions)
					{
						if ((uiStart + uiWCET) >
						    (gdStaticPart - FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick)))
						{
							if (!silentMode)
								m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage,
								              MessagePriority.Medium, this,
								              ((string)task.GetParameter("ShortName").Value).ToString());
							bIsTaskOK = false;
						}
					}
				}
			}

			if (task.Type == EElementType.TASKNORMAL)
			{
				// Preemption is not checked here, and the slave flag relaxes the GST limit inside
				// IsWizardTaskValid.
				if (!this.IsWizardTaskValid(task, false,this.IsPreparedForMultipleBussesOnCNAndIsSlave()))
				{
					if (!silentMode)
						m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage,
						              MessagePriority.Medium, this,
						              ((string)task.GetParameter("ShortName").Value).ToString());
					bIsTaskOK = false;
				}
			}

			// All tasks (RX & TX) must be before Global Sync Time
			if (task.Type == EElementType.TASKGST)
			{
				// &= keeps earlier failures even when the GST check passes.
				bIsTaskOK &= this.IsGSTTaskDefaultPlacementCorrect(task, silentMode);
			}

			// Tasks cannot end after start of global synch time
			if (!IsPreparedForMultipleBussesOnCNAndIsSlave())
			{
				// This block checks every top-level task of the node, not only the given one, so
				// another task's placement can make this call return false. The node needs at
				// least one TASKGST child.
				IElement gstElement = hilNode.GetChildren(EElementType.TASKGST)[0];
				uint uiGSTOffset = (uint)gstElement.GetParameter("Offset").Value;
				System.Collections.Generic.IList<IElement> allRXElements = new System.Collections.Generic.List<IElement>();
				foreach (IElement rxTask in hilNode.GetChildren(EElementType.TASKNORMAL))
				{
					if (rxTask.GetParents(EElementType.TASKDYNAMICPART).Count == 0)
					{
						allRXElements.Add(rxTask);
					}
				}
				foreach (IElement rxTask in hilNode.GetChildren(EElementType.TASKDYNAMICPART))
				{
					allRXElements.Add(rxTask);
				}
				foreach (IElement rxTask in allRXElements)
				{
					// Reusing the list discards the given task's offsets, which nothing after this
					// block needs.
					freeTXPositions.Clear();
					freeTXPositions.Add(Convert.ToUInt32(rxTask.GetParameter("Offset").Value, formatProvider));  // Freie milticast Offset
					if (rxTask.Type == EElementType.TASKDYNAMICPART)
					{
						foreach (uint i in (System.Collections.Generic.IList<uint>)rxTask.GetParameter("OffsetsVector").Value)
						{
							freeTXPositions.Add(i);
						}
					}
					// A dynamic part's own WCET is used here, without its children's.
					uint uiRXWCET = (uint)rxTask.GetParameter("WCET").Value;

					foreach (uint uiStart in freeTXPositions)
					{
						if ((uiStart + uiRXWCET) > (uiGSTOffset - FreeSpaceBeforeGST))
						{
							if (!silentMode)
								m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage, MessagePriority.Medium, this,
								              ((string)rxTask.GetParameter("ShortName").Value).ToString());
							bIsTaskOK = false;
						}
					}
				}
			}

			return bIsTaskOK;
		}

		/// <summary>
		/// The GST task has one start and must end before gdCycle minus the board-specific space
		/// before the cycle end.
		/// </summary>
		internal bool IsGSTTaskDefaultPlacementCorrect(IElement task, bool silentMode)
		{
			bool bIsTaskOK = true;

			// Collect all Free TX positions
			System.Collections.Generic.IList<uint> freeTXPositions = new System.Collections.Generic.List<uint>();
			IElement hilNode = task.GetParents(EElementType.HILNode)[0];
			uint uiWCET = Convert.ToUInt32(task.GetParameter("WCET").Value, formatProvider);
			ESupportedBoardType boardType = (ESupportedBoardType)hilNode.GetParameter("BoardType").Value;

			freeTXPositions.Add(Convert.ToUInt32(task.GetParameter("Offset").Value, formatProvider));  // Freie milticast Offset

			foreach (uint uiStart in freeTXPositions)
			{
				if ((uiStart + uiWCET) > (gdCycle - FreeSpaceBeforeCycleEnd(boardType)))
				{
					if (!silentMode)
						m_SendMessage(MessageIDList.FlexRayHILBusConfigurationCheckOutWCETMayOverlapDynamicPartMessage,
						              MessagePriority.Medium, this,
						              ((string)task.GetParameter("ShortName").Value).ToString());
					bIsTaskOK = false;
				}
			}
			return bIsTaskOK;
		}

		/// <summary>
		/// Example: three normal tasks with one inside a dynamic part, plus one dynamic part, gives
		/// 2 + 1 + 1 = 4.
		/// </summary>
		private static uint StaticSlotCount(IElement hilNode)
		{
			return Convert.ToUInt32(
				hilNode.GetChildren(EElementType.TASKNORMAL).Count(t => t.GetParents(EElementType.TASKDYNAMICPART).Count == 0) +
				hilNode.GetChildren(EElementType.TASKDYNAMICPART).Count + 1, formatProvider);
		}

		/// <summary>
		/// The bool parameter shadows the method of the same name, so the caller decides whether
		/// the GST limit applies. A failed preemption check skips the bound checks. Offset and WCET
		/// must be boxed uint for the direct casts.
		/// </summary>
		internal bool IsWizardTaskValid(IElement task, bool checkPreemption, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
		{
			bool bIsTaskValid = true;
			uint uiWCET = (uint)task.GetParameter("WCET").Value;
			uint uiStart = (uint)task.GetParameter("Offset").Value;
			IElement hilNode = task.GetParents(EElementType.HILNode)[0];

			IElement gstElement = hilNode.GetChildren(EElementType.TASKGST)[0];
			uint uiGSTOffset = (uint)gstElement.GetParameter("Offset").Value;
			uint uiStaticSlotCount = StaticSlotCount(hilNode);
			ESupportedBoardType boardType = (ESupportedBoardType)hilNode.GetParameter("BoardType").Value;

			if (checkPreemption && this.IsPreemptionPresent(task))
			{
				bIsTaskValid = false;
			}

			// The TX static and Event TX Task must be after the free space from Static Part Start
			// and before Global sync task start
			// TX Dynamic tasks must be inside the dynamic part

			if (bIsTaskValid)
			{
				// Task types not listed, such as CommunicationIn, pass unchanged.
				switch ((ECommunciationTaskType)task.GetParameter("TaskType").Value)
				{
					case ECommunciationTaskType.CommunicationOut:
						// Valid only when none of the violations hold. Example: gdStaticPart 1000,
						// reserved end space 50, start 900, WCET 100 gives 1000 > 950, so invalid.
						if (!(uiStart + uiWCET > (gdStaticPart - FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick)) || uiStart < FreeSpaceAfterStaticPartStart(uiStaticSlotCount, boardType) ||
							 ((uiStart + uiWCET) > uiGSTOffset - FreeSpaceBeforeGST && (!IsPreparedForMultipleBussesOnCNAndIsSlave))))
						{							
						}
						else
						{
							bIsTaskValid = false;
						}
						break;
					case ECommunciationTaskType.CommunicationOutEvent:
						if (!(uiStart + uiWCET > (gdStaticPart - FreeSpaceBeforeStaticPartEnd(gdStaticSlot, gdMacrotick)) || uiStart < FreeSpaceAfterStaticPartStart(uiStaticSlotCount, boardType) ||
							 ((uiStart + uiWCET) > uiGSTOffset - FreeSpaceBeforeGST && (!IsPreparedForMultipleBussesOnCNAndIsSlave))))
						{							
						}
						else
						{
							bIsTaskValid = false;
						}
						break;
					case ECommunciationTaskType.CommunicationOutDynamic:
						// Dynamic out tasks must lie inside the dynamic part, between its start
						// plus reserved space and its end minus reserved space.
						if (!(uiStart + uiWCET > (gdStaticPart + gdDynamicPart - FreeSpaceBeforeDynamicPartEnd) || uiStart < (gdStaticPart + FreeSpaceAfterDynamicPartStart(gdStaticSlot, gdMacrotick)) ||
							 ((uiStart + uiWCET) > uiGSTOffset - FreeSpaceBeforeGST && (!IsPreparedForMultipleBussesOnCNAndIsSlave))))
						{							
						}
						else
						{
							bIsTaskValid = false;
						}
						break;
					case ECommunciationTaskType.CommunicationOutEventDynamic:
						// Same test as the previous case, written without the negated empty
						// branch.
						if (uiStart + uiWCET > (gdStaticPart + gdDynamicPart - FreeSpaceBeforeDynamicPartEnd) ||
						    uiStart < (gdStaticPart + FreeSpaceAfterDynamicPartStart(gdStaticSlot, gdMacrotick)) ||
						    ((uiStart + uiWCET) > uiGSTOffset - FreeSpaceBeforeGST && (!IsPreparedForMultipleBussesOnCNAndIsSlave)))
						{
							bIsTaskValid = false;
						}
						break;
				}
			}
			return bIsTaskValid;
		}
		
		/// <summary>
		/// Function to check a specific HIL task whether overlaps with another
		/// The freeBuffer Settings are not considered here
		/// Only preemption check for single task possible.
		/// </summary>
		internal bool IsPreemptionPresent(IElement Task)
		{
			// Always uses the first HIL node of the first HIL cluster, not the task's own parent.
			bool isPreemptionPresent = false;

			IElement HILElement = m_torneTecNodeData.GetRootElement().GetChildren(EElementType.HILCluster)[0].GetChildren(EElementType.HILNode)[0];
			System.Collections.Generic.IList<IElement> allTasks = new System.Collections.Generic.List<IElement>();
			foreach (IElement gstTask in HILElement.GetChildren(EElementType.TASKGST))
			{
				allTasks.Add(gstTask);
			}
			foreach (IElement HILTask in HILElement.GetChildren(EElementType.TASKNORMAL))
			{
				if (HILTask.GetParents(EElementType.TASKDYNAMICPART).Count == 0) // Independence by queued nature
				{
					allTasks.Add(HILTask);
				}
			}
			foreach (IElement HILTask in HILElement.GetChildren(EElementType.TASKDYNAMICPART))
			{
				allTasks.Add(HILTask);
			}

			// Stops at the first task reported as overlapping.
			for (int loop = 0; loop < allTasks.Count; loop++)
			{
				if (AreTasksOverlapped(Task, allTasks[loop]))
				{
					isPreemptionPresent = true;
					break;
				}
			}
			return isPreemptionPresent;
		}

		internal bool IsPreparedForMultipleBussesOnCNAndIsSlave()
		{
			//  Is this flexray configuation ready for connection considering other busses on this CN
			bool isPreparedForMultipleBussesOnCNAndIsSlave = false;
			// True only when a CN exists and the first CN's ConfigurationId is configurable with a
			// value above zero.
			if (m_torneTecNodeData.GetElements(EElementType.CN).Count > 0)
			{
				IElementSuperUser CNElement = m_torneTecNodeData.GetElements(EElementType.CN)[0];

				if (CNElement.GetParameter("ConfigurationId").Configurable)
				{
					// The direct cast throws unless the value is a boxed uint.
					if ((uint)CNElement.GetParameter("ConfigurationId").Value > 0)
					{
						isPreparedForMultipleBussesOnCNAndIsSlave = true;
					}
				}
			}
			return isPreparedForMultipleBussesOnCNAndIsSlave;
		}

		public bool CheckProjectDataConsistency()
		{
			// The parameterless overload calls the full check with exception messages turned off.
			bool exceptionMessagesEnabled = false;
			return this.CheckProjectDataConsistency(exceptionMessagesEnabled);
		}
	}
}
