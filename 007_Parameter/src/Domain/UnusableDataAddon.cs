/*
 * When the source parameter appears in a change batch, this addon marks target parameters unusable
 * according to the source's new int value. The table maps source values to the keys that become
 * unusable. Every key listed under any value is revisited on each change and gets a ProgramSet
 * image with its data unchanged and only the fourth State flag recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
    internal class UnusableDataAddon : IParameterAddon
    {
        static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        static readonly ClassCode classCode = ClassCode.RelationAddon;

        enum ErrorList
        {
            BEFORECHANGED_SNAPSHOT_FAIL = 0,
        }

        public string SourceParameterKey { get; }
        public Dictionary<int, string[]> SourceValueTargetKeyTable
        {
            get
            {
                // Returns a shallow copy: the dictionary is new, but its key arrays are shared.
                return new Dictionary<int, string[]>(this.sourceValueTargetKeyTable);
            }
        }

        private Dictionary<int, string[]> sourceValueTargetKeyTable;
        List<string> targetParameterKeys = new List<string>();

        public UnusableDataAddon(string sourceParameterKey, Dictionary<int, string[]> sourceValueTargetKeyTable)
        {
            this.SourceParameterKey = sourceParameterKey;
            this.sourceValueTargetKeyTable = sourceValueTargetKeyTable;
            // A key listed under several values is added once per listing, so it is updated more
            // than once with the same result.
            foreach (var keys in sourceValueTargetKeyTable.Values)
            {
                this.targetParameterKeys.AddRange(keys);
            }
        }

        public AckNack BeforeChanged(IEnumerable<ParameterBeforeAfterImages> images, ParameterTable table)
        {
            // Any operation type on the source triggers this addon, not only GUI edits.
            var sourceImage = images.FirstOrDefault(img => img.Before.ParameterKey.Equals(this.SourceParameterKey));
            if (sourceImage == null) { return new AckNack(); }

            // For example, bytes 02 00 00 00 read as 2 on a little-endian machine; fewer than four
            // bytes throw.
            int sourceValue = sourceImage.After.Data.ToInt32();

            foreach (string parameterKey in this.targetParameterKeys)
            {
                var snapshot = table.Get(parameterKey).CreateSnapShot();

                OperateType operateType = OperateType.ProgramSet;

                State beforeState = snapshot.State;

                var tempName = snapshot.Name;
                var tempData = snapshot.Data;
                var tempGroupKeys = snapshot.GroupKeys;
                // A key is unusable only when the current value has an entry listing it; with
                // {1:["A"]}, value 1 flags A, and value 2 clears A.
                bool isUnusable = this.sourceValueTargetKeyTable.ContainsKey(sourceValue) && this.sourceValueTargetKeyTable[sourceValue].Contains(snapshot.ParameterKey);

                // The first three flags are carried over from the snapshot, so only the unusable
                // flag changes.
                State state = new State(beforeState.IsDefault, beforeState.IsEdited, beforeState.IsErrorValue, isUnusable);

                table.Get(snapshot.ParameterKey).Change(operateType, new ParameterImage(snapshot.ParameterKey, tempData, state, tempName, tempGroupKeys));
            }

            return new AckNack();
        }
    }
}
