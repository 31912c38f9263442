/*
 * Drives one SimulationService from console commands over the session's current robot.
 * StartSimulation reads its limits from appSettings, falling back to defaults. It gives the
 * simulator delegates for reading and writing the pose and for the current robot and its type,
 * plus a ControllerInfo whose checks return the first limit that a pose or speed breaks. Motion
 * commands pass the service's started flag to Moved, which either prints at once in cycle-time
 * mode or chains a print onto the end of positioning. sim-stop and sim-wait-end wait for that
 * chained print.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Graphic.Interface;
using Robot.RobotInfo.Interface;
using Simulation;
using Simulation.Domain;
using Simulation.Interface;

namespace Studio
{
    /// <summary>
    /// 010: one simulator moving the selected robot over the studio's current pose. Each pose is
    /// checked against the TCP limit area and the prohibit areas, each speed against the maximum
    /// speeds in the studio's settings (App.config), and sent to the viewer.
    /// </summary>
    public partial class Session
    {
        private SimulationService simulation;
        /// <summary>
        /// The pose kept between moves, and the robot it was computed for; GetSimPosition rebuilds
        /// the pose when the current robot changes.
        /// </summary>
        private Position position;
        private IRobot positionRobot;
        /// <summary>
        /// Completes after the last move's end line is printed. It starts completed, so waiting
        /// before any move returns at once.
        /// </summary>
        private Task moveEnd = Task.FromResult(0);

        partial void StartSimulation()
        {
            // Missing settings fall back to these strings, and a malformed setting throws when
            // parsed at start.
            var maxTcpSpeed = decimal.Parse(Setting("SimMaxTcpSpeed", "2000"), CultureInfo.InvariantCulture);
            // Limits are matched to axes by index, and axes beyond the list are not checked.
            var maxAxisSpeeds = Setting("SimMaxAxisSpeeds", "2000,2000,2000,2000,2000,2000,2000,2000").Split(',').Select(s => decimal.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var endeffectorNum = int.Parse(Setting("SimEndeffectorNum", "0"), CultureInfo.InvariantCulture);
            // Passes a getter over endeffectorNum, which is read once from settings at start.
            simulation = new SimulationService(GetSimPosition, CurrentRobot, CurrentRobotInfo, () => endeffectorNum, SetSimPosition,
                new ControllerInfo(ValidatePosition,
                    speed => speed > maxTcpSpeed ? OperationError.tcp_spd_limit : OperationError.no_error,
                    speeds => Enumerable.Range(0, Math.Min(speeds.Length, maxAxisSpeeds.Length))
                        .Where(i => Math.Abs(speeds[i]) > maxAxisSpeeds[i]).Select(i => OperationError.ax_spd_limit_ax1 + i).FirstOrDefault()));
            // Only errors other than no_error are printed.
            simulation.NotifyOperationError += error => { if (error != OperationError.no_error) Out.WriteLine($"operation error: {error}"); };
            simulation.SimulationDataUpdated += () => Out.WriteLine($"monitor {PoseText(simulation.CurrentRobotPositon)}");

            const string move = "<x,y,z,rx,ry,rz[,e1,e2]> <speed> <acc> <dec> abs|rel";
            // The pose argument is comma-separated, in the order that Pose expects.
            Add("sim-ptp", move, WithRobot(a => Moved(simulation.StartPtoPMotion(Pose(a[0]), ParseFloat(a[1]), ParseFloat(a[2]), ParseFloat(a[3]), Absolute(a[4])))));
            Add("sim-linear", move, WithRobot(a => Moved(simulation.StartLinearMotion(Pose(a[0]), ParseFloat(a[1]), ParseFloat(a[2]), ParseFloat(a[3]), Absolute(a[4])))));
            Add("sim-circular", move + " center <x,y,z> cw|ccw [tolerance] | radius <r> cw|ccw | via <x,y>", WithRobot(a =>
            {
                var (target, spd, acc, dec, abs) = (Pose(a[0]), ParseFloat(a[1]), ParseFloat(a[2]), ParseFloat(a[3]), Absolute(a[4]));
                switch (a[5])
                {
                    // With more than eight arguments, a[8] is the tolerance; otherwise 1e-2f is
                    // passed.
                    case "center": Moved(a.Length > 8 ? simulation.StartCircularMotion(target, spd, acc, dec, Pose(a[6]), Ccw(a[7]), abs, ParseFloat(a[8])) : simulation.StartCircularMotion(target, spd, acc, dec, Pose(a[6]), Ccw(a[7]), abs, 1e-2f)); break;
                    case "radius": Moved(simulation.StartCircularMotion(target, spd, acc, dec, ParseFloat(a[6]), Ccw(a[7]), abs)); break;
                    // Only X and Y of the via pose are used.
                    case "via": var via = Pose(a[6]); Moved(simulation.StartCircularMotionViaPoint(target, spd, acc, dec, (via.X, via.Y), abs)); break;
                    default: throw new ArgumentException($"center, radius or via, not {a[5]}");
                }
            }));
            // The arch heights follow abs|rel, at a[5] to a[7].
            Add("sim-arch", move + " <up height> <max height> <down distance>", WithRobot(a => Moved(simulation.StartArchMotion(Pose(a[0]), ParseFloat(a[1]), ParseFloat(a[2]), ParseFloat(a[3]), ParseFloat(a[5]), ParseFloat(a[6]), ParseFloat(a[7]), Absolute(a[4])))));
            Add("sim-joint", "<axis 1..> <value> <speed> <acc> <dec> abs|rel", WithRobot(a => Moved(simulation.StartJointAxisMotion(int.Parse(a[0]), ParseFloat(a[1]), ParseFloat(a[2]), ParseFloat(a[3]), ParseFloat(a[4]), Absolute(a[5])))));
            // sim-wait does not require a robot and is reported as a started move.
            Add("sim-wait", "<ms>", a => { simulation.Wait(decimal.Parse(a[0], CultureInfo.InvariantCulture)); Moved(true); });
            Add("sim-jog", "axis X|Y|Z|E1|RX|RY|RZ|E2 <speed> | joint <axis 1..> <speed> | tool Tx|Ty|Tz <speed> (runs until sim-stop)", WithRobot(a =>
            {
                switch (a[0])
                {
                    case "axis": simulation.StartContJog(Parse<Axis>(a[1]), ParseFloat(a[2])); break;
                    case "joint": simulation.StartContJogJointAxis(int.Parse(a[1]), ParseFloat(a[2])); break;
                    case "tool": simulation.StartContJogTool(Parse<ToolCoordinate>(a[1]), ParseFloat(a[2])); break;
                    default: throw new ArgumentException($"axis, joint or tool, not {a[0]}");
                }
                Moved(true);
            }));
            // Any first word other than tool is treated as an axis jog.
            Add("sim-step", "axis X|Y|Z|E1|RX|RY|RZ|E2 | tool Tx|Ty|Tz, then <speed> <distance>", WithRobot(a => Moved(a[0] == "tool"
                ? simulation.StartStepJogTool(Parse<ToolCoordinate>(a[1]), ParseFloat(a[2]), ParseFloat(a[3]))
                : simulation.StartStepJog(Parse<Axis>(a[1]), ParseFloat(a[2]), ParseFloat(a[3])))));
            Add("sim-home", "X|Y|Z|E1|RX|RY|RZ|E2 <speed>", WithRobot(a => Moved(simulation.StartHomeOperation(Parse<Axis>(a[0]), ParseFloat(a[1])))));
            Add("sim-pallet-set", "<pallet 1-6> <columns> <rows> <cells> <A x,y,z> <B x,y,z> Col_OneWay|Col_Zigzag|Row_OneWay|Row_Zigzag", a =>
                Out.WriteLine(simulation.ChangePalletParameter(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2]), int.Parse(a[3]), Pose(a[4]), Pose(a[5]), Parse<PalletRoute>(a[6])) ? "ok" : "no such pallet"));
            Add("sim-pallet", "ptp|linear|arch <pallet> <start x,y,z,rx,ry,rz> <speed> <acc> <dec> abs|rel [<up height> <max height> <down distance>]", WithRobot(a =>
            {
                var (n, start, spd, acc, dec, abs) = (int.Parse(a[1]), Pose(a[2]), ParseFloat(a[3]), ParseFloat(a[4]), ParseFloat(a[5]), Absolute(a[6]));
                // A pallet whose A point is null counts as not set up. PalletInfo itself throws
                // when the number is unknown.
                if (PalletInfo(n).A == null) throw new InvalidOperationException($"pallet {n} is not set up (sim-pallet-set)");
                switch (a[0])
                {
                    case "ptp": Moved(simulation.StartPalletPtoP(n, start, spd, acc, dec, abs)); break;
                    case "linear": Moved(simulation.StartPalletLinear(n, start, spd, acc, dec, abs)); break;
                    case "arch": Moved(simulation.StartPalletArch(n, start, spd, acc, dec, ParseFloat(a[7]), ParseFloat(a[8]), ParseFloat(a[9]), abs)); break;
                    default: throw new ArgumentException($"ptp, linear or arch, not {a[0]}");
                }
            }));
            Add("sim-pallet-cell", "<pallet> [<next cell>|reset] | all (resets every pallet)", a =>
            {
                if (a[0] == "all")
                {
                    simulation.ResetNextCellNumOfAllPallet();
                    // After every pallet is reset, pallet 1 is reported, and any second argument
                    // applies to pallet 1.
                    a[0] = "1";
                }
                var n = int.Parse(a[0]);
                if (a.Length > 1 && a[1] == "reset") simulation.ResetNextCellNum(n);
                else if (a.Length > 1) simulation.SetNextCellNum(n, int.Parse(a[1]));
                var pallet = PalletInfo(n);
                Out.WriteLine($"pallet {n}: next cell {pallet.NextCellNum} of {pallet.SumCellNum} (row, column {pallet.GetNextRowColNum()}), current cell {pallet.CurrentCellNum}, last pallet moved {simulation.CurrentPalletNum}");
            });
            Add("sim-calc", "on|off (on: each move runs at once and prints its time)", a => simulation.ChangeCalcOperationTimeMode(IsOn(a[0])));
            // Waits for moveEnd after stopping, so the chained end line has been printed before
            // the command returns.
            Add("sim-stop", "", a => { simulation.Stop(); moveEnd.Wait(); });
            // Waits for positioning to end and then for Moved's chained print, so the end line
            // comes before "positioning end".
            Add("sim-wait-end", "", a => { simulation.WaitPositioningEnd().Wait(); moveEnd.Wait(); Out.WriteLine("positioning end"); });
            Add("sim-monitor", "on|off", a => { if (IsOn(a[0])) simulation.StartPolling(); else simulation.StopPolling(); });
            Add("sim-error", "[reset]", a =>
            {
                if (a.Length > 0 && a[0] == "reset") simulation.ResetOperationError();
                Out.WriteLine($"last operation error: {simulation.LastOperationError}");
            });
            Add("sim-test-speed", "<limit>", a => { simulation.SetTestModeLimitSpd(decimal.Parse(a[0], CultureInfo.InvariantCulture)); Out.WriteLine($"test-mode speed limit {simulation.TestModeLimitSpd}"); });
            Add("sim-tool-offset", "", WithRobot(a => { simulation.UpdateToolOffset(); Out.WriteLine(PoseText(simulation.CurrentRobotPositon)); }));
            Add("sim-user-offset", "<base x,y,z,rx,ry,rz> <offset x,y,z>", a =>
            {
                var (pose, offset) = (Pose(a[0]), Pose(a[1]));
                // Pose parses no joint values, so the simulator's current joint values are put
                // into the base pose.
                pose.AxisVal = simulation.CurrentJointPositon;
                simulation.UpdateUserOffset(pose, new[] { offset.X, offset.Y, offset.Z });
                Out.WriteLine(PoseText(simulation.CurrentRobotPositon));
            });
        }

        /// <summary>
        /// Wraps a command so it throws before running when no robot is selected.
        /// </summary>
        private Action<string[]> WithRobot(Action<string[]> run) => a => { RequireRobot(); run(a); };

        private Pallet PalletInfo(int n) => simulation.GetPalletInfo(n) ?? throw new ArgumentException($"no pallet {n}");

        /// <summary>
        /// Reads App.config appSettings; a missing key gives the fallback.
        /// </summary>
        private static string Setting(string key, string fallback) => ConfigurationManager.AppSettings[key] ?? fallback;

        /// <summary>
        /// The current pose; a newly selected robot starts at its initial joint positions (padded
        /// to six, as the robots index them). A copy, since the simulator changes what it gets.
        /// </summary>
        private Position GetSimPosition()
        {
            var robot = CurrentRobot();
            // Rebuilt when nothing is stored yet or when the selected robot is not the one the
            // stored pose was built for.
            if (position == null || robot != positionRobot)
            {
                positionRobot = robot;
                var initial = CurrentRobotInfo()?.AxisInitialPositionList ?? new float[0];
                // For example, initial positions 0,90,0 become 0,90,0,0,0,0, while a list longer
                // than six is kept whole.
                var joints = initial.Concat(new float[6]).Take(Math.Max(6, initial.Count())).ToArray();
                // With no robot selected, the Cartesian part is all zeros.
                var (x, y, z, rx, ry, rz) = robot?.GetEndPositionValue(joints).Item1 ?? default;
                // E1 and E2 start at 0.
                position = new Position(x, y, z, 0, rx, ry, rz, 0, joints);
            }
            return position.Clone();
        }

        private void SetSimPosition(Position pos)
        {
            // Takes the simulator's pose as the current one and ties it to the current robot, so
            // the next GetSimPosition does not rebuild it.
            position = pos;
            positionRobot = CurrentRobot();
            graphic.SendData(pos.X, pos.Y, pos.Z, pos.E1, pos.E2, pos.Rx, pos.Ry, pos.Rz, pos.AxisVal, null, null, 0);
        }

        private OperationError ValidatePosition(Position pos)
        {
            // The TCP limit area is checked first, so a pose outside it reports tcp_pos_limit even
            // if it is also inside a prohibit area.
            if (tcpLimitArea != null && !Inside(tcpLimitArea, pos)) return OperationError.tcp_pos_limit;
            // Only the first five user areas are checked. A pose inside prohibit area i returns
            // tcp_disable_region0 + i; for example, the third area (i = 2) gives
            // tcp_disable_region0 + 2.
            var areas = userAreas.Take(5).ToList();
            for (int i = 0; i < areas.Count; i++)
            {
                if (areas[i].AreaType == AreaType.Prohibit && Inside(areas[i], pos)) return OperationError.tcp_disable_region0 + i;
            }
            return OperationError.no_error;
        }

        /// <summary>
        /// Bounds are inclusive on every side, so a pose on a face counts as inside.
        /// </summary>
        private static bool Inside(Area area, Position pos) =>
            area.XMinus <= pos.X && pos.X <= area.XPlus && area.YMinus <= pos.Y && pos.Y <= area.YPlus && area.ZMinus <= pos.Z && pos.Z <= area.ZPlus;

        /// <summary>
        /// Prints the end pose once the move ends (at once in cycle-time mode, with the time).
        /// </summary>
        private void Moved(bool started)
        {
            if (!started) Out.WriteLine($"rejected: {simulation.LastOperationError}");
            else if (simulation.CalcOperationTimeMode) Out.WriteLine($"end {PoseText(simulation.CurrentRobotPositon)} time {simulation.CalculatedTimeSec} s");
            else moveEnd = simulation.WaitPositioningEnd().ContinueWith(t => Out.WriteLine($"end {PoseText(simulation.CurrentRobotPositon)}"));
        }

        /// <summary>
        /// Always formats with invariant culture and three decimals.
        /// </summary>
        private static string PoseText(Position p) => FormattableString.Invariant(
            $"X={p.X:f3} Y={p.Y:f3} Z={p.Z:f3} Rx={p.Rx:f3} Ry={p.Ry:f3} Rz={p.Rz:f3} E1={p.E1:f3} E2={p.E2:f3} axes={string.Join(",", p.AxisVal.Select(v => v.ToString("f3", CultureInfo.InvariantCulture)))}");

        private static Position Pose(string text)
        {
            var v = text.Split(',').Select(ParseFloat).ToArray();
            // Missing trailing values become 0, so "1,2,3" gives X=1, Y=2, Z=3 with rotations and
            // E1/E2 at 0. The text order x,y,z,rx,ry,rz,e1,e2 is remapped to the constructor's
            // x,y,z,e1,rx,ry,rz,e2.
            Array.Resize(ref v, Math.Max(v.Length, 8));
            return new Position(v[0], v[1], v[2], v[6], v[3], v[4], v[5], v[7]);
        }

        private static float ParseFloat(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        private static T Parse<T>(string text) => (T)Enum.Parse(typeof(T), text, true);

        /// <summary>
        /// Case-sensitive: anything other than exactly abs or rel throws.
        /// </summary>
        private static bool Absolute(string text) => text == "abs" ? true : text == "rel" ? false : throw new ArgumentException($"abs or rel, not {text}");

        /// <summary>
        /// Case-sensitive: anything other than exactly cw or ccw throws.
        /// </summary>
        private static bool Ccw(string text) => text == "ccw" ? true : text == "cw" ? false : throw new ArgumentException($"cw or ccw, not {text}");
    }
}
