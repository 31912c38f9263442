/*
 * Connects the shared measure-area behaviour to a horizontal cursor by sending visibility, colour,
 * x position and drags to its view model. MarksRow is false for this column cursor. The inherited
 * left, top, width and height are passed on for each pixel conversion.
 */
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// A time (column) measure cursor in the grid.
    /// </summary>
    internal class HorizontalMeasureArea : MeasureArea
    {
        private HorizontalMeasureAreaViewModel vm;

        internal void SetViewModel(HorizontalMeasureAreaViewModel vm) => this.vm = vm;

        protected override bool Visible => vm.Visible;
        protected override Color MeasureColor => vm.MeasureColor;
        protected override bool MarksRow => false;
        protected override float Position => vm.Position(left, top, width, height);
        protected override void MoveTo(int pixel) => vm.MoveTo(pixel, left, top, width, height);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.HorizontalMeasureArea;
    }
}
