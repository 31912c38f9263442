/*
 * For analog channels no conversion is done: ConvertToWaveDataPoints hands back the very array it
 * receives, so callers get the same instance, and null stays null.
 */
using System;

namespace WaveViewer.Domain
{
    /// <summary>
    /// アナログ信号用補間器
    /// </summary>
    internal class AnalogWaveInterpolator : IWaveInterpolator
    {
        private readonly GridModel gridModel;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.AnalogWaveInterpolator;

        public AnalogWaveInterpolator()
        {
        }

        public Tuple<float, float?>[] ConvertToWaveDataPoints(Tuple<float, float?>[] source)
        {
            // シンプルに元データを返す
            return source;
        }
    }
}
