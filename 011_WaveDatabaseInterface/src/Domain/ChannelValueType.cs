/*
 * A single value kind, unlike the flag set ChannelType; None is the zero default.
 */
namespace WaveDatabase.Domain
{
    public enum ChannelValueType
    {
        None,
        Analog,
        Digital,
    }
}
