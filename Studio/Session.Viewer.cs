using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Studio
{
    /// <summary>
    /// 003: starts the 3D viewer (its path is the setting "viewer", from the program's folder) on
    /// the viewer channel, with the current robot's model and geometry as RobotSelector.Start reads
    /// them. The viewer's output is printed as it comes; it ends when the studio does.
    /// </summary>
    public partial class Session
    {
        partial void StartViewer()
        {
            Add("viewer", "(starts the 3D viewer for the current robot)", args =>
            {
                var robot = CurrentRobot() ?? throw new InvalidOperationException("no robot selected (robot-select)");
                var g = robotGeometries[robot.Name];
                var arguments = $"-memorymappedfilename {graphic.MemoryMappledFileName} -type {CurrentRobotInfo()?.UnityKey} -baseheight {g.BaseHeight} -baseoffset {g.BaseOffset} " +
                                $"-link {string.Join(" ", g.Link)} -stroke {string.Join(" ", g.Stroke)} -linkofs {string.Join(" ", g.LinkOfs)} -jointofs {string.Join(" ", g.JointOfs)} -toolofs {string.Join(" ", g.ToolOfs)}";
                var path = Path.Combine(RootDirectory.FullName, ConfigurationManager.AppSettings["viewer"]);
                if (!File.Exists(path)) throw new FileNotFoundException($"no viewer at {path} (setting viewer)");
                var start = new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    StandardOutputEncoding = Encoding.UTF8,
                };
                var viewer = Process.Start(start);
                viewer.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data == null) return;
                    lock (Out) Out.WriteLine($"viewer: {e.Data}");
                };
                viewer.BeginOutputReadLine();
                Out.WriteLine($"viewer started: {start.FileName} {arguments}");
            });
        }
    }
}
