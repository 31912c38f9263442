/*
 * The bottom measuring cursor. It differs from its base only in taking its colour from the
 * palette's BottomMeasureColor.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    internal class VerticalBottomMeasureModel : BasicVerticalMeasureModel
	{
		private readonly ColorPalette colorPalette;

        public VerticalBottomMeasureModel(VerticalLocationModel location, ColorPalette colorPalette, bool visible) : base(location, visible)
		{
			this.colorPalette = colorPalette;
        }

        /// <summary>
        /// Looked up in the palette on each access rather than stored at construction.
        /// </summary>
        public override Color MeasureColor => this.colorPalette.BottomMeasureColor;

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.VerticalBottomMeasureModel;
    }
}
