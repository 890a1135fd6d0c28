using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Clients.Imap;
using vsoftware_comman_api;

namespace PritaTra
{
    /// <summary>
    /// The start: "PritaTra.exe SOURCE..." opens the export dialog for those Zimbra exports (.tgz
    /// files or folders holding an extracted one); "PritaTra.exe --imap HOST PORT USER PASSWORD
    /// SOURCE..." logs in to that IMAP account and opens the upload dialog.
    /// </summary>
    internal static class Program
    {
        internal const string Usage = "usage: PritaTra.exe SOURCE...\n       PritaTra.exe --imap HOST PORT USER PASSWORD SOURCE...";

        [STAThread]
        internal static int Main(string[] args)
        {
            bool imap = args.Length > 0 && args[0] == "--imap";
            if (args.Length == 0 || (imap && (args.Length < 6 || !int.TryParse(args[2], out _))))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            Form form;
            try
            {
                form = imap ? (Form)CreateImapForm(args[1], int.Parse(args[2]), args[3], args[4], args.Skip(5)) : CreateExportForm(args);
            }
            catch (Exception ex)
            {
                // a refused login ends the start with the server's answer
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(form);
            return 0;
        }

        private static Product NewProduct() => new Product { pd_title = "Zimbra Mail Converter" };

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
                pd = NewProduct(),
                tempPath = TempPath(),
                IgnoreMetafile = true
            };
        }

        /// <summary>
        /// Connects and logs in to the IMAP account (throwing on a refused login) and gives the
        /// upload dialog the account and the sources; USER is its only mailbox and the default one.
        /// </summary>
        internal static GmailMigration CreateImapForm(string host, int port, string user, string password, IEnumerable<string> sourcePaths)
        {
            var sources = LoadSources(sourcePaths, new TreeView { CheckBoxes = true });
            return new GmailMigration
            {
                imap_client = new ImapClient(host, port, user, password),
                MailBoxList = new List<string> { user },
                defaultusername = user,
                username = user,
                password = password,
                tempPath = TempPath(),
                SoftwareAs = "Trial",
                pd = NewProduct(),
                IgnoreMetafile = true,
                sourceFileListData = sources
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
