/*
 * Lays out an optional icon and a row of coloured texts supplied by the subclass through Texts,
 * works out their size for the strip's layout and draws them at the stored location. ChangeFont
 * must be called before CalcSize or Draw, because both use the font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
    /// <summary>
    /// An info strip's text area: an optional icon and texts side by side, each in its colour.
    /// Takes no mouse input.
    /// </summary>
    internal abstract class InfoTextArea
    {
        const int padding = 3;
        const int gap = 12;
        private Font font;
        private int left;
        private int top;

        public int Height { get; internal set; }
        public int Width { get; private set; }
        protected abstract IEnumerable<Tuple<string, Color>> Texts { get; }
        protected virtual Icon Icon => null;

        internal void CalcSize()
        {
            // Height is one line of text, measured from "W". The icon is counted as a square of
            // that height followed by the gap.
            var h = TextRenderer.MeasureText("W", font).Height;
            int w = Icon == null ? 0 : h + gap;
            foreach (var t in Texts)
            {
                // Each text adds its width plus a 12-pixel gap, including the last one. For
                // example, an icon and two texts 50 and 40 wide at a line height of 15 give
                // 15+12+50+12+40+12 = 141, plus 6 for padding, so 147.
                w += TextRenderer.MeasureText(t.Item1, font).Width + gap;
            }
            Width = w + padding * 2;
            Height = h + padding * 2;
        }

        internal void ChangeFont(Font font) => this.font = font;
        internal void SetParentClientWidth(int width) { }
        internal void SetParentClientHeight(int height) { }
        internal void SetParentClientTop(int top) { }
        internal void SetParentClientLeft(int left) { }
        internal void Relocate(int left, int top)
        {
            this.left = left;
            this.top = top;
        }

        internal void Draw(Graphics g)
        {
            float x = left + padding;
            float y = top + padding;
            if (Icon != null)
            {
                g.DrawIcon(Icon, new Rectangle((int)x, (int)y, font.Height, font.Height));
                x += font.Height + gap;
            }
            foreach (var t in Texts)
            {
                using (var b = new SolidBrush(t.Item2))
                {
                    g.DrawString(t.Item1, font, b, x, y);
                }
                x += g.MeasureString(t.Item1, font).Width + gap;
            }
        }

        internal void MouseUp() { }
        internal bool MouseDown() => false;
        internal bool MouseMove(Point mousePoint) => false;
    }
}
