/*
 * Sets the unusable flag of listed settings from the integer value of one source setting. When a
 * batch contains the source key, BeforeChanged reads each changed step's new source value as an
 * Int32. It looks that value up in a table that maps values to key lists, then rewrites the state
 * of every listed setting in those steps.
 */
using System.Collections.Generic;
using System.Linq;

namespace OperationData.Domain
{
    internal class UnusableDataAddon : IOperationDataAddon
    {
        public UnusableDataAddon(string sourceOperationDataKey
               , Dictionary<int, string[]> sourceValueTargetKeyTable)
        { SourceOperationDataKey = sourceOperationDataKey;
            this.sourceValueTargetKeyTable = sourceValueTargetKeyTable; }

        public string SourceOperationDataKey { get; }
        /// <summary>
        /// A new dictionary is made on each read, but the key arrays inside it are the stored
        /// instances.
        /// </summary>
        public Dictionary<int, string[]> SourceValueTargetKeyTable 
               => new Dictionary<int, string[]>(sourceValueTargetKeyTable);

        public AckNack BeforeChanged( IEnumerable<OperationDataBeforeAfterImages> images
                                    , OperationSequenceTable table )
        {
            // ベースキー以外は変更しない
            IEnumerable<OperationDataBeforeAfterImages> sourceImages
                    = images.Where(img => img.After.OperationDataKey.Equals(SourceOperationDataKey));
            int imagesCount = sourceImages.Count();
            // A batch with no image for the source key, matched here on the After key, ends at
            // this point. Otherwise the new source values are keyed by step index, and two images
            // for the same step would make ToDictionary throw.
            if (imagesCount <= 0) { return new AckNack();  }

            // 値1のバイト配列をInt32に変換しsourceValueByIndexにする
            Dictionary<int, int> sourceValueByIndex 
                  = sourceImages.ToDictionary( d => d.After.DataIndex
                                             , d => d.After.Data.ToInt32() );

            //キー毎に使用不可状態を決定する
            foreach (OperationData param in table.Enumerate())
            {
                // Only the listed keys, in steps whose source key changed, are reevaluated.
                if (!sourceValueByIndex.ContainsKey(param.Index) || !sourceValueTargetKeyTable.Values.Any(keys => keys.Contains(param.OperationDataKey))) { continue; }

                // The current snapshot supplies the value, name, group keys and the other flags,
                // which are carried over unchanged.
                OperationDataImage currentImage = param.CreateSnapShot();
                // The state change is recorded as ProgramSet, whatever operation changed the
                // source.
                OperateType operateType = OperateType.ProgramSet;
                   State    cs = currentImage.State;
                   Name     cm = currentImage.Name;
                   Data     cd = currentImage.Data;
                IEnumerable<string> cg = currentImage.GroupKeys;
                
                // 設定値が使用不可であることを記録する
                int firstDataValue = sourceValueByIndex[param.Index];
                // Example: with table {1: [X], 2: [Y]}, a new source value of 1 at step 0 makes X
                // unusable and Y usable at step 0. A value with no entry, such as 3, makes both
                // usable.
                bool isUnusable = sourceValueTargetKeyTable.ContainsKey(firstDataValue)
              && sourceValueTargetKeyTable[firstDataValue].Contains(currentImage.OperationDataKey);

                State targetState = new State(cs.IsDefault, cs.IsEdited, cs.IsErrorValue, isUnusable);
                // Only the unusable flag differs from the current state, and the change goes to
                // the entry at that step and key.
                table.Get(currentImage.DataIndex, currentImage.OperationDataKey)
                     .Change( operateType, new OperationDataImage(currentImage.DataIndex
                                                                , currentImage.OperationDataKey
                                                                , cd, targetState
                                                                , cm, cg) );
            }
            return new AckNack();
        }
        private readonly Dictionary<int, string[]> sourceValueTargetKeyTable;

        private enum ErrorList
        { // [エラーリスト]
            BEFORECHANGED_SNAPSHOT_FAIL,
        }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.RelationAddon;
    }  // UnusableDataAddonクラス
}
