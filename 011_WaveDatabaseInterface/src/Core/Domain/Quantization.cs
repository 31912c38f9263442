using System;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// How a signal's value is held as an integer by the controller: one count is Resolution.
    /// </summary>
    public class Quantization
    {
        public Quantization(decimal resolution)
        {
            Resolution = resolution;
        }

        public decimal Resolution { get; }

        /// <summary>
        /// Rounds to the nearest count, halves away from zero.
        /// </summary>
        public int Encode(decimal value)
        {
            return (int)Math.Round(value / Resolution, MidpointRounding.AwayFromZero);
        }

        public decimal Decode(int count)
        {
            return count * Resolution;
        }
    }
}
