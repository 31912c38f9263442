using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Left cursor of the time measure; its colour is read from the palette on each access.
    /// </summary>
    internal class HorizontalLeftMeasureModel : BasicHorizontalMeasureModel
    {
        private readonly ColorPalette palette;

        public HorizontalLeftMeasureModel(HorizontalLocationModel location, ColorPalette palette, bool visible) : base(location, visible)
        {
            this.palette = palette;
        }

        public override Color MeasureColor => this.palette.LeftMeasureColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.HorizontalLeftMeasureModel;
    }
}
