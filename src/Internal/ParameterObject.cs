/*
 * Implements the parameter bundle by storing the three constructor arguments as given, and the
 * private setters keep callers from replacing them afterwards.
 */
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    internal class ParameterObject : IParameterObject
    {
        public ParameterObject(IDataStructure ecuNetwork,
            IDataStructure tornetecNodeData,
            IBusDataAccessSupporter bdas)
        {
            // Arguments are stored without null checks, so any of these properties may return
            // null.
            ECUNetwork = ecuNetwork;
            TORNETECNodeData = tornetecNodeData;
            BDAS = bdas;
        }

        #region IParameterObject Members

        public IDataStructure ECUNetwork { get; private set; }

        public IDataStructure TORNETECNodeData { get; private set; }

        public IBusDataAccessSupporter BDAS { get; private set; }

        #endregion
    }
}
