/*
 * Tests GridModel row and column selection with its pixel mapping, the trigger-level drag counted
 * from the zoomed bottom, and VerticalLocationModel's bounds and stepping. Grid builds a fresh 8
 * by 10 grid with 5 steps per row and 4 per column, fully selected, for each test.
 */
using WaveViewer.Domain;
using WaveViewer.Interface;
using Xunit;

namespace Studio.Tests.WaveViewer
{
    /// <summary>
    /// The grid's zoom and the location models' bounds.
    /// </summary>
    public class WaveViewerModelTests
    {
        private static GridModel Grid()
        {
            var grid = new GridModel(new ColorPalette()) { MaxRows = 8, MaxColumns = 10, StepsPerRow = 5, StepsPerColumn = 4 };
            grid.ChangeSelectRows(0, 8);
            grid.ChangeSelectColumns(0, 10);
            return grid;
        }

        [Fact]
        public void ZoomSelectsRowsInEitherOrderInsideTheGridAndAtLeastOne()
        {
            var grid = Grid();
            grid.ChangeSelectRows(6, 2);
            // Rows 6 and 2 are accepted in either order and give start row 2 with four rows
            // visible.
            Assert.Equal((2, 4), (grid.VisibleStartRow, grid.VisibleRows));
            // Row 2 is the bottom of a 400 pixel area, row 4 its middle.
            Assert.Equal(400f, grid.RowToY(2, 0, 400));
            // y 200 is half of 400 pixels, which is two rows above row 2.
            Assert.Equal(4f, grid.YToRow(200, 0, 400));
            grid.ChangeSelectColumns(-3, 30);
            // -3..30 is clipped to all 10 columns, and 12..12 clips to the last column, 9, while
            // still keeping one column.
            Assert.Equal((0, 10), (grid.VisibleStartColumn, grid.VisibleColumns));
            grid.ChangeSelectColumns(12, 12);
            Assert.Equal((9, 1), (grid.VisibleStartColumn, grid.VisibleColumns));
        }

        [Fact]
        public void DraggingTheTriggerLevelCountsFromTheZoomedBottom()
        {
            var grid = Grid();
            grid.ChangeSelectRows(2, 6);
            var trigger = new TriggerModel(new TimeScale(grid));
            // The level starts at division 5, step 0; with rows 2 to 6 visible, MoveTo(1) means
            // one row above the visible bottom.
            trigger.InitializeTriggerLevel(new VerticalLocationModel(grid, 5, 0), null);
            var selectables = new SelectableModelCollection();
            selectables.Add(trigger.TriggerLevel);
            trigger.TriggerLevel.Select();
            // One row above the visible bottom is row 3.
            new TriggerLevelPointerAreaViewModel(trigger, grid, selectables).MoveTo(1);
            Assert.Equal(3f, trigger.TriggerLevel.Divs);
        }

        [Fact]
        public void LocationsStayInTheGridAndStepOnStepLines()
        {
            var location = new VerticalLocationModel(Grid(), 7, 3);
            // Division 7 with step 3 of 5 is 7 + 3/5 = 7.6.
            Assert.Equal(7.6f, location.Divs, 3);
            location.MoveToNextDivision();
            Assert.Equal(8f, location.Divs);
            location.MoveToNextStep();
            // 8 is the top row, so a further step stays at 8.
            Assert.Equal(8f, location.Divs);
            location.MoveToDivs(0.3f);
            location.MoveToPreviousStep();
            Assert.Equal(0.2f, location.Divs, 3);
            location.MoveToPreviousDivision();
            Assert.Equal(0f, location.Divs);
            location.MoveDivs(-1);
            // Moving below 0 clamps the divisions, the division and the step all to 0.
            Assert.Equal((0f, 0, 0), (location.Divs, location.Division, location.Step));
            location.MoveToDefault();
            // Default brings back the division and step given to the constructor.
            Assert.Equal((7, 3), (location.Division, location.Step));
        }
    }
}
