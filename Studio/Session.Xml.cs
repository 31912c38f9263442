using MRCStudio.Xml.Interface;

namespace Studio
{
    /// <summary>
    /// 004: the definition files beside the program and the per-user cache file.
    /// </summary>
    public partial class Session
    {
        private REACHXmlService xml;

        partial void StartXml()
        {
            xml = new REACHXmlService(RootDirectory);
        }
    }
}
