/*
 * Reads and writes the parameterdef section: timing texts, addons and parameters, in that order.
 * SetTable must run first to supply the ParameterTable, resource object and addon list. Import
 * appends to these, and Export serializes them. Addons are matched to converters by element name
 * on import and by exact runtime type on export, and anything without a converter is skipped
 * silently. After import, the table reflects the addons into all parameters.
 */
using Parameter.Domain;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Parameter.Interface
{
    public class XmlBinaryParameterService : IParameterTableOperator
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.XmlBinaryParameterService;

        const string elementName = "parameterdef";

        readonly IParameterXmlConverter converter;
        /// <summary>
        /// SetTable replaces this list with the caller's list, so Import adds to the list the
        /// caller holds.
        /// </summary>
        List<IParameterAddon> addons = new List<IParameterAddon>();

        /// <summary>
        /// Element name to converter, used on import.
        /// </summary>
        Dictionary<string, IAddonElementConverter> addonConverterTable = new Dictionary<string, IAddonElementConverter>();
        /// <summary>
        /// Runtime type to converter, used on export; the match is exact, so subclasses are not
        /// found.
        /// </summary>
        Dictionary<System.Type, IAddonElementConverter> addonDeconverterTable = new Dictionary<System.Type, IAddonElementConverter>();

        ParameterTable table;
        ParameterResourceObject obj;

        /// <summary>
        /// XMLÉpÉâÉÅÅ[É^ÉTÅ[ÉrÉXÇÃÉRÉìÉXÉgÉâÉNÉ^ÅB
        /// </summary>
        public XmlBinaryParameterService(IParameterXmlConverter converter = null)
        {
            // A null argument falls back to the stepwise converter, which stores defaults as ints.
            this.converter = converter == null ? new StepwiseParameterXmlConverter() : converter;

            var relationConverter = new RelationAddonElementConverter();
            var valueRelationConverter = new ValueRelationAddonElementConverter();
            var unusableGroupConverter = new UnusableGroupAddonElementConverter();
            var unusableDataConverter = new UnusableDataAddonElementConverter();

            // Dictionary.Add throws if two converters share an element name or a Type.
            this.addonConverterTable.Add(relationConverter.ElementName, relationConverter);
            this.addonConverterTable.Add(valueRelationConverter.ElementName, valueRelationConverter);
            this.addonConverterTable.Add(unusableGroupConverter.ElementName, unusableGroupConverter);
            this.addonConverterTable.Add(unusableDataConverter.ElementName, unusableDataConverter);

            this.addonDeconverterTable.Add(relationConverter.Type, relationConverter);
            this.addonDeconverterTable.Add(valueRelationConverter.Type, valueRelationConverter);
            this.addonDeconverterTable.Add(unusableGroupConverter.Type, unusableGroupConverter);
            this.addonDeconverterTable.Add(unusableDataConverter.Type, unusableDataConverter);
        }

        /// <summary>
        /// XML Elementà»â∫Ç…çÏê¨Ç≥ÇÍÇΩParameterÉ^ÉOÇèâä˙âªÇ∑ÇÈÅB
        /// </summary>
        public void Import(XDocument doc)
        {
            // Only a direct child of the root is considered, while the binding services search at
            // any depth.
            XElement element = doc.Root.Element(XmlBinaryParameterService.elementName);

            // With no section, nothing is imported and the table is left as it was.
            if (element == null) { return; }

            // A section that lacks timings or addons throws NullReferenceException here or at the
            // addons loop.
            var timingsElement = element.Element("timings");
            foreach (var timingElement in timingsElement.Elements("item"))
            {
                var timing = (ReflectionTiming)System.Enum.Parse(typeof(ReflectionTiming), timingElement.Attribute("timing").Value);
                var text = timingElement.Attribute("text").Value;

                // A timing listed twice throws from AddTimingText.
                this.obj.AddTimingText(timing, text);
            }

            var addonsElement = element.Element("addons");
            foreach (var addonElement in addonsElement.Elements())
            {
                IAddonElementConverter addonConverter;
                if (this.addonConverterTable.TryGetValue(addonElement.Name.LocalName, out addonConverter))
                {
                    IParameterAddon addon = addonConverter.ConvertToAddon(addonElement);
                    this.addons.Add(addon);
                }
            }

            // Only children whose name matches the converter's ElementName become parameters;
            // timings and addons are passed over.
            foreach (var paramElement in element.Elements(this.converter.ElementName))
            {
                Domain.Parameter param = this.converter.ConvertToParameter(paramElement);
                this.table.Add(param);
            }

            // Runs once, after every parameter has been added, instead of once per Add.
            this.table.ReflectAddonToAllParameter();
        }

        /// <summary>
        /// XML Elementà»â∫Ç… Parameterè^ÉOÇçÏê¨Ç∑ÇÈÅB
        /// </summary>
        public void Export(XDocument doc)
        {
            // The section is rebuilt from scratch, so children that are not produced here are
            // dropped when it replaces the old one.
            var element = new XElement(XmlBinaryParameterService.elementName);

            {
                var timingsElement = new XElement("timings");
                element.Add(timingsElement);
                
                foreach(var item in this.obj.EnumerateTiming())
                {
                    ReflectionTiming timing = item.Key;
                    string text = item.Value;

                    timingsElement.Add(new XElement("item", new XAttribute("timing", timing), new XAttribute("text", text)));
                }
            }
            
            var addonsElement = new XElement("addons");
            element.Add(addonsElement);
            foreach (var addon in this.addons)
            {
                IAddonElementConverter addonConverter;

                // Addons whose exact type has no converter are left out of the output.
                if (this.addonDeconverterTable.TryGetValue(addon.GetType(), out addonConverter))
                {
                    var addonElement = addonConverter.ConvertToElement(addon);
                    addonsElement.Add(addonElement);
                }
            }

            foreach (var param in this.table.Enumerate())
            {
                element.Add(this.converter.ConvertToElement(param));
            }

            // A placeholder is added when the section is absent, so ReplaceWith always has a
            // target; repeated exports replace the first match instead of adding new sections.
            if (doc.Root.Element(XmlBinaryParameterService.elementName) == null)
            {
                doc.Root.Add(new XElement(XmlBinaryParameterService.elementName));
            }

            //ÉpÉâÉÅÅ[É^íËã`Ç…èëÇ´çûÇ›
            doc.Root.Element(XmlBinaryParameterService.elementName).ReplaceWith(element);
        }

        /// <summary>
        /// èëÇ´çûÇ›ÇÈÉ^ÉOÇìoò^Ç∑ÇÈÅB
        /// </summary>
        public void SetTable(ParameterTable table, ParameterResourceObject obj, List<IParameterAddon> addons)
        {
            // Stores references without copying; before this call the fields are null, and Import
            // or Export throws.
            this.table = table;
            this.obj = obj;
            this.addons = addons;
        }
    }
}
