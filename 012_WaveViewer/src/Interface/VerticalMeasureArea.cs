/*
 * Plugs a value measure cursor into the common measure area. The view model supplies visibility
 * and colour, converts the cursor's row into a y pixel for drawing, and converts a dragged y pixel
 * back into a row.
 */
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// A value (row) measure cursor in the grid.
    /// </summary>
    internal class VerticalMeasureArea : MeasureArea
    {
        private VerticalMeasureAreaViewModel vm;

        internal void SetViewModel(VerticalMeasureAreaViewModel vm) => this.vm = vm;

        protected override bool Visible => vm.Visible;
        protected override Color MeasureColor => vm.MeasureColor;
        protected override bool MarksRow => true;
        protected override float Position => vm.Position(left, top, width, height);
        protected override void MoveTo(int pixel) => vm.MoveTo(pixel, left, top, width, height);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.VerticalMeasureArea;
    }
}
