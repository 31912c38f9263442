using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Viewer
{
    /// <summary>
    /// The 3D viewer's start: does Unity's part for the scripts. It creates the objects the
    /// viewer's scene holds for RecieveCommand and RobotSelector (the robot models are scene
    /// content, so there are none), wires their fields, calls Awake, OnEnable and Start, then runs
    /// Update frames until standard input closes or the frames given with -frames are run, and
    /// prints what the viewer shows whenever it changes.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Run(args);
        }

        /// <summary>
        /// Unity's part, printing to Console.Out (Mono replaces it when the encoding is set, so a
        /// test that sets its own calls this).
        /// </summary>
        private static void Run(string[] args)
        {
            var frames = Array.IndexOf(args, "-frames") is var i && i >= 0 ? int.Parse(args[i + 1]) : int.MaxValue;
            var stopped = false;
            new Thread(() => { Console.In.ReadToEnd(); stopped = true; }) { IsBackground = true }.Start();

            var selector = new GameObject("RobotSelector").AddComponent<RobotSelector>();
            selector.robots = new GameObject("Robots");
            var receive = new GameObject("RecieveCommand").AddComponent<RecieveCommand>();
            receive.RobotSelector = selector;
            foreach (var field in typeof(RecieveCommand).GetFields())
            {
                if (field.FieldType == typeof(InputField)) field.SetValue(receive, new GameObject(field.Name).AddComponent<InputField>());
                if (field.FieldType == typeof(UIBehaviour)) field.SetValue(receive, new GameObject(field.Name).AddComponent<Text>());
            }
            receive.CoordinateSystemInput = new GameObject("CoordinateSystem").AddComponent<Text>();
            receive.IsOnlineInput = new GameObject("IsOnline");
            receive.IsOnlineInput.AddComponent<Image>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(receive.IsOnlineInput.transform);
            receive.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
            receive.Ground = new Material();

            var behaviours = new MonoBehaviour[] { receive, selector };
            foreach (var message in new[] { "Awake", "OnEnable", "Start" }) Send(behaviours, message);
            var shown = new Dictionary<string, string>();
            var clock = Stopwatch.StartNew();
            for (var frame = 0; frame < frames; frame++)
            {
                Time.deltaTime = (float)clock.Elapsed.TotalSeconds;
                clock.Restart();
                Send(behaviours, "Update");
                foreach (var line in Show(receive, selector))
                {
                    if (shown.TryGetValue(line.Key, out var old) && old == line.Value) continue;
                    shown[line.Key] = line.Value;
                    Console.WriteLine($"{line.Key}: {line.Value}");
                }
                if (stopped) break;
                Thread.Sleep(33);
            }
            Send(behaviours, "OnDestroy");
        }

        /// <summary>
        /// Calls a message on each behaviour that has it; as in Unity, an exception is printed and
        /// the others still run.
        /// </summary>
        private static void Send(IEnumerable<MonoBehaviour> behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                try
                {
                    behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine($"error: {behaviour.GetType().Name}.{message}: {ex.InnerException.Message}");
                }
            }
        }

        private static Dictionary<string, string> Show(RecieveCommand r, RobotSelector s) => new Dictionary<string, string>
        {
            ["pose"] = Join(r.XPosInput, r.YPosInput, r.ZPosInput, r.E1PosInput, r.E2PosInput, r.RxPosInput, r.RyPosInput, r.RzPosInput),
            ["axes"] = Join(r.Ax1PosInput, r.Ax2PosInput, r.Ax3PosInput, r.Ax4PosInput, r.Ax5PosInput, r.Ax6PosInput),
            ["loads"] = Join(r.Ax1LoadInput, r.Ax2LoadInput, r.Ax3LoadInput, r.Ax4LoadInput, r.Ax5LoadInput, r.Ax6LoadInput),
            ["online"] = $"{r.IsOnlineInput.GetComponentInChildren<Text>().text} {r.IsOnlineInput.GetComponent<Image>().color} background {r.MainCamera.backgroundColor} ground {r.Ground.color}",
            ["coordinate"] = r.CoordinateSystemInput.text,
            ["language"] = $"{r.CurrentLocale}: " + string.Join(" | ", typeof(RecieveCommand).GetFields().Where(f => f.FieldType == typeof(UIBehaviour)).Select(f => ((Text)f.GetValue(r)).text)),
            ["robot"] = $"{s.RobotType} model {(s.CurrentRobotObj == null ? "none" : s.CurrentRobotObj.name)} -baseheight {s.BaseHeight} -baseoffset {s.BaseOffset} -link {s.Link1Length} {s.Link2Length} {s.Link3Length} " +
                        $"-stroke {s.Stroke1} {s.Stroke2} {s.Stroke3} {s.Stroke4} {s.Stroke5} {s.Stroke6} -linkofs {s.ArmDirOffset1} {s.ArmDirOffset2} {s.ArmDirOffset3} " +
                        $"-jointofs {s.Ax2Offset} {s.Ax3Offset} {s.Ax4Offset} -toolofs {s.ToolOffsetX} {s.ToolOffsetY} {s.ToolOffsetZ} -extendofs {s.ExtendOfs1}",
        };

        private static string Join(params InputField[] fields) => string.Join(" ", fields.Select(f => f.text == "" ? "(empty)" : f.text));
    }
}
