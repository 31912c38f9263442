/*
 * An immutable pair of the lowest and highest offset read for a scale collection.
 */
namespace WaveDatabase.Core.Domain
{
    public class OffsetRange
    {
        public OffsetRange(decimal min, decimal max)
        {
            Min = min;
            Max = max;
        }

        public decimal Min { get; }
        public decimal Max { get; }
    }
}
