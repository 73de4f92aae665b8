// Stand-in for the outside FlexRay data model (torneTec.FlexRayMM.FlexRayDataModel): an in-memory tree of
// elements kept by id and by type, with parameters defined per element type (ElementSchema).
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;

namespace torneTec.FlexRayMM.FlexRayDataModel
{
    public class Parameter : IParameter
    {
        public Parameter(string id)
        {
            Id = id;
            Configurable = true;
        }

        public string Id { get; private set; }
        public object Value { get; set; }
        public bool Configurable { get; set; }
        public object Min { get; set; }
        public object Max { get; set; }
    }

    public class Element : IElementSuperUser
    {
        private readonly IDictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
        private readonly IDictionary<EElementType, IList<IElement>> children = new Dictionary<EElementType, IList<IElement>>();
        private readonly IDictionary<EElementType, IList<IElement>> parents = new Dictionary<EElementType, IList<IElement>>();

        public Element(string id, EElementType type)
        {
            Id = id;
            Type = type;
            foreach (string name in ElementSchema.ParametersOf(type))
            {
                parameters[name] = new Parameter(name);
            }
        }

        public string Id { get; private set; }
        public EElementType Type { get; private set; }

        public string ShortName
        {
            get { return parameters["ShortName"].Value as string; }
        }

        public IParameter GetParameter(string parameterName)
        {
            IParameter parameter;
            if (!parameters.TryGetValue(parameterName, out parameter))
            {
                throw new KeyNotFoundException("Element " + Id + " has no parameter " + parameterName + ".");
            }
            return parameter;
        }

        public IDictionary<string, IParameter> GetParameters()
        {
            return parameters;
        }

        public IList<IElement> GetChildren(EElementType type)
        {
            return Links(children, type);
        }

        public IList<IElement> GetParents(EElementType type)
        {
            return Links(parents, type);
        }

        public void UnregisterChild(IElementSuperUser child)
        {
            if (!GetChildren(child.Type).Remove(child))
            {
                throw new ElementsNotConnectedException(Id, child.Id);
            }
        }

        public void UnregisterParent(IElementSuperUser parent)
        {
            if (!GetParents(parent.Type).Remove(parent))
            {
                throw new ElementsNotConnectedException(parent.Id, Id);
            }
        }

        internal void Detach()
        {
            children.Clear();
            parents.Clear();
        }

        internal IEnumerable<IElement> AllChildren
        {
            get { return children.Values.SelectMany(list => list).ToList(); }
        }

        internal IEnumerable<IElement> AllParents
        {
            get { return parents.Values.SelectMany(list => list).ToList(); }
        }

        private static IList<IElement> Links(IDictionary<EElementType, IList<IElement>> links, EElementType type)
        {
            IList<IElement> list;
            if (!links.TryGetValue(type, out list))
            {
                list = new List<IElement>();
                links[type] = list;
            }
            return list;
        }
    }

    public class DataStructure : IDataStructureSuperUser
    {
        private const string RootId = "Root";

        // Read by name through reflection by the migrator (FlexRayOldProjectMigration.RegisterElement).
        private readonly IDictionary<string, IElement> m_ElementCollection = new Dictionary<string, IElement>();
        private readonly IDictionary<EElementType, IList<IElement>> m_ElementDictionary = new Dictionary<EElementType, IList<IElement>>();
        private readonly IDictionary<EElementType, IList<IElementSuperUser>> m_SuperUserElementDictionary = new Dictionary<EElementType, IList<IElementSuperUser>>();

        public DataStructure(EDataStructureType type, SendMessage sendMessage)
        {
            foreach (EElementType elementType in Enum.GetValues(typeof(EElementType)).Cast<EElementType>().Distinct())
            {
                m_ElementDictionary[elementType] = new List<IElement>();
                m_SuperUserElementDictionary[elementType] = new List<IElementSuperUser>();
            }
            CreateElement(RootId, EElementType.EtRoot);
        }

        public IDictionary<string, IElement> Elements
        {
            get { return m_ElementCollection; }
        }

        public IList<IElementSuperUser> GetElements(EElementType type)
        {
            return new List<IElementSuperUser>(m_SuperUserElementDictionary[type]);
        }

        IList<IElement> IDataStructure.GetElements(EElementType type)
        {
            return new List<IElement>(m_ElementDictionary[type]);
        }

        public IElementSuperUser GetRootElement()
        {
            return GetElement(RootId);
        }

        public IElementSuperUser GetElement(string id)
        {
            IElement element;
            if (!m_ElementCollection.TryGetValue(id, out element))
            {
                throw new ElementDoesNotExistException(id);
            }
            return (IElementSuperUser)element;
        }

        public IElementSuperUser CreateElement(string id, EElementType type)
        {
            if (m_ElementCollection.ContainsKey(id))
            {
                throw new ArgumentException("An element with id " + id + " already exists.", "id");
            }
            var element = new Element(id, type);
            m_ElementCollection.Add(id, element);
            m_ElementDictionary[type].Add(element);
            m_SuperUserElementDictionary[type].Add(element);
            return element;
        }

        public bool ContainsElement(string id)
        {
            return m_ElementCollection.ContainsKey(id);
        }

        public void ConnectElements(string parentId, string childId)
        {
            IElementSuperUser parent = GetElement(parentId);
            IElementSuperUser child = GetElement(childId);
            if (parent.GetChildren(child.Type).Contains(child))
            {
                throw new ElementsAlreadyConnectedException(parentId, childId);
            }
            parent.GetChildren(child.Type).Add(child);
            child.GetParents(parent.Type).Add(parent);
        }

        public void DisconnectElements(string parentId, string childId)
        {
            IElementSuperUser parent = GetElement(parentId);
            IElementSuperUser child = GetElement(childId);
            parent.UnregisterChild(child);
            child.UnregisterParent(parent);
        }

        public void DeleteElement(string id)
        {
            var element = (Element)GetElement(id);
            foreach (IElement parent in element.AllParents)
            {
                parent.GetChildren(element.Type).Remove(element);
            }
            foreach (IElement child in element.AllChildren)
            {
                child.GetParents(element.Type).Remove(element);
            }
            element.Detach();
            m_ElementCollection.Remove(id);
            m_ElementDictionary[element.Type].Remove(element);
            m_SuperUserElementDictionary[element.Type].Remove(element);
        }

        /// <summary>Brings the by-type lists in line with the elements kept by id.</summary>
        public void RebuildStructureAndUpdate()
        {
            foreach (EElementType type in m_ElementDictionary.Keys.ToList())
            {
                m_ElementDictionary[type] = m_ElementCollection.Values.Where(e => e.Type == type).ToList();
                m_SuperUserElementDictionary[type] = m_ElementDictionary[type].Cast<IElementSuperUser>().ToList();
            }
        }

        /// <summary>
        /// Replaces the content of the target with a copy of this structure: the same ids, types,
        /// parameters and connections. Parameter values that name an element of this structure name
        /// its copy.
        /// </summary>
        public void CopyTo(IDataStructureSuperUser target)
        {
            var copy = (DataStructure)target;
            foreach (string id in copy.m_ElementCollection.Keys.ToList())
            {
                copy.DeleteElement(id);
            }
            foreach (IElement element in m_ElementCollection.Values)
            {
                copy.CreateElement(element.Id, element.Type);
            }
            foreach (IElement element in m_ElementCollection.Values)
            {
                IElementSuperUser elementCopy = copy.GetElement(element.Id);
                foreach (IParameter parameter in element.GetParameters().Values)
                {
                    IParameter parameterCopy = elementCopy.GetParameter(parameter.Id);
                    var referenced = parameter.Value as IElement;
                    parameterCopy.Value = referenced != null && copy.ContainsElement(referenced.Id)
                        ? copy.GetElement(referenced.Id) : parameter.Value;
                    parameterCopy.Configurable = parameter.Configurable;
                    parameterCopy.Min = parameter.Min;
                    parameterCopy.Max = parameter.Max;
                }
                foreach (IElement child in ((Element)element).AllChildren)
                {
                    copy.ConnectElements(element.Id, child.Id);
                }
            }
        }
    }
}
