using System.Collections.Generic;
using System.Windows.Forms;
using SevenZip;

namespace PritaTra
{
    /// <summary>One source given to the program: a Zimbra export .tgz or a folder holding one.</summary>
    public class sourceFileList
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Mailbox { get; set; }
        public string Status { get; set; }
        public string ExtractedTARPath { get; set; }
        public string ExtractedTGZPath { get; set; }
        public bool isFolderSelectionOption { get; set; }
        public bool isFiletoFolderOption { get; set; }
        public SevenZipExtractor zipfile { get; set; }
        public List<OLMFolderInfo> olmfolderInfo { get; set; }
        public List<OLMFileInfo> olmfileInfo { get; set; }
    }

    /// <summary>A mail folder of a source; FolderPath is the key that its items share.</summary>
    public class OLMFolderInfo
    {
        public string FolderPath { get; set; }
        public string FolderTreePath { get; set; }
        public TreeNode TreeNode { get; set; }
    }

    /// <summary>An item of a source: a file on disk (FullFilePath) or an archive entry.</summary>
    public class OLMFileInfo
    {
        public string FolderPath { get; set; }
        public string FullFilePath { get; set; }
        public ArchiveFileInfo entry { get; set; }
    }

    public class xFileInfo
    {
        public string FilePath { get; set; }
        public ArchiveFileInfo entry { get; set; }
    }

    public class clsFolderList
    {
    }

    /// <summary>A row of the export options list.</summary>
    public class ExportDataOption
    {
        public bool exportcheck { get; set; }
        public string ExportOption { get; set; }
        public string ExportDesc { get; set; }
    }

    /// <summary>A row of the "Save Items" list.</summary>
    public class savingLogProgress
    {
        public string folder_path { get; set; }
        public int saved_message_count { get; set; }
    }
}
