/*
 * Holds a parameter's key, data, state, name and group keys at one moment; serves as before and
 * after images in change events and as input to ParameterTable.ChangeParameter. Data and state are
 * internal.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
	/// <summary>
	///  スナップショットです
	/// </summary>
	public class ParameterImage
	{
		public ParameterImage(string parameterKey,Data data, State state, Name name,IEnumerable<string> groupKeys)
		{
			ParameterKey = parameterKey;
			Data = data;
			State = state;
			Name = name;
			this.groupKeys = groupKeys;
		}

		public string ParameterKey { get; }

		/// <summary>
		/// データ
		/// </summary>
		internal Data Data { get; }

		/// <summary>
		/// 状態
		/// </summary>
		internal State State { get; }

		/// <summary>
		/// 名称
		/// </summary>
		public Name Name { get; }

		private IEnumerable<string> groupKeys;

		/// <summary>
		/// Copies the stored sequence into a new list on each call.
		/// </summary>
		public IEnumerable<string> GroupKeys => new List<string>(groupKeys);
		
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ParameterImage;
	}
}
