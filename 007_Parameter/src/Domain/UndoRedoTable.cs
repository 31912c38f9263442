/*
 * Keeps undo and redo history for one ParameterTable as two stacks of UndoRedoCommand, each
 * holding the before and after images of one update. The constructor subscribes to
 * ParameterUpdated, so each update notification becomes an undoable command and empties the redo
 * stack. Undo and Redo replay a command's images through ChangeParameter with that subscription
 * removed, then move the command to the other stack. After each change, UpdateCondition recomputes
 * CanUndo and CanRedo and raises ConditionChanged only when one of them flips.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Parameter.Domain
{
    class UndoRedoTable
    {
        private enum ErrorList
        {
            REDO_REDOSTACK_EMPTY,
            UNDO_UNDOSTACK_EMPTY
        }

        Stack<UndoRedoCommand> undoableCommands = new Stack<UndoRedoCommand>();
        Stack<UndoRedoCommand> redoableCommands = new Stack<UndoRedoCommand>();

        readonly static AssemblyCode assemblyCode = AssemblyCode.Code;
        readonly static ClassCode classCode = ClassCode.UndoRedoTable;

        readonly ParameterTable parameterTable;

        public event Action ConditionChanged;

        public UndoRedoTable(ParameterTable parameterTable)
        {
            this.parameterTable = parameterTable;
            this.parameterTable.ParameterUpdated += MakeUndoRedoCommand;
        }

        /// <summary>
        /// Handler for ParameterUpdated; the table gets back UpdateCondition's AckNack.
        /// </summary>
        private AckNack MakeUndoRedoCommand(ParameterBeforeAfterImages[] obj)
        {
            UndoRedoCommand temp = new UndoRedoCommand(
                from o in obj
                select o.Before,
                from o in obj
                select o.After);

            // A new edit drops the redo history: after an Undo and then an edit, Redo reports
            // REDO_REDOSTACK_EMPTY.
            this.redoableCommands.Clear();
            this.undoableCommands.Push(temp);

            return this.UpdateCondition();
        }

        private void AttatchMakeCommand()
        {
            this.parameterTable.ParameterUpdated += this.MakeUndoRedoCommand;
        }

        private void DetatchMakeCommand()
        {
            this.parameterTable.ParameterUpdated -= this.MakeUndoRedoCommand;
        }

        internal bool CanUndo { get; private set; }
        internal bool CanRedo { get; private set; }

        internal AckNack AddCommand(UndoRedoCommand command)
        {
            this.redoableCommands.Clear();
            this.undoableCommands.Push(command);

            this.UpdateCondition();

            return new AckNack();
        }

        internal AckNack Redo()
        {
            if (!this.CanRedo)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.REDO_REDOSTACK_EMPTY));
            }

            var cmd = this.redoableCommands.Pop();

            // Detached so the replay's own ParameterUpdated does not push a new command and clear
            // the redo stack; it is reattached right after.
            this.DetatchMakeCommand();    
            var images = cmd.After;

            this.parameterTable.ChangeParameter(OperateType.Redo, images);
            this.AttatchMakeCommand();

            this.undoableCommands.Push(cmd);

            this.UpdateCondition();

            return new AckNack();
        }

        internal AckNack Undo()
        {
            if (!this.CanUndo)
            {
                return new AckNack(new Error(assemblyCode, classCode, (byte)ErrorList.UNDO_UNDOSTACK_EMPTY));
            }

            var cmd = this.undoableCommands.Pop();

            this.DetatchMakeCommand();       
            // Last to first, so a key changed twice in one command (an edit, then a rule) ends at
            // its first before image.
            var images = cmd.Before.Reverse();

            this.parameterTable.ChangeParameter(OperateType.Undo, images);
            this.AttatchMakeCommand();

            this.redoableCommands.Push(cmd);

            this.UpdateCondition();

            return new AckNack();
        }

        /// <summary>
        /// Update Condition and publish event
        /// </summary>
        private AckNack UpdateCondition()
        {
            // Example: a first edit moves the undo count from 0 to 1, so CanUndo flips and
            // ConditionChanged fires; a second edit leaves both flags as they are and raises
            // nothing.
            bool current_canRedo = this.redoableCommands.Count > 0;
            bool current_canUndo = this.undoableCommands.Count > 0;
            bool changed = false;

            if (current_canRedo != this.CanRedo)
            {
                this.CanRedo = current_canRedo;
                changed = true;
            }

            if (current_canUndo != this.CanUndo)
            {
                this.CanUndo = current_canUndo;
                changed = true;
            }

            if (changed)
            {
                this.ConditionChanged?.Invoke();
            }

            return new AckNack();
        }
    }

}
