namespace WaveViewer.Domain
{
    /// <summary>
    /// The viewer's time axis: the time one screen width holds, spread over the grid's columns,
    /// and the factor and unit its texts are shown with.
    /// </summary>
    internal class TimeScale
    {
        private readonly GridModel gridModel;
        private decimal screenTime;
        private decimal incrementValue = 1;

        public TimeScale(GridModel gridModel)
        {
            this.gridModel = gridModel;
        }

        public string Unit { get; private set; } = "";

        /// <summary>
        /// One per division until a time scale is set.
        /// </summary>
        public decimal TimePerDiv => screenTime == 0 || gridModel.MaxColumns == 0 ? 1 : screenTime / gridModel.MaxColumns;

        public float ConvertToDivs(decimal time) => (float)(time / TimePerDiv);
        public decimal ConvertToTime(float divs) => (decimal)divs * TimePerDiv;
        public string ConvertToText(decimal time) => (time * incrementValue).ToString("0.####") + Unit;

        public void ChangeTimeScale(decimal timeScale, decimal incrementValue, string unit)
        {
            this.screenTime = timeScale;
            this.incrementValue = incrementValue;
            this.Unit = unit;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.TimeScale;
    }
}
