/*
 * Checks the viewer's printed description of what it shows. One test starts Viewer.exe as its own
 * process; the others run its Program.Run in this process on a copy of a block filled by
 * GraphicService. The last test checks the viewer command line that a studio session prints for
 * its current robot.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using Graphic.Interface;
using Xunit;

namespace Studio.Tests.Viewer
{
    public class ViewerTests
    {
        [Fact]
        public void ViewerShowsOfflineLookAndRobotFromCommandLine()
        {
            // The block name on the command line does not exist, so the robot comes only from the
            // arguments and the look is the offline one. Three frames are run, and output is
            // redirected so that it can be read back.
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Viewer.exe"),
                "-memorymappedfilename nosuchblock -frames 3 -type z_ax -baseheight 100 -baseoffset 10 -link 200 300 0 -stroke 1 2 3 4 5 6 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 50")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (var viewer = Process.Start(start))
            {
                // Output is read to the end before waiting, so a full pipe cannot keep the viewer
                // from exiting. The wait is capped at ten seconds.
                var lines = viewer.StandardOutput.ReadToEnd();
                Assert.True(viewer.WaitForExit(10000));
                Assert.Contains("online: Offline RGBA(0.700, 0.700, 0.700, 0.850) background RGBA(0.000, 0.000, 0.000, 1.000)", lines);
                Assert.Contains("robot: z_ax model none -baseheight 100 -baseoffset 10 -link 200 300 0 -stroke 1 2 3 4 5 6 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 50", lines);
                Assert.DoesNotContain("error", lines);
            }
        }

        [Fact]
        public void ViewerShowsPoseAxesAndLoadsFromTheBlock()
        {
            var shown = View(g => g.SendData(1, 2, 3, 4, 5, 6, 7, 8, new float[] { 10, 20, 30, 40, 50, 60 }, new float[] { 1, 2, 3, 4, 5, 6 }, null, 1));
            string Texts(string format, params float[] values) => string.Join(" ", values.Select(v => v.ToString(format)));
            // Pose and axes use three decimals and loads two, formatted with the same ToString
            // format as the expected text.
            Assert.Contains($"pose: {Texts("f3", 1, 2, 3, 4, 5, 6, 7, 8)}", shown);
            Assert.Contains($"axes: {Texts("f3", 10, 20, 30, 40, 50, 60)}", shown);
            Assert.Contains($"loads: {Texts("f2", 1, 2, 3, 4, 5, 6)}", shown);
            Assert.Contains("coordinate: ユーザー座標系1", shown);
        }

        [Fact]
        public void ViewerShowsOnlineLookAndRobotFromTheBlock()
        {
            var shown = View(g =>
            {
                g.ChangeOnlineStatus(true);
                g.SendData(new RobotInfo("z_ax", "100", "10", new[] { "200", "300", "0" }, new[] { "1", "2", "3", "4", "5", "6" }, new[] { "0", "0", "0" }, new[] { "7" }, new[] { "0", "0", "50" }, new[] { "8" }));
            });
            // Going online changes both colours and adds a ground colour.
            Assert.Contains("online: Online RGBA(0.000, 0.470, 1.000, 0.850) background RGBA(0.000, 0.050, 0.150, 0.300) ground RGBA(0.000, 0.130, 0.050, 0.300)", shown);
            // The single jointofs value is printed padded to three values (7 0 0), and the
            // extendofs value is appended.
            Assert.Contains("robot: z_ax model none -baseheight 100 -baseoffset 10 -link 200 300 0 -stroke 1 2 3 4 5 6 -linkofs 0 0 0 -jointofs 7 0 0 -toolofs 0 0 50 -extendofs 8", shown);
        }

        [Fact]
        public void ViewerSwitchesLanguageFromTheBlock()
        {
            var shown = View(g => g.ChangeLanguageStatus("zh-Hans"));
            Assert.Contains("language: zh_Hans: 粗细: | 透明度 | 透明度 |  | 轨迹 | 清除轨迹 | 放大 | TCP位置极限 | 用户定义领域 |", shown);
            Assert.Contains("coordinate: 机座坐标系", shown);
        }

        /// <summary>
        /// Runs the viewer's example in this process for one frame on the block the studio's writer
        /// filled. Named blocks are shared only within one process here, so the block is copied to
        /// the name the viewer opens when given none: this process's first argument.
        /// </summary>
        private static string View(Action<GraphicService> send)
        {
            var graphic = new GraphicService();
            send(graphic);
            // 1260 chars covers the block up to the end of the user-area slot (830 + 430).
            var block = new char[1260];
            using (var studio = MemoryMappedFile.OpenExisting(graphic.MemoryMappledFileName))
            using (var from = studio.CreateViewAccessor())
                from.ReadArray(0, block, 0, block.Length);
            var output = new StringWriter();
            var console = Console.Out;
            // The mapping is sized in bytes, two per char. It stays open until Run returns, since
            // a named mapping with no open handle is removed.
            using (var map = MemoryMappedFile.CreateOrOpen(Environment.GetCommandLineArgs()[0], block.Length * 2))
            using (var to = map.CreateViewAccessor())
            {
                to.WriteArray(0, block, 0, block.Length);
                Console.SetOut(output);
                try
                {
                    // Type.GetType returns null if the Viewer assembly cannot be loaded. Errors
                    // thrown by Run arrive wrapped in a TargetInvocationException.
                    Type.GetType("Viewer.Program, Viewer").GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "-frames", "1" } });
                }
                finally
                {
                    // Restored in finally, so a failing Run does not leave the console pointed at
                    // the writer.
                    Console.SetOut(console);
                }
            }
            return output.ToString();
        }

        [Fact]
        public void ViewerCommandStartsViewerWithCurrentRobot()
        {
            var lines = new StudioRun().Run("robot-add r1 1 4 link=300,200,100 jointofs=1,2,3", "robot-select r1", "viewer");
            // Index 2 counts on the add and the select each printing exactly one line. Main type 1
            // with sub type 4 prints as Cartesian4, and unset values print as zeros.
            Assert.Contains("-type Cartesian4 -baseheight 0 -baseoffset 0 -link 300 200 100 -stroke 0 0 0 0 0 0 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 0", lines[2]);
        }
    }
}
