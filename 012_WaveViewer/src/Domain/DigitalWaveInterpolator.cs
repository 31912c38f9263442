using System;
using System.Collections.Generic;

namespace WaveViewer.Domain
{
    /// <summary>
    /// Interpolator for digital signals: a digital level holds until the next sample, so each sample gets a
    /// point at its time with the previous level before it, drawing steps.
    /// </summary>
    internal class DigitalWaveInterpolator : IWaveInterpolator
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.DigitalWaveInterpolator;

        public Tuple<float, float?>[] ConvertToWaveDataPoints(Tuple<float, float?>[] source)
        {
            var points = new List<Tuple<float, float?>>(source.Length * 2);
            for (int i = 0; i < source.Length; i++)
            {
                if (i > 0 && source[i - 1].Item2 != null && source[i].Item2 != null)
                {
                    points.Add(new Tuple<float, float?>(source[i].Item1, source[i - 1].Item2));
                }
                points.Add(source[i]);
            }
            return points.ToArray();
        }
    }
}
