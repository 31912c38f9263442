/*
 * Immutable snapshot of one setting at one step: its index, key, value, state flags, name and
 * group keys. The addons build a new image from a current one, swap in a new value or state, and
 * hand it to Change.
 */
using System.Collections.Generic;
namespace OperationData.Domain
{
    public class OperationDataImage
    {
        // [コンストラクタ]
        public OperationDataImage(int dataIndex, string parameterKey, Data data, State state
                                 , Name name, IEnumerable<string> groupKeys)
        { DataIndex = dataIndex;
            OperationDataKey = parameterKey;
            this.Data = data;
            this.State = state;
            this.Name = name;
            this.groupKeys = groupKeys; }

        // [パブリックプロパティ]
        public int     DataIndex        { get; }
        public string  OperationDataKey { get; }
        internal Data     Data             { get; }
        internal State    State            { get; }
        public Name    Name             { get; }
        /// <summary>
        /// Each read copies the stored keys into a new list, so changing the returned list leaves
        /// the stored sequence as it was.
        /// </summary>
        public IEnumerable<string> GroupKeys { get { return new List<string>(groupKeys); }  }
        
        // [メンバ変数]
        private IEnumerable<string> groupKeys;
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.OperationDataImage;
    }  // OperationDataImageクラス
}
