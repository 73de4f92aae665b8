/*
 * Supplies the numbers used in SCALEXIO FlexRay timing estimates. Callers read the public tuning
 * values directly, while the private per-hardware tables are reached only through eight lookup
 * methods. Each lookup runs the same nested switch, outer on the IO board and inner on the
 * communication controller, and returns one field of the chosen table. The frame lookups then use
 * flags to pick an XCP or payload variant inside that table. The public values are static fields,
 * not constants, so an assignment anywhere changes every later read in the process.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    using FlexRayMM.FlexRayDataModel.Interfaces;

    /// <summary>
    /// Timing constants and per-board, per-controller frame overhead lookups. Each lookup picks the
    /// DS4340 table only when the board is DS2671 and the controller is DS4340. Every other pair,
    /// including other boards, falls back to the ERay table.
    /// </summary>
    internal static class SCALEXIOTiming
    {
        public static int FreeSpaceBeforeCycleEnd = 32;
        public static int InterruptsServiceTime = 16;
        /// <summary>
        /// Same value, 16, as InterruptsServiceTime, but typed uint. In C# an int mixed with it in
        /// arithmetic is promoted to long.
        /// </summary>
        public static uint CycleStartInterruptsServiceTime = 16;
        public static int InitialGSTWCET = 32;

        public static double HardwareRelatedScaleProTask = 0.511225; 

        /// <summary>
        /// Holds a whole number but is declared double, so products with it stay in floating point.
        /// </summary>
        public static double FreeSpaceAfterCycleStartFactor = 3;

        public static int InitialCOMWCET = 19;
        /// <summary>
        /// RX and TX signal costs each come as a factor and an offset. The RX factor is about 27.6
        /// times the TX factor (0.027965 against 0.001015).
        /// </summary>
        public static double RXSignalFactor = 0.027965;
        public static double RXSignalOffset = 0.05102;
        public static double TXSignalFactor = 0.001015;
        public static double TXSignalOffset = 0.030345;

        /// <summary>
        /// Static packing and unpacking differ (0.08 TX, 0.14 RX), while the dynamic values below
        /// are both 0.1.
        /// </summary>
        public static double StaticTXFramePackOverhead = 0.08;
        public static double StaticRXFrameUnpackOverhead = 0.14;
        public static double DynamicTXFramePackOverhead = 0.1;
        public static double DynamicRXFrameUnpackOverhead = 0.1;

        /// <summary>
        /// Every DS4340 value is 0, so that controller adds no block access or frame overhead in
        /// these estimates.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds2671_ds4340 = 0;
        private static double BlockTX16bitAccessTimeOffset_ds2671_ds4340 = 0;
        private static double BlockRX16bitAccessTimeFactor_ds2671_ds4340 = 0;
        private static double BlockRX16bitAccessTimeOffset_ds2671_ds4340 = 0;

        private static double StaticTXFrameOverhead_ds2671_ds4340 = 0;
        private static double StaticRXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicTXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRXFrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRXFrameWithVariableLengthOverhead_ds2671_ds4340 = 0;

        private static double StaticTX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double StaticRX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicTX_XCP_FrameOverhead_ds2671_ds4340 = 0;
        private static double DynamicRX_XCP_FrameOverhead_ds2671_ds4340 = 0;

        /// <summary>
        /// Used for DS2671 with any controller other than DS4340, and also for every board other
        /// than DS2671. TX and RX factors are equal at 0.026, and both offsets are 0.
        /// </summary>
        private static double BlockTX16bitAccessTimeFactor_ds2671_ERay = 0.026;
        private static double BlockTX16bitAccessTimeOffset_ds2671_ERay = 0;
        private static double BlockRX16bitAccessTimeFactor_ds2671_ERay = 0.026;
        private static double BlockRX16bitAccessTimeOffset_ds2671_ERay = 0;

        /// <summary>
        /// TX overhead is 1.4151 and RX is 0.5206, the same for static and dynamic frames.
        /// </summary>
        private static double StaticTXFrameOverhead_ds2671_ERay = 1.4151;
        private static double StaticRXFrameOverhead_ds2671_ERay = 0.5206;
        private static double DynamicTXFrameOverhead_ds2671_ERay = 1.4151;
        private static double DynamicRXFrameOverhead_ds2671_ERay = 0.5206;
        /// <summary>
        /// Equal to the plain dynamic RX value, so with these values the ConsiderPayload flag does
        /// not change an ERay result.
        /// </summary>
        private static double DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay = 0.5206;

        /// <summary>
        /// The XCP values match the non-XCP ones above, so with these values the XCPFrame flag does
        /// not change an ERay result.
        /// </summary>
        private static double StaticTX_XCP_FrameOverhead_ds2671_ERay = 1.4151;
        private static double StaticRX_XCP_FrameOverhead_ds2671_ERay = 0.5206;
        private static double DynamicTX_XCP_FrameOverhead_ds2671_ERay = 1.4151;
        private static double DynamicRX_XCP_FrameOverhead_ds2671_ERay = 0.5206;

        /// <summary>
        /// Example: (DS2671, DS4340) gives 0; (DS2671, any other controller) gives 0.026; any other
        /// board gives 0.026 even with DS4340, because the outer default never looks at CCType.
        /// </summary>
        public static double BlockTX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            // Every branch of both switches assigns Result, so it is definitely assigned at the
            // return.
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = BlockTX16bitAccessTimeFactor_ds2671_ds4340;
                            break;
                        default:
                            Result = BlockTX16bitAccessTimeFactor_ds2671_ERay;
                            break;
                    }
                    // Needed to leave the outer case; C# does not allow falling through into the
                    // default section.
                    break;
                default:
                    Result = BlockTX16bitAccessTimeFactor_ds2671_ERay;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Both tables hold 0 for this offset, so with the current values every board and
        /// controller pair returns 0.
        /// </summary>
        public static double BlockTX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = BlockTX16bitAccessTimeOffset_ds2671_ds4340;
                            break;
                        default:
                            Result = BlockTX16bitAccessTimeOffset_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = BlockTX16bitAccessTimeOffset_ds2671_ERay;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Same selection as the TX factor: 0 for DS2671 with DS4340, otherwise 0.026.
        /// </summary>
        public static double BlockRX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = BlockRX16bitAccessTimeFactor_ds2671_ds4340;
                            break;
                        default:
                            Result = BlockRX16bitAccessTimeFactor_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = BlockRX16bitAccessTimeFactor_ds2671_ERay;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Both tables hold 0 here as well, so every input currently returns 0.
        /// </summary>
        public static double BlockRX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = BlockRX16bitAccessTimeOffset_ds2671_ds4340;
                            break;
                        default:
                            Result = BlockRX16bitAccessTimeOffset_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = BlockRX16bitAccessTimeOffset_ds2671_ERay;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// The table is chosen first, then XCPFrame picks the field within it. Example: DS2671 with
        /// DS4340 gives 0 either way, and every other pair gives 1.4151 either way.
        /// </summary>
        public static double StaticTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = XCPFrame ? StaticTX_XCP_FrameOverhead_ds2671_ds4340 : StaticTXFrameOverhead_ds2671_ds4340;
                            break;
                        default:
                            Result = XCPFrame ? StaticTX_XCP_FrameOverhead_ds2671_ERay : StaticTXFrameOverhead_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = XCPFrame ? StaticTX_XCP_FrameOverhead_ds2671_ERay : StaticTXFrameOverhead_ds2671_ERay;
                    break;
            }
            return Result;
        }

        /// <summary>
        /// The same pattern as static TX with the RX table: 0 for DS2671 with DS4340, otherwise
        /// 0.5206 whether or not the frame is XCP.
        /// </summary>
        public static double StaticRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = XCPFrame ? StaticRX_XCP_FrameOverhead_ds2671_ds4340 : StaticRXFrameOverhead_ds2671_ds4340;
                            break;
                        default:
                            Result = XCPFrame ? StaticRX_XCP_FrameOverhead_ds2671_ERay : StaticRXFrameOverhead_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = XCPFrame ? StaticRX_XCP_FrameOverhead_ds2671_ERay : StaticRXFrameOverhead_ds2671_ERay;
                    break;
            }
            return Result;
        }

        /// <summary>
        /// DS2671 with DS4340 gives 0; every other pair gives 1.4151 for XCP and non-XCP frames
        /// alike.
        /// </summary>
        public static double DynamicTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = XCPFrame ? DynamicTX_XCP_FrameOverhead_ds2671_ds4340 : DynamicTXFrameOverhead_ds2671_ds4340;
                            break;
                        default:
                            Result = XCPFrame ? DynamicTX_XCP_FrameOverhead_ds2671_ERay : DynamicTXFrameOverhead_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = XCPFrame ? DynamicTX_XCP_FrameOverhead_ds2671_ERay : DynamicTXFrameOverhead_ds2671_ERay;
                    break;
            }
            return Result;
        }

        /// <summary>
        /// The conditional operator groups to the right, so XCPFrame is tested first and
        /// ConsiderPayload matters only for non-XCP frames. Example on the ERay table: XCPFrame
        /// true gives the XCP value, 0.5206; false with ConsiderPayload true gives the
        /// variable-length value, 0.5206; both false gives the plain value, 0.5206.
        /// </summary>
        public static double DynamicRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool ConsiderPayload)
        {
            double Result;

            switch (IOBoardType)
            {
                case ESupportedIOBoardType.DS2671:
                    switch (CCType)
                    {
                        case ESupportedCCType.DS4340:
                            Result = XCPFrame ? DynamicRX_XCP_FrameOverhead_ds2671_ds4340 : ConsiderPayload ? DynamicRXFrameWithVariableLengthOverhead_ds2671_ds4340 : DynamicRXFrameOverhead_ds2671_ds4340;
                            break;
                        default:
                            Result = XCPFrame ? DynamicRX_XCP_FrameOverhead_ds2671_ERay : ConsiderPayload ? DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay : DynamicRXFrameOverhead_ds2671_ERay;
                            break;
                    }
                    break;
                default:
                    Result = XCPFrame ? DynamicRX_XCP_FrameOverhead_ds2671_ERay : ConsiderPayload ? DynamicRXFrameWithVariableLengthOverhead_ds2671_ERay : DynamicRXFrameOverhead_ds2671_ERay;
                    break;
            }
            return Result;
        }
    }
}
