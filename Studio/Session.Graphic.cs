using System.Collections.Generic;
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
        }
    }
}
