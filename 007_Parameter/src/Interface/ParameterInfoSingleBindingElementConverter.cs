using Parameter.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps a SingleBinding to a "single" element binding a parameter key to one info key.
    /// </summary>
    internal class ParameterInfoSingleBindingElementConverter : IBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ParameterInfoSingleBindingElementConverter;

        public string ElementName => "single";

        public Type Type => typeof(SingleBinding);

        public IBinding ConvertToBinding(XElement element)
        {
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            return new SingleBinding(element.Attribute("parameterkey").Value, element.Attribute("infokey").Value);
        }

        public XElement ConvertToElement(IBinding binding)
        {
            return new XElement(this.ElementName, new XAttribute("parameterkey", binding.ParameterKey), new XAttribute("infokey", binding.TargetKeys.Single()));
        }
    }
}
