/*
 * Class identifiers for the object map keys: ObjectKey and SetKey.
 */
namespace Pclink2ObjectMap.Domain
{
    internal enum ClassCode
    {
        ObjectKey = 0,
        SetKey = 1,
    }
}
