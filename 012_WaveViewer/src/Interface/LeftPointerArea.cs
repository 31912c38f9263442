/*
 * Keeps the vertical pointers beside the plot and passes layout, font, drawing and mouse calls on
 * to them. Pointers are sorted by ascending ZOrder, with the lowest treated as the front. Drawing
 * runs back to front so the front pointer ends on top, while presses go front first and stop at
 * the first pointer that takes one. CalcWidth must run before ResizeHeight, because ResizeHeight
 * hands the computed Width to every pointer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Strip left of the plot holding the vertical pointers (trigger level and channel grounds),
    /// drawn back to front and hit front first.
    /// </summary>
    internal class LeftPointerArea
    {
        internal int Width { get; private set; }

        private LeftPointerAreaViewModel vm;
        private Font font;
        private readonly List<IVerticalPointer> pointers = new List<IVerticalPointer>();

        internal void SetViewModel(LeftPointerAreaViewModel vm) => this.vm = vm;

        /// <summary>
        /// A pointer added later still receives the font last passed to ChangeFont.
        /// </summary>
        internal void Add(IVerticalPointer pointer)
        {
            pointers.Add(pointer);
            pointer.ChangeFont(font);
        }

        private IEnumerable<IVerticalPointer> FrontFirst => pointers.OrderBy(p => p.ZOrder);

        internal void CalcWidth(Graphics g)
        {
            pointers.ForEach(p => p.CalcWidth(g));
            // The widest pointer sets the strip width; an empty list gives 0 instead of letting
            // Max throw.
            Width = pointers.Count == 0 ? 0 : pointers.Max(p => p.Width);
        }

        internal void Relocate(int left, int top)
        {
            pointers.ForEach(p => p.SetParentLocation(left, top));
        }

        internal void ResizeHeight(int height)
        {
            pointers.ForEach(p => { p.SetParentHeight(height); p.SetParentWidth(Width); });
        }

        internal void ChangeFont(Font font)
        {
            this.font = font;
            pointers.ForEach(p => p.ChangeFont(font));
        }

        internal void Draw(Graphics g)
        {
            foreach (var p in FrontFirst.Reverse())
            {
                p.Draw(g);
            }
        }

        /// <summary>
        /// ToList makes every pointer receive the move before Any checks the results, so all hover
        /// states update.
        /// </summary>
        internal bool MouseMove(Point mousePoint) => FrontFirst.Select(p => p.MouseMove(mousePoint)).ToList().Any(b => b);
        internal void MouseUp() => pointers.ForEach(p => p.MouseUp());
        internal bool MouseDown() => FrontFirst.Any(p => p.MouseDown());
        internal void Deselect() => vm.Deselect();

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.LeftPointerArea;
    }
}
