/*
 * Reads and writes the paramobjbinddef section, turning each child element into a binding in a
 * BindingTable and back. SetTable supplies the table that Import fills and Export reads, and it
 * must come first. Two converters are registered, looked up by element name on import and by exact
 * runtime type on export, and elements or bindings without one are skipped. Import searches the
 * whole document, while Export looks only at the root's direct children.
 */
using Parameter.Domain;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Parameter.Interface
{
    public class XmlCommObjectBindintService : IBindingTableOperator
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.XmlCommObjectBindintService;

        private const string elementName = "paramobjbinddef";

        BindingTable table;

        /// <summary>
        /// Element name to converter, for import.
        /// </summary>
        Dictionary<string, IBindingElementConverter> converterTable = new Dictionary<string, IBindingElementConverter>();
        /// <summary>
        /// Exact runtime type to converter, for export.
        /// </summary>
        Dictionary<Type, IBindingElementConverter> deConverterTable = new Dictionary<Type, IBindingElementConverter>();

        /// <summary>
        /// XMLÉpÉâÉÅÅ[É^ÉTÅ[ÉrÉXÇÃÉRÉìÉXÉgÉâÉNÉ^ÅB
        /// </summary>
        public XmlCommObjectBindintService()
        {
            var singleBindingConverter = new ObjectmapSingleBindingElementConverter();
            var octupleBindingConverter = new ObjectmapOctupleBindingElementConverter();

            // Dictionary.Add throws if both converters report the same element name or Type.
            this.converterTable.Add(singleBindingConverter.ElementName, singleBindingConverter);
            this.converterTable.Add(octupleBindingConverter.ElementName, octupleBindingConverter);

            this.deConverterTable.Add(singleBindingConverter.Type, singleBindingConverter);
            this.deConverterTable.Add(octupleBindingConverter.Type, octupleBindingConverter);
        }

        /// <summary>
        /// XML Elementà»â∫Ç…çÏê¨Ç≥ÇÍÇΩParameterÉ^ÉOÇèâä˙âªÇ∑ÇÈÅB
        /// </summary>
        public void Import(XDocument doc)
        {
            // The "//" search finds the first matching element at any depth. A document without it
            // gives null, and nothing is imported.
            var element = doc.XPathSelectElement("//" + elementName);
            if (element == null) return;

            foreach (XElement tagElement in element.Elements())
            {
                IBindingElementConverter converter;
                if (this.converterTable.TryGetValue(tagElement.Name.LocalName, out converter))
                {
                    IBinding binding = converter.ConvertToBinding(tagElement);
                    // Throws when the ParameterKey is already in the table, for example when the
                    // same key appears twice or was present before Import.
                    this.table.Add(binding);
                }
            }
        }

        /// <summary>
        /// XML Elementà»â∫Ç… Parameterè^ÉOÇçÏê¨Ç∑ÇÈÅB
        /// </summary>
        public void Export(XDocument doc)
        {
            // Built fresh on each export, so the section's old children are discarded.
            var element = new XElement(XmlCommObjectBindintService.elementName);

            foreach (var binding in this.table.Enumerate())
            {
                IBindingElementConverter converter;
                // A subclass of a registered binding type finds no converter and is not written.
                if (this.deConverterTable.TryGetValue(binding.GetType(), out converter))
                {
                    var bindingElement = converter.ConvertToElement(binding);
                    element.Add(bindingElement);
                }
            }

            // If the section exists only deeper than the root's children, a new one is added under
            // the root, and the deeper one is left as it is.
            if (doc.Root.Element(XmlCommObjectBindintService.elementName) == null)
            {
                doc.Root.Add(new XElement(XmlCommObjectBindintService.elementName));
            }

            doc.Root.Element(XmlCommObjectBindintService.elementName).ReplaceWith(element);
        }

        /// <summary>
        /// èëÇ´çûÇ›ÇÈÉ^ÉOÇìoò^Ç∑ÇÈÅB
        /// </summary>
        public void SetTable(BindingTable talbe)
        {
            // Keeps the caller's reference, so Import changes that table directly.
            this.table = talbe;
        }
    }
}
