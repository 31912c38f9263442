using Parameter.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps an OctupleBinding to an "octuple" element binding a parameter key to eight "target"
    /// object map keys, in order.
    /// </summary>
    internal class ObjectmapOctupleBindingElementConverter : IBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ObjectmapOctupleBindingElementConverter;

        public string ElementName => "octuple";

        public Type Type => typeof(OctupleBinding);

        public IBinding ConvertToBinding(XElement element)
        {
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            // Other than eight targets makes OctupleBinding throw ArgumentException.
            var targetKeys = element.Elements("target").Select(t => t.Attribute("objectkey").Value).ToArray();

            return new OctupleBinding(element.Attribute("parameterkey").Value, targetKeys);
        }

        public XElement ConvertToElement(IBinding binding)
        {
            return new XElement(this.ElementName, new XAttribute("parameterkey", binding.ParameterKey),
                binding.TargetKeys.Select(key => new XElement("target", new XAttribute("objectkey", key))));
        }
    }
}
