/*
 * Class identifiers within the wave database assembly.
 */
namespace WaveDatabase
{
    internal enum ClassCode
    {
        WaveDataBaseService = 0,
    }
}
