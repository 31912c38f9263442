/*
 * Keeps parameters by key and applies batch operations to them. Add subscribes the table to each
 * parameter's Changed event, which only queues before/after pairs. Each batch operation ends with
 * one RaiseChanged call, which shows the queued pairs to every addon in list order, then passes
 * them to ParameterUpdated and empties the queue. Parameters already hold their new values when
 * the addons see them, and an addon failure does not restore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
	/// <summary>
	/// テープルです
	/// </summary>
	public class ParameterTable
	{
		internal ParameterTable(List<IParameterAddon> addons)
		{
			this.addons = addons;
		}

		private readonly List<IParameterAddon> addons;

		/// <summary>
		/// Filled only by Param_Changed and emptied only by RaiseChanged.
		/// </summary>
		private Queue<ParameterBeforeAfterImages> changedTempolaryQueue = new Queue<ParameterBeforeAfterImages>();

		private Dictionary<string, Parameter> table = new Dictionary<string, Parameter>();

		/// <summary>
		/// 値変更時
		/// </summary>
		internal event Func<ParameterBeforeAfterImages[], AckNack> ParameterUpdated;

		/// <summary>
		/// パラメータを変更します
		/// </summary>
		internal AckNack ChangeParameter(OperateType type, IEnumerable<ParameterImage> changes)
		{
			// Keeps only the first failure; a missing key yields an error, but the remaining
			// entries are still applied.
			AckNack result = null;

			foreach (var c in changes)
			{
				if (table.TryGetValue(c.ParameterKey, out Parameter param))
				{
					var r = param.Change(type, c);
					if (!r.Success)
					{
						result = result ?? r;
					}
				}
				else
				{
					result = result ?? new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CHANGEPARAMETER_PARAMETER_NOT_FOUND));
				}
			}

			result = result ?? new AckNack();

			// Runs even after failures, so changes that were applied are still reported. For keys
			// A (present) and X (missing), A changes and is flushed, yet the not-found error is
			// returned instead of the flush result.
			var result2 = RaiseChanged();

			if (!result.Success)
			{
				return result;
			}
			return result2;
		}

		/// <summary>
		/// 同期完了を通知します
		/// </summary>
		internal AckNack NotifySynchronized(IEnumerable<string> parameterKeys)
		{
			// Unknown keys are skipped silently, unlike in ChangeToDefault(keys).
			foreach (var key in parameterKeys)
			{
				if (table.TryGetValue(key, out Parameter p))
				{
					p.NotifySynchronized();
				}
			}

			return RaiseChanged();
		}

		/// <summary>
		/// 同期完了を通知します
		/// </summary>
		internal AckNack NotifySynchronized()
		{
			// Each parameter raises Changed unconditionally, so the flushed batch has one entry
			// per parameter.
			foreach (var key in table.Keys)
			{
				table[key].NotifySynchronized();
			}

			return RaiseChanged();
		}

		internal AckNack ChangeToDefault()
		{
			AckNack result = null;

			foreach (var p in table.Values)
			{
				// Every parameter queues a ToDefault entry, including parameters already at their
				// default.
				var r = p.ChangeToDefault();

				if (!r.Success)
				{
					result = result ?? r;
				}
			}

			result = result ?? new AckNack();

			var result2 = RaiseChanged();

			if (!result.Success)
			{
				return result;
			}
			return result2;
		}

		/// <summary>
		/// デフォルトに戻します
		/// </summary>
		internal AckNack ChangeToDefault(IEnumerable<string> keys)
		{
			AckNack result = null;

			foreach (var key in keys)
			{
				if (table.TryGetValue(key, out Parameter p))
				{
					var r = p.ChangeToDefault();

					if (!r.Success)
					{
						result = result ?? r;
					}
				}
				else
				{
					result = result ?? new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.CHANGETODEFAULT_PARAMETER_NOT_FOUND));
				}
			}

			result = result ?? new AckNack();

			var result2 = RaiseChanged();

			if (!result.Success)
			{
				return result;
			}
			return result2;
		}

		internal bool TryGetValue(string key, out Data data)
		{
			data = null;
			if (table.TryGetValue(key, out Parameter p))
			{
				// Goes through a snapshot, so the caller gets the clone instead of the stored
				// instance.
				data = p.CreateSnapShot().Data;
				return true;
			}
			return false;
		}

		internal bool TryGetDefault(string key, out Data data)
		{
			data = null;
			if (table.TryGetValue(key, out Parameter p))
			{
				data = p.Default;
				return true;
			}
			return false;
		}

		internal bool TryGetName(string key, out Name name)
		{
			name = null;
			if (table.TryGetValue(key, out Parameter p))
			{
				name = p.Name;
				return true;
			}
			return false;
		}

		internal bool TryGetReflectionTiming(string key, out ReflectionTiming timing)
		{
			// Stays Unknown when the key is absent.
			timing = ReflectionTiming.Unknown;
			if (table.TryGetValue(key, out Parameter p))
			{
				timing = p.ReflectionTiming;
				return true;
			}
			return false;
		}

		internal bool TryGetState(string key, out State state)
		{
			state = null;
			if (table.TryGetValue(key, out Parameter p))
			{
				state = p.CreateSnapShot().State;
				return true;
			}
			return false;
		}

		internal bool TryGetGroupKeys(string key, out IEnumerable<string> groupKeys)
		{
			groupKeys = null;
			if (table.TryGetValue(key, out Parameter p))
			{
				groupKeys = p.CreateSnapShot().GroupKeys;
				return true;
			}
			return false;
		}

		internal Name GetName(string key)
		{
			if (table.TryGetValue(key, out Parameter p))
			{
				return p.Name;
			}
			return null;
		}

		public bool Contains(string key) => table.ContainsKey(key);

		public AckNack Add(Parameter parameter)
		{
			// A duplicate key leaves the table unchanged and subscribes nothing.
			if (table.ContainsKey(parameter.ParameterKey))
			{
				return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.ADD_KEY_ALREADY_EXIST));
			}

			table.Add(parameter.ParameterKey, parameter);

			parameter.Changed += Param_Changed;

			return new AckNack();
		}

		public Parameter Get(string parameterKey)
		{
			if (table.TryGetValue(parameterKey, out Parameter p))
			{
				return p;
			}
			return null;
		}

		public AckNack Remove(string parameterKey)
		{
			if (table.ContainsKey(parameterKey))
			{
				table.Remove(parameterKey);
				return new AckNack();
			}
			return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
		}

		public IEnumerable<Parameter> Enumerate()
		{
			// A live view of the dictionary; adding or removing while enumerating it throws
			// InvalidOperationException.
			return table.Values;
		}

		private enum ErrorList
		{
			CHANGETODEFAULT_PARAMETER_NOT_FOUND,
			CHANGEPARAMETER_PARAMETER_NOT_FOUND,
			ADD_KEY_ALREADY_EXIST,
			REMOVE_PARAMETER_NOT_FOUND
		}

		internal bool TrySnapShot(string[] keys,out IEnumerable<ParameterImage> snapShots)
		{
			// Null means no key has been missed yet. For keys {A, X} with X absent, the result is
			// false and A's snapshot is still returned.
			bool? isSucceed = null;

			List<ParameterImage> temp = new List<ParameterImage>();
			foreach(var key in keys)
			{

				if (table.TryGetValue(key,out Parameter p))
				{
					var image = p.CreateSnapShot();
					temp.Add(image);
				}
				else
				{
					isSucceed = isSucceed ?? false;
				}

			}

			snapShots = temp;

			return isSucceed ?? true;
		}

		internal IEnumerable<ParameterImage> SnapShotAll()
		{
			// Lazy: each enumeration creates fresh snapshots of the current table contents.
			foreach (var p in table.Values)
			{
				var image = p.CreateSnapShot();
				yield return image;
			}
		}

		private void Param_Changed(OperateType type, ParameterImage before, ParameterImage after)
		{
			// Only queues the pair; listeners hear of it at the next RaiseChanged.
			changedTempolaryQueue.Enqueue(new ParameterBeforeAfterImages(type,before, after));
		}

		private AckNack RaiseChanged()
		{
			if (changedTempolaryQueue.Count > 0)
			{
				// An addon veto returns before notifying and drops the queued entries, so they do
				// not go out with the next batch.
				var result = ReflectAddon(changedTempolaryQueue);

				if (!result.Success)
				{
					changedTempolaryQueue.Clear();
					return result;
				}

				// With no subscriber this counts as success; the queue is cleared whether or not
				// the handler fails.
				var result2 = ParameterUpdated?.Invoke(changedTempolaryQueue.ToArray()) ?? new AckNack();

				changedTempolaryQueue.Clear();
				if (!result2.Success)
				{
					return result2;
				}
			}
			return new AckNack();
		}

		/// <summary>
		/// Stops at the first failing addon, so later addons are not called; the table is passed so
		/// addons can read it.
		/// </summary>
		private AckNack ReflectAddon(IEnumerable<ParameterBeforeAfterImages> images)
		{
			foreach (var item in addons)
			{
				var result = item.BeforeChanged(images, this);
				if (!result.Success)
				{
					return result;
				}
			}

			return new AckNack();
		}

		internal AckNack ReflectAddonToAllParameter()
		{
			// Before and after are the same image, which presents the current values rather than a
			// change. The queue and ParameterUpdated are not touched, and the lazy Select creates
			// new snapshots each time an addon enumerates it.
			var images = table.Values
				.ToList()
				.Select(p =>
				{
					var snapshot = p.CreateSnapShot();
					ParameterImage image = new ParameterImage(p.ParameterKey, snapshot.Data, snapshot.State, snapshot.Name, p.GroupKeys);
					return new ParameterBeforeAfterImages(OperateType.ProgramSet, image, image);
				});
			return ReflectAddon(images);
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ParameterTable;
	}
}
