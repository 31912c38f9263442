/*
 * Maps Domain.OperationData to and from a "data" element and back. Its datakey and timing are
 * attributes. Its name is a "name" child with header, body and footer. Its default value is a
 * "default" child with an integer, and each group key is a "group" child. Reading and writing
 * mirror each other, and the name and default helpers do the conversion for the two child elements
 * in both directions.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using OperationData.Domain;

namespace OperationData.Interface {
    /// <summary>
    /// OperationParameterDataとXElement間の変換クラス
    /// </summary>
    class StepwiseOperationDataXmlConverter : IOperationDataXmlConverter {
        public string ElementName => "data";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StepwiseOperationDataXmlConverter() {
        }

        /// <summary>
        /// XElementからOperationParameterDataに変換する
        /// </summary>
        public OperationData.Domain.OperationData ConvertToOperationData(XElement element) {
            // Any other element name throws ArgumentException.
            if (!element.Name.LocalName.Equals(ElementName)) {
                throw new ArgumentException();
            }

            // 汎用パラメータ
            var key = element.Attribute("datakey").Value;
            // The timing is read as an enum member name, the same text ConvertToElement writes.
            // Text that does not match throws.
            var reflectionTiming = (ReflectionTiming)Enum.Parse(typeof(ReflectionTiming), element.Attribute("timing").Value);

            // パラメータ名称
            var nameElem = element.Element("name");
            // A missing name or default child passes null to the helper, which then fails on
            // ele.Name.
            var name = ConvertElementToName(nameElem);

            // パラメータ初期値
            var deflt = element.Element("default");
            var def = ConvertElementToDefault(deflt);

            var parameter = new Domain.OperationData(key, name, def, reflectionTiming);

            // グループ
            var groups = element.Elements("group");
            // Each group's key is added in document order, and no group elements means no group
            // keys.
            groups?.ToList().ForEach(ele => {
                string groupkey = ele.Attribute("key").Value;
                parameter.AddGroupKey(groupkey);
            });

            return parameter;
        }

        /// <summary>
        /// OperationParameterDataからXElementに変換する
        /// </summary>
        public XElement ConvertToElement(OperationData.Domain.OperationData parameter) {
            var element = new XElement(ElementName);

            // 汎用パラメータ
            element.Add(new XAttribute("datakey", parameter.OperationDataKey));
            // An enum value in XAttribute is written through ToString, giving the member name that
            // Enum.Parse reads back.
            element.Add(new XAttribute("timing", parameter.ReflectionTiming));

            // パラメータ名称
            var nameElem = ConvertNameToElement(parameter.Name);

            // パラメータ初期値
            var defltElem = ConvertDefaultToElement(parameter.Default);

            element.Add(nameElem);
            element.Add(defltElem);
            // Writes one group element per key, in the order GroupKeys yields them.
            parameter.GroupKeys.ToList().ForEach(key => element.Add(new XElement("group", new XAttribute("key", key))));

            return element;
        }

        /// <summary>
        /// XElementをOperationDataに変換する
        /// </summary>
        public Data ConvertElementToDefault(XElement ele) {
            if (!ele.Name.LocalName.Equals("default")) {
                throw new ArgumentException();
            }
            // The decimal text becomes four BitConverter bytes; non-integer text throws.
            return new Data(BitConverter.GetBytes(int.Parse(ele.Attribute("value").Value)));
        }

        /// <summary>
        /// OperationDataをXElementに変換する
        /// </summary>
        public XElement ConvertDefaultToElement(Data data) {
            var element = new XElement("default");
            // Writes the value back as an integer, matching what ConvertElementToDefault parses.
            element.Add(new XAttribute("value", data.ToInt32()));
            return element;
        }

        /// <summary>
        /// XElementをOperationNameに変換する
        /// </summary>
        public Name ConvertElementToName(XElement ele) {
            if (!ele.Name.LocalName.Equals("name")) {
                throw new ArgumentException();
            }
            // All three attributes are required, because a missing one returns null from Attribute
            // and .Value then throws.
            string header = ele.Attribute("header").Value,
                body = ele.Attribute("body").Value,
                footer = ele.Attribute("footer").Value;
            return new Name(header, body, footer);
        }

        /// <summary>
        /// OperationNameをXElementに変換する
        /// </summary>
        public XElement ConvertNameToElement(Name name) {
            XElement element = new XElement("name");
            element.Add(new XAttribute("header", name.Header));
            element.Add(new XAttribute("body", name.Body));
            element.Add(new XAttribute("footer", name.Footer));
            return element;
        }

        #region error
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.StepwiseOperationDataXmlConverter;
        #endregion
    }
}
