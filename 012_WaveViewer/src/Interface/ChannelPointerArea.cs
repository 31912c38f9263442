/*
 * Draws a channel's pointer as a five-point arrow just inside the right edge of its parent area,
 * at the channel's ground row. It turns mouse input into selection and drag moves through its view
 * model. SetViewModel and the parent size and location setters must be called before drawing or
 * hit-testing. MouseMove records the hover state and, during a drag, moves the channel. MouseDown
 * starts a drag only when the last move was over the pointer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Marker at the left edge of the plot showing a channel's ground, kept at the edge when the
    /// ground is outside the visible rows. Dragging it moves the channel.
    /// </summary>
    internal class ChannelPointerArea : IVerticalPointer
    {
        int parentHeight;
        int parentWidth;
        int parentTop;
        int parentLeft;
        bool isMouseHover;
        bool nowDragging;
        private ChannelPointerAreaViewModel vm;

        const int margin = 2;
        const int pointerWidth = 10;
        const int pointerHeight = 10;
        const int pointerPadding = 1;

        /// <summary>
        /// The pointer plus padding and margin on both sides: 10 + 2 + 4 = 16 pixels.
        /// </summary>
        public int Width => pointerWidth + (pointerPadding * 2) + (margin * 2);
        public int ZOrder => vm.ZOrder;

        /// <summary>
        /// Clamps the ground row's y to the parent's top and bottom, so a ground above or below the
        /// visible rows leaves the pointer at the nearest edge.
        /// </summary>
        private float PointerY => Math.Max(parentTop, Math.Min(parentTop + parentHeight, vm.Y(parentTop, parentHeight)));

        private PointF[] CreatePoints(float right, float y)
        {
            // The tip points right. Because pointerWidth / 2 is integer division (5), the shape is
            // a 5-pixel-wide block behind a 5-pixel triangle, 10 pixels tall.
            float tip = right - margin - pointerPadding;
            return new PointF[]
            {
                new PointF(tip, y),
                new PointF(tip - pointerWidth / 2, y - pointerHeight / 2),
                new PointF(tip - pointerWidth, y - pointerHeight / 2),
                new PointF(tip - pointerWidth, y + pointerHeight / 2),
                new PointF(tip - pointerWidth / 2, y + pointerHeight / 2)
            };
        }

        /// <summary>
        /// Used as both the hit box and the selection frame: the 10 by 10 pointer grown by one
        /// pixel of padding on each side, giving 12 by 12, centred on PointerY.
        /// </summary>
        private RectangleF CreatePointerRectangle() =>
            new RectangleF(parentLeft + parentWidth - margin - pointerWidth - pointerPadding * 2, PointerY - pointerHeight / 2 - pointerPadding,
                pointerWidth + pointerPadding * 2, pointerHeight + pointerPadding * 2);

        public void Draw(Graphics g)
        {
            // A hidden channel draws nothing, and MouseMove also treats it as not hovered.
            if (vm.Visible == false) { return; }
            var points = CreatePoints(parentLeft + parentWidth, PointerY);
            using (var brush = new SolidBrush(vm.ChannelColor))
            using (var pen = new Pen(vm.BackColor))
            {
                g.FillPolygon(brush, points);
                g.DrawPolygon(pen, points);
            }
            if (vm.Selected)
            {
                using (var pen = new Pen(vm.ChannelColor) { DashStyle = DashStyle.Dash })
                {
                    var r = CreatePointerRectangle();
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
        }

        public bool MouseMove(Point mousePoint)
        {
            // Returns true while hovering or dragging, so the caller knows this pointer is
            // handling the mouse.
            isMouseHover = vm.Visible && CreatePointerRectangle().Contains(mousePoint);
            if (nowDragging)
            {
                // Dragging continues outside the hit box until MouseUp.
                vm.MoveTo(mousePoint.Y, parentTop, parentHeight);
            }
            return isMouseHover || nowDragging;
        }

        public bool MouseDown()
        {
            if (isMouseHover)
            {
                nowDragging = true;
                // A Ctrl-click on an unselected pointer adds it to its layer's selection, and a
                // Ctrl-click on a selected pointer deselects it. A plain click on a selected
                // pointer keeps the selection, so the whole group can be dragged.
                bool control = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                if (vm.Selected == false)
                {
                    if (control) { vm.MultiSelect(); } else { vm.Select(); }
                }
                else if (control)
                {
                    vm.Deselect();
                }
            }
            return nowDragging;
        }

        public void MouseUp() => nowDragging = false;
        public void CalcWidth(Graphics g) { }
        public void SetParentWidth(int width) => parentWidth = width;
        public void SetParentHeight(int height) => parentHeight = height;
        public void SetParentLocation(int left, int top) { parentLeft = left; parentTop = top; }
        public void ChangeFont(Font font) { }
        public void MouseClick(Point mousePoint) { }
        public void SelectArea(Rectangle rectangle) { }
        internal void SetViewModel(ChannelPointerAreaViewModel vm) => this.vm = vm;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.ChannelPointerArea;
    }
}
