namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Enumerates the directions of a frame with respect to its tasks.
    /// </summary>
    internal enum EFrameVSTaskDirection
    {
        /// <summary>
        /// RX values come before TX and the combined TX_RX values after, so ordinal comparisons
        /// depend on this order.
        /// </summary>
        NOT_CONNECTED,

        RX_INTERNAL,
        RX_EXTERNAL,
        RX_INTERNAL_EXTERNAL,

        TX,
        TX_RX_INTERNAL,
        TX_RX_EXTERNAL,
        TX_RX_INTERNAL_EXTERNAL
    }
}
