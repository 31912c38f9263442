/*
 * The top measuring cursor. It differs from its base only in taking its colour from the palette's
 * TopMeasureColor.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    internal class VerticalTopMeasureModel : BasicVerticalMeasureModel
	{
		private readonly ColorPalette palette;

        public VerticalTopMeasureModel(VerticalLocationModel location, ColorPalette palette, bool visible) : base(location, visible)
		{
			this.palette = palette;
        }

		/// <summary>
		/// Looked up in the palette on each access rather than stored at construction.
		/// </summary>
		public override Color MeasureColor => this.palette.TopMeasureColor;

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.VerticalTopMeasureModel;
    }
}
