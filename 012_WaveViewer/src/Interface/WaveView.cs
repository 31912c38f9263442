/*
 * Hosts the viewer's areas in one Windows Forms control and runs their whole cycle. Each render
 * first measures and places the areas, then draws them onto one Graphics, which is either the
 * paint surface or a bitmap for copying. Mouse events go out to every area, and any hover or press
 * change triggers a repaint. The view model drives repaints and copies through its two events. All
 * seven areas and the view model must be set before the first paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
    /// <summary>
    /// The viewer's control. It lays its areas out on every paint (top info, top pointer, then
    /// left scales, left pointers, grid and right scales, then bottom info), draws them, passes
    /// the mouse on to them, and moves the selected pointers with the arrow keys (a step, or a
    /// division with Shift).
    /// </summary>
    internal class WaveView : UserControl
    {
        private WaveViewModel vm;
        private LeftScaleArea leftScaleArea;
        private RightScaleArea rightScaleArea;
        private LeftPointerArea leftPointerArea;
        private GridArea gridArea;
        private TopInfoArea topInfoArea;
        private TopPointerArea topPointerArea;
        private BottomInfoArea bottomInfoArea;

        public WaveView()
        {
            // Double buffering avoids flicker while every area redraws. ResizeRedraw repaints the
            // whole control on each resize, because the layout depends on the client size.
            DoubleBuffered = true;
            ResizeRedraw = true;
            Font = new Font(FontFamily.GenericSansSerif, 9f);
        }

        internal void SetViewModel(WaveViewModel vm)
        {
            this.vm = vm;
            BackColor = vm.BackColor;
            // Model changes ask for a repaint, and copy requests are answered with a fresh bitmap
            // of the current view.
            vm.UpdateRequested += Invalidate;
            vm.CopyRequested += CreateImage;
        }

        internal void Set(LeftScaleArea area) => leftScaleArea = area;
        internal void Set(RightScaleArea area) => rightScaleArea = area;
        internal void Set(LeftPointerArea area) => leftPointerArea = area;
        internal void Set(GridArea area) => gridArea = area;
        internal void Set(TopInfoArea area) => topInfoArea = area;
        internal void Set(TopPointerArea area) => topPointerArea = area;
        internal void Set(BottomInfoArea area) => bottomInfoArea = area;

        private Image CreateImage()
        {
            // Bitmap rejects a zero size, so an empty control still yields a 1 by 1 image; the
            // caller owns the image and must dispose it.
            var image = new Bitmap(Math.Max(1, ClientSize.Width), Math.Max(1, ClientSize.Height));
            using (var g = Graphics.FromImage(image))
            {
                Render(g);
            }
            return image;
        }

        protected override void OnPaint(PaintEventArgs e) => Render(e.Graphics);

        private void Render(Graphics g)
        {
            // Layout runs first every time so this render uses the current font and client size.
            // The grid is drawn first and the info strips last, so later areas paint over earlier
            // ones.
            Arrange(g);
            g.Clear(vm.BackColor);
            gridArea.Draw(g);
            leftScaleArea.Draw(g);
            rightScaleArea.Draw(g);
            leftPointerArea.Draw(g);
            topPointerArea.Draw(g);
            topInfoArea.Draw(g);
            bottomInfoArea.Draw(g);
        }

        private void Arrange(Graphics g)
        {
            // Fonts are handed out before any measuring, so the calculated heights and widths
            // match the font used for drawing.
            topInfoArea.ChangeFont(Font);
            topPointerArea.ChangeFont(Font);
            bottomInfoArea.ChangeFont(Font);
            leftScaleArea.ChangeFont(Font);
            rightScaleArea.ChangeFont(Font);
            leftPointerArea.ChangeFont(Font);
            gridArea.ChangeFont(Font);

            topInfoArea.CalcHeight(g);
            topPointerArea.CalcHeight(g);
            bottomInfoArea.CalcHeight(g);
            leftScaleArea.CalcWidth(g);
            rightScaleArea.CalcWidth(g);
            leftPointerArea.CalcWidth(g);

            int gridLeft = leftScaleArea.Width + leftPointerArea.Width;
            int gridTop = topInfoArea.Height + topPointerArea.Height;
            // The grid takes the space the other areas leave, less 1 pixel that matches the +1
            // offsets of the right scale and bottom strip. Example: 800 wide, with 40 + 12 on the
            // left and 40 on the right, gives 800 - 52 - 40 - 1 = 707. The size never drops below
            // 1.
            int gridWidth = Math.Max(1, ClientSize.Width - gridLeft - rightScaleArea.Width - 1);
            int gridHeight = Math.Max(1, ClientSize.Height - gridTop - bottomInfoArea.Height - 1);

            topInfoArea.ResizeWidth(ClientSize.Width);
            topInfoArea.Relocate(0, 0);
            topPointerArea.ResizeWidth(gridWidth);
            topPointerArea.Relocate(gridLeft, topInfoArea.Height);
            leftScaleArea.ResizeHeight(gridHeight);
            leftScaleArea.Relocate(0, gridTop);
            leftPointerArea.Relocate(leftScaleArea.Width, gridTop);
            // Each pointer receives the strip's Width here, which CalcWidth has just set.
            leftPointerArea.ResizeHeight(gridHeight);
            gridArea.Resize(gridWidth, gridHeight);
            gridArea.Relocate(gridLeft, gridTop);
            rightScaleArea.ResizeHeight(gridHeight);
            rightScaleArea.Relocate(gridLeft + gridWidth + 1, gridTop);
            bottomInfoArea.Relocate(0, gridTop + gridHeight + 1);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var p = e.Location;
            // Every area is told, so each keeps its own hover state.
            bool hit = topPointerArea.MouseMove(p) | leftPointerArea.MouseMove(p) | leftScaleArea.MouseMove(p)
                | rightScaleArea.MouseMove(p) | gridArea.MouseMove(p) | topInfoArea.MouseMove(p) | bottomInfoArea.MouseMove(p);
            if (hit) { Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus lets the control receive keyboard input after a click. The move is replayed so
            // hover states match the press position before the areas are asked.
            Focus();
            OnMouseMove(e);
            // A press that hits nothing clears the selection.
            if ((topPointerArea.MouseDown() || leftPointerArea.MouseDown() || leftScaleArea.MouseDown()
                || rightScaleArea.MouseDown() || gridArea.MouseDown() || topInfoArea.MouseDown() || bottomInfoArea.MouseDown()) == false)
            {
                // Deselect goes through the pointer strip's view model to the selection
                // collection.
                leftPointerArea.Deselect();
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Every area receives the release, whichever one took the press.
            topPointerArea.MouseUp();
            leftPointerArea.MouseUp();
            leftScaleArea.MouseUp();
            rightScaleArea.MouseUp();
            gridArea.MouseUp();
            topInfoArea.MouseUp();
            bottomInfoArea.MouseUp();
            Invalidate();
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.WaveView;
    }
}
