/*
 * Estimates controller receive and transmit access times for a FlexRay LPDU by adding up a
 * word-based payload cost, a frame overhead, a per-signal cost and a per-frame unpack or pack
 * cost. Every one of these coefficients comes from the timing table of the selected HIL board
 * type. Helpers check whether an LPDU's first frame is an XCP frame on a cluster that has an XCP
 * master node, and give a TASKGST task an initial offset that sits a board-dependent number of
 * macroticks before the end of the cluster cycle. SynchronizeEcuMemberhships disconnects the HIL
 * membership elements under the first ProjectSettings element, reconnects or creates one for each
 * ECU referenced by a HIL port, and then flags each membership as in configuration or in
 * monitoring. The membership methods share m_torneTecNodeData and kMatrixData and run in that
 * order: disconnect, reconnect, flag.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using TorneTec.Hbc.Data;
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;

    /// <summary>
    /// Provides methods which migrates FlexRayMM part of a project.
    /// </summary>
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Gets the Controller Communication Receive access time.
        /// </summary>
        /// <param name="numberOfBytes">Payload of corresponding frame triggering</param>
        /// <param name="signalInstancesCount">Count of Signal Instances mapped in PDUs</param>
        /// <param name="framesCount">Count of Frames</param>
        /// <param name="boardType">HIL board type</param>
        /// <param name="IOBoardType">HIL IO board type</param>
        /// <param name="CCType">FlexRay CC type used</param>
        /// <param name="frameTriggeringType">Corresponding FrameTriggeringType</param>
        /// <param name="internalFrame">Internal Frame</param>
        /// <param name="XCPFrame">XCP Frame</param>
        /// <param name="ConsiderPayload">Some CCs have to consider the payload when calculating the access time.</param>
        /// <param name="IsPreparedForMultipleBussesOnCNAndIsSlave">Indicates, if the LPDU is used on a prepared HIL, for multiple FlexRay busses on a CN that is a slave</param>
        /// <returns>The access time</returns>
        private static double GetCCRXAccessTime(uint numberOfBytes, int signalInstancesCount, int framesCount, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, EFrameTriggeringType frameTriggeringType, bool internalFrame, bool XCPFrame, bool ConsiderPayload, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            // totalTime has to start at 0 because the internal-frame branch below adds to it with
            // += instead of assigning it.
            double totalTime = 0;
            // Payload is counted in 16-bit words and an odd byte is rounded up. For example, 17
            // bytes gives 17 / 2.0 = 8.5, which Math.Ceiling turns into 9 words, and 0 bytes gives
            // 0. Dividing by 2.0 rather than 2 keeps the half word, which integer division would
            // drop before the ceiling.
            double payload = Math.Ceiling(numberOfBytes / 2.0);   //payload of corresponding frametriggering

            // These six values get no initial value. Every branch of the switch below assigns all
            // of them, which is what lets the compiler accept their use after the switch, so any
            // new case must also assign all six.
            double blockRXFactor;
            double blockRXOffset;
            double blockRXFrameOverhead;
            double blockRXSignalFactor;
            double blockRXSignalOffset;
            double blockRXFrameUnpackOverhead;

            // The board type selects the timing table that supplies every coefficient. A board
            // type not named here falls to the default branch, which reads the DS1005 table.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    // 16 bit board access
                    blockRXFactor = DS1005Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockRXOffset = DS1005Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockRXSignalFactor = DS1005Timing.RXSignalFactor;
                    blockRXSignalOffset = DS1005Timing.RXSignalOffset;
                    // The six trigger types in the first group take the static frame overhead and
                    // static unpack cost. Every other trigger type takes the dynamic values, and
                    // only the dynamic overhead is passed ConsiderPayload.
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockRXFrameOverhead = DS1005Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1005Timing.StaticRXFrameUnpackOverhead;
                            break;
                        //dynamic
                        default:
                            blockRXFrameOverhead = DS1005Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1005Timing.DynamicRXFrameUnpackOverhead;
                            break;
                    }
                    break;
                // This branch has the same layout as the DS1005 branch but reads every value from
                // the DS1006 table.
                case ESupportedBoardType.DS1006:
                    blockRXFactor = DS1006Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockRXOffset = DS1006Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockRXSignalFactor = DS1006Timing.RXSignalFactor;
                    blockRXSignalOffset = DS1006Timing.RXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockRXFrameOverhead = DS1006Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1006Timing.StaticRXFrameUnpackOverhead;
                            break;
                        //dynamic
                        default:
                            blockRXFrameOverhead = DS1006Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1006Timing.DynamicRXFrameUnpackOverhead;
                            break;
                    }
                    break;
                // This branch has the same layout again, with all values taken from the DS1401
                // table.
                case ESupportedBoardType.DS1401:
                    blockRXFactor = DS1401Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockRXOffset = DS1401Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockRXSignalFactor = DS1401Timing.RXSignalFactor;
                    blockRXSignalOffset = DS1401Timing.RXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockRXFrameOverhead = DS1401Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1401Timing.StaticRXFrameUnpackOverhead;
                            break;
                        //dynamic
                        default:
                            blockRXFrameOverhead = DS1401Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1401Timing.DynamicRXFrameUnpackOverhead;
                            break;
                    }
                    break;
                // The SCALEXIO overhead calls take no IsPreparedForMultipleBussesOnCNAndIsSlave
                // argument, so that flag has no effect on this board type in either the static or
                // the dynamic case.
                case ESupportedBoardType.SCALEXIO:
                    blockRXFactor = SCALEXIOTiming.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockRXOffset = SCALEXIOTiming.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockRXSignalFactor = SCALEXIOTiming.RXSignalFactor;
                    blockRXSignalOffset = SCALEXIOTiming.RXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockRXFrameOverhead = SCALEXIOTiming.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
                            blockRXFrameUnpackOverhead = SCALEXIOTiming.StaticRXFrameUnpackOverhead;
                            break;
                        //dynamic
                        default:
                            blockRXFrameOverhead = SCALEXIOTiming.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
                            blockRXFrameUnpackOverhead = SCALEXIOTiming.DynamicRXFrameUnpackOverhead;
                            break;
                    }

                    break;
                // This fallback repeats the DS1005 branch exactly, so an unlisted board type
                // returns the same time as DS1005 would.
                default:
                    blockRXFactor = DS1005Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockRXOffset = DS1005Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockRXSignalFactor = DS1005Timing.RXSignalFactor;
                    blockRXSignalOffset = DS1005Timing.RXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockRXFrameOverhead = DS1005Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1005Timing.StaticRXFrameUnpackOverhead;
                            break;
                        //dynamic
                        default:
                            blockRXFrameOverhead = DS1005Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockRXFrameUnpackOverhead = DS1005Timing.DynamicRXFrameUnpackOverhead;
                            break;
                    }
                    break;
            }

            // An external frame adds payload words times the block factor, the block offset, the
            // frame overhead and the signal cost. With hypothetical coefficients factor 2, offset
            // 5, overhead 10, signal factor 1 and signal offset 3, a 9-word payload with 4 signals
            // gives 9*2 + 5 + 10 + 4*1 + 3 = 40. An internal frame adds only the signal cost, 4*1
            // + 3 = 7, so numberOfBytes and ConsiderPayload do not affect it.
            if (!internalFrame)
            {
                //normal
                //LPDU access time
                totalTime = (payload) * blockRXFactor + blockRXOffset;
                //frame access time overhead
                totalTime += blockRXFrameOverhead;
                //signal access time
                totalTime += blockRXSignalFactor * (signalInstancesCount) + blockRXSignalOffset;
            }
            else
            {
                //internal
                //signal access time
                totalTime += blockRXSignalFactor * signalInstancesCount + blockRXSignalOffset;
            }
            //accumulate unpack function call time
            totalTime += framesCount * blockRXFrameUnpackOverhead - blockRXFrameUnpackOverhead;

            // The sum is returned without rounding, in the units of the timing-table values.
            return totalTime;
        }

        /// <summary>
        /// Gets the Controller Communication Transmit access time.
        /// </summary>
        /// <param name="numberOfBytes">Payload of corresponding frame triggering</param>
        /// <param name="signalInstancesCount">Count of Signal Instances mapped in PDUs</param>
        /// <param name="framesCount">Count of Frames</param>
        /// <param name="boardType">HIL board type</param>
        /// <param name="IOBoardType">HIL IO board type</param>
        /// <param name="CCType">FlexRay CC type used</param>
        /// <param name="frameTriggeringType">Corresponding FrameTriggeringType</param>
        /// <param name="XCPFrame">XCP Frame</param>
        /// <param name="IsPreparedForMultipleBussesOnCNAndIsSlave">Indicates, if the LPDU is used on a prepared HIL, for multiple FlexRay busses on a CN that is a slave</param>
        /// <returns>the access time</returns>
        private static double GetCCTXAccessTime(uint numberOfBytes, int signalInstancesCount, int framesCount, ESupportedBoardType boardType, ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, EFrameTriggeringType frameTriggeringType, bool XCPFrame, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            // This initial 0 is overwritten by the first plain assignment after the switch.
            double totalTime = 0;
            // This uses the same word rounding as the receive side: 8 bytes gives 4 words and 9
            // bytes gives 5.
            double payload = Math.Ceiling(numberOfBytes / 2.0);   //payload of corresponding frametriggering
            double blockTXFactor;
            double blockTXOffset;
            double blockTXFrameOverhead;
            double blockTXSignalFactor;
            double blockTXSignalOffset;
            // Only the pack overhead is given a starting value. Every branch below overwrites it,
            // so the 0 never reaches the sum.
            double blockTXFramePackOverhead = 0;
            // The board type selects the transmit coefficients in the same way as on the receive
            // side, and an unlisted board type falls back to the DS1005 table.
            switch (boardType)
            {
                case ESupportedBoardType.DS1005:
                    blockTXFactor = DS1005Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockTXOffset = DS1005Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockTXSignalFactor = DS1005Timing.TXSignalFactor;
                    blockTXSignalOffset = DS1005Timing.TXSignalOffset;
                    // The static group holds the same six trigger types as on the receive side.
                    // Unlike receive, the dynamic transmit overhead takes no ConsiderPayload
                    // argument.
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockTXFrameOverhead = DS1005Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1005Timing.StaticTXFramePackOverhead;
                            break;
                        //dynamic
                        default:
                            blockTXFrameOverhead = DS1005Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1005Timing.DynamicTXFramePackOverhead;
                            break;
                    }
                    break;
                case ESupportedBoardType.DS1006:
                    blockTXFactor = DS1006Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockTXOffset = DS1006Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockTXSignalFactor = DS1006Timing.TXSignalFactor;
                    blockTXSignalOffset = DS1006Timing.TXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockTXFrameOverhead = DS1006Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1006Timing.StaticTXFramePackOverhead;
                            break;
                        //dynamic
                        default:
                            blockTXFrameOverhead = DS1006Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1006Timing.DynamicTXFramePackOverhead;
                            break;
                    }
                    break;
                case ESupportedBoardType.DS1401:
                    blockTXFactor = DS1401Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockTXOffset = DS1401Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockTXSignalFactor = DS1401Timing.TXSignalFactor;
                    blockTXSignalOffset = DS1401Timing.TXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockTXFrameOverhead = DS1401Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1401Timing.StaticTXFramePackOverhead;
                            break;
                        //dynamic
                        default:
                            blockTXFrameOverhead = DS1401Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1401Timing.DynamicTXFramePackOverhead;
                            break;
                    }
                    break;
                // SCALEXIO again ignores IsPreparedForMultipleBussesOnCNAndIsSlave for both the
                // static and the dynamic transmit overhead.
                case ESupportedBoardType.SCALEXIO:
                    blockTXFactor = SCALEXIOTiming.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockTXOffset = SCALEXIOTiming.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockTXSignalFactor = SCALEXIOTiming.TXSignalFactor;
                    blockTXSignalOffset = SCALEXIOTiming.TXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockTXFrameOverhead = SCALEXIOTiming.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                            blockTXFramePackOverhead = SCALEXIOTiming.StaticTXFramePackOverhead;
                            break;
                        //dynamic
                        default:
                            blockTXFrameOverhead = SCALEXIOTiming.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
                            blockTXFramePackOverhead = SCALEXIOTiming.DynamicTXFramePackOverhead;
                            break;
                    }
                    break;
                // This default mirrors the DS1005 branch, so an unknown board type is timed as
                // DS1005.
                default:
                    blockTXFactor = DS1005Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
                    blockTXOffset = DS1005Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
                    blockTXSignalFactor = DS1005Timing.TXSignalFactor;
                    blockTXSignalOffset = DS1005Timing.TXSignalOffset;
                    switch (frameTriggeringType)
                    {
                        //static
                        case EFrameTriggeringType.Tx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_SingleChannel:
                        case EFrameTriggeringType.Rx_V11x_Buffer_Dynamic_DualChannel:
                        case EFrameTriggeringType.Background:
                        case EFrameTriggeringType.Rx_Buffer_Dynamic:
                        case EFrameTriggeringType.Rx_Buffer_AllSlots:
                            blockTXFrameOverhead = DS1005Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1005Timing.StaticTXFramePackOverhead;
                            break;
                        //dynamic
                        default:
                            blockTXFrameOverhead = DS1005Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame, IsPreparedForMultipleBussesOnCNAndIsSlave);
                            blockTXFramePackOverhead = DS1005Timing.DynamicTXFramePackOverhead;
                            break;
                    }
                    break;
            }

            // Transmit has no internal-frame case, so the payload words, block offset and frame
            // overhead are always counted. With the same hypothetical coefficients as above, 9
            // words and 4 signals give 18 + 5 + 10 + 7 = 40 before the pack term.
            totalTime = (payload) * blockTXFactor + blockTXOffset;
            totalTime += blockTXFrameOverhead;
            totalTime += blockTXSignalFactor * (signalInstancesCount) + blockTXSignalOffset;
            // Just as for unpacking, this adds (framesCount - 1) pack costs. For example, 2 frames
            // add one pack cost and 0 frames subtract one.
            totalTime += (framesCount) * blockTXFramePackOverhead - blockTXFramePackOverhead;

            return totalTime;
        }

        /// <summary>
        /// Determines whether [is lpS u x c p runtime configured and is used for xcp] [the specified task].
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="HILLPDU">The hil lpdu.</param>
        /// <param name="kMatrixData">Gets the k matrix data.</param>
        /// <returns>
        ///   <c>true</c> if [is lpS u x c p runtime configured and is used for xcp] [the specified task]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsLPDUXCPRuntimeConfiguredAndIsUsedForXCP(IElement task, IElement HILLPDU, IKMatrixData kMatrixData)
        {
            // The result stays false unless both the cluster check and the frame check below pass.
            bool isLPDUXCPConfigured = false;
            // The direct cast throws InvalidCastException when the parameter holds something that
            // is not an IObjectBase. A null value passes the cast and only fails later, in the
            // frame lookup.
            IObjectBase ECULPDURef = (IObjectBase)HILLPDU.GetParameter("ECULPDURef").Value;
            // This takes the first HILNode parent of the task, and then that node's first
            // HILCluster parent. Indexing [0] throws if either list is empty.
            IElement hilCluster = task.GetParents(EElementType.HILNode)[0].GetParents(EElementType.HILCluster)[0];
            // This mapper maps an LPDU frame to its content type and is read only when the cluster
            // check passes.
            var LPDUFrameContentTypeByIdMap = kMatrixData.Entities.LPDU.Data.FrameContentType;
            var relation = kMatrixData.Entities.LPDU.Relations;
            // When the cluster has no XCP master node id, the method returns false without looking
            // at the LPDU's frames at all.
            if (hilCluster.GetParameter("XCPMasterNodeId").Value != null)
            {
                // Only the first KMatrix frame child of the ECU LPDU is checked, and any further
                // frames are ignored. First() throws InvalidOperationException when the LPDU has
                // no frame child.
                if (LPDUFrameContentTypeByIdMap.GetValue(relation.IsParentOfKMatrixFrame.Children(ECULPDURef).First()).Value == EFrameContentType.XCPFrame)
                {
                    isLPDUXCPConfigured = true;
                }
            }
            return isLPDUXCPConfigured;
        }

        /// <summary>
        /// Calculates the initial offset.
        /// </summary>
        /// <param name="taskType">Type of the task.</param>
        /// <param name="comTaskType">ComTask Type.</param>
        /// <param name="gdCycle">The actual cluster cycle.</param>
        /// <param name="gdMacrotick">The actual cluster macrotick.</param>
        /// <param name="boardType">Type of the board</param>
        /// <param name="preparedForMultipleBusses">Is prepared for multiple busses ?</param>
        /// <returns>The initial task offset.</returns>
        internal static uint CalculateInitialTaskOffset(EElementType taskType, ECommunciationTaskType comTaskType, double gdCycle, double gdMacrotick, ESupportedBoardType boardType, bool preparedForMultipleBusses)
        {
            uint initialTaskOffset = 0;
            // Only TASKGST gets a computed offset; every other task type, and
            // every comTaskType value, returns 0.
            switch (taskType)
            {
                case EElementType.TASKGST:
                    // gdCycle, gdMacrotick, boardType and preparedForMultipleBusses are passed
                    // through unchanged, and comTaskType is not used.
                    initialTaskOffset = GSTTaskInitialOffsetCalculation(gdCycle, gdMacrotick, boardType, preparedForMultipleBusses);
                    break;
            }

            return initialTaskOffset;
        }

        /// <summary>
        /// Calculates the Global Symbolic Tables initial offset.
        /// </summary>
        /// <param name="gdCycle">The cluster cycle.</param>
        /// <param name="gdMacrotick">The cluster macrotick.</param>
        /// <param name="boardType">Type of the board</param>
        /// <param name="preparedForMultipleBusses">Is prepared for multiple busses ?</param>
        /// <returns>Global Symbolic Tables initial offset.</returns>
        private static uint GSTTaskInitialOffsetCalculation(double gdCycle, double gdMacrotick, ESupportedBoardType boardType, bool preparedForMultipleBusses)
        {
            uint initialTaskOffset;

            // This check keeps the subtraction below from going negative, so the unsigned
            // conversion never sees a negative value. When the cycle is shorter than the reserved
            // space, the offset is 0.
            if (gdCycle >= FreeSpaceBeforeCycleEnd(boardType) * gdMacrotick)
            {
                if (!preparedForMultipleBusses)
                {
                    // The offset is the cycle minus the reserved free space converted to the same
                    // unit. For example, if FreeSpaceBeforeCycleEnd returned 100 with a macrotick
                    // of 2 and a cycle of 5000, the offset would be 5000 - 200 = 4800. Convert
                    // rounds a fractional result to a whole number instead of truncating it.
                    initialTaskOffset = Convert.ToUInt32(gdCycle - (FreeSpaceBeforeCycleEnd(boardType) * gdMacrotick), formatProvider);
                }
                else
                {
                    // A setup prepared for multiple busses always starts at offset 0, whatever the
                    // cycle length.
                    initialTaskOffset = 0;
                }
            }
            else
            {
                initialTaskOffset = 0;
            }

            return initialTaskOffset;
        }

        /// <summary>
        /// Gets the torneTec node.
        /// </summary>
        /// <value>
        /// The torneTec node.
        /// </value>
        private IElement TORNETECNode
        {
            get
            { 
                // The node data is queried again on every read, and nothing is cached.
                var torneTecNodes = GetdSPACENodeData().GetElements(EElementType.HILNode);
                // Returns null rather than throwing when the node data has no torneTec node;
                // otherwise it returns the first one.
                return torneTecNodes != null && torneTecNodes.Count > 0 ? torneTecNodes[0] : null; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is configuration consistent].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is configuration consistent]; otherwise, <c>false</c>.
        /// </value>
        private bool IsConfigurationConsistent
        {
            // The consistency check is rerun on every read, with false as its argument.
            get { return CheckConfigurationConsistency(false); }
        }

        /// <summary>
        /// This method synchronizes membership of the hil ECUs
        /// </summary>
        public void SynchronizeEcuMemberhships()
        {
            // This maps a KMatrix element to its id string. It turns each port's ECU reference
            // into the EcuID that memberships are matched against.
            IDataMapper<IObjectBase, string> allECUs = kMatrixData.Entities.Element.Data.Id;
            // The node data is read here through GetdSPACENodeData, while the disconnect and
            // connect calls below go through m_torneTecNodeData.
            IList<IElement> torneTecNodes = GetdSPACENodeData().GetElements(EElementType.ProjectSettings);
            // A project without a ProjectSettings element is left unchanged.
            if (torneTecNodes.Count > 0)
            {
                // Only the first ProjectSettings element is synchronized, and any others are left
                // untouched.
                IElement torneTecNode = torneTecNodes[0];
                IList<IElement> ccMemberships = torneTecNode.GetChildren(EElementType.HILMembership);
                // This snapshot is taken before anything is disconnected, so an existing
                // membership can still be found by EcuID and reused with its original id instead
                // of being recreated.
                IList<IElement> oldCCMemberships = new List<IElement>(ccMemberships);
                // The disconnect loop walks this separate copy rather than ccMemberships, so
                // disconnecting elements cannot disturb the list being iterated.
                IList<IElement> copyList = new List<IElement>();
                foreach (IElement item in ccMemberships)
                {
                    copyList.Add(item);
                }

                foreach (IElement ccMembership in copyList)
                {
                    // Every membership is detached first. Only memberships whose ECU is still
                    // referenced by a HIL port are reconnected below, so memberships of ECUs no
                    // longer referenced stay disconnected.
                    m_torneTecNodeData.DisconnectElements(torneTecNode.Id, ccMembership.Id);
                }

                // There is one call per HIL port, so an ECU with several ports passes its id
                // several times. For a reused membership, the callee's Contains check stops it
                // from being connected twice.
                foreach (IObjectBase fibexEcu in GetAllFibexEcus())
                {
                    GetCcMembershipFromDictionaryOrCreateItIfNotExist(oldCCMemberships, allECUs.GetValue(fibexEcu));
                }

                // The flags are applied to ccMemberships, which is the list read before the
                // disconnect step.
                SetCurrentConfigurationStateForEveryMembership(ccMemberships);
            }
        }

        /// <summary>
        /// Gets all fibex ecus.
        /// </summary>
        /// <returns>All fibex ecus.</returns>
        private IEnumerable<IObjectBase> GetAllFibexEcus()
        {
            // Because this is an iterator, the ports are fetched when enumeration starts and not
            // when the method is called.
            IList<IElement> allHilPorts = GetAllHilPorts();
            IObjectBase currentEcu = null;
            foreach (IElement hilPort in allHilPorts)
            {
                // The as cast yields null when ECURef is not an IObjectBase, and that null is
                // passed on. Duplicate ECUs are not removed.
                currentEcu = hilPort.GetParameter("ECURef").Value as IObjectBase;
                yield return currentEcu;
            }
        }

        /// <summary>
        /// Gets the HIL in- and out-ports of the node data.
        /// </summary>
        /// <returns>All HIL ports, in-ports first.</returns>
        private IList<IElement> GetAllHilPorts()
        {
            // ToList fixes the port list once per call, in-ports followed by out-ports, so it can
            // be enumerated again without querying the node data again.
            return GetAllHilInAndOutPorts().ToList();
        }

        /// <summary>
        /// Gets the HIL in-ports followed by the HIL out-ports of the node data.
        /// </summary>
        private IEnumerable<IElement> GetAllHilInAndOutPorts()
        {
            // Concat is deferred, so both port queries on m_torneTecNodeData run only when the
            // result is enumerated.
            return GetAllHilInPorts(m_torneTecNodeData).Concat(GetAllHilOutPorts(m_torneTecNodeData));
        }

        /// <summary>
        /// This method get the ccMembership for a specified ecu from a given list. If such ccMembership does not exists in the list then is created.
        /// </summary>
        /// <param name="oldCCMemberships">List of ccMemberships.</param>
        /// <param name="ecuId">The ecu id</param>
        private void GetCcMembershipFromDictionaryOrCreateItIfNotExist(IList<IElement> oldCCMemberships, string ecuId)
        {
            // Matching is an exact, case-sensitive string comparison on EcuID. SingleOrDefault
            // returns null when no old membership matches and throws InvalidOperationException
            // when two share the same EcuID. ToString throws when a membership's EcuID value is
            // null.
            IElement ccMembership = oldCCMemberships.SingleOrDefault(x => x.GetParameter("EcuID").Value.ToString() == ecuId);
            // This assumes a ProjectSettings element exists; the caller has already checked that
            // through GetdSPACENodeData.
            IElement projectSettings = m_torneTecNodeData.GetElements(EElementType.ProjectSettings)[0];
            if (ccMembership == null)
            {
                // A membership that was not found is created with a fresh GUID string as its id
                // and connected at once.
                CreateAndConnectHilEcuMembershipElement(ecuId, projectSettings, Guid.NewGuid().ToString());
            }
            else
            {
                // A reused membership is connected only if it is not already a child of
                // projectSettings. This keeps an ECU that arrives from several ports from being
                // connected twice.
                if (!projectSettings.GetChildren(EElementType.HILMembership).Contains(ccMembership))
                {
                    m_torneTecNodeData.ConnectElements(projectSettings.Id, ccMembership.Id);
                }
            }
        }

        /// <summary>
        /// Creates the and connect hil ECU membership element.
        /// </summary>
        /// <param name="ecuID">The ECU identifier.</param>
        /// <param name="projectSettings">The project settings.</param>
        /// <param name="id">The identifier.</param>
        private void CreateAndConnectHilEcuMembershipElement(string ecuID, IElement projectSettings, string id)
        {
            // The element has to exist before its EcuID can be set. It is then connected as a
            // child of projectSettings, where the search above will find it.
            IElement newHILECUMembership = m_torneTecNodeData.CreateElement(id, EElementType.HILMembership);
            newHILECUMembership.GetParameter("EcuID").Value = ecuID;
            m_torneTecNodeData.ConnectElements(projectSettings.Id, newHILECUMembership.Id);
        }

        /// <summary>
        /// Sets the current configuration state for every membership.
        /// </summary>
        /// <param name="ccMemberships">The cc memberships.</param>
        private void SetCurrentConfigurationStateForEveryMembership(IEnumerable<IElement> ccMemberships)
        {
            // Both dictionaries serve as sets of ECU ids, with each id stored as both key and
            // value. An ECU goes into the first set if it has a simulated port and into the second
            // if it has a non-simulated one.
            IDictionary<string, string> isInConfigurationEculist = new Dictionary<string, string>();
            IDictionary<string, string> isInMonitoringEculist = new Dictionary<string, string>();
            IDataMapper<IObjectBase, string> allECUs = kMatrixData.Entities.Element.Data.Id;
            foreach (IElement hilPort in GetAllHilPorts())
            {
                IObjectBase fibexEcu = hilPort.GetParameter("ECURef").Value as IObjectBase;
                // The unboxing cast throws NullReferenceException for a null IsSimulated value and
                // InvalidCastException for a value that is not a bool. An ECU with both kinds of
                // port ends up in both sets.
                if ((bool)hilPort.GetParameter("IsSimulated").Value)
                {
                    // The ContainsKey check is needed because Add throws ArgumentException on a
                    // duplicate key, and an ECU with several ports of the same kind is seen
                    // several times.
                    if (!isInConfigurationEculist.ContainsKey(allECUs.GetValue(fibexEcu)))
                    {
                        isInConfigurationEculist.Add(allECUs.GetValue(fibexEcu), allECUs.GetValue(fibexEcu));
                    }
                }
                else
                {
                    if (!isInMonitoringEculist.ContainsKey(allECUs.GetValue(fibexEcu)))
                    {
                        isInMonitoringEculist.Add(allECUs.GetValue(fibexEcu), allECUs.GetValue(fibexEcu));
                    }
                }
            }

            // Each membership gets both flags set independently. For example, ECU id "E1" with one
            // simulated port and one non-simulated port gets IsInConfiguration true and
            // IsInMonitoring true, while an id with no ports gets false for both.
            foreach (IElement ccMembership in ccMemberships)
            {
                // ToString throws when a membership's EcuID value is null, which stops the
                // flagging of the remaining memberships.
                var ecuID = ccMembership.GetParameter("EcuID").Value.ToString();
                SetParameter(ccMembership, "IsInConfiguration", isInConfigurationEculist.ContainsKey(ecuID));
                SetParameter(ccMembership, "IsInMonitoring", isInMonitoringEculist.ContainsKey(ecuID));
            }
        }
    }
}
