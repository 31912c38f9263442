/*
 * Converts between IBinding and XElement, and exposes an ElementName property.
 */
using Parameter.Domain;
using System.Xml.Linq;

namespace Parameter.Interface
{
    public interface IBindingElementConverter
    {
        string ElementName { get; }

        IBinding ConvertToBinding(XElement element);
        XElement ConvertToElement(IBinding binding);
    }
}
