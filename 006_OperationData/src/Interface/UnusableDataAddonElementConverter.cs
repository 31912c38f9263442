/*
 * Converts an UnusableDataAddon to and from an "unusabledata" element. It holds one source with a
 * datakey and one sourcevalue child per integer value, and each lists target datakeys. Reading
 * builds a table from value to an array of target keys, and writing emits the same shape from
 * SourceValueTargetKeyTable.
 */
using System;
using OperationData.Domain;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace OperationData.Interface {
    class UnusableDataAddonElementConverter : IAddonElementConverter {
        #region property

        public string ElementName => "unusabledata";

        public Type Type => typeof(UnusableDataAddon);
        #endregion

        public IOperationDataAddon ConvertToAddon(XElement element) {
            // Any other element name throws ArgumentException.
            if (!element.Name.LocalName.Equals(ElementName)) {
                throw new ArgumentException();
            }

            var source = element.Element("source");
            var key = source.Attribute("datakey").Value;

            var dict = new Dictionary<int, string[]>();

            var addelems = from elem in source.Elements("sourcevalue") select elem;
            foreach (var addelem in addelems) {
                // Example: sourcevalue value "2" with targets "A" and "B" becomes the entry 2
                // mapped to ["A", "B"].
                var value = int.Parse(addelem.Attribute("value").Value);
                var unusabledata = from elem in addelem.Elements("target") select elem.Attribute("datakey").Value;
                // A value that appears twice makes Dictionary.Add throw ArgumentException.
                dict.Add(value, unusabledata.ToArray());

            }
            return new UnusableDataAddon(key, dict);
        }

        public XElement ConvertToElement(IOperationDataAddon addon) {
            var convertedAddon = (UnusableDataAddon)addon;

            var source = new XElement("source", new XAttribute("datakey", convertedAddon.SourceOperationDataKey));
            foreach (var item in convertedAddon.SourceValueTargetKeyTable) {
                // Writes one sourcevalue per table entry, with one target child per key in array
                // order.
                source.Add(new XElement("sourcevalue", new XAttribute("value", item.Key),
                    item.Value.Select(key => new XElement("target", new XAttribute("datakey", key)))));
            }
            var element = new XElement(ElementName, source);

            return element;
        }

        #region error
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;
        #endregion
    }
}
