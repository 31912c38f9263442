/*
 * Holds two image sequences, the settings before and after one change, as read-only properties set
 * once in the constructor.
 */
using System.Collections.Generic;
namespace OperationData.Domain
{
    internal class UndoRedoCommand 
    {
        // [コンストラクタ]
        public UndoRedoCommand(IEnumerable<OperationDataImage> before, IEnumerable<OperationDataImage> after)
        { Before = before;
            After = after; }

        // [プロパティ]
        public IEnumerable<OperationDataImage> Before { get; }
        public IEnumerable<OperationDataImage> After  { get; }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.UndoRedoCommand;
        }
}
