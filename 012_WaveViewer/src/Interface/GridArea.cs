/*
 * Draws the plot background, dotted division lines, short step ticks along the two centre lines
 * and a frame, then draws its contents clipped to the plot. Relocate, Resize and ChangeFont store
 * their values and pass them to every content. A content added later gets the current font at Add,
 * but no location or size until the next Relocate or Resize. Mouse events go to the contents, and
 * each one reports whether it takes them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace WaveViewer.Interface
{
    /// <summary>
    /// The plot: the grid of the visible rows and columns, with step ticks on the centre lines,
    /// and its contents (waves back to front, then the measure cursors) clipped to it.
    /// </summary>
    internal class GridArea
    {
        internal int Width { get; private set; }
        internal int Height { get; private set; }
        internal int Top { get; private set; }
        internal int Left { get; private set; }

        private GridAreaViewModel vm;
        private Font font;
        private readonly List<IGridContentArea> contents = new List<IGridContentArea>();

        internal void SetViewModel(GridAreaViewModel vm) => this.vm = vm;

        internal void Add(IGridContentArea content)
        {
            contents.Add(content);
            // The font is null until the first ChangeFont, so a content added before that receives
            // null here.
            content.ChangeFont(font);
        }

        internal void Relocate(int left, int top)
        {
            Left = left;
            Top = top;
            contents.ForEach(c => c.SetGridLocation(left, top));
        }

        internal void Resize(int width, int height)
        {
            Width = width;
            Height = height;
            contents.ForEach(c => { c.SetGridWidth(width); c.SetGridHeight(height); });
        }

        internal void ChangeFont(Font font)
        {
            this.font = font;
            contents.ForEach(c => c.ChangeFont(font));
        }

        internal void Draw(Graphics g)
        {
            using (var back = new SolidBrush(vm.BackColor))
            using (var frame = new Pen(vm.GridColor))
            using (var line = new Pen(vm.GridColor) { DashStyle = DashStyle.Dot })
            {
                g.FillRectangle(back, Left, Top, Width, Height);
                int rows = vm.VisibleRows;
                int cols = vm.VisibleColumns;
                // Starts at 1 and stops before cols, so no dotted line is drawn over the frame
                // edges; for example, 10 columns give 9 lines.
                for (int i = 1; i < cols; i++)
                {
                    float x = Left + (float)Width * i / cols;
                    g.DrawLine(line, x, Top, x, Top + Height);
                }
                for (int i = 1; i < rows; i++)
                {
                    float y = Top + (float)Height * i / rows;
                    g.DrawLine(line, Left, y, Left + Width, y);
                }
                float cx = Left + Width / 2f;
                float cy = Top + Height / 2f;
                // Ticks split each column into StepsPerColumn steps; for example, 10 columns with
                // 5 steps give 49 ticks, each 4 pixels long, across the horizontal centre line.
                int colSteps = cols * vm.StepsPerColumn;
                for (int i = 1; i < colSteps; i++)
                {
                    float x = Left + (float)Width * i / colSteps;
                    g.DrawLine(frame, x, cy - 2, x, cy + 2);
                }
                int rowSteps = rows * vm.StepsPerRow;
                for (int i = 1; i < rowSteps; i++)
                {
                    float y = Top + (float)Height * i / rowSteps;
                    g.DrawLine(frame, cx - 2, y, cx + 2, y);
                }
                g.DrawRectangle(frame, Left, Top, Width, Height);
            }
            var clip = g.Clip;
            // One pixel wider and taller than the plot, so contents can still draw on the frame's
            // right and bottom lines at Left+Width and Top+Height.
            g.SetClip(new Rectangle(Left, Top, Width + 1, Height + 1));
            // Waves draw from the highest z-order down, so lower orders end up in front. Any
            // content that is not a WaveLineArea sorts as -1, after waves whose z-order is 0 or
            // more.
            foreach (var c in contents.OrderByDescending(c => (c as WaveLineArea)?.ZOrder ?? -1))
            {
                c.Draw(g);
            }
            // Restores the caller's clip, so later drawing outside the plot is not cut off.
            g.Clip = clip;
        }

        /// <summary>
        /// Every content is told of the move, so each keeps its own hover state.
        /// </summary>
        internal bool MouseMove(Point mousePoint) => contents.Select(c => c.MouseMove(mousePoint)).ToList().Any(b => b);
        internal void MouseUp() => contents.ForEach(c => c.MouseUp());
        /// <summary>
        /// Any stops at the first content that takes the press, so contents later in the list do
        /// not receive it.
        /// </summary>
        internal bool MouseDown() => contents.Any(c => c.MouseDown());

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.GridArea;
    }
}
