/*
 * Reads and writes the paraminfobinddef section, mapping each child element to a binding in the
 * BindingTable given through SetTable, which must be called first. Only one converter is
 * registered, so children with any other element name are ignored on import, and bindings of any
 * other exact type are left out on export. Import searches at any depth, but Export replaces or
 * adds the section only as a direct child of the root.
 */
using Parameter.Domain;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Parameter.Interface
{
    public class XmlParameterInfoBindingService : IBindingTableOperator
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.XmlParameterInfoBindingService;

        private const string elementName = "paraminfobinddef";

        BindingTable table;

        /// <summary>
        /// Element name to converter, used during import.
        /// </summary>
        Dictionary<string, IBindingElementConverter> converterTable = new Dictionary<string, IBindingElementConverter>();
        /// <summary>
        /// Exact runtime type to converter, used during export.
        /// </summary>
        Dictionary<Type, IBindingElementConverter> deConverterTable = new Dictionary<Type, IBindingElementConverter>();

        /// <summary>
        /// XMLÉpÉâÉÅÅ[É^ÉTÅ[ÉrÉXÇÃÉRÉìÉXÉgÉâÉNÉ^ÅB
        /// </summary>
        public XmlParameterInfoBindingService()
        {
            var singleBindingConverter = new ParameterInfoSingleBindingElementConverter();

            this.converterTable.Add(singleBindingConverter.ElementName, singleBindingConverter);

            this.deConverterTable.Add(singleBindingConverter.Type, singleBindingConverter);
        }

        /// <summary>
        /// XML Elementà»â∫Ç…çÏê¨Ç≥ÇÍÇΩParameterÉ^ÉOÇèâä˙âªÇ∑ÇÈÅB
        /// </summary>
        public void Import(XDocument doc)
        {
            // Matches at any depth and takes the first in document order. A missing section gives
            // null, and nothing is imported.
            var element = doc.XPathSelectElement("//" + elementName);
            if (element == null) return;

            foreach (XElement tagElement in element.Elements())
            {
                IBindingElementConverter converter;
                if (this.converterTable.TryGetValue(tagElement.Name.LocalName, out converter))
                {
                    IBinding binding = converter.ConvertToBinding(tagElement);
                    // A duplicate ParameterKey throws ArgumentException from BindingTable.Add and
                    // stops the import partway.
                    this.table.Add(binding);
                }
            }
        }

        /// <summary>
        /// XML Elementà»â∫Ç… Parameterè^ÉOÇçÏê¨Ç∑ÇÈÅB
        /// </summary>
        public void Export(XDocument doc)
        {
            // Rebuilt on each export, so only bindings with a converter appear in the new section.
            var element = new XElement(XmlParameterInfoBindingService.elementName);

            foreach (var binding in this.table.Enumerate())
            {
                IBindingElementConverter converter;
                // A binding of an unregistered type, including a subclass, is skipped.
                if (this.deConverterTable.TryGetValue(binding.GetType(), out converter))
                {
                    var bindingElement = converter.ConvertToElement(binding);
                    element.Add(bindingElement);
                }
            }

            // The placeholder makes sure ReplaceWith has a root-level target; a deeper copy of the
            // section is not the one replaced.
            if (doc.Root.Element(XmlParameterInfoBindingService.elementName) == null)
            {
                doc.Root.Add(new XElement(XmlParameterInfoBindingService.elementName));
            }

            doc.Root.Element(XmlParameterInfoBindingService.elementName).ReplaceWith(element);
        }

        /// <summary>
        /// èëÇ´çûÇ›ÇÈÉ^ÉOÇìoò^Ç∑ÇÈÅB
        /// </summary>
        public void SetTable(BindingTable talbe)
        {
            // Stores the reference without copying it; Import and Export throw until this has been
            // called.
            this.table = talbe;
        }
    }
}
