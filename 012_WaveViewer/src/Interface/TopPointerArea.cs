/*
 * Top strip that holds the trigger-position marker. It sizes itself to the marker's height plus 3
 * pixels above, places the marker against its bottom edge, and passes drawing and mouse events to
 * it. A press the marker does not take clears the selection through the view model. Set and
 * SetViewModel must be called before any other member, since the members use both without null
 * checks.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class TopPointerArea
	{
		internal int Height { get; private set; }
		internal int Width { get; private set; }
		internal int Left { get; private set; }
		internal int Top { get; private set; }
		const int paddingTop = 3;
		const int paddingBottom = 0;
		TriggerPositionPointerArea triggerPositionArea;
		TopPointerAreaViewModel vm;

		public TopPointerArea()
		{
		}

		internal void Relocate(int left, int top)
		{
			triggerPositionArea.SetParentLocation(left, top);
			// Aligns the marker to the bottom edge using Height from CalcHeight. With Height 21
			// and a marker 18 tall, the marker starts 3 px below top.
			triggerPositionArea.Relocate(top + Height - triggerPositionArea.Height);
		}
		internal void Draw(Graphics g) { triggerPositionArea.Draw(g); }
		internal bool MouseMove(Point mousePoint) => triggerPositionArea.MouseMove(mousePoint);
		internal void MouseUp() { triggerPositionArea.MouseUp(); }
		internal bool MouseDown()
		{
			if (triggerPositionArea.MouseDown()) { return true; }
			// A press on the empty part of the strip deselects.
			vm.Deselect();
			return false;
		}
		internal void ChangeFont(Font font) { triggerPositionArea.ChangeFont(font); }
		internal void Set(TriggerPositionPointerArea triggerPositionArea) => this.triggerPositionArea = triggerPositionArea;
		internal void CalcHeight(Graphics g)
		{
			triggerPositionArea.CalcHeight(g);
			// 3 + 18 gives 21, since the bottom padding is 0.
			Height = paddingTop + triggerPositionArea.Height;
			triggerPositionArea.SetParentHeight(Height);
		}
		internal void ResizeWidth(int width)
		{
			this.Width = width;
			triggerPositionArea.SetParentWidth(width);
		}
		internal void SetViewModel(TopPointerAreaViewModel vm)
		{
			this.vm = vm;
		}
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TopPointerArea;
	}
}
