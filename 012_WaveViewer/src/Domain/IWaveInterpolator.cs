/*
 * Turns built (division, value) points into the final point array that WaveModel returns.
 */
using System;

namespace WaveViewer.Domain
{
    internal interface IWaveInterpolator
	{
		Tuple<float, float?>[] ConvertToWaveDataPoints(Tuple<float, float?>[] source);
	}
}
