/*
 * Converts a ValueRelationAddon to and from a "valuerelation" element. Its source holds a
 * parameter key and any number of condition values, and its target holds a parameter key and one
 * value. Every value crosses between decimal XML text and the four-byte BitConverter form the
 * addon stores. Reading parses each condition in document order into a list of byte arrays, and
 * writing turns them back into ints in the order ConditionValues yields them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OperationData.Domain;
using System.Xml.Linq;

namespace OperationData.Interface {
    class ValueRelationAddonElementConverter : IAddonElementConverter {
        #region property

        public string ElementName => "valuerelation";

        public Type Type => typeof(ValueRelationAddon);
        #endregion

        public IOperationDataAddon ConvertToAddon(XElement element) {

            // Any other element name throws ArgumentException.
            if (!element.Name.LocalName.Equals(ElementName)) {
                throw new ArgumentException();
            }

            var source = element.Element("source");
            var key = source.Attribute("parameterkey").Value;

            // ソース
            var condition = source.Elements("condition");
            var cons = new List<byte[]>();
            // No condition children gives an empty list, and non-integer text throws.
            foreach (var cond in condition) {
                var value = int.Parse(cond.Attribute("value").Value);
                cons.Add(BitConverter.GetBytes(value));
            }

            var target = element.Element("target");
            var tekey = target.Attribute("parameterkey").Value;
            var tvalue = int.Parse(target.Attribute("value").Value);

            return new ValueRelationAddon(key, tekey, cons, BitConverter.GetBytes(tvalue));
        }

        public XElement ConvertToElement(IOperationDataAddon addon) {
            // An addon of another type makes this cast throw InvalidCastException.
            var convertedAddon = (ValueRelationAddon)addon;
            var element = new XElement(ElementName);

            var source = new XElement("source",
                new XAttribute("parameterkey", convertedAddon.SourceOperationDataKey));
            // Source has no parent yet, so the element itself, not a copy, is attached, and
            // conditions added below still appear in the output.
            element.Add(source);

            foreach (var value in convertedAddon.ConditionValues) {
                // Reads only the first four bytes of each condition, so each needs at least four.
                var intValue = BitConverter.ToInt32(value,0);
                source.Add(new XElement("condition", new XAttribute("value", intValue)));
            }

            element.Add(new XElement("target",
                new XAttribute("parameterkey", convertedAddon.TargetOperationDataKey),
                new XAttribute("value", BitConverter.ToInt32(convertedAddon.TargetValue, 0))));

            return element;
        }

        #region error
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ValueRelationAddonElementConverter;
        #endregion
    }
}
