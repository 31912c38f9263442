/*
 * Receives whether undo and redo are currently available, as two flags.
 */
namespace OperationData.Infrastracture
{
    public interface IUndoRedoAdapter
    {
        void ChangeCondition(bool canUndo, bool canRedo);

    }
}
