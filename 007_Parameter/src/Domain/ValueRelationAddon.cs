/*
 * Addon that sets a target parameter to TargetValue when a GuiEdit gives the source parameter one
 * of the condition values. BeforeChanged finds the first GuiEdit image for the source key and
 * compares its new data bytes with each condition value. On a match, unless the same batch also
 * edits the target by GUI, it snapshots the target for its name and groups and calls Change with
 * an edited state. A failed snapshot gives an Error AckNack; every other path gives a plain
 * AckNack.
 */
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
    class ValueRelationAddon: IParameterAddon
    {
        private enum ErrorList
        {
            BEFORECHANGED_SNAPSHOT_FAIL
        }

        public string SourceParameterKey { get; }
        public string TargetParameterKey { get; }

        public byte[] TargetValue { get; }

        public IEnumerable<byte[]> ConditionValues
        {
            get
            {
                return this.conditionValues;
            }
        }
        private readonly List<byte[]> conditionValues;

        readonly static AssemblyCode assemblyCode = AssemblyCode.Code;
        readonly static ClassCode classCode = ClassCode.ValueRelationAddon;

        public ValueRelationAddon(string sourceParameterKey, string targetParameterKey, List<byte[]> conditionValues, byte[] targetValue)
        {
            this.SourceParameterKey = sourceParameterKey;
            this.TargetParameterKey = targetParameterKey;
            this.conditionValues = conditionValues;
            this.TargetValue = targetValue;
        }

        public AckNack BeforeChanged(IEnumerable<ParameterBeforeAfterImages> images, ParameterTable table)
        {
            var GuiEditImages = images.Where(im => im.OperateType == OperateType.GuiEdit);
            // If several GuiEdit images carry the source key, only the first is checked.
            var sourceImage = GuiEditImages.FirstOrDefault(s => s.Before.ParameterKey.Equals(this.SourceParameterKey));

            if (sourceImage != null)
            {
                var valueData = sourceImage.After.Data.ToByteArray();
                // The comparison is byte by byte: after-data {1} matches condition {1} but not
                // {1,0}.
                if (this.conditionValues.Any(v => v.SequenceEqual(valueData)))
                {
                    var ot = sourceImage.OperateType;
                    // Skipped when the same batch already edits the target by GUI, so that edit is
                    // not overwritten.
                    if(!GuiEditImages.Any(s => s.Before.ParameterKey.Equals(this.TargetParameterKey)))
                    {
                        if(table.TrySnapShot(new string[] { this.TargetParameterKey }, out var snapShot))
                        {
                            var before = snapShot.First();
                            var state = before.State;
                            var name = before.Name;
                            var groups = before.GroupKeys;

                            var newData = new Data(this.TargetValue);
                            var newState = new State(
                                isDefault: newData.Same(table.Get(this.TargetParameterKey).Default),
                                isEdited: true,
                                isErrorValue: false,
                                isUnusable: false
                                );

                            // The change carries the source image's OperateType, which is always
                            // GuiEdit here.
                            table.Get(this.TargetParameterKey).Change(
                                ot,
                                new ParameterImage(this.TargetParameterKey, new Data(this.TargetValue), newState, name, groups)
                                );
                        }
                        else
                        {
                            return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.BEFORECHANGED_SNAPSHOT_FAIL));
                        }
                    }
                }
            }
            return new AckNack();
        }
    }
}
