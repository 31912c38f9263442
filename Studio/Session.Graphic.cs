/*
 * Sets up the viewer channel and adds console commands that send the language, the TCP limit area
 * and the user areas to it, and that read back the current position. Each area is stored in the
 * session only after it has been sent, so a send that throws leaves the previous value in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graphic.Interface;

namespace Studio
{
    /// <summary>
    /// 001: the viewer channel, with the TCP limit area and the user areas that the studio holds.
    /// </summary>
    public partial class Session
    {
        private GraphicService graphic;
        private Area tcpLimitArea;
        private readonly List<Area> userAreas = new List<Area>();

        partial void StartGraphic()
        {
            graphic = new GraphicService();
            Out.WriteLine($"viewer channel: {graphic.MemoryMappledFileName}");

            Add("graphic-lang", "<ja|en|zh-Hans|zh-Hant|ko>", args =>
            {
                graphic.ChangeLanguageStatus(args[0]);
                Out.WriteLine($"language: {args[0]}");
            });
            Add("graphic-tcplimit", "<X+> <X-> <Y+> <Y-> <Z+> <Z->", args =>
            {
                var area = ParseArea(args, 0, AreaType.Limit);
                graphic.SendTcpLimitOnBaseCoordinates(area);
                tcpLimitArea = area;
                Out.WriteLine("tcp limit area sent");
            });
            Add("graphic-userarea", "[<Prohibit|OutputSignal|Limit> <X+> <X-> <Y+> <Y-> <Z+> <Z->]... (none clears them)", args =>
            {
                var areas = new List<Area>();
                // Arguments come in groups of seven, a type name followed by six numbers, so
                // Prohibit 1 2 3 4 5 6 Limit 7 8 9 10 11 12 gives two areas. No arguments sends an
                // empty list. Enum.Parse throws on an unknown type name.
                for (var i = 0; i < args.Length; i += 7)
                    areas.Add(ParseArea(args, i + 1, (AreaType)Enum.Parse(typeof(AreaType), args[i])));
                graphic.SendUserDifineAreaOnBaseCoordinates(areas);
                userAreas.Clear();
                userAreas.AddRange(areas);
                Out.WriteLine($"{userAreas.Count} user areas sent");
            });
            Add("graphic-position", "", args =>
            {
                var position = graphic.CurrentPosition;
                if (position == null) Out.WriteLine("no position");
                else
                {
                    var p = position.Value;
                    Out.WriteLine($"x {p.X} y {p.Y} z {p.Z} e {p.E} rx {p.RX} ry {p.RY} rz {p.RZ} axes {string.Join(" ", p.AxisValues)}");
                }
            });
        }

        private static Area ParseArea(string[] args, int start, AreaType type)
        {
            // Takes the six values after start and passes them to Area in the given order. Fewer
            // than six makes the indexing throw, and float.Parse follows the current culture.
            var v = args.Skip(start).Take(6).Select(float.Parse).ToArray();
            return new Area(v[0], v[1], v[2], v[3], v[4], v[5], type);
        }
    }
}
