/*
 * Read side of a wave: scaled points, per-sample text and an update event.
 */
using System;

namespace WaveViewer.Domain
{
	internal interface IWaveModel
	{
		decimal ScaleValue { get; }

		event Action WaveDataUpdated;

		Tuple<float, float?>[] GetWaveDataPoints();
		string GetValueText(int index);
	}
}
