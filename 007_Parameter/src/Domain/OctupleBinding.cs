/*
 * Binds one parameter key to exactly eight target keys, exposed as a sequence in the order they
 * were given.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public class OctupleBinding : IBinding
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.OctupleBinding;

        readonly string[] targetKeys;

        public OctupleBinding(string parameterKey, string target1, string target2, string target3, string target4, string target5, string target6, string target7, string target8)
        {
            this.ParameterKey = parameterKey;
            // Targets keep the argument order, and null targets are stored as given.
            this.targetKeys = new string[] { target1, target2, target3, target4, target5, target6, target7, target8 };
        }

        public OctupleBinding(string parameterKey, string[] targetKeys)
        {
            // Only this overload checks the count; a null array throws NullReferenceException when
            // Length is read.
            if (targetKeys.Length != 8)
            {
                throw new System.ArgumentException();
            }

            this.ParameterKey = parameterKey;
            // The caller's array is stored without copying, so later changes to it show through
            // TargetKeys.
            this.targetKeys = targetKeys;
        }

        public string ParameterKey { get; }

        public IEnumerable<string> TargetKeys => this.targetKeys;
    }
}
