/*
 * Holds bindings keyed by their ParameterKey, so each key maps to at most one binding; the XML
 * binding services fill it on import and enumerate it on export.
 */
using System.Collections.Generic;

namespace Parameter.Domain
{
    public class BindingTable
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.BindingTable;

        Dictionary<string, IBinding> table = new Dictionary<string, IBinding>();

        public BindingTable()
        {
        }

        public void Add(IBinding binding)
        {
            // Dictionary.Add throws ArgumentException when a binding with the same ParameterKey is
            // already present.
            this.table.Add(binding.ParameterKey, binding);
        }

        public IBinding Get(string key)
        {
            // The indexer throws KeyNotFoundException for an absent key, so check Contains first
            // when unsure.
            return this.table[key];
        }

        public IEnumerable<IBinding> Enumerate()
        {
            return this.table.Values;
        }

        public bool Contains(string parameterKey)
        {
            return this.table.ContainsKey(parameterKey);
        }

        public void Remove(string parameterKey)
        {
            // Removing an absent key does nothing.
            this.table.Remove(parameterKey);
        }
    }
}
