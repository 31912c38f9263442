/*
 * Creates the definition-file service on the program folder and registers commands that list
 * definition files, install a file as one kind of definition, and show or replace the cache file.
 * A sorted table pairs each kind's name with a way to list its files and a way to save one.
 * xml-list and xml-install both go through that table, and its keys also form xml-install's usage.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
            var definitions = xml.XmlDefinitionService;

            // Each kind of definition file: its single file, or its folder's files, and its Save method.
            var kinds = new SortedDictionary<string, (Func<IEnumerable<FileInfo>> List, Action<FileInfo> Save)>
            {
                // A single-file kind is wrapped in a one-element array, so xml-list treats every
                // kind as a list.
                ["application"] = (() => new[] { definitions.GetApplicationFile() }, definitions.SaveApplicationFile),
                ["domain_data"] = (() => new[] { definitions.GetDomainDataFile() }, definitions.SaveDomainDataFile),
                ["domain_view"] = (() => new[] { definitions.GetDomainViewFile() }, definitions.SaveDomainViewFile),
                ["series"] = (definitions.GetSeriesFiles, definitions.SaveSeriesFile),
                ["product_preload"] = (definitions.GetProductPreloadFiles, definitions.SaveProductPreloadFile),
                ["product_data"] = (definitions.GetProductDataFiles, definitions.SaveProductDataFile),
                ["product_view"] = (definitions.GetProductViewFiles, definitions.SaveProductViewFile),
                ["subproduct_preload"] = (definitions.GetSubproductPreloadFiles, definitions.SaveSubproductPreloadFile),
                ["subproduct_data"] = (definitions.GetSubproductDataFiles, definitions.SaveSubproductDataFile),
                ["subproduct_view"] = (definitions.GetSubproductViewFiles, definitions.SaveSubproductViewFile),
            };

            Add("xml-list", "", args =>
            {
                foreach (var kind in kinds)
                {
                    try
                    {
                        // List runs inside the try, so a kind whose folder is missing prints "no
                        // folder" and the loop goes on to the next kind.
                        foreach (var file in kind.Value.List())
                            Out.WriteLine($"{kind.Key}: {file.FullName}{(file.Exists ? "" : " (missing)")}");
                    }
                    catch (DirectoryNotFoundException)
                    {
                        Out.WriteLine($"{kind.Key}: no folder");
                    }
                }
            });
            // The usage is built from the sorted keys, so it always matches the table.
            Add("xml-install", $"<{string.Join("|", kinds.Keys)}> <file>", args =>
            {
                // An unknown kind throws KeyNotFoundException from the indexer, and a missing
                // argument throws IndexOutOfRangeException; Execute reports both.
                kinds[args[0]].Save(new FileInfo(args[1]));
                Out.WriteLine($"installed {args[1]} as {args[0]}");
            });
            Add("xml-cache", "[file to move in as the cache]", args =>
            {
                // With no argument only the current cache path is printed.
                if (args.Length > 0) xml.XmlCacheService.SaveCacheFile(new FileInfo(args[0]));
                Out.WriteLine($"cache: {xml.XmlCacheService.CacheFile().FullName}");
            });
        }
    }
}
