/*
 * Lists the kinds of operation behind a change; ValueRelationAddon reacts only to GuiEdit.
 */
namespace OperationData.Domain
{
    public enum OperateType
    {
        GuiEdit,
        ProgramSet,
        NotyfySynchro,
        ToDefault,
        Undo,
        Redo
    };
}
