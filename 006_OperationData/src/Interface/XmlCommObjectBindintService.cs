/*
 * Reads and writes the object binding section of an XML document, to and from a BindingTable set
 * by SetTable. SetTable must be called before Import or Export. Converters are looked up by
 * element name when reading and by the binding's exact runtime type when writing, and only the
 * single-binding converter is registered.
 */
using OperationData.Domain;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace OperationData.Interface
{
    public class XmlCommObjectBindintService : IBindingTableOperator
    {
        private const string elementName = "paramobjbinddef";
        private BindingTable table;
        //Converter
        private Dictionary<string, IBindingElementConverter> converterTable = new Dictionary<string, IBindingElementConverter>();
        private Dictionary<System.Type, IBindingElementConverter> deConverterTable = new Dictionary<System.Type, IBindingElementConverter>();

        public XmlCommObjectBindintService()
        {
            var item = new ObjectmapSingleBindingElementConverter();
            converterTable.Add(item.ElementName, item);
            deConverterTable.Add(item.Type, item);
        }

        public void Import(XDocument doc)
        {
            // XPath searches the whole document, not only the root's children; a missing section
            // makes XPathSelectElement return null and nothing is imported.
            var section = doc.XPathSelectElement("//paramobjbinddef");
            if (section == null) return;
            var items = section.Elements();
            foreach (var item in items)
            {
                // Elements with no registered converter are skipped without error.
                if (converterTable.TryGetValue(item.Name.LocalName, out var cv))
                {
                    var binding = cv.ConvertToBinding(item);
                    table.Add(binding);
                }
            }
        }

        public void Export(XDocument doc)
        {
            var paramel = new XElement(elementName);

            foreach (var binding in table.Enumerate())
            {
                // Bindings whose type has no converter are left out, so exporting and then
                // importing can drop them.
                if (deConverterTable.TryGetValue(binding.GetType(), out var cv))
                {
                    var elem = cv.ConvertToElement(binding);
                    paramel.Add(elem);
                }
            }

            // Export writes only under the root's direct child, while Import finds the section
            // anywhere. An existing section is replaced whole, so earlier content in it is lost.
            if (doc.Root.Element(elementName) == null) doc.Root.Add(new XElement(elementName));
            doc.Root.Element(elementName).ReplaceWith(paramel);
        }

        public void SetTable(BindingTable talbe)
        {
            this.table = talbe;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlCommObjectBindintService;
    }
}
