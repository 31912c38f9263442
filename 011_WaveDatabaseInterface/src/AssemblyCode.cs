/*
 * Assembly identifier of the wave database, used together with ClassCode.
 */
namespace WaveDatabase
{
    internal enum AssemblyCode
    {
        Code = 17,
    }
}
