/*
 * Holds the viewer's colours as settable properties with fixed starting values, plus a map from
 * channel key to colour that ChannelModel reads on every ChannelColor access.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The viewer's colours: fixed ones for the background, grid, texts and measure cursors, and
    /// one per channel key.
    /// </summary>
    internal class ColorPalette
    {
        /// <summary>
        /// Keyed by channel key. AddChannelColor overwrites an existing entry, so it can also
        /// recolour a channel that already has a colour.
        /// </summary>
        private readonly Dictionary<string, Color> channelColors = new Dictionary<string, Color>();

        public Color BackColor { get; set; } = Color.Black;
        public Color GridColor { get; set; } = Color.DimGray;
        public Color InfoTextColor { get; set; } = Color.White;
        public Color StateTextColor { get; set; } = Color.LightGreen;
        public Color TopMeasureColor { get; set; } = Color.Orange;
        public Color BottomMeasureColor { get; set; } = Color.DeepSkyBlue;
        public Color LeftMeasureColor { get; set; } = Color.Orange;
        public Color RightMeasureColor { get; set; } = Color.DeepSkyBlue;

        public void AddChannelColor(string key, Color color) => channelColors[key] = color;
        /// <summary>
        /// There is no fallback colour: an unknown key throws KeyNotFoundException, which reaches
        /// callers through ChannelModel.ChannelColor.
        /// </summary>
        public Color GetChannelColor(string key) => channelColors[key];

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ColorPalette;
    }
}
