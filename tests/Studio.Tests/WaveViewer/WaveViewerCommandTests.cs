/*
 * Drives the wave viewer through a StudioRun's text commands and checks the printed lines and the
 * copied window images. The drag tests check the values that simulated mouse drags leave in the
 * database. xUnit builds the class anew for each test, so every test gets its own StudioRun. Drag
 * reaches the private waveView and gridArea fields by reflection and calls the control's protected
 * mouse handlers on its thread through Invoke. Number pulls a named decimal out of a printed line
 * for range checks.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WaveViewer.Interface;
using Xunit;

namespace Studio.Tests.WaveViewer
{
    /// <summary>
    /// One studio run per 012 job, on the shipped waveviewer.xml joined to wave.xml's database.
    /// The window tests open it under Xvfb.
    /// </summary>
    public class WaveViewerCommandTests
    {
        private readonly StudioRun studio = new StudioRun();

        [Fact]
        public void TheWindowShowsTheStoredWaves()
        {
            var file = Path.Combine(Path.GetTempPath(), "waveview-test.png");
            // The sine has 1000 counts with an amplitude of 2000 and a period of about 314 samples
            // (2π·50).
            var counts = Enumerable.Range(0, 1000).Select(i => (int)(2000 * Math.Sin(i / 50.0)));
            var lines = studio.Run("waveview-open", "wave-store ch2=" + string.Join(",", counts), $"waveview-copy {file}");
            // The copy reports the window's full size, 900x560, as the image it saved.
            Assert.Equal($"copied 900x560 to {file}", lines.Last());
            using (var image = new Bitmap(file))
            {
                // CH2 is drawn in cyan, in the grid right of its scale and pointer.
                Assert.Contains(Enumerable.Range(200, 400), x => Enumerable.Range(0, image.Height).Any(y => image.GetPixel(x, y).ToArgb() == Color.Cyan.ToArgb()));
            }
        }

        [Fact]
        public void ABadArgumentOnTheWindowsThreadPrintsItsErrorAndTheStudioGoesOn()
        {
            var lines = studio.Run("waveview-open", "waveview-position ch1 abc", "waveview-visible ch1 off");
            // Parsing abc fails, and the error is printed with the command's usage; the third line
            // shows the next command still ran.
            Assert.Equal(new[] { "waveview: open", "error: Input string was not in a correct format. (usage: waveview-position <channel> <divs>|up|down|stepup|stepdown|default, or all default|align)" }, lines.Take(2));
            Assert.StartsWith("ch1 visible=False", lines[2]);
        }

        /// <summary>
        /// Opens the window and drags at x from y by the given rows, through the view's own mouse
        /// handlers on its thread. Row 0 is the grid's bottom.
        /// </summary>
        private void Drag(Func<GridArea, int> x, float fromRow, float rows)
        {
            studio.Run("waveview-open", "waveview-copy " + Path.Combine(Path.GetTempPath(), "waveview-drag.png"));
            var view = (Control)typeof(Session).GetField("waveView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(studio.Session);
            var grid = (GridArea)view.GetType().GetField("gridArea", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
            // Rows count up from the grid's bottom over 8 rows. For a 400 pixel grid at Top 0,
            // fromRow 6 gives y = 400·2/8 = 100, and one row up gives to = 100 − 50 = 50.
            int y = (int)(grid.Top + grid.Height * (8 - fromRow) / 8), to = (int)(y - grid.Height * rows / 8);
            // Every event uses the same x and goes through Invoke, so the protected handler runs
            // on the window's own thread.
            Action<string, int> mouse = (name, my) => view.Invoke((Action)(() => typeof(Control)
                .GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x(grid), my, 0) })));
            // The first move puts the pointer over the start point before the press; then the
            // press, the move to the target and the release make one drag.
            mouse("OnMouseMove", y);
            mouse("OnMouseDown", y);
            mouse("OnMouseMove", to);
            mouse("OnMouseUp", to);
        }

        /// <summary>
        /// Reads the number after name=, so "level=50.0 " gives 50.0; the invariant culture keeps
        /// the dot as the decimal separator.
        /// </summary>
        private static decimal Number(string line, string name) =>
            decimal.Parse(Regex.Match(line, name + "=([-0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

        [Fact]
        public void DraggingTheTriggerLevelPointerChangesTheDatabasesLevel()
        {
            // The level starts at 0 on CH1's ground, row 6; one row up is one division, 50 %.
            Drag(grid => grid.Left - 8, 6, 1);
            // The range allows for the integer pixel rounding in Drag.
            Assert.InRange(Number(studio.Run("wave-trigger").Single(), "level"), 49m, 51m);
        }

        [Fact]
        public void DraggingAChannelByItsScaleMovesIt()
        {
            // x 10 lies left of the grid, on the scales; dragging up one row from row 4 takes ch1
            // from its 6 divisions to about 7.
            Drag(grid => 10, 4, 1);
            Assert.InRange(Number(studio.Run("waveview-visible ch1 on").Single(), "divs"), 6.9m, 7.1m);
        }

        [Fact]
        public void TriggerMovesGoToTheDatabaseUnlessLocked()
        {
            // Up moves one division, 0 to 50, and stepup adds 10 to give 60.0; once wave-running
            // is on, the same commands leave the level at 60.0 and the position at 100.
            Assert.Contains("level=50 ", studio.Run("waveview-trigger level up").Last());
            Assert.Contains("level=60.0 ", studio.Run("waveview-trigger level stepup").Last());
            Assert.EndsWith("position index=100 divs=1 time=100", studio.Run("waveview-trigger position right").Last());
            studio.Run("wave-running on");
            Assert.Contains("level=60.0 ", studio.Run("waveview-trigger level up").Last());
            Assert.EndsWith("position index=100 divs=1 time=100", studio.Run("waveview-trigger position right").Last());
        }

        [Fact]
        public void ChannelDisplayChanges()
        {
            Assert.Equal("ch2 visible=False inverted=False divs=4 order=2", studio.Run("waveview-visible ch2 off").Single());
            Assert.Equal("ch1 visible=True inverted=True divs=6 order=1", studio.Run("waveview-invert ch1 toggle").Single());
            Assert.Equal("ch3 visible=True inverted=False divs=2.2 order=3", studio.Run("waveview-position ch3 stepup").Single());
            // Align prints one line per channel, four here.
            Assert.Equal(4, studio.Run("waveview-position all align").Length);
            Assert.Equal("digital signal names shown: False", studio.Run("waveview-signalname digital off").Single());
            // Backmost puts the trigger behind all four channels, at 4, with 0 in front.
            Assert.Equal("order (0 in front): trigger=4 ch1=0 ch2=1 ch3=2 ch4=3", studio.Run("waveview-order trigger backmost").Single());
        }

        [Fact]
        public void DatabaseChangesMoveTheTriggerLevelWithTheChannel()
        {
            // The level keeps its value; a new scale on its channel and a channel move carry its pointer.
            studio.Run("wave-trigger level 100", "wave-scale ch1 p100", "waveview-position ch1 3");
            // One division on the p100 scale is 100, so up from the kept level of 100 gives 200.
            Assert.Contains("level=200 ", studio.Run("waveview-trigger level up").Last());
        }

        [Fact]
        public void MeasureCursorsReadTimeAndValue()
        {
            var lines = studio.Run("waveview-measure time on", "waveview-measure channel ch2", "waveview-measure left 2.5", "waveview-measure top 5");
            // From left 2.5 to the default right 9 is 6.5 divisions, printed as 650.0 ms, so one
            // division is 100 ms here; dV is 4000 rpm between top 5 and bottom 1.
            Assert.Equal("time measure shown=True left=2.5 right=9 dT=650.0 ms", lines[lines.Length - 2]);
            Assert.Equal("value measure shown=False channel=ch2 top=5 bottom=1 dV=4000 rpm", lines.Last());
        }

        [Fact]
        public void StateAndTriggerTimeShowAtTheTop()
        {
            var file = Path.Combine(Path.GetTempPath(), "waveview-top.png");
            studio.Run("waveview-open", "waveview-state stopped", "waveview-triggertime on", "waveview-triggertime 42", $"waveview-copy {file}");
            using (var image = new Bitmap(file))
            {
                // The top strip: the state in (smoothed) light green, the trigger time in white.
                var top = Enumerable.Range(0, 300).SelectMany(x => Enumerable.Range(0, 24).Select(y => image.GetPixel(x, y))).ToList();
                Assert.Contains(top, c => c.G > c.R + 50 && c.G > c.B + 50);
                // A white or light grey pixel has equal red, green and blue above 150.
                Assert.Contains(top, c => c.R > 150 && c.R == c.G && c.G == c.B);
            }
        }
    }
}
