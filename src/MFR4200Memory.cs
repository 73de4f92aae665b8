namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Specification of network controller as memory image.
    /// </summary>
    internal static class MFR4200Memory
    {
        /// <summary>
        /// Fixed controller limits; the static fields are never reassigned in this class, so
        /// BuffersCount and MaxFramePayload always return 59 and 32.
        /// </summary>
        private static uint m_BuffersCount = 59u;
		/// <summary>
		/// Returns total number of buffers.
		/// </summary>
		public static uint BuffersCount
		{
            get { return m_BuffersCount; }
		}

		private static uint m_MaxFramePayload = 32u;
		/// <summary>
		/// Returns the maximum payload size in bytes.
		/// </summary>
		public static uint MaxFramePayload
		{
			get { return m_MaxFramePayload; }
		}
    }
}
