using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// A value measure cursor: a row position on the grid, shown or hidden with its pair.
    /// </summary>
    internal abstract class BasicVerticalMeasureModel
    {
        private readonly VerticalLocationModel location;

        protected BasicVerticalMeasureModel(VerticalLocationModel location, bool visible)
        {
            this.location = location;
            this.Visible = visible;
        }

        public abstract Color MeasureColor { get; }
        public float Divs => location.Divs;
        public bool Visible { get; private set; }

        public void SetVisible(bool visible) => Visible = visible;
        public void MoveTo(float divs) => location.MoveToDivs(divs);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.BasicVerticalMeasureModel;
    }
}
