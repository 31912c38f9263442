/*
 * Converts between an UnusableDataAddon and a nested XML form. The form holds one source data key
 * and a table from each integer source value to the target data keys that value makes unusable.
 * ConvertToAddon builds the table from the sourcevalue children in document order, and
 * ConvertToElement writes one sourcevalue per table entry.
 */
using Parameter.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps an UnusableDataAddon to an "unusabledata" element: a "source" key holding one
    /// "sourcevalue" per value, each listing the "target" keys that the value makes unusable.
    /// </summary>
    internal class UnusableDataAddonElementConverter : IAddonElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;

        public string ElementName => "unusabledata";

        public Type Type => typeof(UnusableDataAddon);

        public IParameterAddon ConvertToAddon(XElement element)
        {
            // Rejects any element not named by ElementName before reading its children.
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            var source = element.Element("source");
            var table = new Dictionary<int, string[]>();
            // A repeated value makes Dictionary.Add throw.
            foreach (var sourceValue in source.Elements("sourcevalue"))
            {
                // A non-integer value throws FormatException. A sourcevalue with no target
                // children maps to an empty array rather than being skipped.
                int value = int.Parse(sourceValue.Attribute("value").Value);
                table.Add(value, sourceValue.Elements("target").Select(t => t.Attribute("datakey").Value).ToArray());
            }

            // The source's datakey is read only after the table is built, so a missing key throws
            // only after every sourcevalue has parsed.
            return new UnusableDataAddon(source.Attribute("datakey").Value, table);
        }

        public XElement ConvertToElement(IParameterAddon addon)
        {
            var convertedAddon = (UnusableDataAddon)addon;

            var source = new XElement("source", new XAttribute("datakey", convertedAddon.SourceParameterKey));
            foreach (var item in convertedAddon.SourceValueTargetKeyTable)
            {
                // Each target key becomes its own target child, in the array's order.
                source.Add(new XElement("sourcevalue", new XAttribute("value", item.Key),
                    item.Value.Select(key => new XElement("target", new XAttribute("datakey", key)))));
            }

            return new XElement(this.ElementName, source);
        }
    }
}
