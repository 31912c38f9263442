/*
 * Converts between a RelationAddon and its XML form in both directions. ConvertToAddon reads the
 * source and target parameter keys and the target's integer value, and ConvertToElement writes
 * them back, so an element it writes reads back to the same keys and value.
 */
using Parameter.Domain;
using System;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps a RelationAddon to a "relation" element: a "source" key and a "target" key with its value.
    /// </summary>
    internal class RelationAddonElementConverter : IAddonElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;

        public string ElementName => "relation";

        public Type Type => typeof(RelationAddon);

        public IParameterAddon ConvertToAddon(XElement element)
        {
            // Only an element named by ElementName is accepted; any other name throws before any
            // child is read.
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            string sourceKey = element.Element("source").Attribute("parameterkey").Value;
            var target = element.Element("target");
            // The value is parsed as a 32-bit integer and kept as its four BitConverter bytes. A
            // missing child or attribute throws NullReferenceException, and a non-numeric value
            // throws FormatException.
            int targetValue = int.Parse(target.Attribute("value").Value);

            return new RelationAddon(sourceKey, target.Attribute("parameterkey").Value, BitConverter.GetBytes(targetValue));
        }

        public XElement ConvertToElement(IParameterAddon addon)
        {
            var convertedAddon = (RelationAddon)addon;

            var element = new XElement(this.ElementName);
            element.Add(new XElement("source", new XAttribute("parameterkey", convertedAddon.SourceParameterKey)));
            // Reads the first four bytes back as an int, which reverses ConvertToAddon; a
            // TargetValue shorter than four bytes makes ToInt32 throw.
            element.Add(new XElement("target", new XAttribute("parameterkey", convertedAddon.TargetParameterKey), new XAttribute("value", BitConverter.ToInt32(convertedAddon.TargetValue, 0))));

            return element;
        }
    }
}
