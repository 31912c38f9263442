/*
 * Enum of assembly codes; its single member Code has the value 24.
 */
namespace Graphic
{
    internal enum AssemblyCode
    {
        Code = 24,
    }
}
