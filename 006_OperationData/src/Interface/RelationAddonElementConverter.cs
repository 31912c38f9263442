/*
 * Converts a RelationAddon to and from a "relation" element. The element holds a source parameter
 * key and a target parameter key with an integer value. The addon keeps the target value as four
 * BitConverter bytes. Reading parses the decimal text into those bytes, and writing reads the
 * first four bytes back as an int.
 */
using System;
using OperationData.Domain;
using System.Xml.Linq;

namespace OperationData.Interface {
    class RelationAddonElementConverter : IAddonElementConverter {
        #region property

        public string ElementName => "relation";

        public Type Type => typeof(RelationAddon);
        #endregion

        public IOperationDataAddon ConvertToAddon(XElement element) {
            // Any other element name throws ArgumentException.
            if (!element.Name.LocalName.Equals(ElementName)) {
                throw new ArgumentException();
            }

            var source = element.Element("source");
            var key = source.Attribute("parameterkey").Value;

            var target = element.Element("target");
            var tkey = target.Attribute("parameterkey").Value;
            // Text that is not a valid int throws. Example: "5" becomes the four bytes of 5 in
            // machine byte order.
            var value = int.Parse(target.Attribute("value").Value);

            return new RelationAddon(key, tkey, BitConverter.GetBytes(value));
        }

        public XElement ConvertToElement(IOperationDataAddon addon) {
            // An addon of another type makes this cast throw InvalidCastException.
            var convertedAddon = (RelationAddon)addon;
            var element = new XElement(ElementName);

            element.Add(new XElement("source",
                new XAttribute("parameterkey", convertedAddon.SourceOperationDataKey)));

            element.Add(new XElement("target",
                new XAttribute("parameterkey", convertedAddon.TargetOperationDataKey),
                new XAttribute("value", BitConverter.ToInt32(convertedAddon.TargetValue, 0))));

            return element;
        }

        #region error
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.RelationAddonElementConverter;
        #endregion
    }
}
