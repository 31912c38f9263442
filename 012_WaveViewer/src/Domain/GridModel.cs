using System;
using System.Drawing;

namespace WaveViewer.Domain
{
    /// <summary>
    /// The grid's size in rows and columns, the steps within one of them, and the selected
    /// (visible) range of each, which zooms the view. Row 0 is at the bottom.
    /// </summary>
    internal class GridModel
    {
        private readonly ColorPalette palette;

        public GridModel(ColorPalette palette)
        {
            this.palette = palette;
        }

        public int MaxRows { get; set; }
        public int MaxColumns { get; set; }
        public int StepsPerRow { get; set; }
        public int StepsPerColumn { get; set; }
        public int VisibleStartRow { get; private set; }
        public int VisibleRows { get; private set; } = 1;
        public int VisibleStartColumn { get; private set; }
        public int VisibleColumns { get; private set; } = 1;
        public Color BackColor => palette.BackColor;
        public Color GridColor => palette.GridColor;

        /// <summary>
        /// Shows the rows between the two grid lines, in either order, kept inside the grid and at
        /// least one row wide.
        /// </summary>
        public void ChangeSelectRows(int from, int to)
        {
            var range = Select(from, to, MaxRows);
            VisibleStartRow = range.Item1;
            VisibleRows = range.Item2;
        }

        public void ChangeSelectColumns(int from, int to)
        {
            var range = Select(from, to, MaxColumns);
            VisibleStartColumn = range.Item1;
            VisibleColumns = range.Item2;
        }

        /// <summary>
        /// Pixel conversions for an area of the given place and size showing the visible range.
        /// </summary>
        public float RowToY(float divs, int top, int height) => top + height - (divs - VisibleStartRow) * height / VisibleRows;
        public float YToRow(int y, int top, int height) => VisibleStartRow + (float)(top + height - y) * VisibleRows / Math.Max(1, height);
        public float ColumnToX(float divs, int left, int width) => left + (divs - VisibleStartColumn) * width / VisibleColumns;
        public float XToColumn(int x, int left, int width) => VisibleStartColumn + (float)(x - left) * VisibleColumns / Math.Max(1, width);

        private static Tuple<int, int> Select(int from, int to, int max)
        {
            int start = Math.Max(0, Math.Min(from, to));
            int end = Math.Min(max, Math.Max(from, to));
            if (end <= start)
            {
                start = Math.Max(0, Math.Min(start, max - 1));
                end = start + 1;
            }
            return Tuple.Create(start, end - start);
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.GridModel;
    }
}
