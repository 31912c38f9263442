/*
 * Converts addons to and from XML elements, exposing an ElementName and a Type.
 */
using OperationData.Domain;
using System;
using System.Xml.Linq;

namespace OperationData.Interface
{
    public interface IAddonElementConverter 
    {
        IOperationDataAddon ConvertToAddon(XElement element);

        XElement ConvertToElement(IOperationDataAddon addon);

        string ElementName { get; }

        Type Type { get; }
    }
}
