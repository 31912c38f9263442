/*
 * Translates one parameter to and from a parameter element. The element has key and timing
 * attributes, a name child with header, body and footer, a default child that holds an int, and
 * zero or more group children. ConvertToParameter builds the Parameter first and then adds its
 * group keys. ConvertToElement writes the same shape, so an exported element reads back the same.
 * Defaults are stored as four-byte ints, so values read this way are always int-sized.
 */
using Parameter.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Parameter.Interface
{
    internal class StepwiseParameterXmlConverter : IParameterXmlConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.StepwiseParameterXmlConverter;

        public StepwiseParameterXmlConverter()
        {

        }

        public string ElementName => "parameter";

        public Domain.Parameter ConvertToParameter(XElement element)
        {
            // Any other element name throws ArgumentException; a missing key or timing attribute
            // throws NullReferenceException on Value.
            if (element.Name.LocalName.Equals(ElementName) == false) { throw new ArgumentException(); }

            string parameterKey = element.Attribute("key").Value;
            // Enum.Parse accepts a case-sensitive member name or a numeric string and throws
            // ArgumentException for an unknown name.
            ReflectionTiming reflectionTiming = (ReflectionTiming)Enum.Parse(typeof(ReflectionTiming), element.Attribute("timing").Value);

            var nameElement = element.Element("name");
            Name name = this.ConvertElementToName(nameElement);

            // A missing default or name child reaches its converter as null and throws there.
            var defaultElement = element.Element("default");
            Data defauleValue = this.ConvertElementToDefault(defaultElement);

            var parameter = new Domain.Parameter(parameterKey, name, defauleValue, reflectionTiming);

            var groupElements = element.Elements("group");
            if (groupElements != null)
            {
                // Group keys are added in document order.
                groupElements.ToList().ForEach(ele =>
                {
                    string groupKey = ele.Attribute("key").Value;

                    parameter.AddGroupKey(groupKey);
                });
            }

            return parameter;
        }

        public XElement ConvertToElement(Domain.Parameter parameter)
        {
            var element = new XElement(this.ElementName);

            element.Add(new XAttribute("key", parameter.ParameterKey));
            // The timing is written through the enum's ToString, its member name, which Enum.Parse
            // reads back on import.
            element.Add(new XAttribute("timing", parameter.ReflectionTiming));

            var nameElement = this.ConvertNameToElement(parameter.Name);
            var defaultElement = this.ConvertDefaultToElement(parameter.Default);
            element.Add(nameElement);
            element.Add(defaultElement);
            foreach (var groupKey in parameter.GroupKeys)
            {
                element.Add(new XElement("group", new XAttribute("key", groupKey)));
            }

            return element;
        }

        public Data ConvertElementToDefault(XElement ele)
        {
            if (ele.Name.LocalName.Equals("default") == false) { throw new ArgumentException(); }
            // int.Parse uses the current culture; for example, value="5" becomes the bytes 05 00
            // 00 00 on a little-endian machine.
            int value = int.Parse(ele.Attribute("value").Value);

            return new Data(BitConverter.GetBytes(value));
        }

        public XElement ConvertDefaultToElement(Data data)
        {
            // Only the first four bytes are written, so longer data is cut short and shorter data
            // throws.
            int val = BitConverter.ToInt32(data.ToByteArray(), 0);
            var element = new XElement("default");

            element.Add(new XAttribute("value", val));

            return element;
        }

        public Name ConvertElementToName(XElement ele)
        {
            if (ele.Name.LocalName.Equals("name") == false) { throw new ArgumentException(); }

            // All three attributes are required; a missing one throws NullReferenceException on
            // Value.
            string header = ele.Attribute("header").Value;
            string body = ele.Attribute("body").Value;
            string footer = ele.Attribute("footer").Value;

            return new Name(header, body, footer);
        }

        public XElement ConvertNameToElement(Name name)
        {
            var element = new XElement("name");

            element.Add(new XAttribute("header", name.Header));
            element.Add(new XAttribute("body", name.Body));
            element.Add(new XAttribute("footer", name.Footer));

            return element;
        }
    }
}
