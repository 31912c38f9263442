/*
 * Makes a GUI edit of one setting force another setting in the same step to a fixed value.
 * BeforeChanged scans a batch of before/after images. When the source key was edited through the
 * GUI and the target key was not edited in the same batch, it writes TargetValue into the target
 * through the sequence table's Change call.
 */
using System.Linq;
using System.Collections.Generic;
namespace OperationData.Domain
{
    internal class RelationAddon : IOperationDataAddon
    {
        public RelationAddon(string sourceOperationDataKey, string targetOperationDataKey, byte[] targetValue)
        { SourceOperationDataKey = sourceOperationDataKey;
            TargetOperationDataKey = targetOperationDataKey;
            TargetValue = targetValue; }

        public string SourceOperationDataKey { get; }
        public string TargetOperationDataKey { get; }
        public byte[] TargetValue { get; }

        public AckNack BeforeChanged( IEnumerable<OperationDataBeforeAfterImages> images
                                    , OperationSequenceTable                      table )
        {
            // Only GuiEdit images count, so other operation types never trigger the relation.
            IEnumerable<OperationDataBeforeAfterImages> gui_changed
                      = images.Where(im => im.OperateType == OperateType.GuiEdit);
            // The source is matched on its Before image's key, and only the first matching image
            // is used.
            OperationDataBeforeAfterImages sourceOperation
                      = gui_changed.FirstOrDefault(s => s.Before.OperationDataKey.Equals(SourceOperationDataKey));
            if (sourceOperation != null)
            {
                // This is always GuiEdit, since only such images pass the filter, and the target
                // change reuses it.
                OperateType operateType = sourceOperation.OperateType;
                OperationDataBeforeAfterImages targetOperation
                      = gui_changed.FirstOrDefault(s => s.Before.OperationDataKey.Equals(TargetOperationDataKey));
                // If the target is already in the GUI batch, that edit stands and nothing is
                // written. Otherwise the target is snapshotted at the source's step, and a failed
                // snapshot ends the call with BEFORECHANGED_SNAPSHOT_FAIL.
                if (targetOperation == null) //同時変更していない

                { if (!table.TrySnapShot(sourceOperation.After.DataIndex, new[] { TargetOperationDataKey }, out IEnumerable<OperationDataImage> targets))
                    { return new AckNack(new Error(assemblyCode, classCode
                                     , (byte)ErrorList.BEFORECHANGED_SNAPSHOT_FAIL)); }

                    // The target's step index, state, name and group keys are kept, so only its
                    // value and flags change.
                    OperationDataImage target = targets.First();
                        int            di = target.DataIndex;
                        State          ci = target.State;
                        Name           cm = target.Name;
                        IEnumerable<string> cg = target.GroupKeys;
                    Data td = new Data(TargetValue);
                    // IsDefault here is true when TargetValue equals the target's default; the
                    // unusable flag is carried over.
                    State   ns = new State(td.Same(table.Get(di, TargetOperationDataKey).Default), isEdited: true, isErrorValue: false, isUnusable: ci.IsUnusable);

                    // Example: source A edited at step 2, with target B and TargetValue {5},
                    // writes {5} into B at step 2, marked edited and not in error.
                    table.Get(di, TargetOperationDataKey)
                         .Change( operateType
                                , new OperationDataImage(di, TargetOperationDataKey, new Data(TargetValue), ns, cm, cg) );
                }
            }
            // Success is returned both when the relation applied and when the source was not in
            // the batch.
            return new AckNack();
        }  // BeforeChangedメソッド

        private enum ErrorList
        { // [エラーリスト]
            BEFORECHANGED_SNAPSHOT_FAIL,
        }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.RelationAddon;
    }  // RelationAddonクラス
}
