/*
 * Registers the robot console commands and keeps the session's robot state. StartRobot loads robot
 * types from robotinfo.xml into the info service. robot-add registers a robot with the
 * registered-robot service and keeps its geometry here under the same name. robot-select makes a
 * robot current and sends its type's model key and geometry to the viewer. The kinematics commands
 * all go through RequireRobot, so they throw until a robot is selected; the simulation commands
 * read CurrentRobot and CurrentRobotInfo too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Robot.RobotInfo.Domain;
using Robot.RobotInfo.Interface;

namespace Studio
{
    /// <summary>
    /// 009: robot types from product_data/robotinfo.xml, the registered robots with the geometry
    /// the studio keeps for each, the current robot and its kinematics.
    /// </summary>
    public partial class Session
    {
        private readonly RegisterdRobotService robotService = new RegisterdRobotService();
        private readonly RobotInfoService robotInfoService = new RobotInfoService();
        /// <summary>
        /// Geometry keyed by robot name. An entry is added only when registration actually produced
        /// a robot, and robot-select reads it with the indexer.
        /// </summary>
        private readonly Dictionary<string, RobotGeometry> robotGeometries = new Dictionary<string, RobotGeometry>();

        /// <summary>
        /// The selected robot, null until robot-select.
        /// </summary>
        private IRobot CurrentRobot() => robotService.CurrentData;

        /// <summary>
        /// The type of the selected robot, by its main and sub type; null if none is selected.
        /// </summary>
        private IRobotInfo CurrentRobotInfo()
        {
            var robot = CurrentRobot();
            // Looks up the type by main and sub type; robot-type treats a null result from
            // GetInfoData as an unknown type.
            return robot == null ? null : robotInfoService.GetInfoData(robot.GetMainType(), robot.SubType);
        }

        /// <summary>
        /// The geometry of one registered robot; its delegates read these fields.
        /// </summary>
        private class RobotGeometry
        {
            /// <summary>
            /// Any value that robot-add is not given stays zero.
            /// </summary>
            public float BaseHeight, BaseOffset;
            /// <summary>
            /// The array lengths cap how many values each option takes. Copying more values than an
            /// array holds throws, and fewer values leave the rest at zero.
            /// </summary>
            public float[] Link = new float[3], LinkOfs = new float[3], JointOfs = new float[3], ExtendOfs = new float[1], ToolOfs = new float[3], Stroke = new float[6];
            public (float x, float y, float z) UserOfs;
        }

        partial void StartRobot()
        {
            var robotInfoXml = new XmlRobotInfoService();
            // The info service is given the XML table before the import, so the import fills the
            // table the service reads.
            robotInfoService.LendTable(robotInfoXml);
            var file = xml.XmlDefinitionService.GetProductDataFiles().FirstOrDefault(f => f.Name == "robotinfo.xml");
            if (file == null)
            {
                Out.WriteLine("robot types: product_data/robotinfo.xml not found");
            }
            else
            {
                var doc = XDocument.Load(file.FullName);
                robotInfoXml.Import(doc);
                // The count is of robot elements in the document, not of types the import kept.
                Out.WriteLine($"robot types: {doc.Descendants("robot").Count()} loaded from {file.Name}");
            }

            Add("robot-type", "<key> | <main> <sub>", args =>
            {
                // Two or more arguments are read as main and sub type numbers; a single argument
                // is read as a type key.
                var info = args.Length >= 2 ? robotInfoService.GetInfoData(int.Parse(args[0]), int.Parse(args[1])) : robotInfoService.GetInfoData(args[0]);
                if (info == null) throw new KeyNotFoundException($"no robot type {string.Join(" ", args)}");
                Out.WriteLine(DescribeRobotInfo(info));
            });
            Add("robot-add", "<name> <main> <sub> [height=h] [baseofs=b] [link=l1,l2,l3] [linkofs=a,b,c] [jointofs=a,b,c] [extendofs=e] [toolofs=x,y,z] [userofs=x,y,z] [stroke=s1,..,s6]", args =>
            {
                var name = args[0];
                // The name is checked before anything is parsed, so a second robot-add with the
                // same name fails without calling the service.
                if (robotGeometries.ContainsKey(name)) throw new ArgumentException($"robot {name} is already registered");
                var g = new RobotGeometry();
                foreach (var word in args.Skip(3))
                {
                    // Each option is name=values with comma-separated invariant-culture floats.
                    // For example, link=300,250,100 fills Link with those three values.
                    var parts = word.Split('=');
                    var values = parts[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    switch (parts[0])
                    {
                        case "height": g.BaseHeight = values[0]; break;
                        case "baseofs": g.BaseOffset = values[0]; break;
                        case "link": values.CopyTo(g.Link, 0); break;
                        case "linkofs": values.CopyTo(g.LinkOfs, 0); break;
                        case "jointofs": values.CopyTo(g.JointOfs, 0); break;
                        case "extendofs": values.CopyTo(g.ExtendOfs, 0); break;
                        case "toolofs": values.CopyTo(g.ToolOfs, 0); break;
                        // userofs takes exactly the first three values; fewer than three throw
                        // IndexOutOfRangeException.
                        case "userofs": g.UserOfs = (values[0], values[1], values[2]); break;
                        case "stroke": values.CopyTo(g.Stroke, 0); break;
                        default: throw new ArgumentException($"unknown geometry {parts[0]}");
                    }
                }
                // The service receives getters over g rather than copied values, so it sees g's
                // fields as they are whenever it calls them.
                var ack = robotService.AddRobotData(int.Parse(args[1]), int.Parse(args[2]), name,
                    () => g.BaseHeight, () => g.Link, () => g.LinkOfs, () => g.JointOfs, () => g.ExtendOfs, () => g.ToolOfs, () => g.BaseOffset, () => g.UserOfs);
                // Success is judged by looking the robot up by name afterwards. When no robot
                // exists, the geometry is not stored.
                var robot = robotService.GetData(name);
                if (robot == null)
                {
                    Out.WriteLine($"{Describe(ack)}: no robot class for main {args[1]} sub {args[2]}, nothing registered");
                    return;
                }
                // Storing the geometry here means robot-select's indexer finds an entry for any
                // robot added through this command.
                robotGeometries.Add(name, g);
                Out.WriteLine($"{Describe(ack)}: {name} registered as {robot.Type.Name}");
            });
            Add("robot-list", "", args =>
            {
                foreach (var robot in robotService.GetInfoDataList())
                {
                    var info = robotInfoService.GetInfoData(robot.GetMainType(), robot.SubType);
                    // The current robot is starred by reference equality with CurrentRobot. The
                    // key prints blank when no loaded type matches the robot.
                    Out.WriteLine($"{(robot == CurrentRobot() ? "*" : " ")} {robot.Name} main={robot.GetMainType()} sub={robot.SubType} {robot.Type.Name} key={info?.Key}");
                }
            });
            Add("robot-select", "<name>", args =>
            {
                if (robotService.GetData(args[0]) == null) throw new KeyNotFoundException($"no robot {args[0]}");
                robotService.SetCurrentData(args[0]);
                var info = CurrentRobotInfo();
                // The indexer throws KeyNotFoundException for a robot that the service knows but
                // that has no geometry in the studio.
                var g = robotGeometries[args[0]];
                string[] Text(float[] values) => values.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray();
                // Numbers are sent as invariant-culture strings, and a missing type sends an empty
                // model key.
                graphic.SendData(new Graphic.Interface.RobotInfo(info?.UnityKey ?? "", g.BaseHeight.ToString(CultureInfo.InvariantCulture), g.BaseOffset.ToString(CultureInfo.InvariantCulture),
                    Text(g.Link), Text(g.Stroke), Text(g.LinkOfs), Text(g.JointOfs), Text(g.ToolOfs), Text(g.ExtendOfs)));
                Out.WriteLine($"current robot {args[0]}, model {info?.UnityKey} sent to the viewer");
            });
            Add("robot-ik", "<x> <y> <z> [<rx> <ry> <rz>] [interp]", args =>
            {
                // interp is a flag, not a number. The remaining values are padded with zeros, so
                // "100 0 50 interp" calls GetAxisValue(100, 0, 50, 0, 0, 0, true).
                var v = Floats(args.Where(a => a != "interp")).Concat(new float[6]).ToArray();
                var (axes, error) = RequireRobot().GetAxisValue(v[0], v[1], v[2], v[3], v[4], v[5], args.Contains("interp"));
                Out.WriteLine(error == RobotError.no_error ? $"axes {Join(axes)}" : $"error {error}");
            });
            Add("robot-fk", "<axis1> [<axis2> ...]", args =>
            {
                var ((x, y, z, rx, ry, rz), error) = RequireRobot().GetEndPositionValue(Axes(args));
                Out.WriteLine(error == RobotError.no_error ? $"pose {Join(new[] { x, y, z, rx, ry, rz })}" : $"error {error}");
            });
            Add("robot-check", "<axis1> [<axis2> ...]", args =>
            {
                Out.WriteLine(RequireRobot().CheckIsPossibleInterpolationOperation(Axes(args)));
            });
            Add("robot-tool", "tx|ty|tz <distance> <axis1> [<axis2> ...]", args =>
            {
                var toolCoordinate = (ToolCoordinate)Enum.Parse(typeof(ToolCoordinate), args[0], true);
                var result = RequireRobot().GetPositionAfterMovingInToolCoordinate(Axes(args.Skip(2)), float.Parse(args[1], CultureInfo.InvariantCulture), toolCoordinate);
                Out.WriteLine(DescribeMove(result));
            });
            Add("robot-hand", "get <axis1> [<axis2> ...] | set left|right | reverse", args =>
            {
                // Only a robot that implements IHandsystemSupportedRobot has a hand system; any
                // other robot throws here.
                var robot = RequireRobot() as IHandsystemSupportedRobot ?? throw new InvalidOperationException($"{CurrentRobot().Name} has no hand system");
                Action<HandSystem> changed = h => Out.WriteLine($"hand system changed to {h}");
                // The handler is attached only for this command and removed in finally. Repeated
                // commands therefore never stack handlers, and an exception still detaches it.
                robot.HandSystemChanged += changed;
                try
                {
                    switch (args[0])
                    {
                        case "get": Out.WriteLine($"hand system {robot.GetHandSystem(Axes(args.Skip(1)))}"); break;
                        case "set": robot.SetHandSystem((HandSystem)Enum.Parse(typeof(HandSystem), args[1], true)); break;
                        case "reverse": robot.ReverseHandSystem(); break;
                        default: throw new ArgumentException($"unknown {args[0]}");
                    }
                }
                finally
                {
                    robot.HandSystemChanged -= changed;
                }
            });
            Add("robot-rotate", "rx|ry|rz <degrees> <x> <y> <z> <rx> <ry> <rz>", args =>
            {
                var pose = Floats(args.Skip(2)).ToArray();
                var degrees = float.Parse(args[1], CultureInfo.InvariantCulture);
                var axis = args[0].ToUpperInvariant();
                // The axis name is checked before dispatch and passed on in upper case.
                if (axis != "RX" && axis != "RY" && axis != "RZ") throw new ArgumentException($"unknown tool axis {args[0]}");
                ((float, float, float, float, float, float, float[]), RobotError) result;
                // Tool rotation is offered only by these three concrete robot classes, matched by
                // type.
                switch (RequireRobot())
                {
                    case ArmOf6Axis1Data arm: result = arm.GetPositionAfterMovingInToolRotation(pose, degrees, axis); break;
                    case ArmOf6Axis2Data arm: result = arm.GetPositionAfterMovingInToolRotation(pose, degrees, axis); break;
                    case OVR6048K1VData arm: result = arm.GetPositionAfterMovingInToolRotation(pose, degrees, axis); break;
                    default: throw new InvalidOperationException($"{CurrentRobot().Name} has no tool rotation");
                }
                Out.WriteLine(DescribeMove(result));
            });
        }

        /// <summary>
        /// Throws until robot-select has chosen a robot.
        /// </summary>
        private IRobot RequireRobot() => CurrentRobot() ?? throw new InvalidOperationException("no robot selected (robot-select)");

        private static IEnumerable<float> Floats(IEnumerable<string> words) => words.Select(ParseFloat);

        /// <summary>
        /// Axis values padded with zeros to six, as the robots index them.
        /// </summary>
        private static float[] Axes(IEnumerable<string> words) => Floats(words).Concat(new float[6]).Take(Math.Max(6, words.Count())).ToArray();

        /// <summary>
        /// Prints up to three decimals with trailing zeros dropped: 1.5 prints as 1.5 and 2.0 as 2.
        /// </summary>
        private static string Join(IEnumerable<float> values) => string.Join(" ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture)));

        private static string DescribeMove(((float x, float y, float z, float rx, float ry, float rz, float[] axes) pose, RobotError error) result)
        {
            var p = result.pose;
            var text = $"pose {Join(new[] { p.x, p.y, p.z, p.rx, p.ry, p.rz })}";
            // On error the pose is still printed, but the axes are not.
            return result.error == RobotError.no_error ? $"{text} axes {Join(p.axes)}" : $"{text} error {result.error}";
        }

        private static string DescribeRobotInfo(IRobotInfo info)
        {
            // Lists only the active coordinate names, in this fixed order.
            var flags = new[] { ("x", info.IsActiveX), ("y", info.IsActiveY), ("z", info.IsActiveZ), ("rx", info.IsActiveRx), ("ry", info.IsActiveRy), ("rz", info.IsActiveRz), ("tx", info.IsActiveTx), ("ty", info.IsActiveTy), ("tz", info.IsActiveTz) }
                .Where(f => f.Item2).Select(f => f.Item1);
            // An axis type of 1 is shown as linear and any other value as rotary. Zip stops at the
            // shorter of the two lists.
            var axes = info.AxisTypes.Zip(info.AxisInitialPositionList, (t, p) => $"{(t == 1 ? "linear" : "rotary")}@{p.ToString(CultureInfo.InvariantCulture)}");
            return $"{info.Key} main={info.MainType} sub={info.SubType} unity={info.UnityKey} axes={info.TotalAxisNum} [{string.Join(" ", axes)}] active={string.Join(",", flags)} handsystem={info.HandSystemSupported} unique={info.IsUnique}";
        }
    }
}
