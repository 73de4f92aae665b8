using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using TorneTec.Hbc.Data.Helpers.Misc;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Interfaces
{
    /// <summary>
    /// Migrates old FlexRay projects ("cfg"/FIBEX3 node data, or an ECU network) into the new project model.
    /// </summary>
    public interface IFlexRayProjectMigrator
    {
        /// <summary>
        /// Routes the node data to the cfg migration or, when its root names an ECU network file, to the
        /// KMatrix migration.
        /// </summary>
        IResult Migrate(object torneTecNodeData, IBusDataAccessSupporter bdas);

        /// <summary>
        /// Migrates an ECU network (file format 3.0).
        /// </summary>
        IResult MigrateKMatrixData(object ecuNetworkData, IBusDataAccessSupporter bdas);
    }
}
