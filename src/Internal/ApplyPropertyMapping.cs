using System;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    /// <summary>
    /// Signature shared by MigratePropertyStandard and MigratePropertyWithConversion.
    /// </summary>
    internal delegate void ApplyPropertyMapping<T>(T dataAccessor, IObjectBase paEntity, IElement frEntity,
        String frParameterName);
}
