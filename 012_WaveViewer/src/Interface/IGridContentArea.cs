/*
 * Contract for a drawable grid region that its host sizes, positions, restyles and feeds mouse
 * events.
 */
using System.Drawing;

namespace WaveViewer.Interface
{
    internal interface IGridContentArea
    {
        void Draw(Graphics g);
        bool MouseMove(Point mousePoint);
        void MouseUp();
        bool MouseDown();
        void SetGridWidth(int width);
        void SetGridHeight(int height);
        void ChangeFont(Font font);
        void SetGridLocation(int left, int top);
    }
}
