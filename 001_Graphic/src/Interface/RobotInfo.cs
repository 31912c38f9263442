/*
 * Holds robot description values as strings, fixed after construction; GraphicService.SendData
 * writes them exactly as given, without number formatting.
 */
namespace Graphic.Interface
{
    public class RobotInfo
    {
        public RobotInfo(string key, string baseHeight, string baseOffset, string[] linkLengths, string[] strokes, string[] linkOfs, string[] jointOfs, string[] toolOfs, string[] extendOfs)
        {
            Key = key;
            BaseHeight = baseHeight;
            BaseOffset = baseOffset;
            LinkLengths = linkLengths;
            Strokes = strokes;
            LinkOfs = linkOfs;
            JointOfs = jointOfs;
            ToolOfs = toolOfs;
            ExtendOfs = extendOfs;
        }

        public string Key { get; }
        public string BaseHeight { get; }
        public string BaseOffset { get; }
        /// <summary>
        /// SendData reads three elements of LinkLengths, LinkOfs and ToolOfs, six of Strokes, and
        /// one each of JointOfs and ExtendOfs.
        /// </summary>
        public string[] LinkLengths { get; }
        public string[] Strokes { get; }
        public string[] LinkOfs { get; }
        public string[] JointOfs { get; }
        public string[] ToolOfs { get; }
        public string[] ExtendOfs { get; }
    }
}
