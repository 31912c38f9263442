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
        internal void MoveSelected(int layerId, float divs) => selectables.MoveDivs(layerId, divs);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LeftPointerAreaViewModel;
    }
}
