/*
 * Draws the trigger-position marker, a five-point arrow pointing down along the top strip at an x
 * set by the trigger position in divisions, and lets the user drag it sideways. Draw places it
 * from Top and its fixed 18-pixel Height. MouseMove computes its hit box from the parent's top and
 * height instead. MouseMove stores hover so MouseDown can start a drag, and while dragging it
 * turns the pointer's x into divisions from the visible start.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class TriggerPositionPointerArea
	{
		/// <summary>
		/// The size is fixed, which is why CalcHeight does nothing.
		/// </summary>
		public int Height { get; } = 18;
		public int Width { get; } = 18;
		public int Top { get; private set; }

		private TriggerPositionPointerAreaViewModel vm;
		private Font font;

		const int pointerPadding = 2;
		const int pointerWidth = 10;
		const int pointerHeight = 10;
		const int margin = 2;

		int parentWidth;
		int parentHeight;
		int parentTop;
		int parentLeft;
		bool isMouseHover;
		bool nowDragging;

		public TriggerPositionPointerArea()
		{
		}


		/// <summary>
		/// The tip is at (x, y-4). The 10-pixel-wide body, centred on x, runs from y-9 up to y-14.
		/// </summary>
		PointF[] MakePolygon(float x, float y)
		{
			return new PointF[]
			{
				new PointF(x,y-margin-pointerPadding),
				new PointF(x-pointerWidth/2,y-margin -pointerPadding-pointerHeight/2),
				new PointF(x-(pointerWidth/2),y-margin-pointerPadding -pointerHeight),
				new PointF(x+(pointerWidth/2),y-margin-pointerPadding -pointerHeight),
				new PointF(x+pointerWidth/2,y-margin-pointerPadding -pointerHeight/2)
			};
		}
		internal bool MouseMove(Point mousePoint)
		{
			int mx = mousePoint.X;
			int my = mousePoint.Y;

			// The local margin hides the class constant; both are 2.
			const int margin = 2;
			var triggerPositionColor = vm.PointerColor;
			float triggerPositionDivs = vm.Divs - vm.VisibleStartDiv;
			int visibleDivs = vm.VisibleDivs;
			// With parentWidth 800, Divs 7, start 2 and 10 visible divisions, the marker is 5
			// divisions in, at 400 px past parentLeft.
			float pointerX = parentWidth * triggerPositionDivs / visibleDivs;
			// The hit box starts 16 px above the parent's bottom and is 14×14, so it covers the
			// arrow plus padding.
			var top = parentTop + parentHeight - margin - pointerPadding - pointerHeight - margin;
			pointerX += parentLeft;
			var left = pointerX - pointerWidth / 2 - pointerPadding;
			var width = pointerWidth + pointerPadding * 2;
			var height = pointerHeight + pointerPadding * 2;
			RectangleF rect = new RectangleF(left, top, width, height);

			if (rect.Contains(mx, my))
			{
				isMouseHover = true;
				if (vm.CanChange)
				{
					Cursor.Current = Cursors.SizeWE;
				}
			}
			else
			{
				isMouseHover = false;
			}

			if (nowDragging)
			{
				if (vm.CanChange)
				{
					Cursor.Current = Cursors.SizeWE;
				}
				// With ox 200, width 800 and 10 visible divisions, the result is 2.5 divisions
				// from the left of the visible range.
				var ox = mx - parentLeft;//pointerの位置は親依存で決まる
				float divs = (float)vm.VisibleDivs * (float)ox / parentWidth;
				vm.MoveTo(divs);
			}

			return isMouseHover || nowDragging;
		}

		internal void MouseUp()
		{
			nowDragging = false;
		}
		internal bool MouseDown()
		{
			if (isMouseHover)
			{
				nowDragging = true;
				if (vm.Selected == false)
				{
					if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						vm.MultiSelect();
					}
					else
					{
						vm.Select();
					}
				}
				//選択済みの場合で、Controlキー押下時は選択状態を解除する。
				else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					vm.Deselect();
				}
			}
			return nowDragging;
		}
		internal void Draw(Graphics g)
		{
			if (vm.Visible == false) { return; }


			const int margin = 2;
			var triggerPositionColor = vm.PointerColor;
			float triggerPositionDivs = vm.Divs - vm.VisibleStartDiv;
			int visibleDivs = vm.VisibleDivs;
			float pointerX = parentWidth * triggerPositionDivs / visibleDivs;
			// top is the bottom of the marker's box; pointerY is the y of the arrow's tip.
			int top = Top + Height;

			pointerX += parentLeft;
			var pointerY = top - margin - pointerPadding;
			var points = MakePolygon(pointerX, top);
			{
				g.FillPolygon(new SolidBrush(triggerPositionColor), points);
				g.DrawPolygon(new Pen(vm.BackColor), points);

				if (vm.Selected)
				{
					var pen = new Pen(triggerPositionColor);
					pen.DashStyle = DashStyle.Dash;

					// The dashed box is 14×14 around the arrow: x from pointerX-7 and y from
					// pointerY-12.
					g.DrawRectangle(pen, pointerX - pointerWidth / 2 - pointerPadding, pointerY - pointerPadding - pointerHeight, pointerWidth + pointerPadding * 2, pointerHeight + pointerPadding * 2);
				}
			}
		}

		internal void SetParentHeight(int height)
		{
			this.parentHeight = height;
		}
		internal void Relocate(int top)
		{
			this.Top = top;
		}
		internal void SetParentLocation(int left, int top)
		{
			this.parentLeft = left;
			this.parentTop = top;
		}
		internal void SetViewModel(TriggerPositionPointerAreaViewModel vm)
		{
			this.vm = vm;
		}

		internal void CalcHeight(Graphics g)
		{ }
		internal void ChangeFont(Font font)
		{
			this.font = font;
		}

		internal void SetParentWidth(int width) => this.parentWidth = width;
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TriggerPositionPointerArea;
	}
}
