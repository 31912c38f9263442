/*
 * Stores a parameter's display name as three immutable text parts and combines them on request
 * with a caller-supplied composite format string.
 */
namespace Parameter.Domain
{
	/// <summary>
	/// パラメータの名称です
	/// </summary>
	public class Name
	{
		public Name(string header, string body, string footer)
		{
			Header = header;
			Body = body;
			Footer = footer;
		}

		/// <summary>
		/// 名称の先頭につける識別記号等
		/// </summary>
		public string Header { get; }

		/// <summary>
		/// 名称のつける記号等
		/// </summary>
		public string Body { get; }

		/// <summary>
		/// 名称の識別記号等
		/// </summary>
		public string Footer { get; }

		public string GetFormattedName(string format)
		{
			// Placeholders {0}, {1} and {2} receive Header, Body and Footer; for example "{0}-{1}"
			// with parts "A", "B", "C" gives "A-B", and Footer is simply ignored.
			return string.Format(format, Header, Body, Footer);
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.Name;

	}
}
