/*
 * Draws the trigger-level marker, a five-point arrow at the plot area's right edge pointing right
 * at the level's height, and lets the user drag it up and down. Draw and MouseMove both turn the
 * level from divisions into a y pixel using the parent's size and the grid's visible rows. When
 * the level is off screen, the marker is pinned just above or below the area next to an arrow
 * glyph. MouseMove records hover so MouseDown can start a drag. While dragging, the pointer's y
 * becomes divisions from the visible start, sent to the view model.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class TriggerLevelPointerArea : IVerticalPointer
	{
		int parentHeight;
		int parentWidth;
		int parentTop;
		int parentLeft;
		bool isMouseHover;
		bool nowDragging;
		private Font font;
		private TriggerLevelPointerAreaViewModel vm;

		//	上下 pointerPadding = 1
		//	上 margin[2 * 2] + PointerWidth[10] + Padding[1*2]
		//	全体 margin[2 * 2] + pointerHeight[10] + pointerPadding[1*2]
		//	right	= left + width
		const int margin = 2;
		int pointerWidth = 10;
		int pointerHeight = 10;
		int pointerPadding = 1;

		public TriggerLevelPointerArea()
		{
		}

		/// <summary>
		/// 10 + 2 + 4 gives 16 for both Width and Height.
		/// </summary>
		public int Width => pointerWidth + (pointerPadding * 2) + (margin * 2);
		public int Height => pointerHeight + (pointerPadding * 2) + (margin * 2);

		/// <summary>
		/// Here top is the arrow's vertical centre. The tip is at right-3, the 10-pixel-tall body
		/// runs from right-13 to right-8, and the slanted edges meet the tip.
		/// </summary>
		private PointF[] CreatePoints(float right, float top)
		{
			return new PointF[]
			{
				new PointF( right - margin - pointerPadding,top),
				new PointF( right - margin - pointerPadding - pointerWidth/2,top - pointerHeight/2),
				new PointF( right - margin - pointerPadding - pointerWidth,top - pointerHeight/2),
				new PointF( right - margin - pointerPadding - pointerWidth,top + pointerHeight/2),
				new PointF( right - margin - pointerPadding - pointerWidth/2,top + pointerHeight/2)
			};
		}
		/// <summary>
		/// The hit and selection box is the arrow's 10×10 extent plus pointerPadding on each side:
		/// 12×12 starting at (right-14, y-6).
		/// </summary>
		private Rectangle CreatePointerRectangle(int right, int y)
		{
			//「全体」と言ったのはmarginが＃の部分にもあるため
			var w = pointerWidth + pointerPadding * 2;
			var h = pointerHeight + pointerPadding * 2;
			return new Rectangle(right - margin - pointerPadding - pointerWidth - pointerPadding, y - pointerHeight / 2 - pointerPadding, w, h);
		}


		public void SetParentWidth(int width) => parentWidth = width;
		public void SetParentHeight(int height) => parentHeight = height;

		/// <summary>
		/// Does nothing; the position comes from the parent location and size alone.
		/// </summary>
		internal void Relocate(int left, int top) { }
		public void SetParentLocation(int left, int top) { parentLeft = left; parentTop = top; }
		public void Draw(Graphics g)
		{
			if (vm.Visible == false) { return; }
			var triggerLevelDivs = vm.TriggerLevelDivs;
			// With parentHeight 400, level 3, start 0 and 10 divisions, divY is 120 and ly is
			// parentTop + 280.
			var divY =
				(float)parentHeight * (triggerLevelDivs - vm.VisibleStartDiv) / vm.VisibleDivCount;
			float ly = parentTop + parentHeight - divY;
			int right = parentLeft + parentWidth;

			if (ly < parentTop)
			{
				//上に領域外になった
				var fSize = g.MeasureString("↑", font, int.MaxValue, StringFormat.GenericTypographic);
				// Pinned above: the glyph sits just above the area, and the outlined marker sits
				// above the glyph.
				var yy = parentTop - fSize.Height - pointerPadding - (pointerHeight / 2);
				var points = CreatePoints(right, yy);
				g.DrawPolygon(new Pen(vm.TriggerColor), points);
				g.DrawString("↑", font, new SolidBrush(vm.TriggerColor), right - fSize.Width, parentTop - fSize.Height);
			}
			else if (ly > parentTop + parentHeight)
			{
				//↑と同様、下
				var fSize = g.MeasureString("↓", font, int.MaxValue, StringFormat.GenericTypographic);
				// Pinned below: the glyph sits just under the area, and the outlined marker sits
				// below it.
				var yy = parentTop + parentHeight + fSize.Height + pointerPadding + (pointerHeight / 2);
				var points = CreatePoints(right, yy);
				g.DrawPolygon(new Pen(vm.TriggerColor), points);
				g.DrawString("↓", font, new SolidBrush(vm.TriggerColor), right - fSize.Width, parentTop + parentHeight);
			}
			else
			{
				//領域内
				var points = CreatePoints(right, ly);
				// In range, the marker is filled in the trigger colour and outlined in the
				// background colour.
				g.FillPolygon(new SolidBrush(vm.TriggerColor), points);
				g.DrawPolygon(new Pen(vm.BackColor), points);

				//選択中はポインタの周囲にマーキング
				if (vm.Selected)
				{
					var pen = new Pen(vm.TriggerColor);
					pen.DashStyle = DashStyle.Dash;
					g.DrawRectangle(pen, CreatePointerRectangle(right, (int)ly));
				}
			}
		}
		public bool MouseMove(Point mousePoint)
		{
			int mx = mousePoint.X;
			int my = mousePoint.Y;

			var triggerLevelDivs = vm.TriggerLevelDivs;
			var divY =
				(float)parentHeight * (triggerLevelDivs - vm.VisibleStartDiv) / vm.VisibleDivCount;
			float py = parentTop + parentHeight - divY;
			// Repeats Draw's pinned positions so that an off-screen marker can still be hovered
			// and grabbed.
			if (py > parentTop + parentHeight)
			{
				var size = TextRenderer.MeasureText("↓", font);
				py = parentTop + parentHeight + size.Height + pointerPadding + (pointerHeight / 2);
			}
			else if (py < parentTop)
			{
				var size = TextRenderer.MeasureText("↑", font);
				py = parentTop - size.Height - pointerPadding - (pointerHeight / 2);
			}
			var pr = CreatePointerRectangle(parentLeft + parentWidth, (int)py);
			if (pr.Contains(mx, my))
			{
				isMouseHover = true;
				if (vm.CanChange)
				{
					// The resize cursor shows only when the level can change.
					Cursor.Current = Cursors.SizeNS;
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
					Cursor.Current = Cursors.SizeNS;
				}
				// yy counts pixels up from the area's bottom. With parentTop 100, parentHeight
				// 400, my 260 and 10 divisions, yy is 240, giving 6 divisions from the visible
				// start.
				var yy = parentHeight - (my - parentTop);
				float divs = (float)vm.VisibleDivCount * (float)yy / parentHeight;
				vm.MoveTo(divs);
			}
			return isMouseHover || nowDragging;
		}
		public void CalcWidth(Graphics g) { }
		public void MouseClick(Point mousePoint)
		{
		}
		public void MouseUp()
		{
			nowDragging = false;
		}
		/// <summary>
		/// The same selection rules as the scale strips. True means this marker took the press.
		/// </summary>
		public bool MouseDown()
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
				else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				{
					//選択済みの場合で、Controlキー押下時は選択状態を解除する。
					vm.Deselect();
				}
			}
			return nowDragging;
		}

		public int ZOrder => vm.ZOrder;

		public void ChangeFont(Font font) => this.font = font;
		internal void SetViewModel(TriggerLevelPointerAreaViewModel vm)
		{
			this.vm = vm;
		}

		public void SelectArea(Rectangle rectangle)
		{ }
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TriggerLevelPointerArea;
	}
}
