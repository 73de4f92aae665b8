using System;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    /// <summary>
    /// Signature shared by MigratePropertyStandard and MigratePropertyWithConversion; the type
    /// parameter is named dynamic but is unused in the parameters.
    /// </summary>
    internal delegate void ApplyPropertyMapping<dynamic>(dynamic dataAccessor, IObjectBase paEntity, IElement frEntity,
        String frParameterName);
}
