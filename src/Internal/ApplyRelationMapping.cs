/*
 * Callback signature taking a relation accessor plus a parent and child object.
 */
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    internal delegate void ApplyRelationMapping(IRelationAccessor relationAccessor, IObjectBase parent,
        IObjectBase child);
}
