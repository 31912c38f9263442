namespace Parameter.Infrastracture
{
    /// <summary>
    /// Outbound report of whether undo and redo are currently possible.
    /// </summary>
    public interface IUndoRedoAdapter
    {
        void ChangeCondition(bool canUndo, bool canRedo);
    }
}
