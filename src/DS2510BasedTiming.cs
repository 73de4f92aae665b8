/*
 * Gives the DS1005, DS1006 and DS1401 boards one shared set of timing figures by passing every
 * property and lookup straight through to DS2510Timing. Every member is static and the base is
 * abstract, so the three empty sealed subclasses add only distinct type names, and a figure read
 * through any of them is the same value. The four frame overhead lookups take an extra bool that
 * none of them passes on, while the board type, controller type and XCP flag reach DS2510Timing
 * unchanged.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    using FlexRayMM.FlexRayDataModel.Interfaces;

    /// <summary>
    /// Board timings that hand on to the DS2510 figures (DS2510Timing). The overhead lookups take the
    /// multiple-busses flag that the DS1005, DS1006 and DS1401 callers pass; the DS2510 figures do not depend
    /// on it. CycleStartInterruptsServiceTime, which DS2510Timing lacks, equals its InterruptsServiceTime, as
    /// in SCALEXIOTiming.
    /// </summary>
    internal abstract class DS2510BasedTiming
    {
        public static int FreeSpaceBeforeCycleEnd { get { return DS2510Timing.FreeSpaceBeforeCycleEnd; } }
        public static double FreeSpaceAfterCycleStartFactor { get { return DS2510Timing.FreeSpaceAfterCycleStartFactor; } }
        public static int InterruptsServiceTime { get { return DS2510Timing.InterruptsServiceTime; } }
        /// <summary>
        /// The int figure is cast to uint; in the default unchecked context a negative value would
        /// wrap (-1 gives 4294967295), while zero and positive values keep their number.
        /// </summary>
        public static uint CycleStartInterruptsServiceTime { get { return (uint)DS2510Timing.InterruptsServiceTime; } }
        public static int InitialGSTWCET { get { return DS2510Timing.InitialGSTWCET; } }
        public static int InitialCOMWCET { get { return DS2510Timing.InitialCOMWCET; } }
        public static double HardwareRelatedScaleProTask { get { return DS2510Timing.HardwareRelatedScaleProTask; } }
        public static double RXSignalFactor { get { return DS2510Timing.RXSignalFactor; } }
        public static double RXSignalOffset { get { return DS2510Timing.RXSignalOffset; } }
        public static double TXSignalFactor { get { return DS2510Timing.TXSignalFactor; } }
        public static double TXSignalOffset { get { return DS2510Timing.TXSignalOffset; } }
        public static double StaticRXFrameUnpackOverhead { get { return DS2510Timing.StaticRXFrameUnpackOverhead; } }
        public static double DynamicRXFrameUnpackOverhead { get { return DS2510Timing.DynamicRXFrameUnpackOverhead; } }
        public static double StaticTXFramePackOverhead { get { return DS2510Timing.StaticTXFramePackOverhead; } }
        public static double DynamicTXFramePackOverhead { get { return DS2510Timing.DynamicTXFramePackOverhead; } }

        /// <summary>
        /// The four block access lookups forward board and controller type without change and take
        /// no multiple-busses flag.
        /// </summary>
        public static double BlockRX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            return DS2510Timing.BlockRX16bitAccessTimeFactor(IOBoardType, CCType);
        }

        public static double BlockRX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            return DS2510Timing.BlockRX16bitAccessTimeOffset(IOBoardType, CCType);
        }

        public static double BlockTX16bitAccessTimeFactor(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            return DS2510Timing.BlockTX16bitAccessTimeFactor(IOBoardType, CCType);
        }

        public static double BlockTX16bitAccessTimeOffset(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType)
        {
            return DS2510Timing.BlockTX16bitAccessTimeOffset(IOBoardType, CCType);
        }

        /// <summary>
        /// IsPreparedForMultipleBussesOnCNAndIsSlave is dropped here and in the three lookups
        /// below, so two calls that differ only in that flag return the same overhead.
        /// </summary>
        public static double StaticRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            return DS2510Timing.StaticRXFrameOverhead(IOBoardType, CCType, XCPFrame);
        }

        /// <summary>
        /// ConsiderPayload, unlike the multiple-busses flag, is forwarded, so only this dynamic RX
        /// lookup can vary with it.
        /// </summary>
        public static double DynamicRXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool ConsiderPayload, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            return DS2510Timing.DynamicRXFrameOverhead(IOBoardType, CCType, XCPFrame, ConsiderPayload);
        }

        public static double StaticTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            return DS2510Timing.StaticTXFrameOverhead(IOBoardType, CCType, XCPFrame);
        }

        public static double DynamicTXFrameOverhead(ESupportedIOBoardType IOBoardType, ESupportedCCType CCType, bool XCPFrame, bool IsPreparedForMultipleBussesOnCNAndIsSlave)
        {
            return DS2510Timing.DynamicTXFrameOverhead(IOBoardType, CCType, XCPFrame);
        }
    }

    /// <summary>DS1005 board timing.</summary>
    internal sealed class DS1005Timing : DS2510BasedTiming
    {
    }

    /// <summary>DS1006 board timing.</summary>
    internal sealed class DS1006Timing : DS2510BasedTiming
    {
    }

    /// <summary>DS1401 board timing.</summary>
    internal sealed class DS1401Timing : DS2510BasedTiming
    {
    }
}
