// Stand-in for the outside Hbc data layer (TorneTec.Hbc.Data, TorneTec.Hbc.Data.Helpers.Misc): bus objects,
// property accessors, relation accessors and the migration result.
using System.Collections.Generic;

namespace TorneTec.Hbc.Data
{
    /// <summary>An object of the bus data model; compared by reference.</summary>
    public interface IObjectBase
    {
    }

    public interface IDataMapper<TKey, TValue>
    {
        TValue GetValue(TKey key);
    }

    public interface IDataAccessor<T> : IDataMapper<IObjectBase, T>
    {
        void SetValue(IObjectBase entity, T value);
    }

    public interface IRelationAccessor
    {
        /// <summary>The objects related to the given one in this relation's direction.</summary>
        IEnumerable<IObjectBase> Children(IObjectBase parent);

        /// <summary>Relates child to parent, so that Children(parent) holds child.</summary>
        void Add(IObjectBase child, IObjectBase parent);
    }
}

namespace TorneTec.Hbc.Data.Helpers.Misc
{
    public interface IResult
    {
    }

    public class Result : IResult
    {
        public Result(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
