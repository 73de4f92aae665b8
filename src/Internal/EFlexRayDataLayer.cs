namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    /// <summary>
    ///     Enumerates the different data layers of a FlexRay cluster.
    /// </summary>
    internal enum EFlexRayDataLayer
    {
        /// <summary>
        ///     Frame data object: message and schedule task data.
        /// </summary>
        KMatrix,

        /// <summary>
        ///     All other FlexRay database objects that do not belong to KMatrix.
        ///     This holds all FlexRay data object by default.
        /// </summary>
        BusCfg
    }
}
