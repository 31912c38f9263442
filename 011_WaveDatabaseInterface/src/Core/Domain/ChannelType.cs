using System;

namespace WaveDatabase.Core.Domain
{
    /// <summary>
    /// Kinds of a channel; a flag set, so a channel may be of both kinds.
    /// </summary>
    [Flags]
    public enum ChannelType
    {
        Analog = 1,
        Digital = 2,
    }
}
