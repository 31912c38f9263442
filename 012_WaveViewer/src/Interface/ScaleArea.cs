/*
 * Draws one channel's vertical scale: tick labels, tick marks, the axis bar and the signal label.
 * It also lets the user select the channel and drag it up or down. Draw rotates the Graphics by
 * -90 degrees about the strip's bottom-left corner, so in drawing coordinates x runs up the
 * strip's height and y runs across its width. MouseMove records hover and, while dragging, turns
 * vertical pixel movement into divisions for the view model. MouseDown starts a drag only if the
 * MouseMove before it found the pointer inside.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class ScaleArea
	{
		internal int Height { get; private set; }
		internal int Width { get; private set; }
		internal int Top { get; private set; }
		internal int Left { get; private set; }

		const int paddingLeft = 2;
		const int paddingRight = 2;

		const int memoryMarginLeft = 1;
		const int memoryMarginRight = 1;

		const int axisMarginLeft = 2;
		const int axisWidth = 8;
		const int memoryWidth = 4;
		const int axisMarginRight = 2;

		const int labelMarginLeft = 1;
		const int labelMarginRight = 1;

		private Font font;
		private ScaleAreaViewModel vm;
		/// <summary>
		/// The last point seen by MouseMove; the next move measures the drag step from it.
		/// </summary>
		Point previousMouse;
		bool isMouseHover;
		bool nowDragging;
		/// <summary>
		/// Set by SetParentHeight; the divisor that turns dragged pixels into divisions.
		/// </summary>
		int parentHeight;
		int parentLeft;
		int parentTop;

		public ScaleArea()
		{
		}

		internal void Relocate(int left, int top) { Left = left; Top = top; }
		internal void SetParentLocation(int left, int top) { parentLeft = left; parentTop = top; }
		internal void CalcWidth(Graphics g)
		{
			// The text is drawn rotated, so text heights become horizontal widths: one line of
			// digits for the tick labels and one for the signal label, each rounded by adding 0.5
			// and truncating.
			Width =
				paddingLeft +
				(int)(0.5 + g.MeasureString("0123456789", font).Height) +
				memoryMarginLeft +
				axisMarginLeft +
				axisWidth +
				axisMarginRight +
				memoryMarginRight +
				(int)(0.5 + g.MeasureString(vm.SignalText, font).Height) + labelMarginLeft +
				labelMarginRight +
				paddingRight;
		}
		internal void SetParentHeight(int height) { parentHeight = height; Height = height; }
		internal void ResizeHeight(int centerHeight) => Height = centerHeight;

		internal bool MouseMove(Point mousePoint)
		{
			int mx = mousePoint.X;
			int my = mousePoint.Y;
			// The hover test leaves out the left and right padding but covers the full height.
			if (Left + paddingLeft <= mx && mx <= Left + Width - paddingRight && Top <= my && my <= Top + Height)
			{
				isMouseHover = true;
			}
			else
			{
				isMouseHover = false;
			}

			if (nowDragging)
			{
				// Screen y grows downward, so the value is negated to make an upward drag
				// positive. With 10 visible divisions and parentHeight 400, moving up 20 px gives
				// yDiff 20 and 0.5 divisions.
				int yDiff = -(my - previousMouse.Y);
				float divs = (float)vm.VisibleDivCount * (float)yDiff / parentHeight;
				vm.Move(divs);
			}

			// Updated on every move, not only while dragging, so the first drag step measures from
			// the last move before the press.
			previousMouse = mousePoint;
			return isMouseHover || nowDragging;
		}
		internal void MouseUp() => nowDragging = false;
		internal bool MouseDown()
		{
			if (isMouseHover)
			{
				nowDragging = true;
				if (vm.Selected == false)
				{
					// An unselected channel joins the current selection with Ctrl and replaces it
					// without Ctrl. A selected channel is deselected only by a Ctrl-press, and a
					// plain press on it keeps the selection and drags.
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
			// True means this strip took the press; dragging lasts until MouseUp.
			return nowDragging;
		}
		internal void ChangeFont(Font font) => this.font = font;

		internal void Draw(Graphics g)
		{
			if (vm.Visible == false) { return; }
			//通常時の描画
			//      目盛      軸         軸ラベル
			//  ┌───────┐┌──────┐┌──────────┐
			//│         ▕│      ＊──# 電圧[V] * ...│
			//│   0      │      ＊──#           * ...│
			//│             │      │＊──# Current[A] * ...│
			//│    -2    │      ＊──#            * ...│
			//│         ▕│      │＊──# Current[mA] * ...│
			//│    -4    │    │          * ...│
			//│         ▕│      │          * ...│
			//│    -6    │      │＊──# +++++[+++]++  * ...│
			//│         ▕│      │          * ...│
			//│    -8    │      ＊──#            *  ...│
			//│         ▕│      │          * ...│
			//│   -10    │      ＊──#            *  ...│
			//│         ▕│      │          * ...│
			//│   -12    │      ＊──#            *  ...│
			//│         ▕│      │          * ...│
			//│   -14    │      ＊           * ...│
			//│         ▕│      │          * ...│
			//│   -16    │      ＊                * ...│
			var pen = new Pen(vm.ChannelColor);
			var brush = new SolidBrush(vm.ChannelColor);
			var ss = g.MeasureString(vm.ScaleValue.ToString(), font);

			// An inverted channel flips the sign of every tick label.
			var sign = vm.Inverted ? -1 : 1;
			var x = Left;
			var y = Top + Height;

			// After the translate and the -90 degree rotation, drawing x runs up from the strip's
			// bottom and drawing y runs right from its left edge.
			g.TranslateTransform(x, y);
			g.RotateTransform(-90);
			// axisTop is the running offset across the strip (drawing y). Each part is stacked
			// after the last, starting at 3.
			int axisTop = 2;
			axisTop++;
			var height = TextRenderer.MeasureText("0123456789", font).Height;
			int start = vm.StartDiv;
			int rows = vm.VisibleDivCount;
			float ground = vm.GroundDivs;
			// Pixels per division: a Height of 400 with 10 rows gives 40.
			float stepHeight = (float)Height / rows;
			var paddingTop = 2;
			// Tick i sits at division ground - i, and only positions strictly inside the visible
			// range are drawn. With ground 5, start 0 and 10 rows, i = -4 is drawn at 9, while i =
			// 5 lands on 0 and is skipped.
			for (int i = -rows; i <= +rows; i++)
			{
				float pos = ground - i;
				if (start < pos && pos < start + rows)
				{
					var y2 = stepHeight * (pos - start);
					var y3 = axisTop;

					// Every second tick from the ground gets a label. With i = -2, sign 1,
					// ScaleValue 2 and offset 0, the label is 4.
					if (i % 2 == 0)
					{
						//目盛ラベル
						decimal text = -i * sign * vm.ScaleValue + vm.OffsetValue;
						var sizeF = g.MeasureString(text.ToString(), font);
						var width = sizeF.Width;
						var height2 = sizeF.Height;
						// Moves the label back by half its width so it is centred on its tick.
						var y4 = y2 - width / 2;
						g.DrawString(text.ToString(), font, pen.Brush, y4, y3);
					}
					// Tick marks go in the row after the labels, 4 px long.
					y3 = axisTop + height + 1 + 2 + paddingTop;
					g.DrawLine(pen, y2, y3, y2, y3 + 4);
					//一つの目盛
				}
			}
			// Steps past the label row and the axis margin to the axis bar.
			axisTop += height;
			axisTop++;
			axisTop += axisMarginLeft;
			//軸本体
			g.DrawLine(pen, 0, axisTop, 0, axisTop + axisWidth);
			g.DrawLine(pen, 0, axisTop + 4, Height, axisTop + 4);
			g.DrawLine(pen, Height, axisTop, Height, axisTop + axisWidth);
			axisTop += axisWidth;
			axisTop += axisMarginRight;
			axisTop++;

			//軸ラベル
			//テキスト
			var text2 = vm.SignalText;
			int width2 = (int)(0.5 + g.MeasureString(text2, font).Width);
			int height3 = (int)(0.5 + g.MeasureString(text2, font).Height);
			// The signal label starts at the strip's bottom and reads upward.
			g.DrawString(text2, font, brush, new Point(0, axisTop));
			axisTop += height3;
			axisTop++;
			axisTop += 2;
			// The rotation is undone before the translation, the reverse order of setup, so the
			// Graphics is back in its prior state for the next drawer.
			g.RotateTransform(90);
			g.TranslateTransform(-x, -y);
			brush.Dispose();
			pen.Dispose();
		}

		internal void SetViewModel(ScaleAreaViewModel vm)
		{
			this.vm = vm;
		}
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.ScaleArea;
	}
}
