using System;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Reads the time between a left and a right cursor.
    /// </summary>
    internal class TimeMeasureModel
    {
        private readonly TimeScale timeScale;
        private bool visible;

        public event Action<bool> VisibleChanged;

        public TimeMeasureModel(TimeScale timeScale, HorizontalLocationModel left, HorizontalLocationModel right, ColorPalette palette)
        {
            this.timeScale = timeScale;
            this.LeftMeasure = new HorizontalLeftMeasureModel(left, palette, visible);
            this.RightMeasure = new HorizontalRightMeasureModel(right, palette, visible);
        }

        public BasicHorizontalMeasureModel LeftMeasure { get; }
        public BasicHorizontalMeasureModel RightMeasure { get; }
        public bool Visible => visible;
        /// <summary>
        /// Right minus left, so the reading is negative when the right cursor lies left of the other.
        /// </summary>
        public string ValueText => timeScale.ConvertToText(timeScale.ConvertToTime(RightMeasure.Divs - LeftMeasure.Divs));

        public void ToggleVisible() => ChangeVisible(visible == false);

        public void ChangeVisible(bool visible)
        {
            this.visible = visible;
            VisibleChanged?.Invoke(visible);
            LeftMeasure.SetVisible(visible);
            RightMeasure.SetVisible(visible);
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TimeMeasureModel;
    }
}
