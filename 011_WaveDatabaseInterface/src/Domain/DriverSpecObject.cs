namespace WaveDatabase.Domain
{
    /// <summary>
    /// What the controller's wave driver does: its sampling period and the samples a pass holds.
    /// </summary>
    public class DriverSpecObject
    {
        public decimal SamplingMillisec { get; set; }
        public int DataLength { get; set; }
    }
}
