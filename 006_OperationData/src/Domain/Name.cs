
/*
 * Holds a three-part name (header, body and footer) and renders it through a format string
 * supplied by the caller.
 */
namespace OperationData.Domain
{
    public class Name
    {
        public Name(string header, string body, string footer)
        { Header = header;
            Body = body;
            Footer = footer; }

        public string Header { get; }
        public string Body   { get; }
        public string Footer { get; }

        /// <summary>
        /// Header, Body and Footer fill {0}, {1} and {2}, so the format "{0}-{1}-{2}" with A, B and
        /// C gives "A-B-C".
        /// </summary>
        public string GetFormattedName(string format) => string.Format(format, Header, Body, Footer);
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.Name;
    }  // Nameクラス
}
