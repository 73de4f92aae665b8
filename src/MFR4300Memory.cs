using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Helper class holding the memory and buffer limits of the FlexRay controller.
    /// </summary>
    static class MFR4300Memory
    {
        #region Constants

        /// <summary>
        /// 6 * 1024 gives 6144 bytes of usable controller memory.
        /// </summary>
        private static int m_FlexRayMemorySize = 6 * 1024;
        private static int m_BuffersCount = 120;
        /// <summary>
        /// Buffer counts differ per controller variant: 120 by default, 128 and 64 for the named
        /// variants.
        /// </summary>
        private static int m_PFR4310BuffersCount = 128;
        private static int m_FPGAv11BuffersCount = 64;
        /// <summary>
        /// Each frame costs its payload plus these 10 bytes, so a 254-byte frame occupies 264
        /// bytes.
        /// </summary>
        private static int m_FrameOverheadInMemory = 10;
        /// <summary>
        /// Payload bytes that fit one frame; larger frames are split across segments.
        /// </summary>
        private static uint m_MaxFramePayload = 254;

        #endregion // Constants

        #region Public Members

        /// <summary>
        /// The Size(in bytes) of the Usable Flex Ray memory
        /// </summary>
        public static int FlexRayMemorySize { get { return m_FlexRayMemorySize; } }

        /// <summary>
        /// The number of buffers in the Flex Ray memory
        /// </summary>
        public static int BuffersCount { get { return m_BuffersCount; } }


        public static int FPGAv11BuffersCount { get { return m_FPGAv11BuffersCount; } }
        public static int PFR4310BuffersCount { get { return m_PFR4310BuffersCount; } }

        /// <summary>
        /// The overhead size(in bytes) of every frame in the memory
        /// </summary>
        public static int FrameOverheadInMemory { get { return m_FrameOverheadInMemory; } }


        /// <summary>
        /// Frames larger than this size need cascading in Allocated Segments
        /// </summary>
        public static uint MaxFramePayload { get { return m_MaxFramePayload; } }

        #endregion // Public Members
    }
}
