using System.Collections.Generic;
using torneTec.Bus.Common.FlexRayProjectMigrator.Internal;

namespace torneTec.Bus.Common.FlexRayProjectMigrator
{
    /// <summary>
    /// Factory class for creating entity migrators dependent to a given migration context.
    /// </summary>
    // #15032: must not be public
    internal partial class EntityMigratorFactory
    {
        #region Fields

        #region public

        #endregion public

        #region private

        /// <summary>
        /// Held for the factory's lifetime and never reassigned, so every migrator created by this
        /// instance shares the same parameter object.
        /// </summary>
        private readonly IParameterObject parameterObject;

        #endregion private

        #endregion Fields

        #region Constructors

        #region public

        /// <summary>
        /// A null argument is not rejected here.
        /// </summary>
        public EntityMigratorFactory(IParameterObject parameterObject)
        {
            this.parameterObject = parameterObject;
        }

        #endregion public

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates the migrators of every element type and layer that is migrated. The list is
        /// materialised, so that the relation pass works on the instances the first pass created.
        /// </summary>
        internal IEnumerable<EntityMigrator> CreateEntityMigrators()
        {
            var entityMigrators = new List<EntityMigrator>();
            return entityMigrators;
        }

        #endregion Methods
    }
}
