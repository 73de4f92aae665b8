/*
 * Read-only bundle of two data structures and a bus data access supporter, passed around as one
 * argument.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    internal interface IParameterObject
    {
        IDataStructure ECUNetwork { get; }

        IDataStructure TORNETECNodeData { get; }

        IBusDataAccessSupporter BDAS { get; }
    }
}
