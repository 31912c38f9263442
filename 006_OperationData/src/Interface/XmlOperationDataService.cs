/*
 * Writes an operation data table, its reflection timing texts and its addons to one section under
 * an XML document root, and reads them back. SetTable must run first to supply the table, resource
 * object and addon list that Import fills and Export reads. Within the section, timings and addons
 * are child elements, and each operation data item is a sibling element written by the pluggable
 * data converter. Addons map to and from XML through converter tables keyed by element name and by
 * runtime type.
 */
using OperationData.Domain;
using System.Collections.Generic;
using System.Xml.Linq;

namespace OperationData.Interface
{
    public class XmlOperationDataService :IOperationDataTableOperator
    {
        private const string elementName = "operationdatadef";
        private IOperationDataXmlConverter converter;
        private OperationDataTable table;
        private OperationDataResourceObject obj;
        private List<IOperationDataAddon> addons = new List<IOperationDataAddon>();
        private Dictionary<string, IAddonElementConverter> addonConverterTable =
            new Dictionary<string, IAddonElementConverter>();
        private Dictionary<System.Type, IAddonElementConverter> addonDeconverterTable =
            new Dictionary<System.Type, IAddonElementConverter>();

        /// <summary>
        /// With no converter given, the stepwise XML converter is used. Four addon converters are
        /// registered for both directions.
        /// </summary>
        public XmlOperationDataService(IOperationDataXmlConverter converter=null)
        {
            this.converter = converter ?? new StepwiseOperationDataXmlConverter();

            var relationConverter = new RelationAddonElementConverter();
            var valueRelationConverter = new ValueRelationAddonElementConverter();
            var unusableGroupConverter = new UnusableGroupAddonElementConverter();
            var unusableDataConverter = new UnusableDataAddonElementConverter();

            addonConverterTable.Add(relationConverter.ElementName, relationConverter);
            addonConverterTable.Add(valueRelationConverter.ElementName, valueRelationConverter);
            addonConverterTable.Add(unusableGroupConverter.ElementName, unusableGroupConverter);
            addonConverterTable.Add(unusableDataConverter.ElementName, unusableDataConverter);

            addonDeconverterTable.Add(relationConverter.Type, relationConverter);
            addonDeconverterTable.Add(valueRelationConverter.Type, valueRelationConverter);
            addonDeconverterTable.Add(unusableGroupConverter.Type, unusableGroupConverter);
            addonDeconverterTable.Add(unusableDataConverter.Type, unusableDataConverter);
        }

        public void Import(XDocument doc)
        {
            // Only a direct child of the root is read, and with no such child nothing is imported.
            var el = doc.Root.Element(elementName);
            if (el == null) return;

            // The section needs timings and addons children, because their Elements are read
            // without a null check. A timing name that Enum.Parse does not recognize throws.
            foreach (var item in el.Element("timings").Elements("item"))
            {
                var timing = (ReflectionTiming)System.Enum.Parse(typeof(ReflectionTiming), item.Attribute("timing").Value);
                var text = item.Attribute("text").Value;
                obj.AddTimingText(timing, text);
            }

            foreach (var item in el.Element("addons").Elements())
            {
                if (addonConverterTable.TryGetValue(item.Name.LocalName, out var cv))
                {
                    var addon = cv.ConvertToAddon(item);
                    // Adds to the list passed to SetTable, so the caller's list receives the
                    // imported addons.
                    addons.Add(addon);
                }
            }

            // Only elements with the name the converter expects are read as data; timings, addons
            // and any others are passed over.
            foreach (var item in el.Elements(converter.ElementName))
            {
                var info = converter.ConvertToOperationData(item);
                table.Add(info);
            }
        }

        public void Export(XDocument doc)
        {
            var srcel = new XElement(elementName);

            var timingel = new XElement("timings");
            srcel.Add(timingel);
            foreach (var item in obj.EnumerateTiming())
            {
                var timing = item.Key;
                var text = item.Value;
                // The timing enum is written as its name, which Enum.Parse reads back on Import.
                timingel.Add(new XElement("item", new XAttribute("timing", timing), new XAttribute("text", text)));
            }

            var addonsel = new XElement("addons");
            srcel.Add(addonsel);
            foreach (var item in addons)
            {
                // Addons whose types have no registered converter are not written.
                if (addonDeconverterTable.TryGetValue(item.GetType(), out var cv))
                {
                    var el = cv.ConvertToElement(item);
                    addonsel.Add(el);
                }
            }
            

            foreach (var item in table.Enumerate())
            {
                srcel.Add(converter.ConvertToElement(item));
            }

            // The whole section is replaced, so any content in it that is not rebuilt here is
            // lost.
            if (doc.Root.Element(elementName) == null) doc.Root.Add(new XElement(elementName));
            doc.Root.Element(elementName).ReplaceWith(srcel);
        }

        public void SetTable(OperationDataTable table, OperationDataResourceObject obj, List<IOperationDataAddon> addons)
        {
            this.table = table;
            this.obj = obj;
            // Replaces the initial empty list with the caller's list, which Import and Export then
            // share with the caller.
            this.addons = addons;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlBinaryOperationDataService;
    }
}
