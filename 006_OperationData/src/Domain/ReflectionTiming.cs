/*
 * Unknown comes first, so it is the enum's default zero value.
 */
namespace OperationData.Domain
{
    public enum ReflectionTiming
    {
        Unknown,A, B ,C, D
    }
}
