/*
 * Pairs the snapshot of one setting before a change with the snapshot after it, together with the
 * kind of operation that caused the change. The addons read OperateType to pick out GUI edits, and
 * they read the Before and After keys, step indexes and data to decide what else to change.
 */
namespace OperationData.Domain
{
#pragma warning disable Format // Format check
    public class OperationDataBeforeAfterImages
    {
        // [コンストラクタ]
        public OperationDataBeforeAfterImages(OperateType operateType, OperationDataImage before, OperationDataImage after)
        { this.OperateType = operateType;
            this.Before = before;
            this.After = after; }

        // [プロパティ]
        public OperateType        OperateType      { get; } // [動作モード種別]
        public OperationDataImage Before           { get; } // [変更前イメージ]
        public OperationDataImage After            { get; } // [変更後イメージ]
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.OperationDataBeforeAfterImages;
    }  // OperationDataBeforeAfterImagesクラス
}
#pragma warning restore Format // Formatee check
