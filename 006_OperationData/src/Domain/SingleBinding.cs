/*
 * Binds one operation-data key to a single target key, exposing that target in the sequence form
 * that IBinding uses.
 */
using System.Collections.Generic;
namespace OperationData.Domain
{
    public class SingleBinding : IBinding
    {
        // [コンストラクタ]
        public SingleBinding(string parameterKey, string targetKey)
        { this.OperationDataKey = parameterKey;
            this.targetKey = targetKey; }

        // [プロパティ]
        public        string             OperationDataKey { get; }
        /// <summary>
        /// The iterator yields the one target key and then ends, so TargetKeys always has exactly
        /// one element.
        /// </summary>
        public IEnumerable<string> TargetKeys
        { get { yield return targetKey; } }

        // [メンバ変数]
        private readonly string targetKey;
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode =ClassCode.SingleBinding;
    }  // SingleBindingクラス
}
