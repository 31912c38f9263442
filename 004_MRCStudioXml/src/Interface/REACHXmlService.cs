/*
 * Entry point that builds one XmlDefinitionService over a root directory and one XmlCacheService,
 * and exposes both as read-only properties.
 */
using MRCStudio.Xml.Domain;
using System.IO;

namespace MRCStudio.Xml.Interface
{
    public class REACHXmlService
    {
        public REACHXmlService()
        {
            // With no argument, the root is the application's base directory, so definition files
            // are looked up beside the executable.
            rootDirectory = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);

            XmlDefinitionService = new XmlDefinitionService(rootDirectory);
            XmlCacheService = new XmlCacheService();
        }

        /// <summary>
        /// The given directory is stored and passed on as is; nothing here checks that it exists or
        /// is non-null.
        /// </summary>
        public REACHXmlService(DirectoryInfo rootDirectory)
        {
            this.rootDirectory = rootDirectory;

            XmlDefinitionService = new XmlDefinitionService(rootDirectory);
            XmlCacheService = new XmlCacheService();
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.REACHXmlService;
        private DirectoryInfo rootDirectory;

        public XmlDefinitionService XmlDefinitionService { get; }
        public XmlCacheService XmlCacheService { get; }
    }
}
