/*
 * Where a parameter change came from; ValueRelationAddon reacts only to GuiEdit.
 */
namespace Parameter.Domain
{
    public enum OperateType
    {
        GuiEdit,
        ProgramSet,
        NotyfySynchro,
        ToDefault,
        Undo,
        Redo
    }
}
