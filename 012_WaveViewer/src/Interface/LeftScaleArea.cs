using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WaveViewer.Interface
{
	/// <summary>
	/// Lays out channel scales side by side from left to right; its width is the sum of the scale
	/// widths.
	/// </summary>
	internal class LeftScaleArea
	{
		internal int Width { get; private set; }
		internal int Height { get; private set; }
		internal int Top { get; private set; }
		internal int Left { get; private set; }

		Font font;
		List<ScaleArea> scales = new List<ScaleArea>();

		public LeftScaleArea() { }

		internal void Add(ScaleArea scaleArea)
		{
			scales.Add(scaleArea);
			// The scale takes the font held at the time it is added, so a scale added before
			// ChangeFont is called gets a null font until the next ChangeFont.
			scaleArea.ChangeFont(font);
		}

		internal void Relocate(int left, int top)
		{
			Left = left;
			Top = top;
			// Each scale starts where the previous one ends, so with widths 40 and 55 starting at
			// left 100 they sit at 100 and 140.
			int offset = left;
			foreach (var s in scales)
			{
				s.SetParentLocation(left, top);
				s.Relocate(offset, top);
				offset += s.Width;
			}
		}
		internal void Draw(Graphics g) => scales.ForEach(scale => scale.Draw(g));
		/// <summary>
		/// Any stops at the first scale that reports hover or dragging, so later scales do not get
		/// this move.
		/// </summary>
		internal bool MouseMove(Point mousePoint) => scales.Any(scale => scale.MouseMove(mousePoint));
		internal void MouseUp() => scales.ForEach(scale => scale.MouseUp());
		internal bool MouseDown()
		{
			if (scales.Any(sc => sc.MouseDown()))
			{
				return true;
			}
			return false;
		}
		internal void ChangeFont(Font font) { this.font = font; scales.ForEach(scale => scale.ChangeFont(font)); }
		/// <summary>
		/// Each scale must measure itself before its Width is summed; the lambda runs CalcWidth
		/// first for that reason.
		/// </summary>
		internal void CalcWidth(Graphics g) => Width = scales.Sum(scale => { scale.CalcWidth(g); return scale.Width; });

		internal void ResizeHeight(int height)
		{
			Height = height;
			scales.ForEach(scale => scale.SetParentHeight(height));
		}
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.LeftScaleArea;
	}
}
