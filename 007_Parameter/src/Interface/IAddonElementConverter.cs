/*
 * Converts an addon to and from an XElement, and exposes an element name and a Type.
 */
using Parameter.Domain;
using System;
using System.Xml.Linq;

namespace Parameter.Interface
{
    public interface IAddonElementConverter
    {
        string ElementName { get; }
        Type Type { get; }

        IParameterAddon ConvertToAddon(XElement element);
        XElement ConvertToElement(IParameterAddon addon);
    }
}
