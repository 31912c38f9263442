/*
 * Passes the grid model's visible row and column counts, step counts and colours to the grid area
 * unchanged. Each property reads the grid model on every access, so grid changes show at the next
 * draw.
 */
using System.Drawing;
using WaveViewer.Domain;

namespace WaveViewer.Interface
{
    internal class GridAreaViewModel
    {
        private readonly GridModel gridModel;

        public GridAreaViewModel(GridModel gridModel)
        {
            this.gridModel = gridModel;
        }

        public int VisibleRows => gridModel.VisibleRows;
        public int VisibleColumns => gridModel.VisibleColumns;
        public int StepsPerRow => gridModel.StepsPerRow;
        public int StepsPerColumn => gridModel.StepsPerColumn;
        public Color BackColor => gridModel.BackColor;
        public Color GridColor => gridModel.GridColor;

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.GridAreaViewModel;
    }
}
