/*
 * Converts a ValueRelationAddon to and from a valuerelation element, with a source child that
 * lists condition values and a target child that holds a key and a value. Values appear as ints in
 * XML and as four-byte arrays in the addon. XmlBinaryParameterService finds this converter by
 * element name on import and by Type on export.
 */
using Parameter.Domain;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace Parameter.Interface
{
    internal class ValueRelationAddonElementConverter : IAddonElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ValueRelationAddonElementConverter;

        public string ElementName => "valuerelation";

        public Type Type => typeof(ValueRelationAddon);

        public ValueRelationAddonElementConverter()
        {

        }

        public IParameterAddon ConvertToAddon(XElement element)
        {
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            // A missing source or target child, or a missing attribute, throws
            // NullReferenceException.
            string sourceKey = element.Element("source").Attribute("parameterkey").Value;
            var conditionValues = new List<byte[]>();
            {
                var values = element.Element("source").Elements("condition");
                // Conditions keep document order, and a source with no condition children gives an
                // empty list.
                foreach (var val in values)
                {
                    // For example, value="3" becomes the bytes 03 00 00 00 on a little-endian
                    // machine.
                    int t = int.Parse(val.Attribute("value").Value);
                    conditionValues.Add(BitConverter.GetBytes(t));
                }
            }

            string targetKey = element.Element("target").Attribute("parameterkey").Value;

            int targetValue = int.Parse(element.Element("target").Attribute("value").Value);

            return new ValueRelationAddon(sourceKey, targetKey, conditionValues, BitConverter.GetBytes(targetValue));
        }

        public XElement ConvertToElement(IParameterAddon addon)
        {
            // Any other addon type throws InvalidCastException; the service's Type table sends
            // only this type here.
            var convertedAddon = (ValueRelationAddon)addon;

            var element = new XElement(this.ElementName);

            var sourceElement = new XElement("source", new XAttribute("parameterkey", convertedAddon.SourceParameterKey));
            element.Add(sourceElement);
            foreach (var val in convertedAddon.ConditionValues)
            {
                byte[] data = val;
                // Only the first four bytes of each condition are read back into the int.
                int i = BitConverter.ToInt32(data, 0);
                sourceElement.Add(new XElement("condition", new XAttribute("value", i)));
            }

            element.Add(new XElement("target", new XAttribute("parameterkey", convertedAddon.TargetParameterKey), new XAttribute("value", BitConverter.ToInt32(convertedAddon.TargetValue, 0))));

            return element;
        }
    }
}
