using System.Drawing;
using System.Linq;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class WaveLineAreaViewModel
    {
        private readonly GridModel gridModel;
        private readonly ChannelModel channel;

        public WaveLineAreaViewModel(GridModel gridModel, ChannelModel channel)
        {
            this.gridModel = gridModel;
            this.channel = channel;
        }

        public bool Visible => channel.Visible;
        public Color ChannelColor => channel.ChannelColor;
        public int ZOrder => channel.ZOrder;
        public bool SignalNameVisible => channel.SignalNameVisible;
        public string SignalText => channel.ChannelName + " " + channel.SignalName;

        /// <summary>
        /// The wave in pixels of an area of the given place and size; a missing sample is null.
        /// The samples stand on the channel's ground, upside down when inverted.
        /// </summary>
        public PointF?[] GetPoints(int left, int top, int width, int height)
        {
            var sign = channel.Inverted ? -1 : 1;
            return channel.GetWaveDataPoints().Select(p => p.Item2 == null ? (PointF?)null : new PointF(
                gridModel.ColumnToX(p.Item1, left, width),
                gridModel.RowToY(channel.Divs + sign * p.Item2.Value, top, height))).ToArray();
        }

        public float GroundY(int top, int height) => gridModel.RowToY(channel.Divs, top, height);

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveLineAreaViewModel;
    }
}
