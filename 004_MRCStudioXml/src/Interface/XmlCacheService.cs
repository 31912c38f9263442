/*
 * Manages a single cache.xml kept in a per-user folder under local application data. The
 * constructor makes sure that folder exists. CacheFile returns the file, first writing a minimal
 * document with an empty cache root when none exists. SaveCacheFile replaces the file by moving
 * another one into its place.
 */
using MRCStudio.Xml.Domain;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MRCStudio.Xml.Interface
{
    public class XmlCacheService
    {
        public XmlCacheService()
        {
            var userPath = Path.Combine(new DirectoryInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)).FullName, "CONTOSO DRIVES");
            var rootPathCache = Path.Combine(userPath, "MRC STUDIO TRIAL");
            // When the outer folder is missing, the inner one is too, so both are created;
            // CreateDirectory returns the DirectoryInfo kept in rootDir.
            if (Directory.Exists(userPath) == false)
            {
                Directory.CreateDirectory(userPath);
                rootDir = Directory.CreateDirectory(rootPathCache);
            }
            else if (Directory.Exists(rootPathCache) == false)
            { 
                 rootDir = Directory.CreateDirectory(rootPathCache);
            }
            else
            {
                rootDir = new DirectoryInfo(rootPathCache);
            }
        }

        public FileInfo CacheFile()
        {
            var cacheFile = rootDir.GetFiles("cache.xml").FirstOrDefault();

            if (cacheFile == null)
            {
                var filePath = Path.Combine(rootDir.FullName, "cache.xml");

                var xmlElement1 = new XElement("cache");
                // The empty text content makes the element serialize as a start and end tag rather
                // than a self-closed tag.
                xmlElement1.Add("");
                var xmlDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), xmlElement1);
                xmlDoc.Save(filePath);

                // Queried again so the returned FileInfo refers to the file just saved.
                cacheFile = rootDir.GetFiles("cache.xml").FirstOrDefault();
            }

            return cacheFile;
        }

        public void SaveCacheFile(FileInfo fileInfo)
        {
            var filePath = Path.Combine(rootDir.FullName, "cache.xml");

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            // MoveTo relocates the caller's file, so it no longer exists at its old path and
            // fileInfo now refers to cache.xml.
            fileInfo.MoveTo(filePath);
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlCacheService;

        private readonly DirectoryInfo rootDir;
    }
}
