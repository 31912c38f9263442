/*
 * Converts a horizontal measure's position between column divs and grid pixels, using the grid
 * model in both directions, and exposes the measure's visibility and colour.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class HorizontalMeasureAreaViewModel
    {
        private readonly GridModel gridModel;
        private readonly BasicHorizontalMeasureModel measure;

        public HorizontalMeasureAreaViewModel(GridModel gridModel, BasicHorizontalMeasureModel measure)
        {
            this.gridModel = gridModel;
            this.measure = measure;
        }

        public bool Visible => measure.Visible;
        public Color MeasureColor => measure.MeasureColor;
        public float Position(int left, int top, int width, int height) => gridModel.ColumnToX(measure.Divs, left, width);
        /// <summary>
        /// A drag pixel is turned into divs and given to the measure; Position maps it back to x at
        /// the next draw, so the cursor lands where the grid model puts that pixel.
        /// </summary>
        public void MoveTo(int pixel, int left, int top, int width, int height) => measure.MoveTo(gridModel.XToColumn(pixel, left, width));

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.HorizontalMeasureAreaViewModel;
    }
}
