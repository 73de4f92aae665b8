/*
 * Turns the elements of one FlexRay element type into bus entities, in two passes.
 * CreateInstancesAndSetProperties chooses a data set by layer and generates one entity per
 * element, reusing the element's Id. It stores each entity with its element and then runs every
 * registered property migration on each pair. CreateRelations works only on the pairs filled by
 * that first pass, so it does nothing if called before it. It looks up related entities by element
 * Id through the bus entity held in each relation mapping and links each one to the pair's entity.
 */
namespace torneTec.Bus.Common.FlexRayProjectMigrator.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TorneTec.Hbc.Data;
    using Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
    using FlexRayMM.FlexRayDataModel.Interfaces;

    internal class EntityMigrator
    {
        /// <summary>
        /// Each entry holds the first argument for the delegate (Item1), a property name (Item2)
        /// and the delegate that copies a value from the element to the entity (Item3).
        /// </summary>
        internal IList<Tuple<object, string, ApplyPropertyMapping<object>>> PropertyMigrations;
        private readonly Tuple<EElementType, EFlexRayDataLayer> frEntityType;
        private readonly IParameterObject parameterObject;
        private readonly IBusEntity bdasEntityInterface;
        private IList<IElement> frInstances;
        private readonly IList<Tuple<IObjectBase, IElement>> entityPairs;

        /// <summary>
        /// Item2 is the child element type to enumerate; Item4 resolves each child Id to an entity,
        /// which Item1 then links to the current entity.
        /// </summary>
        internal IList<Tuple<IRelationAccessor, EElementType, EFlexRayDataLayer, IAbstractBusEntity>>
            NormalRelationMappings { get; set; }
        /// <summary>
        /// Item2 names an element parameter whose value, if it is an element, is resolved through
        /// Item4 and linked by Item1.
        /// </summary>
        internal IList<Tuple<IRelationAccessor, string, EFlexRayDataLayer, IAbstractBusEntity>> PropertyRelationMappings
        { get; set; }

        internal string Category { get; private set; }

        internal string FrEntityType
        {
            get { return frEntityType.Item1.ToString(); }
        }

        public EntityMigrator(IParameterObject parameterObject, IBusEntity bdasEntityInterface, Tuple<EElementType, EFlexRayDataLayer> frEntityType, string category)
        {
            Category = category;
            this.frEntityType = frEntityType;
            this.parameterObject = parameterObject;
            this.bdasEntityInterface = bdasEntityInterface;
            entityPairs = new List<Tuple<IObjectBase, IElement>>();
            PropertyMigrations = new List<Tuple<object, string, ApplyPropertyMapping<object>>>();
            NormalRelationMappings = new List<Tuple<IRelationAccessor, EElementType, EFlexRayDataLayer, IAbstractBusEntity>>();
            PropertyRelationMappings = new List<Tuple<IRelationAccessor, string, EFlexRayDataLayer, IAbstractBusEntity>>();
        }

        internal void CreateInstancesAndSetProperties()
        {
            // KMatrix reads from the ECU network; every other layer reads from the node data. If
            // the chosen set is null, no pairs are made and CreateRelations later finds nothing.
            var ds = (frEntityType.Item2.Equals(EFlexRayDataLayer.KMatrix))
                ? parameterObject.ECUNetwork
                : parameterObject.TORNETECNodeData;

            if (ds != null)
            {
                frInstances = ds.GetElements(frEntityType.Item1);

                foreach (var element in frInstances)
                {
                    // The entity takes the element's Id, which is the key that relation mappings
                    // pass to GetEntity.
                    var entity = bdasEntityInterface.Generate(element.Id);
                    entityPairs.Add(new Tuple<IObjectBase, IElement>(entity, element));
                }

                // Properties are applied only after every entity of this type exists, and each
                // migration runs on each pair in list order.
                foreach (var entityPair in entityPairs)
                {
                    ApplyPropertyMappings(entityPair);
                }
            }   
        }

        private void ApplyPropertyMappings(Tuple<IObjectBase, IElement> entityPair)
        {
            foreach (var propertyBinding in PropertyMigrations)
            {
                // Item1 is cast to dynamic, so this call is bound at run time.
                propertyBinding.Item3((dynamic)propertyBinding.Item1, entityPair.Item1, entityPair.Item2, propertyBinding.Item2);
            }
        }

        internal void CreateRelations()
        {
            foreach (var entityPair in entityPairs)
            {
                ApplyRelationMappings(entityPair);
            }
        }

        private void ApplyRelationMappings(Tuple<IObjectBase, IElement> entityPair)
        {
            var target = entityPair.Item1;
            var element = entityPair.Item2;

            foreach (var propertyBinding in NormalRelationMappings)
            {
                var relation = propertyBinding.Item1;
                var childrenType = propertyBinding.Item2;
                // Only the Ids are needed, because the child entities are found through Item4
                // rather than created here.
                var childIds = element.GetChildren(childrenType).Select(el => el.Id);

                foreach (var id in childIds)
                {
                    var child = propertyBinding.Item4.GetEntity(id);
                    // The child entity is passed first and this pair's entity second.
                    relation.Add(child, target);          
                }    
            }

            foreach (var propertyBinding in PropertyRelationMappings)
            {
                var relation = propertyBinding.Item1;
                var propname = propertyBinding.Item2;
                // A parameter value that is not an element, or is null, gives null and adds no
                // relation.
                var propValueElement = element.GetParameter(propname).Value as IElement;
               
                if (propValueElement != null)
                {
                    var childEntity = propertyBinding.Item4.GetEntity(propValueElement.Id);
                    relation.Add(childEntity, target);
                }
            } 
        }
    }
}
