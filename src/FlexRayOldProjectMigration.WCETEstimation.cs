/*
 * Estimates a worst-case execution time (WCET), as a uint, for a task element of a HIL node,
 * choosing the method by the task's element type. Application tasks add their own function time to
 * the estimates of their child communication tasks. GST tasks scale with the number of tasks on
 * their node. Communication tasks sum per-LPDU controller access times over a 64-cycle schedule
 * and keep the worst cycle, or the worst window of cycles. Each path adds a board-dependent
 * initial time and multiplies by the task's WCETAdjustmentFactor, rounding to a uint; the
 * communication path first classifies each LPDU by how the task is wired to its ports, using
 * K-matrix relations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// This class implements the FlexRay WCET estimation
    /// </summary>
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// This method estimates the WCET for the address task
        /// </summary>
        /// <param name="task">Task IElement object</param>
        /// <param name="boardType">Processing Unit type</param>
        /// <param name="CCType">CC device type</param>
        /// <param name="IsPreparedForMultipleBussesOnCNAndIsSlave">CC support for multiple busses and is a slave</param>
        /// <param name="IsPreparedForMultipleBussesOnCNAndIsMaster">CC support for multiple busses and is a master</param>
        /// <returns>Returns the recalculated WCET</returns>
        public static uint EstimateTaskWCET(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, 
                                                bool IsPreparedForMultipleBussesOnCNAndIsSlave, bool IsPreparedForMultipleBussesOnCNAndIsMaster, IKMatrixData kMatrixData)
        {
            // Zero is only a definite assignment; each accepted task type overwrites it and any
            // other type throws.
            uint taskWCET = 0;
            // Only the three task kinds below are accepted; anything else throws ArgumentException
            // before any estimate is made.
            switch (task.Type)
            {
                case EElementType.TASKDYNAMICPART:  // Streaming task
                    // The slave flag and the K-matrix data reach only the application and
                    // communication estimates.
                    taskWCET = AppTaskWCETEstimation(task, boardType, IOBoardType, CCType, IsPreparedForMultipleBussesOnCNAndIsSlave, kMatrixData);
                    break;
                case EElementType.TASKGST:  // GST task
                    // GST tasks depend only on the board type and their node's task count; the
                    // extra-task count passed here is always zero.
                    taskWCET = GSTTaskWCETEstimation(task, 0, boardType);
                    break;
                case EElementType.TASKNORMAL:  // Com Task
                    // A communication task at the top level is costed the same way as one nested
                    // under an application task.
                    taskWCET = ComTaskWCETEstimation(task, boardType, IOBoardType, CCType, IsPreparedForMultipleBussesOnCNAndIsSlave, kMatrixData);
                    break;
                default:
                    throw new ArgumentException("Incorrect task");
            }

            // The master flag is applied after the per-type estimate, so the interrupt service
            // time is added once on top of the already scaled value and is not multiplied by any
            // adjustment factor.
            if(IsPreparedForMultipleBussesOnCNAndIsMaster)
            {
                // The value is updated in place through the ref parameter.
                AddCycleStartInterruptServiceTime(ref taskWCET, boardType);
            }
             
            return taskWCET;
        }

        /// <summary>
        /// This method estimates the WCET for streaming tasks
        /// </summary>
        /// <param name="task">Task IElement object</param>
        /// <param name="boardType">Processing Unit type</param>           
        /// <param name="CCType">CC device type</param>
        /// <param name="IsPreparedForMultipleBussesOnCNAndIsSlave">CC support for multiple busses and is a slave</param>
        /// <returns>calculated WCET</returns>
        private static uint AppTaskWCETEstimation(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, 
                                                    bool IsPreparedForMultipleBussesOnCNAndIsSlave, IKMatrixData kMatrixData)
        {
            // The application's own function time is the starting sum; the child communication
            // estimates are added to it below.
            uint taskWCET = (uint)task.GetParameter("FunctionWCET").Value;
            double adjustingParameter = Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);
  
            // Each child estimate already includes its own initial COM time and its own adjustment
            // factor, so the total below adds the initial time once more and applies this task's
            // factor on top.
            uint max_sum=taskWCET;
            foreach (IElement comTask in task.GetChildren(EElementType.TASKNORMAL))
            {
                max_sum += ComTaskWCETEstimation(comTask, boardType, IOBoardType, CCType, IsPreparedForMultipleBussesOnCNAndIsSlave,kMatrixData);
            }

            // The uint sum plus the int initial time is evaluated as long, then multiplied as a
            // double and rounded to the nearest integer by Convert. Example: function time 100,
            // children 50 and 30, initial time 20 and factor 1.1 give (180 + 20) * 1.1 = 220.
            max_sum = Convert.ToUInt32(((max_sum+InitialWCET(boardType)) * adjustingParameter), formatProvider);
           
            return max_sum;
        }

        /// <summary>
        /// This method estimates the WCET for GS task
        /// </summary>
        /// <param name="task">Task IElement object</param>
        /// <param name="extraTaskNumber">number of Interrupting elements in the same CC</param>
        /// <param name="boardType">Processing Unit type</param>
        /// <returns>Calculated GS task WCET</returns>
        private static uint GSTTaskWCETEstimation(IElement task, int extraTaskNumber, ESupportedBoardType boardType)
        {
            // This requires at least one HIL node parent, otherwise indexing throws.
            IElement hilNode = task.GetParents(EElementType.HILNode)[0];
            // Count the sibling tasks under the HIL node. Communication tasks nested under
            // application tasks are also listed as direct children, so they are subtracted below
            // to avoid counting them twice.
            uint count = (uint)(hilNode.GetChildren(EElementType.TASKNORMAL).Count + hilNode.GetChildren(EElementType.TASKDYNAMICPART).Count + hilNode.GetChildren(EElementType.TASKGST).Count);
            
            // Example: three communication tasks, two of them under one application task, plus one
            // application task and one GST task give 5 - 2 = 3.
            foreach (IElement appTask in hilNode.GetChildren(EElementType.TASKDYNAMICPART))
            {
                count -= (uint)appTask.GetChildren(EElementType.TASKNORMAL).Count;
            }           
         
            // The count includes this GST task itself, so it is at least one for a GST task
            // directly under its HIL node.
            return GSTWCETCalculation(task, count, boardType);
        }

        /// <summary>
        /// This method estimates the WCET for Com Task
        /// </summary>
        /// <param name="task">Task IElement object</param>
        /// <param name="boardType">Processing Unit type</param>
        /// <param name="CCType">CC (communication channel) device type</param>
        /// <returns>Calculated Com Task WCET</returns>
        private static uint ComTaskWCETEstimation(IElement task, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType,
                                                    bool IsPreparedForMultipleBussesOnCNAndIsSlave, IKMatrixData kMatrixData)
        {
            uint maximumWCET = 0;    
            // The factor is read before any LPDU is visited but applied only at the end, after the
            // initial time has been added.
            double adjustingParameter = Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);

            IObjectBase LPDUObjectBase, frameObjectBase;

            uint cycleTime, cycleRepetition, payloadLength;
            double rxAccessTime = 0, txAccessTime = 0;

            // Each array has one slot per communication cycle 0 to 63. The first array accumulates
            // RX access times and the second accumulates TX access times of every LPDU scheduled
            // in that cycle.
            double[] accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode = new double[64];
            double[] accessTimeWhenFunctionIsExecutedNotTakingIntoAccountSeveralTXBufferMode = new double[64];

            double maxAccessTime = 0;
            // numberOfFrames is reused. Inside the multiplexer loop it holds one subframe's signal
            // count; after the loop it holds the frame's non-multiplexed signal count, which is
            // the value the TX access time receives.
            int functionTriggeringCount, numberOfFrames = 0, numberOfXCPSignalInstances = 0, numberOfSignalInstancesOfOtherFrames = 0;
            int maxNumberOfSignalsOfAMultiplexer = 0;
            short numberOfConfiguredTXBuffers;

            uint maxPayloadLength;

            bool isXCPFrameUsedForXCP, isRXPayloadLengthManipulable = false;

            IKMatrixFrameRelations relationsF;
            IKMatrixFrameMultiplexerRelations relationsFM;
            IKMatrixSubFrameRelations relationsSF;
            IKMatrixLPDURelations relationsLPDU;

            IDataAccessor<int?> baseCycleData;
            IDataAccessor<int?> cycleRepetitionData;
            IDataAccessor<uint?> payloadLengthData;
            IDataAccessor<EFrameTriggeringType?> frameTriggeringTypeCh1;
            IDataAccessor<EFrameTriggeringType?> frameTriggeringTypeCh2;

            // Holds the second-channel partners of transmitting LPDUs in common TX buffer mode, so
            // that each pair is costed only once, by whichever member the loop meets first.
            IList<IElement> alreadyCalculatedLPDUs;

            // get the maximum payload depending on the frame manager type selected for the foreign frame
            switch (CCType)
            {
                // Controller types that have filter-enabled and filter-disabled variants share one
                // payload limit. Unlisted controller types use the largest of the three limits, so
                // the clamp below is the loosest.
                case ESupportedCCType.MFR4300_FILTER_DISABLED:
                    maxPayloadLength = MFR4300Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.MFR4300_FILTER_ENABLED:
                    maxPayloadLength = MFR4300Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.MFR4200_FILTER_DISABLED:
                    maxPayloadLength = MFR4200Memory.MaxFramePayload;
                    break;
                case ESupportedCCType.ERAY_OEM_FILTER_DISABLED:
                    maxPayloadLength = ERayMemory.MaxFramePayload;
                    break;
                case ESupportedCCType.ERAY_RCP_FILTER_DISABLED:
                    maxPayloadLength = ERayMemory.MaxFramePayload;
                    break;
                default:
                    maxPayloadLength = Math.Max(Math.Max(MFR4300Memory.MaxFramePayload, MFR4200Memory.MaxFramePayload), ERayMemory.MaxFramePayload);
                    break;
            }

            //KMatrix relations
            relationsF = kMatrixData.Entities.Frame.Relations;
            // Relations and accessors are fetched once and reused for every LPDU and PDU in the
            // loop.
            relationsFM = kMatrixData.Entities.FrameMultiplexer.Relations;
            relationsSF = kMatrixData.Entities.SubFrame.Relations;
            relationsLPDU = kMatrixData.Entities.LPDU.Relations;

            //KMatrix accessors for LPDU table
            baseCycleData = kMatrixData.Entities.LPDU.Data.BaseCycle;
            cycleRepetitionData = kMatrixData.Entities.LPDU.Data.CycleRepetition;
            payloadLengthData = kMatrixData.Entities.LPDU.Data.PayloadLength;
            frameTriggeringTypeCh1 = kMatrixData.Entities.Frame.Data.FrameTriggeringType;
            frameTriggeringTypeCh2 = kMatrixData.Entities.Frame.Data.FrameTriggeringTypeCh2;

            alreadyCalculatedLPDUs = new List<IElement>();

            // Each HIL LPDU of the task is costed on its own, and the cost is then added to the
            // cycles in which its ECU LPDU is scheduled.
            foreach (IElement HILLPDU in task.GetChildren(EElementType.HILLPDU))
            {
                LPDUObjectBase = (IObjectBase)HILLPDU.GetParameter("ECULPDURef").Value;

                // The base cycle and repetition of the ECU LPDU decide below which of the 64
                // cycles receive this LPDU's access time.
                cycleTime = Convert.ToUInt32(baseCycleData.GetValue(LPDUObjectBase), formatProvider);
                cycleRepetition = Convert.ToUInt32(cycleRepetitionData.GetValue(LPDUObjectBase), formatProvider);

                // The direction decides whether TX time, RX time or both are charged, and whether
                // the RX time is the internal variant, the external variant or both.
                EFrameVSTaskDirection frameTaskDirection = GetFrameVSTaskDirection(task, HILLPDU, kMatrixData);

                // The skip check applies only to transmitting directions, so a listed partner that
                // is classified as receive-only is still costed.
                if ((frameTaskDirection == EFrameVSTaskDirection.TX) ||
                    (frameTaskDirection == EFrameVSTaskDirection.TX_RX_EXTERNAL) ||
                    (frameTaskDirection == EFrameVSTaskDirection.TX_RX_INTERNAL) ||
                    (frameTaskDirection == EFrameVSTaskDirection.TX_RX_INTERNAL_EXTERNAL))
                {
                    //if the LPDU has already been calculated in the own LPDU, there is not any need to calculate it because this is symetrical in TX LPDUs like in RX LPDUs
                    if (alreadyCalculatedLPDUs.Contains(HILLPDU))
                    {
                        // The skip drops the whole LPDU, including its contribution to the cycle
                        // arrays.
                        continue;
                    }

                    if ((bool)(HILLPDU.GetParameter("CommonTXBufferMode").Value))
                    {
                        // Only the partner is recorded, not this LPDU, so the partner is skipped
                        // when the loop reaches it later with a transmitting direction.
                        IElement otherHILLPDU = (IElement)HILLPDU.GetParameter("RelatedHILLPDUOnTheSecondChannel").Value;
                        if (!alreadyCalculatedLPDUs.Contains(otherHILLPDU))
                        {
                            alreadyCalculatedLPDUs.Add(otherHILLPDU);
                        }
                    }
                }

                //check if the frame is used for XCP - is a KMatrix frame that is handled by both the ECU and the HIL memory or only by the ECU   
                isXCPFrameUsedForXCP = IsXCPFrameUsedForXCP(task, HILLPDU, kMatrixData);

                //Calculation of parametres for the frame. The HILPDU raepresents the RX Buffers to receive the LPDUs
                #region Calculation of configured buffers
                numberOfConfiguredTXBuffers = 0;
                // The counts restart for every LPDU. The buffer count equals the number of HIL
                // PDUs under this LPDU.
                numberOfXCPSignalInstances = 0;
                foreach (IElement HILPDU in HILLPDU.GetChildren(EElementType.HILPDU))
                {
                    frameObjectBase = (IObjectBase)HILPDU.GetParameter("ECUFrameRef").Value;

                    // For each HIL PDU, this sums the signal instances in all subframes of all
                    // multiplexers of the referenced frame and keeps the largest count found in
                    // any single subframe.
                    numberOfSignalInstancesOfOtherFrames = 0;
                    maxNumberOfSignalsOfAMultiplexer = 0;
                    foreach (IObjectBase frameMultiplexerObjectBase in relationsF.IsParentOfKMatrixFrameMultiplexer.Children(frameObjectBase))
                    {
                        foreach (IObjectBase subFrameObjectBase in relationsFM.IsParentOfKMatrixSubFrame.Children(frameMultiplexerObjectBase))
                        {
                            numberOfFrames = relationsSF.IsParentOfKMatrixSignalInstance.Children(subFrameObjectBase).Count();
                            numberOfSignalInstancesOfOtherFrames += numberOfFrames;

                            if (numberOfFrames > maxNumberOfSignalsOfAMultiplexer)
                            {
                                maxNumberOfSignalsOfAMultiplexer = numberOfFrames;
                            }
                        }
                    }

                    // Example: a frame with 10 signal instances and one multiplexer whose
                    // subframes hold 3 and 4 gives 10 - 7 = 3 non-multiplexed signals, and an XCP
                    // signal count of 3 + 4 = 7.
                    numberOfFrames = relationsF.IsParentOfKMatrixSignalInstance.Children(frameObjectBase).Count()
                                   - numberOfSignalInstancesOfOtherFrames;

                    // These values are overwritten for each HIL PDU. When an LPDU has several HIL
                    // PDUs, only the last one's signal counts reach the access-time calls, while
                    // the buffer counter reflects all of them.
                    numberOfXCPSignalInstances = numberOfFrames + maxNumberOfSignalsOfAMultiplexer;

                    numberOfConfiguredTXBuffers++;
                }
                #endregion

                // The payload is clamped to the controller limit chosen above. Example: with a
                // limit of 64, a payload length of 100 is costed as 64.
                payloadLength = Convert.ToUInt32(payloadLengthData.GetValue(LPDUObjectBase), formatProvider);
                if (payloadLength > maxPayloadLength)
                {
                    payloadLength = maxPayloadLength;
                }

                // The LPDU's first related frame supplies the triggering type; an LPDU without a
                // related frame makes First throw InvalidOperationException.
                IObjectBase relatedFrameObjectBase = relationsLPDU.IsParentOfKMatrixFrame.Children(LPDUObjectBase).First();
                EFrameTriggeringType? frameTriggeringType = frameTriggeringTypeCh1.GetValue(relatedFrameObjectBase);
                // Casting the nullable value throws InvalidOperationException when no triggering
                // type is stored for the frame; the same holds for the channel 2 value below.
                EFrameTriggeringType tempFrameTriggeringType = (EFrameTriggeringType)frameTriggeringType;

                //if the used triggering type is set to 'Channel specific', the triggering type depends on the channel
                if (tempFrameTriggeringType == EFrameTriggeringType.CHANNEL_SPECIFIC)
                {
                    tempFrameTriggeringType = (EFrameTriggeringType)frameTriggeringTypeCh2.GetValue(relatedFrameObjectBase);
                }

                // isRXPayloadLengthManipulable is reset for each LPDU, so a value unset on this
                // LPDU's port counts as false.
                isRXPayloadLengthManipulable = false;
                // Only directions with a receive part read the flag. The value comes from the
                // first HIL PDU, so these LPDUs need at least one HIL PDU or the indexing throws.
                if (frameTaskDirection != EFrameVSTaskDirection.TX && frameTaskDirection != EFrameVSTaskDirection.NOT_CONNECTED)
                {
                    //if the RX payload can be manipulated by the configuration
                    if (HILLPDU.GetChildren(EElementType.HILPDU)[0].GetParameter("IsRXPayloadLengthManipulable").Value != null)
                    {
                        isRXPayloadLengthManipulable = (bool)HILLPDU.GetChildren(EElementType.HILPDU)[0].GetParameter("IsRXPayloadLengthManipulable").Value;
                    }
                }

                // These are reset for each LPDU, so the arrays below receive only this LPDU's
                // times.
                rxAccessTime = 0.0;
                txAccessTime = 0.0;

                // The boolean passed to GetCCRXAccessTime selects internal (true) or external
                // (false) reception, and the combined directions charge both variants.
                // NOT_CONNECTED matches no case, so it adds zeros in the cycle loop.
                switch (frameTaskDirection)
                {
                    case EFrameVSTaskDirection.RX_EXTERNAL:
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    false, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.RX_INTERNAL:
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    true, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.RX_INTERNAL_EXTERNAL:
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    false, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    true, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.TX:
                        // TX costing uses the non-multiplexed signal count, whereas RX costing
                        // uses the XCP signal count, which also includes the largest subframe.
                        txAccessTime += GetCCTXAccessTime(payloadLength, numberOfFrames, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    isXCPFrameUsedForXCP, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.TX_RX_EXTERNAL:
                        txAccessTime += GetCCTXAccessTime(payloadLength, numberOfFrames, numberOfConfiguredTXBuffers, boardType,  IOBoardType, CCType, tempFrameTriggeringType,
                                                    isXCPFrameUsedForXCP, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    false, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.TX_RX_INTERNAL:
                        txAccessTime += GetCCTXAccessTime(payloadLength, numberOfFrames, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    isXCPFrameUsedForXCP, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    true, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                    case EFrameVSTaskDirection.TX_RX_INTERNAL_EXTERNAL:
                        txAccessTime += GetCCTXAccessTime(payloadLength, numberOfFrames, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType, 
                                                    isXCPFrameUsedForXCP, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers,boardType,  IOBoardType, CCType, tempFrameTriggeringType,
                                                    false, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        rxAccessTime += GetCCRXAccessTime(payloadLength, numberOfXCPSignalInstances, numberOfConfiguredTXBuffers, boardType, IOBoardType, CCType, tempFrameTriggeringType,
                                                    true, isXCPFrameUsedForXCP, isRXPayloadLengthManipulable, IsPreparedForMultipleBussesOnCNAndIsSlave);
                        break;
                }

                for (functionTriggeringCount = 0; functionTriggeringCount < 64; functionTriggeringCount++)
                { 
                    // An int minus a uint is evaluated as long, so cycles before the base cycle
                    // give negative remainders; the remainder is zero exactly when the cycle
                    // equals the base cycle modulo the repetition. Example: base cycle 1 and
                    // repetition 4 mark cycles 1, 5, 9, up to 61. A repetition of zero throws
                    // DivideByZeroException.
                    if ((functionTriggeringCount - cycleTime) % cycleRepetition == 0)
                    {
                        accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount] += rxAccessTime;
                        accessTimeWhenFunctionIsExecutedNotTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount] += txAccessTime;
                    }
                }
            }

            // The default estimate is the busiest single cycle, counting both its RX total and its
            // TX total.
            maxAccessTime = 0;
            for (functionTriggeringCount = 0; functionTriggeringCount < 64; functionTriggeringCount++)
            {
                if (accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount] + 
                    accessTimeWhenFunctionIsExecutedNotTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount] > maxAccessTime)
                {
                    maxAccessTime = accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount] + 
                        accessTimeWhenFunctionIsExecutedNotTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount];
                }
            }

            //Calculation of maxAccessTime depending on will the function be supproted with RCT=0
            cycleRepetition = Convert.ToUInt32(task.GetParameter("CycleRepetition").Value, formatProvider);

            // The task's own CycleRepetition replaces the last LPDU value here. With a repetition
            // of 0 or 1, the single-cycle maximum above is kept.
            if (cycleRepetition > 1)
            {
                // For repeating tasks, the estimate becomes the heaviest window of cycleRepetition
                // consecutive cycles, starting at the task's base cycle. Each cycle in a window
                // adds its own TX time and the RX time of the cycle cycleRepetition steps earlier,
                // wrapping around the 64 cycles.
                int baseCycle = Convert.ToInt32(task.GetParameter("BaseCycle").Value, formatProvider);
                uint setsIterated = 0;

                maxAccessTime = 0;
                double accessTime = 0;

                for (functionTriggeringCount = baseCycle; functionTriggeringCount < baseCycle + 64; functionTriggeringCount++)
                {
                    // The modulo lets windows that start at a late base cycle wrap back to cycle
                    // 0.
                    accessTime += accessTimeWhenFunctionIsExecutedNotTakingIntoAccountSeveralTXBufferMode[functionTriggeringCount % 64];

                    if (functionTriggeringCount < cycleRepetition)
                    {
                        // Before the repetition is reached, the earlier cycle wraps to the end of
                        // the schedule. Example: repetition 4 at cycle 1 reads RX slot 64 - 3 =
                        // 61, and at cycle 6 it reads slot 2.
                        accessTime += accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode[64 - (cycleRepetition - functionTriggeringCount)];
                    }
                    else
                    {
                        accessTime += accessTimeWhenFunctionIsExecutedTakingIntoAccountSeveralTXBufferMode[(functionTriggeringCount - cycleRepetition) % 64];
                    }

                    // setsIterated is the position within the current window. When it returns to
                    // zero, the window's sum is compared and cleared. If 64 is not a multiple of
                    // the repetition, the trailing partial window is never compared; for example,
                    // repetition 3 forms 21 windows and leaves one cycle out.
                    setsIterated++;
                    setsIterated %= cycleRepetition;

                    if (setsIterated == 0)
                    {
                        if (accessTime > maxAccessTime)
                        {
                            maxAccessTime = accessTime;
                        }
                        accessTime = 0;
                    }
                }
            }

            // Rounding happens twice: the access time plus the initial time is rounded, then
            // scaled by the factor and rounded again. Example: 37.6 plus 20 gives 58, and 58 * 1.2
            // = 69.6 gives 70.
            maximumWCET = Convert.ToUInt32(maxAccessTime + InitialWCET(boardType), formatProvider);
            maximumWCET = Convert.ToUInt32(maximumWCET * adjustingParameter, formatProvider);

            return maximumWCET;
        }

        /// <summary>
        /// Add CycleStart Interrupt service time to WCET if over multiple busses running on common node and is a master 
        /// </summary>
        /// <param name="WCET">Calculated WCET</param>
        /// <param name="boardType">Processing unit type</param>
        private static void AddCycleStartInterruptServiceTime(ref uint WCET, ESupportedBoardType boardType)
        {
            uint cycleStartInterruptServiceTime;
            // Unlisted board types fall back to the constant of the third listed case.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    cycleStartInterruptServiceTime = DS1005Timing.CycleStartInterruptsServiceTime;
                    break;
                case ESupportedBoardType.DS1006:
                    cycleStartInterruptServiceTime = DS1006Timing.CycleStartInterruptsServiceTime;
                    break;
                case ESupportedBoardType.DS1401:
                    cycleStartInterruptServiceTime = DS1401Timing.CycleStartInterruptsServiceTime;
                    break;
                case ESupportedBoardType.SCALEXIO:
                    cycleStartInterruptServiceTime = SCALEXIOTiming.CycleStartInterruptsServiceTime;
                    break;
                default:
                    cycleStartInterruptServiceTime = DS1401Timing.CycleStartInterruptsServiceTime;
                    break;
            }
            WCET += cycleStartInterruptServiceTime;
        }

        /// <summary>
        /// This method calculates the initial WCET for COM task
        /// </summary>
        /// <param name="boardType">Proccessing unit type</param>
        /// <returns>The initial WCET</returns>
        public static int InitialWCET(ESupportedBoardType boardType)
        {
            int initialCOMWCET;

            // Unlisted board types fall back to the constant of the first listed case, not the
            // third case that the other two board switches use.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    initialCOMWCET = DS1005Timing.InitialCOMWCET;
                    break;
                case ESupportedBoardType.DS1006:
                    initialCOMWCET = DS1006Timing.InitialCOMWCET;
                    break;
                case ESupportedBoardType.DS1401:
                    initialCOMWCET = DS1401Timing.InitialCOMWCET;
                    break;
                case ESupportedBoardType.SCALEXIO:
                    initialCOMWCET = SCALEXIOTiming.InitialCOMWCET;
                    break;
                default:
                    initialCOMWCET = DS1005Timing.InitialCOMWCET;
                    break;
            }
            // The value is returned as int; callers add it to uint sums, which C# evaluates as
            // long.
            return initialCOMWCET;
        }

        /// <summary>
        /// This method calculates the WCET for GST task
        /// </summary>
        /// <param name="task">GST task IElement object</param>
        /// <param name="TaskCount">GetChildren count</param>
        /// <param name="boardType">Processing unit type</param>
        /// <returns>The Calculated WCET</returns>
        private static uint GSTWCETCalculation(IElement task, uint TaskCount, ESupportedBoardType boardType)
        {
            uint maximumWCET = 0;

            int ipcblIRQRuntime, initialGSTWCET;
            double adjustingParameter;

            // Each board supplies three constants: a per-task time that is multiplied by the task
            // count, a fixed initial GST time, and an interrupt service time. Unlisted boards use
            // the third case's constants.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    ipcblIRQRuntime = DS1005Timing.InterruptsServiceTime;
                    initialGSTWCET = DS1005Timing.InitialGSTWCET;
                    adjustingParameter = DS1005Timing.HardwareRelatedScaleProTask;
                    break;
                case ESupportedBoardType.DS1006:
                    ipcblIRQRuntime = DS1006Timing.InterruptsServiceTime;
                    initialGSTWCET = DS1006Timing.InitialGSTWCET;
                    adjustingParameter = DS1006Timing.HardwareRelatedScaleProTask;
                    break;
                case ESupportedBoardType.DS1401:
                    ipcblIRQRuntime = DS1401Timing.InterruptsServiceTime;
                    initialGSTWCET = DS1401Timing.InitialGSTWCET;
                    adjustingParameter = DS1401Timing.HardwareRelatedScaleProTask;
                    break;
                case ESupportedBoardType.SCALEXIO:
                    ipcblIRQRuntime = SCALEXIOTiming.InterruptsServiceTime;
                    initialGSTWCET = SCALEXIOTiming.InitialGSTWCET;
                    adjustingParameter = SCALEXIOTiming.HardwareRelatedScaleProTask;
                    break;
                default:
                    ipcblIRQRuntime = DS1401Timing.InterruptsServiceTime;
                    initialGSTWCET = DS1401Timing.InitialGSTWCET;
                    adjustingParameter = DS1401Timing.HardwareRelatedScaleProTask;
                    break;
            }

            double adjustingParameter2 = Convert.ToDouble(task.GetParameter("WCETAdjustmentFactor").Value, formatProvider);

            // Example: 3 tasks, per-task constant 2.5, initial time 10, interrupt time 4 and
            // factor 1.0 give 7.5 + 14 = 21.5, which Convert rounds to the even value 22.
            maximumWCET = Convert.ToUInt32(((TaskCount * adjustingParameter + initialGSTWCET + ipcblIRQRuntime) * adjustingParameter2), formatProvider);

            return maximumWCET;
        }

        /// <summary>
        /// This method gets the FrameVsTaskDirection
        /// </summary>
        /// <param name="task">Application task element</param>
        /// <param name="HILLPDU">LPDU that the communication task uses to establish connection with HIL API</param>
        /// <returns>The FrameVsTaskDirection</returns>
        private static EFrameVSTaskDirection GetFrameVSTaskDirection(IElement task, IElement HILLPDU, IKMatrixData kMatrixData)
        {
            // The result combines three facts. The first is whether the task transmits the LPDU
            // through an out-port. The second is whether it receives the LPDU through an in-port
            // on another controller (external). The third is whether it receives it on the
            // transmitter's controller, or with both sides never disabling interrupts (internal,
            // common TX buffer mode).
            var frameTaskDirection = EFrameVSTaskDirection.NOT_CONNECTED;
            bool TXTask = false;
            bool RXTask = false;
            bool isCommonTXBufferMode = false;
            bool firstTimeFound = false;

            // CCMembership and ECUDisableMode describe the first out-port that has any
            // communication task, even when that task is not this one; they serve as the reference
            // for the in-port comparison below.
            int CCMembership = 0, OtherCCMembership = 0;
            EECUDisableMode ECUDisableMode = EECUDisableMode.ALWAYS;
            EECUDisableMode OtherECUDisableMode = EECUDisableMode.ALWAYS;

            bool isXCPRuntimeConfiguredAndIsUsedForXCP = IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(task, HILLPDU, kMatrixData);

            foreach (IElement hilOutPort in HILLPDU.GetParents(EElementType.HILOutPort)) 
            {
                var tasksConnectedWithRX = hilOutPort.GetParents(EElementType.TASKNORMAL);
                if (tasksConnectedWithRX.Count > 0)
                {
                    // Only the first connected out-port sets the reference controller and disable
                    // mode; later out-ports are only checked for this task.
                    if (!firstTimeFound)
                    {
                        firstTimeFound = true;

                        CCMembership = Convert.ToInt32(hilOutPort.GetParameter("CCMembership").Value, formatProvider);
                        //Check if the mode of disabling interrupts is 'NEVER' only if an RX task uses CC different from 0
                        if (hilOutPort.GetParents(EElementType.ECU).Count > 0)
                        {
                            IElement ECUOrMCDCh = hilOutPort.GetParents(EElementType.ECU)[0];

                            //Devices with CC = 0 cannot disable interrupts by any means, so they must decide ondividually based on their ECU disabling interrupts mode
                            if (CCMembership == 0 || ((EECUDisableMode)ECUOrMCDCh.GetParameter("ECUDisableMode").Value) == EECUDisableMode.NEVER)
                            {
                                ECUDisableMode = EECUDisableMode.NEVER;                                
                            }
                        }
                    }

                    //Check if the current task (TX) is the TXTask
                    if (tasksConnectedWithRX.Contains(task))
                    {
                        // Scanning of out-ports stops once the task is found as a transmitter.
                        TXTask = true;
                        break;
                    }
                }
            }

            foreach (IElement hilInPort in HILLPDU.GetParents(EElementType.HILInPort))
            {
                var tasksConnectedWithRX = hilInPort.GetParents(EElementType.TASKNORMAL);
                if (tasksConnectedWithRX.Count > 0 && tasksConnectedWithRX.Contains(task))
                {
                    // Without any connected out-port there is no transmitter to compare against,
                    // so the task counts as an external receiver.
                    if (firstTimeFound)
                    {
                        // When the helper reports the LPDU as XCP-runtime configured and used for
                        // XCP, reception counts as external without comparing controllers.
                        if (isXCPRuntimeConfiguredAndIsUsedForXCP)
                        {
                            RXTask = true;
                        }
                        else
                        {
                            OtherCCMembership = Convert.ToInt32(hilInPort.GetParameter("CCMembership").Value, formatProvider);
                            //Check if the mode of disabling interrupts is 'NEVER' only if an RX task uses CC different from 0
                            if(hilInPort.GetParents(EElementType.ECU).Count > 0)
                            {
                                IElement ECUOrMCDCh = hilInPort.GetParents(EElementType.ECU)[0];

                                //Devices with CC = 0 cannot disable interrupts by any means, so they must decide onndividually based on their ECU disabling interrupts mode
                                if (OtherCCMembership == 0 || ((EECUDisableMode)ECUOrMCDCh.GetParameter("ECUDisableMode").Value) == EECUDisableMode.NEVER)
                                {
                                    // OtherECUDisableMode is not reset between in-ports, so once
                                    // an in-port sets NEVER, it stays NEVER for later ports.
                                    OtherECUDisableMode = EECUDisableMode.NEVER;
                                }       
                            }                            

                            //If the receiving task has the same CC as the input task, then that means that the received (RX) task must wait for the current task to finish
                            if (OtherCCMembership == CCMembership || ((OtherECUDisableMode == ECUDisableMode) && (OtherECUDisableMode == EECUDisableMode.NEVER)))
                            {
                                // Example: an out-port on controller 1 and an in-port on
                                // controller 2, with neither ECU set to NEVER, yields an external
                                // reception through the else branch.
                                isCommonTXBufferMode = true;
                            }
                            else
                            {
                                RXTask = true;
                            }
                        }
                    }
                    else
                    {
                        RXTask = true;
                    }

                    // The scan stops only after both an external and an internal reception have
                    // been found; either one alone keeps scanning the remaining in-ports.
                    if (RXTask)
                    {                        
                        if (isCommonTXBufferMode)
                        {
                            break;
                        }
                    }
                }

                if (RXTask)
                {                    
                    if (isCommonTXBufferMode)
                    {
                        break;
                    }
                }
            }

            // Mapping: TX with external and internal reception gives TX_RX_INTERNAL_EXTERNAL, TX
            // with external gives TX_RX_EXTERNAL, TX with internal gives TX_RX_INTERNAL, and TX
            // alone gives TX. Without TX, the same cases give the RX variants, or NOT_CONNECTED
            // when nothing matched.
            if (TXTask)
            {
                if (RXTask)
                {
                    if (isCommonTXBufferMode)
                    {
                        frameTaskDirection = EFrameVSTaskDirection.TX_RX_INTERNAL_EXTERNAL;
                    }
                    else
                    {
                        frameTaskDirection = EFrameVSTaskDirection.TX_RX_EXTERNAL;
                    }
                }
                else
              {
                    if (isCommonTXBufferMode)
                    {
                        frameTaskDirection = EFrameVSTaskDirection.TX_RX_INTERNAL;
                    }
                    else
                    {
                        frameTaskDirection = EFrameVSTaskDirection.TX;
                    }
                }
            }
            else
            {
                if (RXTask)
                {
                    if (isCommonTXBufferMode)
                    {
                        frameTaskDirection = EFrameVSTaskDirection.RX_INTERNAL_EXTERNAL;
                    }
                    else
                    {
                        frameTaskDirection = EFrameVSTaskDirection.RX_EXTERNAL;
                    }
                }
                else
                {
                    if (isCommonTXBufferMode)
                    {
                        frameTaskDirection = EFrameVSTaskDirection.RX_INTERNAL;
                    }
                    else
                    {
                        frameTaskDirection = EFrameVSTaskDirection.NOT_CONNECTED;
                    }
                }
            }

            return frameTaskDirection;
        }

        /// <summary>
        /// Check if the LPDU is used for XCP (RX payload must be managed like for the ECU and HIL at the same time, reducing and therefore the available bandwidth)
        /// </summary>
        /// <param name="task">Input task</param>
        /// <param name="HILLPDU">RX LPDU</param>
        /// <returns>True if the RX LPDU is used for XCP, else false</returns>
        private static bool IsXCPFrameUsedForXCP(IElement task, IElement HILLPDU, IKMatrixData kMatrixData)
        {
            bool isXCPFrameUsedForXCP = false;

            IKMatrixLPDURelations relationsLPDU = kMatrixData.Entities.LPDU.Relations;
            IDataAccessor<EFrameContentType?> frameContentTypeData = kMatrixData.Entities.LPDU.Data.FrameContentType;
            IObjectBase ECULPDUObjectBase = (IObjectBase)HILLPDU.GetParameter("ECULPDURef").Value;
            // This requires the task to have a HIL node parent that itself has a HIL cluster
            // parent; otherwise the indexing throws.
            IElement hilCluster = task.GetParents(EElementType.HILNode)[0].GetParents(EElementType.HILCluster)[0];
            // The LPDU's first related frame is used, and First throws if there is none.
            IObjectBase relatedFrameObjectBase = relationsLPDU.IsParentOfKMatrixFrame.Children(ECULPDUObjectBase).First();

            //check if the XCP master is defined (an XCP master means that the ECU is used for XCP)
            if (hilCluster.GetParameter("XCPMasterNodeId").Value != null)
            {
                //check if the frame is a debug or a calibration frame
                EFrameContentType? frameContentType = frameContentTypeData.GetValue(relatedFrameObjectBase);
                // When no XCP master is set, the result is false whatever the frame content.
                // Otherwise a null content type makes Value throw InvalidOperationException, and
                // either the dynamic-part or the static-part XCP content marks the frame.
                if (frameContentType.Value == EFrameContentType.XCPOnDynamicPart || frameContentTypeData.GetValue(relatedFrameObjectBase).Value == EFrameContentType.XCPOnStaticPart)
                {
                    isXCPFrameUsedForXCP = true;
                }
            }

            return isXCPFrameUsedForXCP;
        }
    }
}
