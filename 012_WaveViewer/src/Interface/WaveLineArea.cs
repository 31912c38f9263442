/*
 * Draws one channel's wave as polylines in the grid and, when enabled, labels it at its ground
 * line. The setters store the grid's place and size, which are passed to the view model to turn
 * samples into pixel points. It takes no mouse input, so every mouse call reports no hit.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// One channel's wave in the grid, with its signal name at the ground line when shown.
    /// </summary>
    internal class WaveLineArea : IGridContentArea
    {
        private WaveLineAreaViewModel vm;
        private Font font;
        private int left;
        private int top;
        private int width;
        private int height;

        internal int ZOrder => vm.ZOrder;
        internal void SetViewModel(WaveLineAreaViewModel vm) => this.vm = vm;

        public void Draw(Graphics g)
        {
            if (vm.Visible == false) { return; }
            using (var pen = new Pen(vm.ChannelColor))
            {
                var line = new List<PointF>();
                foreach (var p in vm.GetPoints(left, top, width, height))
                {
                    // A null point is a gap: the points gathered so far are drawn and a new line
                    // starts, so A B null C D E gives two separate lines.
                    if (p != null)
                    {
                        line.Add(p.Value);
                        continue;
                    }
                    DrawLine(g, pen, line);
                }
                // Draws whatever points follow the last gap.
                DrawLine(g, pen, line);
                if (vm.SignalNameVisible)
                {
                    // The name sits 2 pixels in from the left and one font height above the ground
                    // line, so the text ends on that line; ChangeFont must have run first.
                    g.DrawString(vm.SignalText, font, pen.Brush, left + 2, vm.GroundY(top, height) - font.Height);
                }
            }
        }

        private static void DrawLine(Graphics g, Pen pen, List<PointF> line)
        {
            // A single point cannot form a line, so runs of one are dropped; the list is cleared
            // either way for the next run.
            if (line.Count > 1)
            {
                g.DrawLines(pen, line.ToArray());
            }
            line.Clear();
        }

        public bool MouseMove(Point mousePoint) => false;
        public void MouseUp() { }
        public bool MouseDown() => false;
        public void SetGridWidth(int width) => this.width = width;
        public void SetGridHeight(int height) => this.height = height;
        public void ChangeFont(Font font) => this.font = font;
        public void SetGridLocation(int left, int top)
        {
            this.left = left;
            this.top = top;
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveLineArea;
    }
}
