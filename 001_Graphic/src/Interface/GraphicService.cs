/*
 * Publishes robot state as space-separated "-key value" text in a named memory-mapped region of
 * 1260 chars (2520 bytes), which other code opens by MemoryMappledFileName. Each public writer
 * formats its own options, pads them with spaces to its segment length and writes at a fixed byte
 * offset. Segments never overlap, and a shorter write fully replaces a longer earlier one.
 * CurrentPosition reads the whole region back and parses the position keys. Every method silently
 * does nothing when the accessor is missing or lacks the needed access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;

namespace Graphic.Interface
{
    public class GraphicService
    {
        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.Pclink2CommunicationService;

        /// <summary>
        /// Both are set in the constructor and disposed only by the finalizer.
        /// </summary>
        private MemoryMappedFile? mmf;
        private MemoryMappedViewAccessor? accessor;
        /// <summary>
        /// Segment lengths in chars; byte offsets multiply by sizeof(char) = 2. Layout in chars:
        /// position 0–419, online 420–439, robot info 440–739, language 740–759, TCP limit 760–829,
        /// user areas 830–1259.
        /// </summary>
        private const int RobotInfoDataSize = 300;
        private const int RobotDataSize = 420;
        private const int OnlineDataSize = 20;
        private const int LanguageDataSize = 20;
        private const int TcpLimitDataSize = 70;
        private const int UserAreaDataSize = 430;
        private const int CoordinateNumDataSize = 13;
        private const int DataSize = RobotInfoDataSize + RobotDataSize + OnlineDataSize + LanguageDataSize + TcpLimitDataSize + UserAreaDataSize;

        public GraphicService()
        {
            // A new GUID per instance gives each service its own map name, so CreateOrOpen creates
            // a fresh map instead of attaching to another instance's map.
            MemoryMappledFileName = "mrcstudio" + Guid.NewGuid().ToString();

            // Capacity is in bytes: 1260 chars × 2 = 2520. The default view accessor spans the
            // whole map, which the fixed offsets rely on.
            mmf = MemoryMappedFile.CreateOrOpen(MemoryMappledFileName, DataSize * sizeof(char));
            accessor = mmf.CreateViewAccessor();
        }

        /// <summary>
        /// Disposes the view before the map that backs it.
        /// </summary>
        ~GraphicService()
        {
            accessor?.Dispose();
            mmf?.Dispose();
        }

        public string MemoryMappledFileName { get; }

        public void SendData(RobotInfo robotInfo)
        {
            // The != true test skips the write both when the accessor is null and when it cannot
            // write.
            if (accessor?.CanWrite != true) return;

            List<string> robotArgumentsToSend = new();
            robotArgumentsToSend.Add("-type");
            robotArgumentsToSend.Add(robotInfo.Key);
            robotArgumentsToSend.Add("-baseheight");
            robotArgumentsToSend.Add(robotInfo.BaseHeight);
            robotArgumentsToSend.Add("-baseoffset");
            robotArgumentsToSend.Add(robotInfo.BaseOffset);
            // Array elements are read at fixed indices, so RobotInfo arrays shorter than these
            // indices throw IndexOutOfRangeException.
            robotArgumentsToSend.Add("-link");
            robotArgumentsToSend.Add(robotInfo.LinkLengths[0]);
            robotArgumentsToSend.Add(robotInfo.LinkLengths[1]);
            robotArgumentsToSend.Add(robotInfo.LinkLengths[2]);
            robotArgumentsToSend.Add("-stroke");
            robotArgumentsToSend.Add(robotInfo.Strokes[0]);
            robotArgumentsToSend.Add(robotInfo.Strokes[1]);
            robotArgumentsToSend.Add(robotInfo.Strokes[2]);
            robotArgumentsToSend.Add(robotInfo.Strokes[3]);
            robotArgumentsToSend.Add(robotInfo.Strokes[4]);
            robotArgumentsToSend.Add(robotInfo.Strokes[5]);
            robotArgumentsToSend.Add("-linkofs");
            robotArgumentsToSend.Add(robotInfo.LinkOfs[0]);
            robotArgumentsToSend.Add(robotInfo.LinkOfs[1]);
            robotArgumentsToSend.Add(robotInfo.LinkOfs[2]);
            robotArgumentsToSend.Add("-jointofs");
            robotArgumentsToSend.Add(robotInfo.JointOfs[0]);
            robotArgumentsToSend.Add("-toolofs");
            robotArgumentsToSend.Add(robotInfo.ToolOfs[0]);
            robotArgumentsToSend.Add(robotInfo.ToolOfs[1]);
            robotArgumentsToSend.Add(robotInfo.ToolOfs[2]);
            robotArgumentsToSend.Add("-extendofs");
            robotArgumentsToSend.Add(robotInfo.ExtendOfs[0]);

            // The segment buffer starts as all spaces, so the trailing padding overwrites anything
            // left over from a longer previous write.
            char[] buffer = Enumerable.Range(0, RobotInfoDataSize).Select(c => ' ').ToArray();
            char[] stringBuffer = String.Join(" ", robotArgumentsToSend).ToCharArray();
            // Text longer than the segment makes Array.Copy throw ArgumentException instead of
            // truncating.
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            // (420 + 20) × 2 = byte 880, just after the online segment.
            accessor.WriteArray((RobotDataSize + OnlineDataSize) * sizeof(char), buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes the current position into the 420-char segment at offset 0. Numbers use three
        /// decimals in the current culture, so x = 1.5 becomes "-x 1.500".
        /// </summary>
        public void SendData(float x, float y, float z, float e, float e2, float rx, float ry, float rz, float[] axisValues, float[] axisLoads, float[] userCoordinateOfs, int coordinateNum)
        {
            if (accessor?.CanWrite != true) return;
            // Drops the whole update if any axis value is NaN; Contains finds NaN because
            // float.Equals treats NaN as equal to itself. A null axisValues array passes this
            // check.
            if (axisValues?.Contains(float.NaN) == true) return;

            List<string> positionArgumentsToSend = new();
            positionArgumentsToSend.Add("-x");
            positionArgumentsToSend.Add($"{x:f3}");
            positionArgumentsToSend.Add("-y");
            positionArgumentsToSend.Add($"{y:f3}");
            positionArgumentsToSend.Add("-z");
            positionArgumentsToSend.Add($"{z:f3}");
            positionArgumentsToSend.Add("-e");
            positionArgumentsToSend.Add($"{e:f3}");
            positionArgumentsToSend.Add("-e2");
            positionArgumentsToSend.Add($"{e2:f3}");
            positionArgumentsToSend.Add("-rx");
            positionArgumentsToSend.Add($"{rx:f3}");
            positionArgumentsToSend.Add("-ry");
            positionArgumentsToSend.Add($"{ry:f3}");
            positionArgumentsToSend.Add("-rz");
            positionArgumentsToSend.Add($"{rz:f3}");
            positionArgumentsToSend.Add("-coordinate");
            positionArgumentsToSend.Add($"{coordinateNum}");
            // Only the first three elements are written, as the x, y and z offsets; a shorter
            // non-null array throws.
            if (userCoordinateOfs != null)
            {
                positionArgumentsToSend.Add("-userofs_x");
                positionArgumentsToSend.Add($"{userCoordinateOfs[0]:f3}");
                positionArgumentsToSend.Add("-userofs_y");
                positionArgumentsToSend.Add($"{userCoordinateOfs[1]:f3}");
                positionArgumentsToSend.Add("-userofs_z");
                positionArgumentsToSend.Add($"{userCoordinateOfs[2]:f3}");
            }
            // Each value gets its own "-axvalue" key, so ReadPosition rebuilds the array in write
            // order.
            if (axisValues != null)
            {
                foreach (var axisValue in axisValues)
                {
                    positionArgumentsToSend.Add("-axvalue");
                    positionArgumentsToSend.Add($"{axisValue:f3}");
                }
            }
            // Loads use two decimals and, like axis values, repeat the key for every element.
            if (axisLoads != null)
            {
                foreach (var axisLoad in axisLoads)
                {
                    positionArgumentsToSend.Add("-axload");
                    positionArgumentsToSend.Add($"{axisLoad:f2}");
                }
            }

            char[] buffer = Enumerable.Range(0, RobotDataSize).Select(c => ' ').ToArray();
            char[] stringBuffer = String.Join(" ", positionArgumentsToSend).ToCharArray();
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            // The position segment starts the region, so its byte offset is 0.
            accessor.WriteArray(0, buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads all 1260 chars, not just the position segment, and splits on single spaces; runs
        /// of padding produce empty tokens, which match no key. Tokens are taken in pairs: the
        /// even-indexed token is the key and the next one is its value.
        /// </summary>
        private (float X, float Y, float Z, float E, float RX, float RY, float RZ, float[] AxisValues)? ReadPosition()
        {
            if (accessor?.CanRead != true) return null;

            char[] buffer = new char[DataSize];
            accessor.ReadArray(0, buffer, 0, buffer.Length);
            string[] split = new string(buffer).Split(new char[] { ' ' });

            float x = 0f;
            float y = 0f;
            float z = 0f;
            float e = 0f;
            float rx = 0f;
            float ry = 0f;
            float rz = 0f;
            List<float> axisValueList = new();
            List<float> axisLoadList = new();

            // Unknown keys are ignored, and any field whose key never appears stays 0.
            for (int i = 0; i < split.Length; i += 2)
            {
                switch (split[i])
                {
                    case "-x":
                        x = float.Parse(split[i + 1]);
                        break;
                    case "-y":
                        y = float.Parse(split[i + 1]);
                        break;
                    case "-z":
                        z = float.Parse(split[i + 1]);
                        break;
                    case "-e":
                        e = float.Parse(split[i + 1]);
                        break;
                    case "-rx":
                        rx = float.Parse(split[i + 1]);
                        break;
                    case "-ry":
                        ry = float.Parse(split[i + 1]);
                        break;
                    case "-rz":
                        rz = float.Parse(split[i + 1]);
                        break;
                    case "-axvalue":
                        axisValueList.Add(float.Parse(split[i + 1]));
                        break;
                    case "-axload":
                        axisLoadList.Add(float.Parse(split[i + 1]));
                        break;
                }
            }
            // Only x, y, z, e, rx, ry, rz and the axis values are returned; e2, the coordinate
            // number, offsets and loads are not part of the result.
            return (x, y, z, e, rx, ry, rz, axisValueList.ToArray());
        }

        /// <summary>
        /// Writes " -isonline True" or " -isonline False" into the 20-char segment at char 420
        /// (byte 840); for true that is 15 chars plus 5 padding spaces.
        /// </summary>
        public void ChangeOnlineStatus(bool isOnline)
        {
            if (accessor?.CanWrite != true) return;

            char[] buffer = Enumerable.Range(0, OnlineDataSize).Select(c => ' ').ToArray();
            // The leading space keeps the key a separate token even when the position text fills
            // its whole segment.
            char[] stringBuffer = ($" -isonline {isOnline}").ToCharArray();
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            accessor.WriteArray(RobotDataSize * sizeof(char), buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes " -lang " plus key at char 740 (byte 1480); the prefix takes 7 chars, so a key
        /// longer than 13 chars makes Array.Copy throw.
        /// </summary>
        public void ChangeLanguageStatus(string key)
        {
            if (accessor?.CanWrite != true) return;

            char[] buffer = Enumerable.Range(0, LanguageDataSize).Select(c => ' ').ToArray();
            char[] stringBuffer = ($" -lang {key}").ToCharArray();
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            accessor.WriteArray((RobotDataSize + OnlineDataSize + RobotInfoDataSize) * sizeof(char), buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes one "-tcplimit" key followed by the six bounds, each with three decimals, into
        /// the 70-char segment at char 760 (byte 1520); the area's AreaType is not written.
        /// </summary>
        public void SendTcpLimitOnBaseCoordinates(Area area)
        {
            if (accessor?.CanWrite != true) return;

            List<string> sendtcpLimitOptions = new();
            sendtcpLimitOptions.Add("-tcplimit");
            sendtcpLimitOptions.Add(area.XPlus.ToString("f3"));
            sendtcpLimitOptions.Add(area.XMinus.ToString("f3"));
            sendtcpLimitOptions.Add(area.YPlus.ToString("f3"));
            sendtcpLimitOptions.Add(area.YMinus.ToString("f3"));
            sendtcpLimitOptions.Add(area.ZPlus.ToString("f3"));
            sendtcpLimitOptions.Add(area.ZMinus.ToString("f3"));

            char[] buffer = Enumerable.Range(0, TcpLimitDataSize).Select(c => ' ').ToArray();
            char[] stringBuffer = String.Join(" ", sendtcpLimitOptions).ToCharArray();
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            accessor.WriteArray((RobotDataSize + OnlineDataSize + RobotInfoDataSize + LanguageDataSize) * sizeof(char), buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Writes every area as "-userareaN type xplus xminus yplus yminus zplus zminus", numbering
        /// from 0, into the 430-char segment at char 830 (byte 1660). An empty list writes only
        /// spaces, which clears earlier areas.
        /// </summary>
        public void SendUserDifineAreaOnBaseCoordinates(IEnumerable<Area> areaList)
        {
            if (accessor?.CanWrite != true) return;

            List<string> sendAreaOptions = new();

            var i = 0;
            foreach (var area in areaList)
            {
                sendAreaOptions.Add($"-userarea{i}");
                sendAreaOptions.Add(area.AreaType.ToString());
                sendAreaOptions.Add(area.XPlus.ToString("f3"));
                sendAreaOptions.Add(area.XMinus.ToString("f3"));
                sendAreaOptions.Add(area.YPlus.ToString("f3"));
                sendAreaOptions.Add(area.YMinus.ToString("f3"));
                sendAreaOptions.Add(area.ZPlus.ToString("f3"));
                sendAreaOptions.Add(area.ZMinus.ToString("f3"));
                i++;
            }

            char[] buffer = Enumerable.Range(0, UserAreaDataSize).Select(c => ' ').ToArray();
            char[] stringBuffer = String.Join(" ", sendAreaOptions).ToCharArray();
            Array.Copy(stringBuffer, 0, buffer, 0, stringBuffer.Length);

            accessor.WriteArray((RobotDataSize + OnlineDataSize + RobotInfoDataSize + LanguageDataSize + TcpLimitDataSize) * sizeof(char), buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Reads shared memory again on every get; returns null when the accessor is missing or
        /// cannot read.
        /// </summary>
        public (float X, float Y, float Z, float E, float RX, float RY, float RZ, float[] AxisValues)? CurrentPosition { get => ReadPosition(); }
    }
}
