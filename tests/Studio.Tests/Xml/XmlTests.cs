/*
 * Checks the StudioRun xml commands and the definition service's product data folder. Tests that
 * touch files beside the program or the user's cache restore them in finally blocks. Other tests
 * work in a fresh temp folder named by a new GUID. NewFile creates its directory when needed,
 * writes the text and returns the file.
 */
using System;
using System.IO;
using System.Linq;
using MRCStudio.Xml.Interface;
using Xunit;

namespace Studio.Tests.Xml
{
    public class XmlTests
    {
        private static FileInfo NewFile(string directory, string name, string text)
        {
            var path = Path.Combine(Directory.CreateDirectory(directory).FullName, name);
            File.WriteAllText(path, text);
            return new FileInfo(path);
        }

        private static string NewFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        [Fact]
        public void ListNamesEveryKindOfDefinitionFile()
        {
            var printed = new StudioRun().Run("xml-list");
            // The first colon-separated field of each line is the kind, and ten distinct kinds are
            // printed.
            Assert.Equal(10, printed.Select(l => l.Split(':')[0]).Distinct().Count());
            // A kind without its file is listed with its expected path marked missing, as
            // application is here.
            Assert.Contains(printed, l => l.StartsWith("application: ") && l.EndsWith("application.xml (missing)"));
        }

        [Fact]
        public void InstallCopiesTheFileBesideTheProgram()
        {
            var installed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "domain_view.xml");
            try
            {
                // A file installed as domain_view from any name ends up as domain_view.xml in the
                // program's base directory.
                var printed = new StudioRun().Run($"xml-install domain_view {NewFile(NewFolder(), "view.xml", "<view/>").FullName}", "xml-list");
                Assert.Contains(printed, l => l == $"domain_view: {installed}");
                Assert.Equal("<view/>", File.ReadAllText(installed));
            }
            finally
            {
                File.Delete(installed);
            }
        }

        [Fact]
        public void CacheTakesTheGivenFileByMovingIt()
        {
            // The cache is the user's own: it is put back afterwards.
            var cache = new XmlCacheService().CacheFile().FullName;
            var kept = File.ReadAllText(cache);
            try
            {
                var source = NewFile(NewFolder(), "new-cache.xml", "<cache>1</cache>");
                Assert.Equal($"cache: {cache}", new StudioRun().Run($"xml-cache {source.FullName}").Single());
                Assert.Equal("<cache>1</cache>", File.ReadAllText(cache));
                // The source is gone afterwards, so the cache received it by a move, not a copy.
                Assert.False(File.Exists(source.FullName));
            }
            finally
            {
                File.WriteAllText(cache, kept);
            }
        }

        [Fact]
        public void FolderFilesAreAddedButNeverReplaced()
        {
            var root = new DirectoryInfo(NewFolder());
            var definitions = new REACHXmlService(root).XmlDefinitionService;
            var file = NewFile(Path.Combine(root.FullName, "source"), "robotinfo.xml", "<robot/>");

            // Listing throws until a product_data folder exists under the root.
            Assert.Throws<DirectoryNotFoundException>(() => definitions.GetProductDataFiles());
            root.CreateSubdirectory("product_data");
            definitions.SaveProductDataFile(file);
            Assert.Equal("robotinfo.xml", definitions.GetProductDataFiles().Single().Name);
            // Saving the same file again throws instead of replacing the one already saved.
            Assert.Throws<IOException>(() => definitions.SaveProductDataFile(file));
            root.Delete(true);
        }
    }
}
