/*
 * Holds four immutable flags describing a parameter's condition and provides a copy and a value
 * comparison used to detect whether a change is needed.
 */
using System;

namespace Parameter.Domain
{
	/// <summary>
	/// 状態を表します。
	/// </summary>
	public class State
	{
		public State(bool isDefault,bool isEdited,bool isErrorValue,bool isUnusable)
		{
			IsDefault = isDefault;
			IsEdited = isEdited;
			IsErrorValue = isErrorValue;
			IsUnusable = isUnusable;
		}

		public bool IsDefault { get; }

		public bool IsEdited { get; }

		public bool IsErrorValue { get; }

		public bool IsUnusable { get; }

		internal State Clone()
		{
			return new State(IsDefault, IsEdited, IsErrorValue, IsUnusable);
		}

		public bool Same(State target)
		{
			// Reads each public property of target's runtime type from both objects and compares
			// them with Equals; a null target throws NullReferenceException.
			var myprops = target.GetType().GetProperties();
			foreach (var item in myprops)
			{
				var o = item.GetValue(target);
				var @this = item.GetValue(this);
				if (!o.Equals(@this))
				{
					return false;
				}
			}
			return true;
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.State;
	}
}
