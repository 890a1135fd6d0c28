using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using SevenZip;

namespace PritaTra
{
    /// <summary>
    /// Reads a Zimbra mailbox export: a .tgz (one directory per mail folder, read through archive
    /// entries) or a folder on disk holding an extracted one. Items are ".eml" mails, ".vcf"
    /// contacts and ".ics" appointments; ".meta" and other files give no message.
    /// </summary>
    public class OLMFileReader
    {
        public string tempPath { get; set; }
        public List<OLMFolderInfo> olmfolderInfo { get; set; }
        public List<OLMFileInfo> olmfileInfo { get; set; }
        public SevenZipExtractor zipfile { get; set; }
        public bool IgnoreMetafile { get; set; }
        public bool isFolderSelectionOption { get; set; }

        private string PreviewPath => Path.Combine(tempPath, "MessagePrivew");

        /// <summary>
        /// Lists a source: one OLMFolderInfo per folder that holds items and one OLMFileInfo per
        /// item. FolderPath is the folder's path inside the export ("Inbox/Work"); FolderTreePath
        /// is that path under the source's own path.
        /// </summary>
        public sourceFileList ReadSource(string path)
        {
            var source = new sourceFileList
            {
                FilePath = path,
                olmfolderInfo = new List<OLMFolderInfo>(),
                olmfileInfo = new List<OLMFileInfo>()
            };
            if (Directory.Exists(path))
            {
                source.FileName = Path.GetFileName(path.TrimEnd('/', '\\'));
                source.isFolderSelectionOption = true;
                var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
                foreach (string file in files)
                    AddItem(source, file.Substring(path.Length), new OLMFileInfo { FullFilePath = file });
            }
            else
            {
                string name = Path.GetFileName(path);
                source.FileName = name.EndsWith(".tgz", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
                source.zipfile = new SevenZipExtractor(path);
                foreach (ArchiveFileInfo entry in source.zipfile.ArchiveFileData.Where(e => !e.IsDirectory))
                    AddItem(source, entry.FileName, new OLMFileInfo { entry = entry });
            }
            return source;
        }

        private static void AddItem(sourceFileList source, string relativePath, OLMFileInfo item)
        {
            string[] parts = relativePath.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(part => part != ".").ToArray();
            item.FolderPath = string.Join("/", parts.Take(parts.Length - 1));
            source.olmfileInfo.Add(item);
            if (!source.olmfolderInfo.Any(folder => folder.FolderPath == item.FolderPath))
            {
                source.olmfolderInfo.Add(new OLMFolderInfo
                {
                    FolderPath = item.FolderPath,
                    FolderTreePath = string.Join(Path.DirectorySeparatorChar.ToString(),
                        new[] { source.FilePath.TrimEnd('/', '\\') }.Concat(parts.Take(parts.Length - 1)))
                });
            }
        }

        public void RecursiveDelete(DirectoryInfo baseDir)
        {
            if (baseDir.Exists)
                baseDir.Delete(true);
        }

        /// <summary>Extracts the listed archive entries under tempPath's "MessagePrivew" folder.</summary>
        public void ExtractZimbraFileList(List<xFileInfo> fileList)
        {
            if (zipfile == null)
                return;
            int[] indexes = fileList.Where(x => x.entry.FileName != null).Select(x => x.entry.Index).ToArray();
            if (indexes.Length > 0)
                zipfile.ExtractFiles(PreviewPath, indexes);
        }

        public MapiMessage ExtractZimbraMessage(string path, out string fileName)
        {
            fileName = path;
            return LoadMessage(path);
        }

        /// <summary>Reads an archive item that ExtractZimbraFileList wrote, extracting it if it did not.</summary>
        public MapiMessage ExtractZimbraMessage(ArchiveFileInfo entry, string name, out string fileName)
        {
            fileName = Path.Combine(PreviewPath, name.TrimStart('.', '/'));
            if (!File.Exists(fileName))
                zipfile.ExtractFiles(PreviewPath, entry.Index);
            return LoadMessage(fileName);
        }

        private static MapiMessage LoadMessage(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".eml":
                    return MapiMessage.FromMailMessage(MailMessage.Load(path));
                case ".vcf":
                    return MapiMessage.FromItemText("IPM.Contact", File.ReadAllText(path));
                case ".ics":
                    return MapiMessage.FromItemText("IPM.Appointment", File.ReadAllText(path));
                default:
                    return null;
            }
        }
    }
}
