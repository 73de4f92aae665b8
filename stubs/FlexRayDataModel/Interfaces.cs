// Stand-in for the interfaces and exceptions of the outside FlexRay data model
// (torneTec.FlexRayMM.FlexRayDataModel.Interfaces): the members that the migrator calls.
using System;
using System.Collections.Generic;

namespace torneTec.FlexRayMM.FlexRayDataModel.Interfaces
{
    public interface IParameter
    {
        string Id { get; }
        object Value { get; set; }
        bool Configurable { get; set; }
        object Min { get; set; }
        object Max { get; set; }
    }

    public interface IElement
    {
        string Id { get; }
        EElementType Type { get; }
        string ShortName { get; }

        /// <summary>Throws KeyNotFoundException for a parameter the element does not have.</summary>
        IParameter GetParameter(string parameterName);
        IDictionary<string, IParameter> GetParameters();

        /// <summary>The live list of children of that type.</summary>
        IList<IElement> GetChildren(EElementType type);

        /// <summary>The live list of parents of that type.</summary>
        IList<IElement> GetParents(EElementType type);
    }

    public interface IElementSuperUser : IElement
    {
        void UnregisterChild(IElementSuperUser child);
        void UnregisterParent(IElementSuperUser parent);
    }

    public interface IDataStructure
    {
        IDictionary<string, IElement> Elements { get; }
        IList<IElement> GetElements(EElementType type);
    }

    public interface IDataStructureSuperUser : IDataStructure
    {
        new IList<IElementSuperUser> GetElements(EElementType type);
        IElementSuperUser GetRootElement();
        IElementSuperUser GetElement(string id);
        IElementSuperUser CreateElement(string id, EElementType type);
        bool ContainsElement(string id);
        void ConnectElements(string parentId, string childId);
        void DisconnectElements(string parentId, string childId);
        void DeleteElement(string id);
        void RebuildStructureAndUpdate();
        void CopyTo(IDataStructureSuperUser target);
    }

    public class ElementDoesNotExistException : Exception
    {
        public ElementDoesNotExistException(string id) : base("Element " + id + " does not exist.") { }
    }

    public class IncorrectElementTypeException : Exception
    {
        public IncorrectElementTypeException(string id, EElementType expectedType)
            : base("Element " + id + " is not of type " + expectedType + ".") { }
    }

    public class ElementsAlreadyConnectedException : Exception
    {
        public ElementsAlreadyConnectedException(string parentId, string childId)
            : base("Elements " + parentId + " and " + childId + " are already connected.") { }
    }

    public class ElementsNotConnectedException : Exception
    {
        public ElementsNotConnectedException(string parentId, string childId)
            : base("Elements " + parentId + " and " + childId + " are not connected.") { }
    }
}
