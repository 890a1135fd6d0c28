using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using vsoftware_comman_api;

namespace PritaTra
{
    /// <summary>
    /// The start: "PritaTra.exe SOURCE..." opens the export dialog for those Zimbra exports (.tgz
    /// files or folders holding an extracted one).
    /// </summary>
    internal static class Program
    {
        internal const string Usage = "usage: PritaTra.exe SOURCE...";

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateExportForm(args));
            return 0;
        }

        private static string TempPath()
        {
            string tempPath = Path.Combine(Path.GetTempPath(), "PritaTra");
            Directory.CreateDirectory(tempPath);
            return tempPath;
        }

        /// <summary>
        /// No licence can be had, so the program always runs as "Trial" (30 items a folder).
        /// </summary>
        internal static OLMExportOptions CreateExportForm(string[] sourcePaths)
        {
            var treeView = new TreeView { CheckBoxes = true };
            return new OLMExportOptions
            {
                sourceFileListData = LoadSources(sourcePaths, treeView),
                treeView = treeView,
                SoftwareAs = "Trial",
                pd = new Product { pd_title = "Zimbra Mail Converter" },
                tempPath = TempPath(),
                IgnoreMetafile = true
            };
        }

        /// <summary>
        /// Reads every source and gives each of its folders a checked node in treeView, under a
        /// node for the source.
        /// </summary>
        internal static List<sourceFileList> LoadSources(IEnumerable<string> sourcePaths, TreeView treeView)
        {
            var reader = new OLMFileReader();
            var sources = new List<sourceFileList>();
            foreach (string sourcePath in sourcePaths)
            {
                sourceFileList source = reader.ReadSource(Path.GetFullPath(sourcePath));
                TreeNode root = treeView.Nodes.Add(source.FileName);
                root.Checked = true;
                foreach (OLMFolderInfo folder in source.olmfolderInfo)
                {
                    TreeNode node = root;
                    foreach (string name in folder.FolderPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        node = node.Nodes.Cast<TreeNode>().FirstOrDefault(child => child.Text == name) ?? node.Nodes.Add(name);
                        node.Checked = true;
                    }
                    folder.TreeNode = node;
                }
                sources.Add(source);
            }
            return sources;
        }
    }
}
