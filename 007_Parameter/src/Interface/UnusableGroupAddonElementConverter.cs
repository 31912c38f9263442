/*
 * Converts between an UnusableGroupAddon and its XML form. The form holds a source parameter key
 * with an integer value, and the parameter group key that the source makes unusable. The value is
 * kept in the addon as four BitConverter bytes and written back out as an int.
 */
using Parameter.Domain;
using System;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps an UnusableGroupAddon to an "unusablegroup" element: a "source" key with its value and a
    /// "target" group key.
    /// </summary>
    internal class UnusableGroupAddonElementConverter : IAddonElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;

        public string ElementName => "unusablegroup";

        public Type Type => typeof(UnusableGroupAddon);

        public IParameterAddon ConvertToAddon(XElement element)
        {
            // Accepts only elements named by ElementName.
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            var source = element.Element("source");
            int sourceValue = int.Parse(source.Attribute("value").Value);
            string targetGroupKey = element.Element("target").Attribute("parametergroupkey").Value;

            // Example: value="3" becomes BitConverter.GetBytes(3), and ConvertToElement turns that
            // back into 3 through ToInt32 at offset 0.
            return new UnusableGroupAddon(source.Attribute("parameterkey").Value, BitConverter.GetBytes(sourceValue), targetGroupKey);
        }

        public XElement ConvertToElement(IParameterAddon addon)
        {
            var convertedAddon = (UnusableGroupAddon)addon;

            var element = new XElement(this.ElementName);
            // A SourceValue shorter than four bytes makes ToInt32 throw.
            element.Add(new XElement("source", new XAttribute("parameterkey", convertedAddon.SourceParameterKey), new XAttribute("value", BitConverter.ToInt32(convertedAddon.SourceValue, 0))));
            element.Add(new XElement("target", new XAttribute("parametergroupkey", convertedAddon.TargetGroupKey)));

            return element;
        }
    }
}
