/*
 * Holds the one assembly identifier that Error stores as a byte.
 */
namespace Robot
{
    internal enum AssemblyCode
    {
        Code = 0x16,
    }
}
