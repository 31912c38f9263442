using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The viewer's state text (e.g. running or stopped); its colour comes from the palette.
    /// </summary>
    internal class StateModel
    {
        private readonly ColorPalette palette;

        public StateModel(ColorPalette palette)
        {
            this.palette = palette;
        }

        public string Text { get; private set; } = "";
        public Color StateTextColor => palette.StateTextColor;

        public void ChangeText(string text) => Text = text;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.StateModel;
    }
}
