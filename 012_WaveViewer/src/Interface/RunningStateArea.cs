/*
 * Shows one line of status text taken from the view model. Its box is the measured text plus 3
 * pixels of padding on every side, drawn at the point given by Relocate. SetViewModel and
 * ChangeFont must be called before CalcSize or Draw, because both read vm and font. The mouse
 * handlers never take the pointer.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class RunningStateArea
	{
		private RunningStateAreaViewModel vm;

		const int paddingTop = 3;
		const int paddingLeft = 3;
		const int paddingRight = 3;
		const int paddingBottom = 3;
		public int Height { get; internal set; }
		public int Width { get; private set; }
		int top;
		int left;
		/// <summary>
		/// The parent client bounds are stored here but are not read inside this class.
		/// </summary>
		int parentClientTop;
		int parentClientLeft;
		int parentClientHeight;
		int parentClientWidth;
		private Font font;

		public RunningStateArea()
		{
		}

		internal void CalcSize()
		{
			// Empty text is measured as "W", so the box keeps one line's height and a nonzero
			// width while there is no status.
			var text = vm.Text == "" ? "W" : vm.Text;
			var s = TextRenderer.MeasureText(text, font);
			// A 40×14 text gives a 46×20 box.
			Width = s.Width + paddingLeft + paddingRight;
			Height = s.Height + paddingTop + paddingBottom;
		}

		internal void ChangeFont(Font font)
		{
			this.font = font;
		}

		internal void SetParentClientWidth(int width)
		{
			this.parentClientWidth = width;
		}
		internal void SetParentClientHeight(int height)
		{
			this.parentClientHeight = height;
		}
		internal void SetParentClientTop(int top)
		{
			this.parentClientTop = top;
		}
		internal void SetParentClientLeft(int left)
		{
			this.parentClientLeft = left;
		}
		internal void Relocate(int left, int top)
		{
			this.left = left;
			this.top = top;
		}

		internal void Draw(Graphics g)
		{
			var s = vm.Text;
			var b = new SolidBrush(vm.TextColor);
			var x = left + paddingLeft;
			var y = top + paddingTop;
			g.DrawString(s, font, b, x, y);
		}
		internal void MouseUp() { }
		/// <summary>
		/// Always false, so this area never captures a press.
		/// </summary>
		internal bool MouseDown() => false;
		internal bool MouseMove(Point mousePoint) => false;


		internal void SetViewModel(RunningStateAreaViewModel vm)
		{
			this.vm = vm;
		}
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.RunningStateArea;
	}
}
