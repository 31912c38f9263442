/*
 * Presents one channel's display settings and the grid's visible row range to ScaleArea, and sends
 * selection and drag actions back to the domain models. Reads go straight to the channel and grid
 * models on each access, so nothing is cached here. Drags go through the shared selectable
 * collection, keyed by the channel's layer id.
 */
using System.Linq;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
	/// <summary>
	/// Targetにバインドされて目盛を描画するために必要な情報を公開する
	/// </summary>
	internal class ScaleAreaViewModel
	{
		private readonly ChannelModel channelModel;
		private readonly GridModel gridModel;
		private readonly SelectableModelCollection selectables;

		public ScaleAreaViewModel(
			ChannelModel channelModel,
			GridModel gridModel,
			SelectableModelCollection selectables)
		{
			this.channelModel = channelModel;
			this.gridModel = gridModel;
			this.selectables = selectables;
		}

		public bool Visible => channelModel.Visible;

		public bool Inverted => channelModel.Inverted;
		public int VisibleDivCount => gridModel.VisibleRows;
		public int StartDiv => gridModel.VisibleStartRow;
		public decimal OffsetValue => channelModel.OffsetValue;
		public float GroundDivs => channelModel.Divs;
		public decimal ScaleValue => channelModel.ScaleValue;
		/// <summary>
		/// Built as channel name, a space, the signal name, then the unit in square brackets.
		/// </summary>
		public string SignalText => channelModel.ChannelName + " " + channelModel.SignalName + "[" + channelModel.SignalUnit + "]";
		public System.Drawing.Color ChannelColor => channelModel.ChannelColor;
		public bool Selected => channelModel.Selected;
		/// <summary>
		/// divs is a relative move; a positive value moves the channel up the screen, as ScaleArea
		/// computes it.
		/// </summary>
		internal void Move(float divs) => selectables.MoveDivs(channelModel.LayerId, divs);
		internal void Deselect() => channelModel.Deselect();
		internal void Select() => channelModel.Select();
		internal void MultiSelect() => channelModel.MultiSelect();
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ScaleAreaViewModel;
	}
}
