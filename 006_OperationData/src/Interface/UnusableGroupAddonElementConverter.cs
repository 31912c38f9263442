/*
 * Converts an UnusableGroupAddon to and from an "unusablegroup" element. Its source holds a
 * parameter key and an integer value, and its target holds a parameter group key. The source value
 * is kept as four BitConverter bytes, parsed from decimal text on reading and turned back into an
 * int on writing.
 */
using System;
using OperationData.Domain;
using System.Xml.Linq;

namespace OperationData.Interface {
    class UnusableGroupAddonElementConverter : IAddonElementConverter{
        #region property

        public string ElementName => "unusablegroup";

        public Type Type => typeof(UnusableGroupAddon);
        #endregion

        public IOperationDataAddon ConvertToAddon(XElement element) {
            // Any other element name throws ArgumentException.
            if (!element.Name.LocalName.Equals(ElementName)) {
                throw new ArgumentException();
            }

            var source = element.Element("source");
            var key = source.Attribute("parameterkey").Value;

            // ソース
            var value = int.Parse(source.Attribute("value").Value);
            var target = element.Element("target");
            var tkey = target.Attribute("parametergroupkey").Value;

            // Non-integer value text throws in int.Parse before this; "3" becomes the four bytes
            // of 3.
            return new UnusableGroupAddon(key, BitConverter.GetBytes(value), tkey);
        }

        public XElement ConvertToElement(IOperationDataAddon addon) {
            // An addon of another type makes this cast throw InvalidCastException.
            var convertedAddon = (UnusableGroupAddon)addon;
            var element = new XElement(ElementName);

            // Reads only the first four bytes of SourceValue, so it needs at least four.
            element.Add(new XElement("source",
                new XAttribute("parameterkey", convertedAddon.SourceOperationDataKey),
                new XAttribute("value", BitConverter.ToInt32(convertedAddon.SourceValue, 0))));

            element.Add(new XElement("target",
                new XAttribute("parametergroupkey", convertedAddon.TargetGroupKey)));

            return element;
        }

        #region error
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;
        #endregion
    }
}
