/*
 * Keeps IBinding objects in a dictionary keyed by each binding's OperationDataKey, so one key
 * holds at most one binding. Add, Get, Contains and Remove all work through that key string.
 */
using System.Collections.Generic;
namespace OperationData.Domain
{
    /// <summary>
    /// Add throws on a second binding with the same key, and Get throws for an absent key, as
    /// Dictionary does. Remove of an absent key does nothing.
    /// </summary>
    public class BindingTable
    {
        // [コンストラクタ]
        public BindingTable()
        { }

        // [バインディングを追加する]
        public void          Add(IBinding binding)
        { table.Add(binding.OperationDataKey, binding); }

        // [バインディングを取得する]
        public IBinding Get(string key)
        { return table[key]; }

        // [バインディングを列挙する]
        public IEnumerable<IBinding> Enumerate()
        { return table.Values; }

        // [キーが存在するかどうかを判定する]
        public bool         Contains(string parameterKey)
        { return table.ContainsKey(parameterKey); }

        // [バインディングを削除する]
        public void      Remove(string parameterKey)
        { table.Remove(parameterKey); }

        // [メンバ変数]
        private Dictionary<string, IBinding> table
                    = new Dictionary<string, IBinding>();
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.BindingTable;
    }  // BindingTableクラス
}
