/*
 * Base for a dashed measure cursor inside the grid rectangle given by SetGridLocation,
 * SetGridWidth and SetGridHeight. Subclasses supply its visibility, colour, orientation and pixel
 * position, and how a pixel moves it. MouseMove marks a hover when the pointer is within hitRange
 * pixels of the line. MouseDown starts a drag only from a hover, and later MouseMoves pass the
 * pointer's pixel to MoveTo until MouseUp.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WaveViewer.Interface
{
    /// <summary>
    /// A measure cursor drawn as a dashed line across the grid, dragged along the other axis.
    /// </summary>
    internal abstract class MeasureArea : IGridContentArea
    {
        /// <summary>
        /// Pixels on either side of the line that still count as a hit.
        /// </summary>
        const int hitRange = 3;
        protected int left;
        protected int top;
        protected int width;
        protected int height;
        private bool isMouseHover;
        private bool nowDragging;

        protected abstract bool Visible { get; }
        protected abstract Color MeasureColor { get; }
        /// <summary>
        /// True for a cursor that marks a row (a horizontal line).
        /// </summary>
        protected abstract bool MarksRow { get; }
        /// <summary>
        /// The line's pixel along the axis it moves on.
        /// </summary>
        protected abstract float Position { get; }
        protected abstract void MoveTo(int pixel);

        public void Draw(Graphics g)
        {
            if (Visible == false) { return; }
            using (var pen = new Pen(MeasureColor) { DashStyle = DashStyle.Dash })
            {
                if (MarksRow)
                {
                    g.DrawLine(pen, left, Position, left + width, Position);
                }
                else
                {
                    g.DrawLine(pen, Position, top, Position, top + height);
                }
            }
        }

        public bool MouseMove(Point mousePoint)
        {
            int along = MarksRow ? mousePoint.Y : mousePoint.X;
            // A hover needs the cursor to be visible and the pointer to be inside the grid; for
            // example, a line at 100 is hit from 97 to 103.
            isMouseHover = Visible && new Rectangle(left, top, width, height).Contains(mousePoint) && Math.Abs(along - Position) <= hitRange;
            if (nowDragging)
            {
                // While dragging, the pointer may leave the grid or the hit range and the line
                // still follows it.
                MoveTo(along);
            }
            return isMouseHover || nowDragging;
        }

        public void MouseUp() => nowDragging = false;
        public bool MouseDown()
        {
            nowDragging = isMouseHover;
            return nowDragging;
        }
        public void SetGridWidth(int width) => this.width = width;
        public void SetGridHeight(int height) => this.height = height;
        public void ChangeFont(Font font) { }
        public void SetGridLocation(int left, int top)
        {
            this.left = left;
            this.top = top;
        }
    }
}
