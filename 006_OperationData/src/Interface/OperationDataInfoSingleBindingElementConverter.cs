using OperationData.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace OperationData.Interface
{
    /// <summary>
    /// Maps a SingleBinding to a "single" element binding a data key to one info key.
    /// </summary>
    internal class OperationDataInfoSingleBindingElementConverter : IBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.OperationDataInfoSingleBindingElementConverter;

        public string ElementName => "single";

        public Type Type => typeof(SingleBinding);

        public IBinding ConvertToBinding(XElement element)
        {
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            return new SingleBinding(element.Attribute("datakey").Value, element.Attribute("infokey").Value);
        }

        public XElement ConvertToElement(IBinding binding)
        {
            return new XElement(this.ElementName, new XAttribute("datakey", binding.OperationDataKey), new XAttribute("infokey", binding.TargetKeys.Single()));
        }
    }
}
