/*
 * Lays out the trigger setting area and the measure area in one row with a fixed padding, and
 * passes drawing and font changes to both. Either area may be unset, and every call skips a
 * missing one. CalcHeight has to run before Height is used. It should also run before Relocate,
 * because the measure area starts after the trigger area's width, which CalcSize sets.
 */
using System;
using System.Drawing;

namespace WaveViewer.Interface
{
    /// <summary>
    /// Bottom strip holding the trigger settings and the measure readings side by side.
    /// </summary>
    internal class BottomInfoArea
    {
        internal int Height { get; private set; }
        internal int Top { get; private set; }
        internal int Left { get; private set; }
        const int padding = 3;

        TriggerSettingInfoArea triggerSettingInfoArea;
        MeasureInfoArea measureInfoArea;

        public void Set(TriggerSettingInfoArea triggerSettingInfoArea) { this.triggerSettingInfoArea = triggerSettingInfoArea; }
        public void Set(MeasureInfoArea measureInfoArea) { this.measureInfoArea = measureInfoArea; }

        internal void Relocate(int left, int top)
        {
            Top = top;
            Left = left;
            triggerSettingInfoArea?.Relocate(Left + padding, Top + padding);
            // Starts right after the trigger area's width. With no trigger area, it starts at the
            // left padding.
            measureInfoArea?.Relocate(Left + padding + (triggerSettingInfoArea?.Width ?? 0), Top + padding);
        }
        internal void Draw(Graphics g)
        {
            triggerSettingInfoArea?.Draw(g);
            measureInfoArea?.Draw(g);
        }
        internal bool MouseMove(Point mousePoint) => false;
        internal void MouseUp() { }
        internal bool MouseDown() => false;
        internal void ChangeFont(Font font)
        {
            triggerSettingInfoArea?.ChangeFont(font);
            measureInfoArea?.ChangeFont(font);
        }
        internal void CalcHeight(Graphics g)
        {
            triggerSettingInfoArea?.CalcSize();
            measureInfoArea?.CalcSize();
            // Uses the taller of the two areas; for example, heights of 20 and 18 give 3 * 2 + 20
            // = 26.
            Height = padding * 2 + Math.Max(triggerSettingInfoArea?.Height ?? 0, measureInfoArea?.Height ?? 0);
        }
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.BottomInfoArea;
    }
}
