/*
 * Models one parameter with a fixed key, name, default and reflection timing, plus a current value
 * and state that can change. Change, ChangeToDefault and NotifySynchronized each take a before
 * snapshot, replace the value or state, and raise Changed with before and after images, which the
 * owning table queues. Snapshots carry Clone() results of data and state.
 */
using System;
using System.Collections.Generic;

namespace Parameter.Domain
{
	/// <summary>
	/// パラメータです
	/// </summary>
	public class Parameter
	{

		public Parameter(string parameterKey, Name name, Data defaultData, State state, ReflectionTiming reflectionTiming)
		{
			ParameterKey = parameterKey;
			Name = name;
			Default = defaultData;
			this.state = state;
			ReflectionTiming = reflectionTiming;
			// The current value starts as the same Data instance that Default holds.
			data = defaultData;

		}

		public Parameter(string parameterKey, Name name, Data defaultData,  ReflectionTiming reflectionTiming)
		{
			// This overload starts with only the default flag set; edited, error and unusable are
			// false.
			state = new State(true,false, false,false);
			ParameterKey = parameterKey;
			Name = name;
			Default = defaultData;
			ReflectionTiming = reflectionTiming;
			data = defaultData;

		}

		private State state;
		private Data data;

		/// <summary>
		/// パラメータの名称
		/// </summary>
		public Name Name { get; }

		/// <summary>
		/// デフォルト値
		/// </summary>
		public Data Default { get; }

		/// <summary>
		/// 反映タイミング
		/// </summary>
		public ReflectionTiming ReflectionTiming { get; }

		/// <summary>
		/// パラメータキー
		/// </summary>
		public string ParameterKey { get; }

		public string GroupKey;

		internal event Action<OperateType, ParameterImage, ParameterImage> Changed;

		/// <summary>
		/// Always returns success; when both data and state equal the image, nothing changes and no
		/// event is raised.
		/// </summary>
		internal AckNack Change(OperateType type, ParameterImage image)
		{
			//今のデータと同じだったらイベント起こさず変更もない。
			if (data.Same(image.Data)
				&& state.Same(image.State))
			{
				return new AckNack();
			}

			var before = CreateSnapShot();
			// The caller's image becomes the after image as is, so its name and group keys are
			// whatever the caller supplied.
			var after = image;

			data = image.Data;
			state = image.State;

			Changed?.Invoke(type, before, after);
			return new AckNack();
		}

		internal ParameterImage CreateSnapShot() => new ParameterImage(ParameterKey,data.Clone(), state.Clone(),Name,groupKeys);

		internal bool Edited => state.IsEdited;

		internal AckNack ChangeToDefault()
		{
			var before = CreateSnapShot();

			data = Default;

			// IsEdited is carried over while the error and unusable flags are cleared; the event
			// fires even if the parameter was already at its default.
			state = new State(
				true,
				state.IsEdited,
				false,
				false
				);

			var after = CreateSnapShot();

			Changed?.Invoke(OperateType.ToDefault, before, after);
			return new AckNack();
		}

		internal void NotifySynchronized()
		{
			var before = CreateSnapShot();

			// Clears the edited and unusable flags but keeps the default and error flags.
			state = new State(
				state.IsDefault,
				false,
				state.IsErrorValue,
				false
				);

			var after = CreateSnapShot();

			Changed?.Invoke(OperateType.NotyfySynchro, before, after);
		}

		private List<string> groupKeys = new List<string>();

		/// <summary>
		/// Returns a copy, so callers cannot change the stored list; AddGroupKey appends without
		/// checking for duplicates.
		/// </summary>
		public IEnumerable<string> GroupKeys => new List<string>(groupKeys);
		public void AddGroupKey(string key) => groupKeys.Add(key);

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.Parameter;
	}
}
