/*
 * Gives the pointer strip one command, which clears the selection through DeselectAll on the
 * collection passed in at construction.
 */
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class LeftPointerAreaViewModel
    {
        private readonly SelectableModelCollection selectables;

        public LeftPointerAreaViewModel(SelectableModelCollection selectables)
        {
            this.selectables = selectables;
        }

        internal void Deselect() => selectables.DeselectAll();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LeftPointerAreaViewModel;
    }
}
