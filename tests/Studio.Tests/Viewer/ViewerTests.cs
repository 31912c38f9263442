using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Studio.Tests.Viewer
{
    public class ViewerTests
    {
        [Fact]
        public void ViewerShowsOfflineLookAndRobotFromCommandLine()
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Viewer.exe"),
                "-memorymappedfilename nosuchblock -frames 3 -type z_ax -baseheight 100 -baseoffset 10 -link 200 300 0 -stroke 1 2 3 4 5 6 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 50")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (var viewer = Process.Start(start))
            {
                var lines = viewer.StandardOutput.ReadToEnd();
                Assert.True(viewer.WaitForExit(10000));
                Assert.Contains("online: Offline RGBA(0.700, 0.700, 0.700, 0.850) background RGBA(0.000, 0.000, 0.000, 1.000)", lines);
                Assert.Contains("robot: z_ax model none -baseheight 100 -baseoffset 10 -link 200 300 0 -stroke 1 2 3 4 5 6 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 50", lines);
                Assert.DoesNotContain("error", lines);
            }
        }

        [Fact]
        public void ViewerCommandStartsViewerWithCurrentRobot()
        {
            var run = new StudioRun();
            var lines = run.Run("robot-add r1 1 4 link=300,200,100 jointofs=1,2,3", "robot-select r1", "viewer");
            Assert.Contains("-type Cartesian4 -baseheight 0 -baseoffset 0 -link 300 200 100 -stroke 0 0 0 0 0 0 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 0", lines[2]);
            var output = "";
            for (var i = 0; i < 100 && !output.Contains("viewer: robot:"); i++, Thread.Sleep(100))
                lock (run.Session.Out) output = run.Session.Out.ToString();
            Assert.Contains("viewer: online: Offline", output);
            Assert.Contains("viewer: robot: Cartesian4 model none -baseheight 0 -baseoffset 0 -link 300 200 100 -stroke 0 0 0 0 0 0 -linkofs 0 0 0 -jointofs 1 2 3 -toolofs 0 0 0", output);
        }
    }
}
