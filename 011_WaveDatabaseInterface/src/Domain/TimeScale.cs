using WaveDatabase.Core.Domain;

namespace WaveDatabase.Domain
{
    /// <summary>
    /// A time per division, and the dividing ratio the controller samples with on it: one sample
    /// every DividingRatio sampling periods.
    /// </summary>
    public class TimeScale
    {
        public TimeScale(Scale scale, int dividingRatio)
        {
            Scale = scale;
            DividingRatio = dividingRatio;
        }

        public Scale Scale { get; }
        public int DividingRatio { get; }
    }
}
