/*
 * Reads and writes the "single" XML element of a SingleBinding: the parameterkey attribute holds
 * the parameter key, and a second attribute holds its one target, whose name subclasses can
 * change.
 */
using Parameter.Domain;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Parameter.Interface
{
    /// <summary>
    /// Maps a SingleBinding to a "single" element binding a parameter key to one object map key.
    /// </summary>
    internal class ObjectmapSingleBindingElementConverter : IBindingElementConverter
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.ObjectmapSingleBindingElementConverter;

        public string ElementName => "single";

        public Type Type => typeof(SingleBinding);

        /// <summary>
        /// ParameterInfoSingleBindingElementConverter overrides this with "infokey"; both reading
        /// and writing use it.
        /// </summary>
        protected virtual string TargetAttributeName => "objectkey";

        public IBinding ConvertToBinding(XElement element)
        {
            // Any other element name throws ArgumentException, and a missing attribute makes
            // .Value throw NullReferenceException.
            if (element.Name.LocalName.Equals(this.ElementName) == false) { throw new ArgumentException(); }

            return new SingleBinding(element.Attribute("parameterkey").Value, element.Attribute(this.TargetAttributeName).Value);
        }

        public XElement ConvertToElement(IBinding binding)
        {
            // Single() throws InvalidOperationException unless the binding has exactly one target
            // key.
            return new XElement(this.ElementName, new XAttribute("parameterkey", binding.ParameterKey), new XAttribute(this.TargetAttributeName, binding.TargetKeys.Single()));
        }
    }
}
