/*
 * Timing kinds, with Unknown first so it is the zero default.
 */
namespace Parameter.Domain
{
    public enum ReflectionTiming
    {
        Unknown,
        A,
        B,
        C,
        D,
    }
}
