// Stand-in for the outside bus data access supporter base (torneTec.Bus.Common.BusDataAccessSupporterBase):
// the bus entity interfaces and the partition filter marker.
using System.Collections.Generic;
using TorneTec.Hbc.Data;

namespace torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common
{
    public interface IAbstractBusEntity
    {
        IEnumerable<IObjectBase> TopNodes { get; }
        IObjectBase GetEntity(string id);
        bool ContainsEntity(string id);
        bool CanHandleEntity(IObjectBase entity);
    }

    public interface IBusEntity : IAbstractBusEntity
    {
        /// <summary>Creates an object of this entity with the given id.</summary>
        IObjectBase Generate(string id);
    }

    public interface ISettableSettable
    {
        void SetSettable(IObjectBase entity, bool isSettable);
    }
}

namespace torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Filter
{
    public interface IPartitionFilterSet
    {
    }
}
