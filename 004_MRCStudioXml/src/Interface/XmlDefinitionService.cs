/*
 * Maps each kind of XML definition to a fixed place under one root directory: three single files
 * at the root and six subfolders of XML files. Get methods build FileInfo objects or list matching
 * files without reading any content. Save methods copy a given file to the matching place, keeping
 * its own name for the folder kinds, and leave the source where it was.
 */
using MRCStudio.Xml.Domain;
using System;
using System.Collections.Generic;
using System.IO;

namespace MRCStudio.Xml.Interface
{
    public class XmlDefinitionService
    {
        /// <summary>
        /// Names relative to rootDir; each Get and its Save use the same constant, so both sides
        /// agree on the location.
        /// </summary>
        private const string applicationFileName = "application.xml";
        private const string domainDataFileName = "domain_data.xml";
        private const string domainViewFileName = "domain_view.xml";
        private const string seriesDiractoryName = "series";
        private const string productPreloadDirectoryName = "product_preload";
        private const string productDataDirectoryName = "product_data";
        private const string productViewDirectoryName = "product_view";
        private const string subproductPreloadDirectoryName = "subproduct_preload";
        private const string subproductDataDirectoryName = "subproduct_data";
        private const string subproductViewDirectoryName = "subproduct_view";

        public XmlDefinitionService(DirectoryInfo rootDir)
        {
            this.rootDir = rootDir;
        }

        public FileInfo GetApplicationFile()
        {
            // A FileInfo is returned even when the file is absent, so callers should check Exists
            // before reading.
            return new FileInfo(Path.Combine(rootDir.FullName, applicationFileName));
        }

        public void SaveApplicationFile(FileInfo appFile)
        {
            var filePath = Path.Combine(rootDir.FullName, applicationFileName);
            // CopyTo without overwrite throws an IOException if application.xml is already there,
            // so this succeeds only when no such file exists yet.
            appFile.CopyTo(filePath);
        }

        public FileInfo GetDomainDataFile()
        {
            return new FileInfo(Path.Combine(rootDir.FullName, domainDataFileName));
        }

        public void SaveDomainDataFile(FileInfo domainFile)
        {
            var filePath = Path.Combine(rootDir.FullName, domainDataFileName);

            // The same rule applies here: an existing domain_data.xml makes the copy throw.
            domainFile.CopyTo(filePath);
        }

        public FileInfo GetDomainViewFile()
        {
            return new FileInfo(Path.Combine(rootDir.FullName, domainViewFileName));
        }

        public void SaveDomainViewFile(FileInfo domainFile)
        {
            
            var filePath = Path.Combine(rootDir.FullName, domainViewFileName);
            // An existing domain_view.xml makes this copy throw as well.
            domainFile.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetSeriesFiles()
        {
            return rootDir.GetFiles($"{seriesDiractoryName}/*.xml");
        }

        public void SaveSeriesFile(FileInfo seriesFile)
        {
            // The series folder is not created here. The source name is kept, so a.xml goes to
            // rootDir/series/a.xml, and an existing file of that name makes the copy throw.
            var filePath = Path.Combine(rootDir.FullName, seriesDiractoryName, seriesFile.Name);
            seriesFile.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetProductPreloadFiles()
        {
            return rootDir.GetFiles($"{productPreloadDirectoryName}/*.xml");
        }

        public void SaveProductPreloadFile(FileInfo fileInfo)
        {
            // The same scheme as SaveSeriesFile, under product_preload.
            var filePath = Path.Combine(rootDir.FullName, productPreloadDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetProductDataFiles()
        {
            return rootDir.GetFiles($"{productDataDirectoryName}/*.xml");
        }

        public void SaveProductDataFile(FileInfo fileInfo)
        {
            // The file is copied into product_data under its own name, and a name clash throws.
            var filePath = Path.Combine(rootDir.FullName, productDataDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetProductViewFiles()
        {
            return rootDir.GetFiles($"{productViewDirectoryName}/*.xml");
        }

        public void SaveProductViewFile(FileInfo fileInfo)
        {
            // The copy lands in product_view and keeps the source file in place.
            var filePath = Path.Combine(rootDir.FullName, productViewDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetSubproductPreloadFiles()
        {
            return rootDir.GetFiles($"{subproductPreloadDirectoryName}/*.xml");
        }

        public void SaveSubproductPreloadFile(FileInfo fileInfo)
        {
            // The target is subproduct_preload plus the source name; the folder must already
            // exist.
            var filePath = Path.Combine(rootDir.FullName, subproductPreloadDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetSubproductDataFiles()
        {
            return rootDir.GetFiles($"{subproductDataDirectoryName}/*.xml");
        }

        public void SaveSubproductDataFile(FileInfo fileInfo)
        {
            // The file is copied into subproduct_data under its own name, and a name clash throws.
            var filePath = Path.Combine(rootDir.FullName, subproductDataDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        public IEnumerable<FileInfo> GetSubproductViewFiles()
        {
            return rootDir.GetFiles($"{subproductViewDirectoryName}/*.xml");
        }

        public void SaveSubproductViewFile(FileInfo fileInfo)
        {
            // The last folder kind is subproduct_view, with the same copy rules.
            var filePath = Path.Combine(rootDir.FullName, subproductViewDirectoryName, fileInfo.Name);
            fileInfo.CopyTo(filePath);
        }

        private static readonly AssemblyCode assemblyCode = AssemblyCode.Code;
        private static readonly ClassCode classCode = ClassCode.XmlDefinitionService;
        /// <summary>
        /// Set once in the constructor; every path built in this class starts from it.
        /// </summary>
        private readonly DirectoryInfo rootDir;
    }
}
