/*
 * Turns the time and value measures into the texts, colours and visibility flags that the measure
 * info shows. Each property reads the underlying measure on every access, so the readings follow
 * cursor moves without any notification.
 */
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Both measures, as the measure info shows them.
    /// </summary>
    internal class MeasureModel
    {
        private readonly TimeMeasureModel time;
        private readonly ValueMeasureModel value;
        private readonly ColorPalette palette;

        public MeasureModel(TimeMeasureModel time, ValueMeasureModel value, ColorPalette palette)
        {
            this.time = time;
            this.value = value;
            this.palette = palette;
        }

        public bool TimeVisible => time.Visible;
        public string TimeText => "ΔT " + time.ValueText;
        public Color TimeColor => palette.InfoTextColor;
        public bool ValueVisible => value.Visible;
        /// <summary>
        /// The channel name, the ΔV reading and the unit are joined so that the unit follows the
        /// number directly.
        /// </summary>
        public string ValueText => $"{value.ChannelName} ΔV {value.ValueText}{value.Unit}";
        public Color ValueColor => value.MeasureChannelColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.MeasureModel;
    }
}
