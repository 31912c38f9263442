/*
 * Codes that Error narrows to a byte (assembly) and a short (class) to tag where it arose.
 */
namespace MRCStudio.Xml
{
    /// <summary>
    /// アセンブリごとの固有コードです。エラーの出力時などに使われます。
    /// </summary>
    internal enum AssemblyCode : int
    {
        Code = 7
    }

    internal enum ClassCode : int
    {
        XmlDefinitionService = 0,
        REACHXmlService = 1,
        Error = 2,
        AckNack = 3,
        XmlCacheService = 4
    }
}
