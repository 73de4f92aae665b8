/*
 * Supplies per-hardware overhead timings as static values. The lookup methods take an IO board
 * type and a communication-controller type, plus frame-kind flags for frame overheads, and return
 * one of the private constants declared at the end of the class. Only a DS2671 board paired with a
 * DS4340 controller selects the _ds4340 set; every other board, and any other controller on a
 * DS2671, falls back to the _ERay set. The delay and process-factor values are public static
 * fields that callers read directly. None of the fields is readonly, so they act as shared
 * process-wide state, and an assignment anywhere changes what every later call returns.
 */
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Contains all currently known DS2510 overhead timings
    /// </summary>
    static class DS2510Timing
    {
        #region Block Access Timing
        /// <summary>
        /// Time needed to access each 16bit word of the frames payload
        /// </summary>
        public static double BlockTX16bitAccessTimeFactor( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType )
        {
            // Boards other than DS2671 skip the switch and get the ERay factor, so the controller
            // type is ignored for them.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    // For example, DS2671 with DS4340 yields 0, because every _ds4340 constant is
                    // initialized to zero.
                    case ESupportedCCType.DS4340:
                        return BlockTX16bitAccessTimeFactor_ds2671_ds4340;

                    case ESupportedCCType.ERay:
                        return BlockTX16bitAccessTimeFactor_ds2671_ERay;

                    // Controller types not listed get the ERay value instead of an error, so a new
                    // enum member silently receives ERay timing.
                    default:
                        return BlockTX16bitAccessTimeFactor_ds2671_ERay;
                }
            }
            else
            {
                // A non-DS2671 board with a DS4340 controller lands here and gets 0.022, not the
                // DS4340 value of 0.
                return BlockTX16bitAccessTimeFactor_ds2671_ERay;
            }
        }

        /// <summary>
        /// Time needed as offset when accessing the frames payload
        /// </summary>
        public static double BlockTX16bitAccessTimeOffset( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType )
        {
            // Uses the same selection as the TX factor lookup. Under the current constants both
            // the DS4340 and the ERay paths hold 0, so every input returns 0.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        return BlockTX16bitAccessTimeOffset_ds2671_ds4340;

                    case ESupportedCCType.ERay:
                        return BlockTX16bitAccessTimeOffset_ds2671_ERay;

                    // Unlisted controllers fall back to the ERay offset, which is also 0.
                    default:
                        return BlockTX16bitAccessTimeOffset_ds2671_ERay;
                }
            }
            else
            {
                return BlockTX16bitAccessTimeOffset_ds2671_ERay;
            }
        }

        /// <summary>
        /// Time needed to access each 16bit word of the frames payload
        /// </summary>
        public static double BlockRX16bitAccessTimeFactor( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType )
        {
            // RX reads its own constant set. On ERay the RX factor is 0.011, half of the 0.022 TX
            // factor.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        return BlockRX16bitAccessTimeFactor_ds2671_ds4340;

                    case ESupportedCCType.ERay:
                        return BlockRX16bitAccessTimeFactor_ds2671_ERay;

                    // An unlisted controller on a DS2671 gets 0.011, the same as ERay.
                    default:
                        return BlockRX16bitAccessTimeFactor_ds2671_ERay;
                }
            }
            else
            {
                return BlockRX16bitAccessTimeFactor_ds2671_ERay;
            }
        }

        /// <summary>
        /// Time needed as offset when accessing the frames payload
        /// </summary>
        public static double BlockRX16bitAccessTimeOffset( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType )
        {
            // As with the TX offset, both constant sets hold 0 here, so every combination of board
            // and controller returns 0.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        return BlockRX16bitAccessTimeOffset_ds2671_ds4340;

                    case ESupportedCCType.ERay:
                        return BlockRX16bitAccessTimeOffset_ds2671_ERay;

                    default:
                        return BlockRX16bitAccessTimeOffset_ds2671_ERay;
                }
            }
            else
            {
                return BlockRX16bitAccessTimeOffset_ds2671_ERay;
            }
        }
        #endregion

        #region Frame Overhead Timings
        /// <summary>
        /// This time is required to transmint the frame description on in static slots
        /// </summary>
        public static double StaticTXFrameOverhead( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame )
        {
            #region TX Overhead Time Static Slot
            // The board and controller choose the constant set, and inside each branch the XCP
            // flag chooses between the XCP member and the plain member of that set.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        {
                            if (XCPFrame)
                            {
                                // This returns 0 under the current DS4340 constants, as does the
                                // non-XCP case below.
                                return StaticTX_XCP_FrameOverhead_ds2671_ds4340;
                            }
                            else
                            {
                                return StaticTXFrameOverhead_ds2671_ds4340;
                            }
                        }

                    case ESupportedCCType.ERay:
                        {
                            if (XCPFrame)
                            {
                                // On ERay the XCP and plain values are both 0.7661, so the flag
                                // does not change the result with the current constants.
                                return StaticTX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return StaticTXFrameOverhead_ds2671_ERay;
                            }
                        }

                    // Unlisted controllers reuse both ERay constants, keeping the XCP distinction.
                    default:
                        {
                            if (XCPFrame)
                            {
                                return StaticTX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return StaticTXFrameOverhead_ds2671_ERay;
                            }
                        }
                }
            }
            else
            {
                // Non-DS2671 boards follow the same XCP split on the ERay constants.
                if (XCPFrame)
                {
                    return StaticTX_XCP_FrameOverhead_ds2671_ERay;
                }
                else
                {
                    return StaticTXFrameOverhead_ds2671_ERay;
                }
            }
            #endregion
        }

        /// <summary>
        /// This time is required to receive the frame description in static slots 
        /// </summary>
        public static double StaticRXFrameOverhead( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame )
        {
            #region RX Overhead Time Static Slot
            // Mirrors the static TX lookup. ERay returns 0.9746 whether or not XCPFrame is set,
            // and DS2671 with DS4340 returns 0.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        {
                            if (XCPFrame)
                            {
                                return StaticRX_XCP_FrameOverhead_ds2671_ds4340;
                            }
                            else
                            {
                                return StaticRXFrameOverhead_ds2671_ds4340;
                            }
                        }

                    case ESupportedCCType.ERay:
                        {
                            if (XCPFrame)
                            {
                                return StaticRX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return StaticRXFrameOverhead_ds2671_ERay;
                            }
                        }
                    // This default branch is identical to the ERay case above it.
                    default:
                        {
                            if (XCPFrame)
                            {
                                return StaticRX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return StaticRXFrameOverhead_ds2671_ERay;
                            }
                        }
                }
            }
            else
            {
                if (XCPFrame)
                {
                    return StaticRX_XCP_FrameOverhead_ds2671_ERay;
                }
                else
                {
                    return StaticRXFrameOverhead_ds2671_ERay;
                }
            }
            #endregion
        }

        /// <summary>
        /// This time is required to transmint the frame description on in dynamic slots
        /// </summary>
        public static double DynamicTXFrameOverhead( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame )
        {
            #region TX Overhead Time Dynamic Slot
            // The dynamic TX values currently match the static TX ones: 0.7661 for the ERay set
            // and 0 for DS4340. Callers get the same figure for either slot type.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        {
                            if (XCPFrame)
                            {
                                return DynamicTX_XCP_FrameOverhead_ds2671_ds4340;
                            }
                            else
                            {
                                return DynamicTXFrameOverhead_ds2671_ds4340;
                            }
                        }

                    case ESupportedCCType.ERay:
                        {
                            if (XCPFrame)
                            {
                                return DynamicTX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return DynamicTXFrameOverhead_ds2671_ERay;
                            }
                        }

                    // Unlisted controllers take the ERay dynamic TX constants.
                    default:
                        {
                            if (XCPFrame)
                            {
                                return DynamicTX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return DynamicTXFrameOverhead_ds2671_ERay;
                            }
                        }
                }
            }
            else
            {
                if (XCPFrame)
                {
                    return DynamicTX_XCP_FrameOverhead_ds2671_ERay;
                }
                else
                {
                    return DynamicTXFrameOverhead_ds2671_ERay;
                }
            }
            #endregion
        }

        /// <summary>
        /// This time is required to receive the frame description in dynamic slots 
        /// </summary>
        public static double DynamicRXFrameOverhead( ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool ConsiderPayload )
        {
            #region RX Overhead Time Dynamic Slot
            // Each constant set offers three outcomes. XCPFrame is tested first, so
            // ConsiderPayload is ignored for XCP frames. Otherwise ConsiderPayload true selects
            // the variable-length constant and false selects the plain one.
            if (IOBoardType == ESupportedIOBoardType.DS2671)
            {
                switch (CCType)
                {
                    case ESupportedCCType.DS4340:
                        {
                            if (XCPFrame)
                            {
                                // With XCPFrame true, ConsiderPayload has no effect and the XCP
                                // constant is returned, which is 0 for DS4340.
                                return DynamicRX_XCP_FrameOverhead_ds2671_ds4340;
                            }
                            else if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds2671_ds4340;
                            }
                            else
                            {
                                // Worked case: DS2671, DS4340, XCPFrame false and ConsiderPayload
                                // true reach this line and yield 0.
                                return DynamicRXFrameWithVariableLengthOverhead_ds2671_ds4340;
                            }
                        }
                    case ESupportedCCType.ERay:
                        {
                            if (XCPFrame)
                            {
                                return DynamicRX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                // The ERay variable-length value is 0.9746, equal to the plain
                                // value, so ConsiderPayload does not change ERay results at
                                // present.
                                return DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay;
                            }
                        }
                    // Unlisted controllers use the ERay three-way choice unchanged.
                    default:
                        {
                            if (XCPFrame)
                            {
                                return DynamicRX_XCP_FrameOverhead_ds2671_ERay;
                            }
                            else if (!ConsiderPayload)
                            {
                                return DynamicRXFrameOverhead_ds2671_ERay;
                            }
                            else
                            {
                                return DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay;
                            }
                        }
                }
            }
            else
            {
                // Non-DS2671 boards apply the same XCP-first ordering to the ERay constants,
                // returning 0.9746 on every path.
                if (XCPFrame)
                {
                    return DynamicRX_XCP_FrameOverhead_ds2671_ERay;
                }
                else if (!ConsiderPayload)
                {
                    return DynamicRXFrameOverhead_ds2671_ERay;
                }
                else
                {
                    return DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay;
                }
            }
            #endregion
        }

        #endregion

        #region Delay Times
        /// <summary>
        /// this time is required to service interrupts
        /// </summary>
        public static int InterruptsServiceTime = 10;

        /// <summary>
        /// Due to hardware restrictions TZero has to be a little bit earlier on Rev0 boards
        /// </summary>
        public static int FreeSpaceBeforeCycleEnd = 32;

        /// <summary>
        /// This is a double, unlike the int delay values around it. No member of this class reads
        /// it.
        /// </summary>
        public static double FreeSpaceAfterCycleStartFactor = 3;
        

        /// <summary>
        /// start time for GST ISR
        /// </summary>
        public static int InitialGSTWCET = 33;
        

        /// <summary>
        /// start time for COM ISR.
        /// </summary>
        public static int InitialCOMWCET = 16;
        #endregion

        #region process factors
        /// <summary>
        /// Process factors are public, writable fields that callers read directly. None of the
        /// lookup methods in this class uses them.
        /// </summary>
        public static double HardwareRelatedScaleProTask = .308854;

        /// <summary>
        /// RX signal timing is given as a factor and offset pair. The TX pair below has the same
        /// shape with different values.
        /// </summary>
        public static double RXSignalFactor = .027965;
        public static double RXSignalOffset = .05102;

        /// <summary>
        /// The TX factor .001015 is far smaller than the RX factor .027965, while the offsets
        /// differ less (.030345 against .05102).
        /// </summary>
        public static double TXSignalFactor = .001015;
        public static double TXSignalOffset = .030345;

        /// <summary>
        /// Pack and unpack overheads differ for static slots (.08 TX, .14 RX) but are equal at .1
        /// for dynamic slots.
        /// </summary>
        public static double StaticTXFramePackOverhead = 0.08;
        public static double StaticRXFrameUnpackOverhead = .14;

        public static double DynamicTXFramePackOverhead = .1;
        public static double DynamicRXFrameUnpackOverhead = .1;
        #endregion

        #region Factors for DS2510/RSE on DS4340
        #region Block Access Timing
        /// <summary>
        /// Private constants selected only when the board is DS2671 and the controller is DS4340.
        /// Every one is 0, so that pairing makes each lookup return 0.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds2671_ds4340 = 0;
        private static double BlockTX16bitAccessTimeOffset_ds2671_ds4340 = 0;

        private static double BlockRX16bitAccessTimeFactor_ds2671_ds4340 = 0;
        private static double BlockRX16bitAccessTimeOffset_ds2671_ds4340 = 0;
        #endregion

        #region Frame Overhead Timing
        /// <summary>
        /// Frame overhead constants for DS4340 are all 0, including the variable-length dynamic RX
        /// entry.
        /// </summary>
        private static double StaticTXFrameOverhead_ds2671_ds4340 = 0;
        private static double StaticRXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicTXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRXFrameWithVariableLengthOverhead_ds2671_ds4340 = 0;

        /// <summary>
        /// The XCP variants are also 0, so XCPFrame changes nothing for DS4340.
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double StaticRX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicTX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRX_XCP_FrameOverhead_ds2671_ds4340 = 0; 
        #endregion
        #endregion

        #region Factors for DS2510/RSE on ERay
        #region Block Access Timing
        /// <summary>
        /// The ERay set is also the fallback for non-DS2671 boards and unlisted controllers. These
        /// fields are declared after the methods, but static initializers run before any member of
        /// the class is used, so the lookups see these values.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds2671_ERay = 0.022;
        private static double BlockTX16bitAccessTimeOffset_ds2671_ERay = 0;

        /// <summary>
        /// TX and RX factors differ (0.022 and 0.011), while both offsets are 0.
        /// </summary>
        private static double BlockRX16bitAccessTimeFactor_ds2671_ERay = 0.011;
        private static double BlockRX16bitAccessTimeOffset_ds2671_ERay = 0; 
        #endregion

        #region Frame Overhead Timing
        /// <summary>
        /// Static and dynamic entries share values: 0.7661 for every TX overhead and 0.9746 for
        /// every RX overhead, including the variable-length entry.
        /// </summary>
        private static double StaticTXFrameOverhead_ds2671_ERay = 0.7661;
        private static double StaticRXFrameOverhead_ds2671_ERay = 0.9746;
        private static double DynamicTXFrameOverhead_ds2671_ERay = 0.7661;
        private static double DynamicRXFrameOverhead_ds2671_ERay = 0.9746;
        private static double DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay = 0.9746;

        /// <summary>
        /// The XCP entries repeat the plain-frame values, so XCPFrame changes no ERay result.
        /// Editing one of these values without editing its plain counterpart would make the flag
        /// matter.
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds2671_ERay = 0.7661;
        private static double StaticRX_XCP_FrameOverhead_ds2671_ERay = 0.9746;
        private static double DynamicTX_XCP_FrameOverhead_ds2671_ERay = 0.7661;
        private static double DynamicRX_XCP_FrameOverhead_ds2671_ERay = 0.9746; 
        #endregion
        #endregion
    }
}
