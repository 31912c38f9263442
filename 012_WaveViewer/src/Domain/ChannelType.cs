/*
 * Names the two channel kinds, numbered from 1 so that zero names neither.
 */
namespace WaveViewer.Domain
{
    public enum ChannelType
    {
        Analog = 1,
        Digital = 2,
    }
}
