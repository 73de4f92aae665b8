/*
 * Holds four fixed memory figures (8192 memory size, 128 buffers, 16 frame overhead and 254
 * maximum frame payload) behind static getters; the private fields are assigned only by their
 * initializers, so each getter always returns its number.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    internal static class ERayMemory
    {
        public static int FlexRayMemorySize
        {
            get
            {
                return m_FlexRayMemorySize;
            }
        }

        public static int BuffersCount
        {
            get
            {
                return m_BuffersCount;
            }
        }

        public static int FrameOverheadInMemory
        {
            get
            {
                return m_FrameOverheadInMemory;
            }
        }

        public static uint MaxFramePayload
        {
            get
            {
                return m_MaxFramePayload;
            }
        }

        private static int m_FlexRayMemorySize = 8192;
        private static int m_BuffersCount = 128;
        private static int m_FrameOverheadInMemory = 16;
        private static uint m_MaxFramePayload = 254;
    }
}
