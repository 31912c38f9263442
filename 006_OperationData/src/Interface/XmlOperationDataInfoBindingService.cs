/*
 * Moves operation-data-info bindings between an XML section and the BindingTable given to
 * SetTable, which must be set before Import or Export is called. Import maps each child element
 * through a converter chosen by element name and adds the result to the table. Export rebuilds the
 * section from the table, using converters keyed by runtime type.
 */
using OperationData.Domain;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;

namespace OperationData.Interface
{
    public class XmlOperationDataInfoBindingService : IBindingTableOperator
    {
        private const string elementName = "operationdatainfobinddef";
        private BindingTable table;
        //Converter
        private Dictionary<string, IBindingElementConverter> converterTable = new Dictionary<string, IBindingElementConverter>();
        private Dictionary<System.Type, IBindingElementConverter> deConverterTable = new Dictionary<System.Type, IBindingElementConverter>();

        public XmlOperationDataInfoBindingService()
        {
            // Only one converter is registered, so one element name and one binding type are
            // handled.
            var item = new OperationDataInfoSingleBindingElementConverter();
            converterTable.Add(item.ElementName, item);
            deConverterTable.Add(item.Type, item);
        }

        public void Import(XDocument doc)
        {
            // Searches the whole document; if no such element exists, there is nothing to import.
            var section = doc.XPathSelectElement("//operationdatainfobinddef");
            if (section == null) return;
            var items = section.Elements();
            foreach (var item in items)
            {
                // Child elements with unknown names are ignored.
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
                // GetType matches only the exact class, so a subclass of a registered binding type
                // finds no converter and is not written.
                if (deConverterTable.TryGetValue(binding.GetType(), out var cv))
                {
                    var elem = cv.ConvertToElement(binding);
                    paramel.Add(elem);
                }
            }

            // Adds an empty section first when it is missing, so ReplaceWith has a target; the
            // rebuilt section then replaces it.
            if (doc.Root.Element(elementName) == null) doc.Root.Add(new XElement(elementName));
            doc.Root.Element(elementName).ReplaceWith(paramel);
        }

        public void SetTable(BindingTable talbe)
        {
            this.table = talbe;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlOperationDataInfoBindingService;
    }
}
