/*
 * Lays out a top strip that holds a running-state label and a trigger-time label side by side
 * inside 3-pixel padding. Either label may be missing. CalcHeight has each label measure itself
 * and sizes the strip to the taller one. Relocate puts the running-state label at the padded
 * corner and the trigger-time label right after its Width, so CalcHeight must come before
 * Relocate. ResizeWidth passes on the width inside the padding.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WaveViewer.Interface
{
	internal class TopInfoArea
	{
		internal int Width { get; private set; }
		internal int Height { get; private set; }
		internal int Top { get; private set; }
		internal int Left { get; private set; }
		const int paddingTop = 3;
		const int paddingBottom = 3;
		const int paddingLeft = 3;
		const int paddingRight = 3;

		RunningStateArea runningStateArea;
		TriggerTimeArea triggerTimeArea;

		public TopInfoArea()
		{
		}
		public void Set(RunningStateArea runningStateArea) { this.runningStateArea = runningStateArea; }
		public void Set(TriggerTimeArea triggerTimeArea) { this.triggerTimeArea = triggerTimeArea; }

		internal void Relocate(int left, int top)
		{
			Top = top;
			Left = left;
			// The children's client origin is the inner corner inside the padding.
			runningStateArea?.SetParentClientTop(Top + paddingTop);
			triggerTimeArea?.SetParentClientTop(Top + paddingTop);

			runningStateArea?.SetParentClientLeft(Left + paddingLeft);
			triggerTimeArea?.SetParentClientLeft(Left + paddingLeft);

			runningStateArea?.Relocate(Left + paddingLeft, Top + paddingTop);
			// With Left 0 and a running-state width of 80, the trigger-time label starts at 83.
			triggerTimeArea?.Relocate(Left + paddingLeft + runningStateArea.Width, Top + paddingTop);
		}
		internal void Draw(Graphics g)
		{
			runningStateArea?.Draw(g);
			triggerTimeArea?.Draw(g);
		}
		internal bool MouseMove(Point mousePoint)
		{
			bool isMouseHover = false;
			// The null-conditional call yields bool?, so a missing child counts as not hovering.
			// Both children are called, so each one updates its own state.
			var b = runningStateArea?.MouseMove(mousePoint);
			if (b.HasValue && b.Value) { isMouseHover = true; }

			b = triggerTimeArea?.MouseMove(mousePoint);
			if (b.HasValue && b.Value) { isMouseHover = true; }

			return isMouseHover;
		}
		internal void MouseUp()
		{
			runningStateArea?.MouseUp();
			triggerTimeArea?.MouseUp();
		}
		internal bool MouseDown()
		{
			// The first child that takes the press wins, and the second is then not asked.
			var b = runningStateArea?.MouseDown();
			if (b.HasValue && b.Value) { return true; }
			b = triggerTimeArea?.MouseDown();
			if (b.HasValue && b.Value) { return true; }
			return false;
		}
		internal void ChangeFont(Font font)
		{
			runningStateArea?.ChangeFont(font);
			triggerTimeArea?.ChangeFont(font);
		}
		internal void CalcHeight(Graphics g)
		{
			runningStateArea?.CalcSize();
			triggerTimeArea?.CalcSize();
			// A missing child counts as height 0. Child heights of 20 and 18 give a Height of 26.
			var maxHeight = Math.Max(runningStateArea?.Height ?? 0, triggerTimeArea?.Height ?? 0);
			Height = paddingTop + maxHeight + paddingBottom;
			// Children get the inner height, with the padding removed.
			runningStateArea?.SetParentClientHeight(Height - paddingTop - paddingBottom);
			triggerTimeArea?.SetParentClientHeight(Height - paddingTop - paddingBottom);
		}
		internal void ResizeWidth(int width)
		{
			Width = width;
			runningStateArea?.SetParentClientWidth(width - paddingLeft - paddingRight);
			triggerTimeArea?.SetParentClientWidth(width - paddingLeft - paddingRight);
		}
		private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
		private static readonly ClassCode classCode = ClassCode.TopInfoArea;
	}
}
