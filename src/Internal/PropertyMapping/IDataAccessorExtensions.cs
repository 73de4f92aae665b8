using System;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal.PropertyMapping
{
    /// <summary>
    /// This class contains extension methods for the IDataAccessor class.
    /// </summary>
    static class IDataAccessorExtensions
    {
        #region Methods

        /// <summary>
        /// Extension method for setting a settable as settable or non-settable.
        /// </summary>
        /// <param name="dataAccessor">The data accessor.</param>
        /// <param name="isSettable">If true, objects can be set, otherwise false.</param>
        /// <param name="entity">The entity.</param>
        internal static void SetSettable<T>(this IDataAccessor<T> dataAccessor, IObjectBase entity, Boolean isSettable)
        {
            ((ISettableSettable)dataAccessor).SetSettable(entity, isSettable);
        }

        #endregion Methods
    }
}
