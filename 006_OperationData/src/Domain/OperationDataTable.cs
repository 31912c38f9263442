/*
 * Holds the OperationData objects in a dictionary keyed by OperationDataKey. Each TryGet method
 * copies one field into its out parameter and returns true. When the key is absent it leaves null
 * (Unknown for timing) and returns false. Add and Remove report a duplicate or missing key through
 * a failed AckNack rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace OperationData.Domain
{
    public class OperationDataTable 
    {
        // [コンストラクタ]
        internal OperationDataTable(List<IOperationDataAddon> addons) => this.addons = addons;
        // [エラーリスト]
        private enum ErrorList
        { CHANGETODEFAULT_PARAMETER_NOT_FOUND
        , CHANGEPARAMETER_PARAMETER_NOT_FOUND
        , ADD_KEY_ALREADY_EXIST
        , REMOVE_PARAMETER_NOT_FOUND
        }

        //[内部メソッド]
        internal bool TryGetValue(string key, out Data data)
        {
            // The value is taken from a fresh snapshot of the entry rather than from a field of
            // the stored object.
            data = null;
            if (table.TryGetValue(key, out var operationData))
            {
                data = operationData.CreateSnapShot().Data;
                return true;
            }
            return false;
        }

        internal bool TryGetDefault(string key, out Data data)
        {
            data = null;
            if (table.TryGetValue(key, out var operationData))
            {
                // The default value is read directly from the entry, whereas TryGetValue goes
                // through a snapshot.
                data = operationData.Default;
                return true;
            }
            return false;
        }
        internal bool TryGetName(string key, out Name name)
        {
            name = null;
            if (table.TryGetValue(key, out var operationData))
            {
                name = operationData.Name;
                return true;
            }
            return false;
        }

        internal bool TryGetReflectionTiming(string key, out ReflectionTiming timing)
        {
            // On a miss the timing is ReflectionTiming.Unknown, since an enum cannot be null.
            timing = ReflectionTiming.Unknown;
            if (table.TryGetValue(key, out var operationData))
            {
                timing = operationData.ReflectionTiming;
                return true;
            }
            return false;
        }
        internal bool TryGetGroupKeys(string key, out IEnumerable<string> groupKeys)
        {
            groupKeys = null;
            if (table.TryGetValue(key, out var operationData))
            {
                // Group keys also come from a snapshot, whose GroupKeys property hands back a new
                // list on each read.
                groupKeys = operationData.CreateSnapShot().GroupKeys;
                return true;
            }
            return false;
        }
        // [内部メソッド]
        internal Name GetName(string key)
        {
            if (table.TryGetValue(key, out var operationData))
            {
                return operationData.Name;
            }
            // An absent key gives null instead of an exception, so callers must check for it.
            return null;
        }
        public bool Contains(string key) => table.ContainsKey(key);

        // [外部メソッド]
        public AckNack Add(OperationData parameter)
        {
            // キーの存在チェック
            if (table.ContainsKey(parameter.OperationDataKey))
            { return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.ADD_KEY_ALREADY_EXIST)); }
            // Reached only for a new key. A duplicate key returns ADD_KEY_ALREADY_EXIST and keeps
            // the existing entry.
            table.Add(parameter.OperationDataKey, parameter);
            return new AckNack();
        } // Addメソッド

        // [外部メソッド]
        public OperationData Get(string parameterKey)
        {
            // An absent key yields null rather than an exception.
            if (table.TryGetValue(parameterKey, out OperationData param)) { return param; }
            return null;
        } // Getメソッド
        public AckNack Remove(string parameterKey)
        {
            // Removing an absent key is reported as REMOVE_PARAMETER_NOT_FOUND rather than
            // ignored.
            if (table.ContainsKey(parameterKey))
            { table.Remove(parameterKey);
                return new AckNack(); }
            return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REMOVE_PARAMETER_NOT_FOUND));
        }
        /// <summary>
        /// Returns clones in a finished list, so the caller can enumerate it while entries are
        /// added to or removed from the table.
        /// </summary>
        public IEnumerable<OperationData> Enumerate() 
            => table.Values.Select(d => d.Clone()).ToList();

        // [イベント]
        internal event Func<OperationDataBeforeAfterImages[], AckNack> OperationDataUpdated;

        // [メンバ変数]
        private List<IOperationDataAddon> addons;
        private Queue<OperationDataBeforeAfterImages> changedTempolaryQueue
                      = new Queue<OperationDataBeforeAfterImages>();
        /// <summary>
        /// Keys are OperationDataKey strings; every lookup, Add and Remove goes through this one
        /// dictionary.
        /// </summary>
        private Dictionary<string, OperationData> table
            = new Dictionary<string, OperationData>();
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.OperationDataTable;
    }  // OperationDataTableクラス
}
