/*
 * Measures the value difference between a top and a bottom cursor on one chosen channel. ValueText
 * turns the gap between the cursors' division positions into the channel's value and display text.
 * Visibility is held here and pushed to both cursor models. Channel and visibility changes raise
 * events.
 */
using System;
using System.Drawing;

namespace WaveViewer.Domain
{
	
    internal class ValueMeasureModel
    {
		private readonly ChannelModel defaultMeasureChannel;

		private Color measureColor;
        private ChannelModel measureChannel;
		private bool visible;

		private BasicVerticalMeasureModel topMeasure;
		private BasicVerticalMeasureModel bottomMeasure;

		public event Action<string> MeasureChannnelChanged;
		public event Action<bool> VisibleChanged;

		public ValueMeasureModel(ChannelModel defaultMeasureChannel, VerticalLocationModel bottom, VerticalLocationModel top, ColorPalette colorPalette)
        {
			this.defaultMeasureChannel = defaultMeasureChannel;
			this.measureChannel = defaultMeasureChannel;
			this.visible = false;

			// Both cursors start hidden, because visible is false at this point.
			this.topMeasure = new VerticalTopMeasureModel(top, colorPalette, this.visible);
			this.bottomMeasure = new VerticalBottomMeasureModel(bottom, colorPalette, this.visible);
		}

		public BasicVerticalMeasureModel TopMeasure => this.topMeasure;
		public BasicVerticalMeasureModel BottomMeasure => this.bottomMeasure;
		public bool Visible 
		{
			get { return this.visible; }
			private set
            {
				this.visible = value;
                VisibleChanged?.Invoke(this.visible);
            }
		}
		public Color MeasureChannelColor => this.measureChannel.ChannelColor;
		public string ChannelName => this.measureChannel.ChannelName;
		public string ChannelKey => this.measureChannel.Key;
		public string ValueText
		{
			get 
			{ 
				// Top minus bottom, so the result is negative when the top cursor's Divs is
				// smaller than the bottom's.
				decimal relativeValue = this.measureChannel.ConvertRelativeDivsToValue(this.topMeasure.Divs - this.bottomMeasure.Divs);
				return this.measureChannel.ConvertValueToDisplayText(relativeValue);
			} 
		}
		public string Unit => this.measureChannel.SignalUnit;

		public void ChangeMeasureChannel(ChannelModel channelModel)
        {
			this.measureChannel = channelModel;
			// The event carries the new channel's key, not its name.
			MeasureChannnelChanged?.Invoke(this.ChannelKey);
        }

		public void ToggleVisible()
        {
			Visible = visible == false;
			this.topMeasure.SetVisible(visible);
			this.bottomMeasure.SetVisible(visible);
        }

		/// <summary>
		/// The Visible setter raises VisibleChanged before the cursors are updated, and it does so
		/// even when the value is unchanged.
		/// </summary>
		public void ChangeVisible(bool visible)
        {
			this.Visible = visible;
			this.topMeasure.SetVisible(visible);
			this.bottomMeasure.SetVisible(visible);
        }

		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ValueMeasureModel;
    }
}
