/*
 * Stores one channel's sampled values and times and turns them into drawable points.
 * UpdateWaveData replaces the samples and raises WaveDataUpdated. GetWaveDataPoints then maps each
 * time to horizontal divisions through the time scale, and maps each value, minus the offset and
 * divided by the scale, to vertical divisions. The resulting array goes to the interpolator.
 * UpdateWaveData must run before points are requested, and ScaleValue must be nonzero.
 */
using System;

namespace WaveViewer.Domain
{
	internal class WaveModel : IWaveModel
	{
		private readonly GridModel gridModel;
		private readonly int maxDataLength;
		private readonly IWaveInterpolator interpolator;
		private readonly TimeScale timeScale;

		private decimal?[] values;
		private decimal[] times;

		public event Action WaveDataUpdated;

		public WaveModel(GridModel gridModel, int maxDataLength, IWaveInterpolator interpolator, TimeScale timeScale)
		{
			this.gridModel = gridModel;
			this.maxDataLength = maxDataLength;
			this.interpolator = interpolator;
			this.timeScale = timeScale;
			// values gets its full capacity from the start, while times stays unset until
			// UpdateWaveData.
			this.values = new decimal?[maxDataLength];
		}

		public int MaxDataLength => this.maxDataLength;

		public Tuple<float, float?>[] GetWaveDataPoints()
		{
			int pointCount = Math.Min(this.maxDataLength, this.times.Length);
			Tuple<float, float?>[] points = new Tuple<float, float?>[pointCount];

			for (int i = 0; i < pointCount; i++)
			{
				// Only as many points as there are times are built, up to maxDataLength.
				decimal currentTime = times[i];
				float divs = this.timeScale.ConvertToDivs(currentTime);

				decimal? value = this.values[i];
				// A missing sample stays null, so the point keeps its time but has no height.
				float? divValue = null;
				if (value != null)
				{
					decimal offsetValue = value.Value - this.OffsetValue;
					// Example: value 3.5, offset 0.5 and scale 0.5 give 3.0 / 0.5 = 6 divisions.
					divValue = (float)(offsetValue / this.ScaleValue);
				}

				points[i] = new Tuple<float, float?>(divs, divValue);
			}

			return this.interpolator.ConvertToWaveDataPoints(points);
		}

		internal void ClearWaveData()
		{
			this.values = new decimal?[this.maxDataLength];
		}

		internal decimal ConvertToValue(float divs)
		{
			// Multiplies by the scale only, with no offset. For example, 2.5 divs at scale 0.2
			// gives 0.5.
			return (decimal)divs * this.ScaleValue;
		}
		internal float ConvertToDivs(decimal level)
		{
			return (float)(level / ScaleValue);
		}

		public decimal ScaleValue { get; private set; }
		public decimal OffsetValue { get; private set; }
		public string SignalName { get; private set; }
		public string SignalUnit { get; private set; }

		public string GetValueText(int index)
        {
			// Indexes outside the capacity, and empty samples, yield null rather than text.
			if(index < 0 || this.maxDataLength <= index)
            {
				return null;
            }

			decimal? value = this.values[index];
			if (value == null)
			{
				return null;
			}

			decimal realValue = value.Value;
			return this.ConvertValueToDisplayText(realValue);
		}

		public string ConvertValueToDisplayText(decimal value)
        {
			// Scales of 10 or more print whole numbers. Smaller scales use the scale's own decimal
			// places, so 0.25 gives two decimals.
			if (this.ScaleValue >= 10)
			{
				return value.ToString("f0");
			}
			else
			{
				// From http://stackoverflow.com/questions/5477107/get-precision-of-a-decimal-type-in-net
				int precision = (decimal.GetBits(this.ScaleValue)[3] >> 16) & 0x0000000F;
				// A scale with no decimal places, such as 5, still gets one decimal, so 3 shows as
				// 3.0.
				precision = (precision == 0) ? 1 : precision;
				return (value).ToString(string.Format("F{0}", precision));
			}
		}

		public void UpdateWaveData(decimal[] values, decimal[] times)
		{
			// The caller's array reference is kept as is, neither copied nor trimmed.
			this.times = times;

			// A fresh array clears old samples. Input beyond maxDataLength is dropped, and shorter
			// input leaves the remaining slots null.
			this.values = new decimal?[this.maxDataLength];

			int loopIndex = Math.Min(values.Length, this.values.Length);
			for (int i = 0; i < loopIndex; i++)
			{
				this.values[i] = values[i];
			}

			this.WaveDataUpdated?.Invoke();
		}
		public void UpdateScale(decimal valuePerDivision)
		{
			this.ScaleValue = valuePerDivision;
		}
		public void UpdateSignalName(string name)
		{
			this.SignalName = name;
		}
		public void UpdateSignalUnit(string unit)
		{
			this.SignalUnit = unit;
		}
		public void UpdateOffset(decimal offsetValue)
		{
			this.OffsetValue = offsetValue;
		}

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.WaveModel;
	}
}
