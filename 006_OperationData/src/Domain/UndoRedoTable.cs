/*
 * Keeps undo and redo history for each program number of an OperationSequenceTable. Each
 * OperationDataChanged event pushes the whole program data onto the current undo stack and clears
 * redo. Undo and Redo move entries between the two stacks and write them back through
 * SetOperationDataForUndoRedo. CanUndo and CanRedo follow the stack sizes, and ConditionChanged
 * fires only when one of them flips.
 */
using System.Collections.Generic;
using System.Linq;
namespace OperationData.Domain
{
    internal class UndoRedoTable
    {
        // [コンストラクタ]
        public UndoRedoTable(OperationSequenceTable operationSequenceTable)
        {
            this.operationSequenceTable = operationSequenceTable;
            this.operationSequenceTable.CurrentProgramNumberChanged += OperationSequenceTable_CurrentProgramNumberChanged;
            // Recording starts at construction. Undo and Redo detach this handler only while they
            // write data back.
            this.operationSequenceTable.OperationDataChanged
                += MakeUndoRedoCommand;
        }

        /// <summary>
        /// On a program switch, the stacks for that number are created on the first visit and then
        /// made current, so each program keeps its own history.
        /// </summary>
        private void OperationSequenceTable_CurrentProgramNumberChanged(int programNumber)
        {
            if (!undoableCommandsTable.ContainsKey(programNumber))
            {
                undoableCommandsTable.Add(programNumber
                    , new Stack<IEnumerable<Dictionary<string, OperationData>>>());
                // On the first visit the undo stack is seeded with the program's current data.
                // This bottom entry is the state Undo finally returns to, and Undo never pops it.
                undoableCommandsTable[programNumber].Push(operationSequenceTable.DataTable);
            }
            if (!redoableCommandsTable.ContainsKey(programNumber))
            {
                redoableCommandsTable.Add(programNumber
                    , new Stack<IEnumerable<Dictionary<string, OperationData>>>());
            }
            // From here on, MakeUndoRedoCommand, Undo and Redo work on this program's stacks.
            // Before the first switch they use the empty stacks the fields start with.
            currentUndoableCommands = undoableCommandsTable[programNumber];
            currentRedoableCommands = redoableCommandsTable[programNumber];
            UpdateCondition();
        }
        // [エラーリスト]
        private enum ErrorList
        { REDO_REDOSTACK_EMPTY
        , UNDO_UNDOSTACK_EMPTY
        }

        /// <summary>
        /// A new change makes the redo history stale, so redo is cleared before the new state is
        /// pushed.
        /// </summary>
        private AckNack MakeUndoRedoCommand(IEnumerable<Dictionary<string, OperationData>> programData)
        {
            //Undo可能なデータを生成する
            currentRedoableCommands.Clear();
            currentUndoableCommands.Push(programData);
            return UpdateCondition();
        }
        private void AttatchMakeCommand()
        {
            operationSequenceTable.OperationDataChanged 
                    += MakeUndoRedoCommand;
        }

        private void DetatchMakeCommand()
        {
            operationSequenceTable.OperationDataChanged 
                    -= MakeUndoRedoCommand;
        }
        // [内部プロパティ]
        internal bool CanUndo { get; private set; }
        internal bool CanRedo { get; private set; }

        // [内部メソッド]
        internal AckNack Redo()
        {
            // A nested call made while an undo or redo is running returns success and does
            // nothing.
            if (IsUndoRedoExecuting)
            {
                return new AckNack();
            }
            IsUndoRedoExecuting = true;
            if (!CanRedo) { IsUndoRedoExecuting = false; return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REDO_REDOSTACK_EMPTY)); }

            // Redoableを制御
            IEnumerable<Dictionary<string, OperationData>> sequence = currentRedoableCommands.Pop();
            // Detaching means that, if the write-back raises OperationDataChanged,
            // MakeUndoRedoCommand does not push a duplicate entry or clear the redo stack.
            DetatchMakeCommand();
            operationSequenceTable.SetOperationDataForUndoRedo(sequence);
            AttatchMakeCommand();
            // The redone state becomes the newest undo entry, so a following Undo returns to the
            // state before it.
            currentUndoableCommands.Push(sequence);
            UpdateCondition();
            IsUndoRedoExecuting = false;
            return new AckNack();
        }  // Redo

        internal AckNack Undo()
        {
            if (IsUndoRedoExecuting)
            {
                return new AckNack();
            }
            IsUndoRedoExecuting = true;
            if (!CanUndo) { IsUndoRedoExecuting = false; return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.UNDO_UNDOSTACK_EMPTY)); }

            // The top of the undo stack is the current state. Popping it leaves the previous state
            // on top, which Peek reads without removing.
            List<Dictionary<string, OperationData>> currentSequences = currentUndoableCommands.Pop().ToList();
            IEnumerable<Dictionary<string, OperationData>> beforeSequences = currentUndoableCommands.Peek();
            DetatchMakeCommand();
            operationSequenceTable.SetOperationDataForUndoRedo(beforeSequences);
            AttatchMakeCommand();
            // Example: a baseline plus changes X and Y gives undo [base, X, Y]. Undo applies X and
            // leaves undo [base, X] and redo [Y].
            currentRedoableCommands.Push(currentSequences);
            UpdateCondition();
            IsUndoRedoExecuting = false;
            return new AckNack();
        }  // Undo
        private AckNack UpdateCondition()
        {
            bool canRedo = currentRedoableCommands.Count > 0;
            // More than one entry is needed because the bottom entry is the baseline, not an
            // undoable change.
            bool canUndo = currentUndoableCommands.Count > 1;
            bool isEvent = false;
            if ( canRedo != CanRedo )
            {
                CanRedo = canRedo;
                isEvent = true;
            }
            if ( canUndo != CanUndo )
            {
                CanUndo = canUndo;
                isEvent = true;
            }
            // Listeners hear only of an actual flip in either flag, not of every call.
            if ( isEvent )
            {
                ConditionChanged?.Invoke();
            }

            return new AckNack();
        }

        // [イベント]
        public event System.Action ConditionChanged;

        // [メンバ変数]
        private readonly OperationSequenceTable operationSequenceTable;

        /// <summary>
        /// Stacks are kept per program number and stay after switching away, so returning to a
        /// program brings back its history.
        /// </summary>
        private Dictionary<int, Stack<IEnumerable<Dictionary<string, OperationData>>>> undoableCommandsTable
                            = new Dictionary<int, Stack<IEnumerable<Dictionary<string, OperationData>>>>();
        private Dictionary<int, Stack<IEnumerable<Dictionary<string, OperationData>>>> redoableCommandsTable
                            = new Dictionary<int, Stack<IEnumerable<Dictionary<string, OperationData>>>>();
        private Stack<IEnumerable<Dictionary<string, OperationData>>> currentUndoableCommands
                    = new Stack<IEnumerable<Dictionary<string, OperationData>>>();
        private Stack<IEnumerable<Dictionary<string, OperationData>>> currentRedoableCommands
                    = new Stack<IEnumerable<Dictionary<string, OperationData>>>();
        /// <summary>
        /// Set for the span of one Undo or Redo, and read by the guard at the start of both.
        /// </summary>
        private bool IsUndoRedoExecuting = false;
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode    classCode    = ClassCode.UndoRedoTable;
    }
}
