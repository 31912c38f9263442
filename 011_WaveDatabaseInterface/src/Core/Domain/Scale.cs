namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// One scale of a display: ScaleValue is the value of one division.
    /// </summary>
    public class Scale
    {
        public Scale(string key, string displayValue, decimal scaleValue)
        {
            Key = key;
            DisplayValue = displayValue;
            ScaleValue = scaleValue;
        }

        public string Key { get; }
        public string DisplayValue { get; }
        public decimal ScaleValue { get; }

        public decimal ConvertToValue(decimal divs)
        {
            return divs * ScaleValue;
        }

        public decimal ConvertToDivision(decimal value)
        {
            return value / ScaleValue;
        }
    }
}
