/*
 * Immutable records, each keyed by a string: a scale with its display text and value, a time scale
 * that adds the time one sample takes, and a signal with its id, text and unit.
 */
namespace WaveDatabase.Domain
{
    public class ScaleItem
    {
        public ScaleItem(string key, string displayValue, decimal scaleValue)
        {
            Key = key;
            DisplayValue = displayValue;
            ScaleValue = scaleValue;
        }

        public string Key { get; }
        public string DisplayValue { get; }
        public decimal ScaleValue { get; }
    }

    public class TimeScaleItem : ScaleItem
    {
        /// <summary>
        /// Passes the shared scale fields to ScaleItem; this class keeps only the milliseconds per
        /// sample.
        /// </summary>
        public TimeScaleItem(string key, string displayValue, decimal scaleValue, decimal millisecPerSample) : base(key, displayValue, scaleValue)
        {
            MillisecPerSample = millisecPerSample;
        }

        public decimal MillisecPerSample { get; }
    }

    public class SignalItem
    {
        public SignalItem(string key, int id, string text, string unitTxt)
        {
            Key = key;
            Id = id;
            Text = text;
            UnitTxt = unitTxt;
        }

        public string Key { get; }
        public int Id { get; }
        public string Text { get; }
        public string UnitTxt { get; }
    }
}
