/*
 * Binds one parameter key to one target key; TargetKeys is an iterator that yields that single key
 * on each enumeration.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public class SingleBinding : IBinding
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.SingleBinding;

        readonly string targetKey;

        public SingleBinding(string parameterKey, string targetKey)
        {
            this.ParameterKey = parameterKey;
            this.targetKey = targetKey;
        }

        public string ParameterKey { get; }

        public IEnumerable<string> TargetKeys { get { yield return this.targetKey; } }
    }
}
