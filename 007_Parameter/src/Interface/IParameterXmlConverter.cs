/*
 * Converts between Domain.Parameter and XElement, and exposes an ElementName property.
 */
using Parameter.Domain;
using System.Xml.Linq;

namespace Parameter.Interface
{
    public interface IParameterXmlConverter
    {
        string ElementName { get; }

        Domain.Parameter ConvertToParameter(XElement element);
        XElement ConvertToElement(Domain.Parameter parameter);
    }
}
