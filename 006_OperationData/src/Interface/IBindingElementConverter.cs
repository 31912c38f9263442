/*
 * Converts bindings to and from XML elements, exposing an ElementName.
 */
using OperationData.Domain;
using System.Xml.Linq;

namespace OperationData.Interface
{
    public interface IBindingElementConverter 
    {
        IBinding ConvertToBinding(XElement element);

        XElement ConvertToElement(IBinding binding);

        string ElementName { get; }
    }
}
