using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Right cursor of the time measure; its colour is read from the palette on each access.
    /// </summary>
    internal class HorizontalRightMeasureModel : BasicHorizontalMeasureModel
    {
        private readonly ColorPalette palette;

        public HorizontalRightMeasureModel(HorizontalLocationModel location, ColorPalette palette, bool visible) : base(location, visible)
        {
            this.palette = palette;
        }

        public override Color MeasureColor => this.palette.RightMeasureColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.HorizontalRightMeasureModel;
    }
}
