/*
 * Defines a labeled byte payload at an index within a program unit. It also defines a binding from
 * one operation data key to exactly eight target keys.
 */
using System.Collections.Generic;
using System.Linq;


namespace OperationData.Domain
{
    /// <summary>
    /// 稼働データ　ユニット内のラベル。
    /// </summary>
    public class OperationParameterData
    {
        public OperationParameterData(int index, string key, byte[] data)
        {
            this.Index = index;
            this.Key = key;
            this.Data = data;
        }

        public int Index { get; }
        public string Key { get; }
        public byte[] Data { get; }

        /// <summary>
        /// The clone is a new object around the same byte array, so a change to its bytes shows in
        /// both.
        /// </summary>
        public OperationParameterData Clone() => new OperationParameterData(this.Index, this.Key, this.Data);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Data;
    }

    public class OctupleBinding : IBinding
    {
        readonly string[] targetKeys;
        public OctupleBinding(string parameterKey, string target1,
            string target2, string target3, string target4,
            string target5, string target6, string target7, string target8)
        {
            this.OperationDataKey = parameterKey;
            // Keeps the eight targets in argument order, and TargetKeys yields them in that order.
            targetKeys = new[] { target1, target2, target3, target4, target5, target6, target7, target8 };
        }
        public OctupleBinding(string parameterKey, string[] targetKeys)
        {
            // Any other count throws ArgumentException, and a null array throws
            // NullReferenceException when Length is read. An accepted array is stored as given,
            // not copied.
            if (targetKeys.Length != 8) throw new System.ArgumentException();
            this.OperationDataKey = parameterKey;
            this.targetKeys = targetKeys;
        }
        public string OperationDataKey { get; }
        public IEnumerable<string> TargetKeys => targetKeys;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.OctupleBinding;
    }
}
