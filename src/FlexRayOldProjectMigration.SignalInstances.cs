using System.Linq;
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    public partial class FlexRayOldProjectMigration
    {
        /// <summary>
        /// Determines if a signal instance is child of a kmatrix frame instance and therefore
        /// a successfull configured signal instance.
        /// </summary>
        /// <param name="ecuSignalInstance">Signal instance to check.</param>
        /// <param name="txEcuId">ECU ID of the kmatrix frame instance.</param>
        /// <param name="txChannelId">Channel ID of the kmatrix frame instance.</param>
        /// <returns>True if the signal is properly configured, else false.</returns>
        private bool IsSignalInstanceOfConfiguredFrame(IObjectBase ecuSignalInstance, string txEcuId, string txChannelId)
        {
            // Stays false when the signal is null, has no out-port parents, or no parent matches
            // both IDs; the method never throws for these cases.
            bool isSignalChildOfConfiguredFrame = false;

            var signalInstanceRelations = kMatrixData.Entities.SignalInstance.Relations;
            var outPortRelations = kMatrixData.Entities.OutPort.Relations;

            // The relation is queried twice, once here and once for the loop, so an empty relation
            // skips the loop.
            if (ecuSignalInstance != null && signalInstanceRelations.IsChildOfKMatrixOutPort.Children(ecuSignalInstance).Any())
            {
                foreach (IObjectBase parent in signalInstanceRelations.IsChildOfKMatrixOutPort.Children(ecuSignalInstance))
                {
                    // Only the first ECU of each out port is compared; further ECUs of the same
                    // out port are ignored.
                    var ecuOfFrame = outPortRelations.IsChildOfKMatrixECU.Children(parent).FirstOrDefault();
                    // String equality is ordinal and case-sensitive, and a null ID matches only a
                    // null txEcuId.
                    if (ecuOfFrame != null &&
                        kMatrixData.Entities.ECU.Data.Id.GetValue(ecuOfFrame) == txEcuId)
                    {
                        // Channel is checked only after the ECU matches, so both IDs must belong
                        // to the same out port.
                        var channelOfFrame = outPortRelations.IsChildOfKMatrixChannel.Children(parent).FirstOrDefault();
                        if (channelOfFrame != null &&
                            kMatrixData.Entities.Channel.Data.Id.GetValue(channelOfFrame) == txChannelId)
                        {
                            isSignalChildOfConfiguredFrame = true;
                            // The first out port matching both IDs is enough, so the rest are not
                            // checked.
                            break;
                        }
                    }
                }
            }
            return isSignalChildOfConfiguredFrame;
        }
    }
}
