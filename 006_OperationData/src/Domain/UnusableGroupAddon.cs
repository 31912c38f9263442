/*
 * BeforeChanged looks for images of the source key in a batch and snapshots every setting of every
 * step. It keeps those that carry TargetGroupKey and rewrites each one's unusable flag by
 * comparing the source's new value at the same step with SourceValue byte by byte.
 */
using System.Collections.Generic;
using System.Linq;
namespace OperationData.Domain
{
    /// <summary>
    /// Marks every setting in the target group of a step unusable while that step's source
    /// setting equals SourceValue, and usable otherwise.
    /// </summary>
    internal class UnusableGroupAddon : IOperationDataAddon
    {
        public UnusableGroupAddon(string sourceOperationDataKey, byte[] sourceValue, string targetGroupKey)
        { SourceOperationDataKey = sourceOperationDataKey;
            SourceValue = sourceValue;
            TargetGroupKey = targetGroupKey; }

        public string SourceOperationDataKey { get; }
        public string TargetGroupKey         { get; }
        public byte[] SourceValue            { get; }

        public AckNack BeforeChanged(IEnumerable<OperationDataBeforeAfterImages> images
                              , OperationSequenceTable table)
        {
            // ベースキー以外は変更しない
            var sources = images.Where(img => img.Before.OperationDataKey.Equals(SourceOperationDataKey)).ToList();

            // Source images are matched on their Before key, and with none in the batch nothing is
            // changed.
            if (sources.Count > 0) {
                // Snapshots cover all steps, and each image's GroupKeys is a fresh list built for
                // every filter test.
                IEnumerable<OperationDataImage> targets
                      = table.SnapShotAll().ToList().Where(ss => ss.GroupKeys.Contains(TargetGroupKey));
                if (targets == null) { return new AckNack(); }
                foreach (OperationDataImage currentImage in targets)
                {
                    // The source setting is left alone even when it belongs to the target group.
                    if (currentImage.OperationDataKey == SourceOperationDataKey) { continue; }
                    // Each step follows its own source value; a step whose source is not in the batch
                    // keeps its flags.
                    Data val = sources.FirstOrDefault(img => img.After.DataIndex == currentImage.DataIndex)?.After.Data;
                    if (val == null) { continue; }

                    OperateType operateType = OperateType.ProgramSet;
                   State    cs = currentImage.State;
                   Name     cm = currentImage.Name;
                   Data     cd = currentImage.Data;
                    IEnumerable<string> cg = currentImage.GroupKeys;

                    // Example: with SourceValue {1}, a new source value of {1} at step 3 makes the
                    // group members at step 3 unusable, and {0} makes them usable.
                    bool isUnusable = val.Same(new Data(SourceValue));
                    // The value, name, group keys and the other flags are carried over from the
                    // snapshot; only the unusable flag is recomputed.
                    State targetState = new State(cs.IsDefault, cs.IsEdited, cs.IsErrorValue, isUnusable);
                    table.Get(currentImage.DataIndex, currentImage.OperationDataKey)
                            .Change( operateType, new OperationDataImage(currentImage.DataIndex
                                                                     , currentImage.OperationDataKey
                                                                     , cd, targetState, cm, cg) );
                }
            }
            return new AckNack();
        }
        private enum ErrorList
        { // [エラーリスト]
            BEFORECHANGED_SNAPSHOT_FAIL,
        }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.RelationAddon;
    }  // UnusableGroupAddonクラス
}
