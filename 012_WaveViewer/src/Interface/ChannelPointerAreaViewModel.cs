using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Exposes a channel's ground position and selection commands to its pointer.
    /// </summary>
    internal class ChannelPointerAreaViewModel
    {
        private readonly ChannelModel channel;
        private readonly GridModel gridModel;
        private readonly SelectableModelCollection selectables;

        public ChannelPointerAreaViewModel(ChannelModel channel, GridModel gridModel, SelectableModelCollection selectables)
        {
            this.channel = channel;
            this.gridModel = gridModel;
            this.selectables = selectables;
        }

        public bool Visible => channel.Visible;
        public Color ChannelColor => channel.ChannelColor;
        public Color BackColor => gridModel.BackColor;
        public int ZOrder => channel.ZOrder;
        public bool Selected => channel.Selected;
        public float Y(int top, int height) => gridModel.RowToY(channel.Divs, top, height);

        /// <summary>
        /// Moves the selection of the channel's layer so that the channel lands on the row at y.
        /// </summary>
        internal void MoveTo(int y, int top, int height) =>
            selectables.MoveDivs(channel.LayerId, gridModel.YToRow(y, top, height) - channel.Divs);
        internal void Select() => channel.Select();
        internal void MultiSelect() => channel.MultiSelect();
        internal void Deselect() => channel.Deselect();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ChannelPointerAreaViewModel;
    }
}
