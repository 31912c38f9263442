/*
 * Translates a value measure's position between divisions and pixels through the grid model.
 * Position maps the measure's Divs to a y inside an area that starts at top and has the given
 * height, and MoveTo maps a y back to a row and hands it to the measure.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class VerticalMeasureAreaViewModel
    {
        private readonly GridModel gridModel;
        private readonly BasicVerticalMeasureModel measure;

        public VerticalMeasureAreaViewModel(GridModel gridModel, BasicVerticalMeasureModel measure)
        {
            this.gridModel = gridModel;
            this.measure = measure;
        }

        public bool Visible => measure.Visible;
        public Color MeasureColor => measure.MeasureColor;
        public float Position(int left, int top, int width, int height) => gridModel.RowToY(measure.Divs, top, height);
        public void MoveTo(int pixel, int left, int top, int width, int height) => measure.MoveTo(gridModel.YToRow(pixel, top, height));

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.VerticalMeasureAreaViewModel;
    }
}
