/*
 * Converts OperationData objects to and from XML elements. The type is written fully qualified
 * because OperationData alone would resolve to the namespace of that name.
 */
using OperationData.Domain;
using System.Xml.Linq;

namespace OperationData.Interface
{
    public interface IOperationDataXmlConverter 
    {
        OperationData.Domain.OperationData ConvertToOperationData(XElement element);

        XElement ConvertToElement(OperationData.Domain.OperationData parameter);

        string ElementName { get; }
    }
}
