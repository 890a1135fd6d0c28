/*
 * Exports mail sources that have already been read. The form lets the user pick a destination
 * folder and one of ten output formats. A BackgroundWorker then walks every source in
 * sourceFileListData. For each checked tree folder it gets the folder's message files from
 * OLMFileReader and writes them to a PST (optionally split by size), to one file per message (MSG,
 * EML, EMLX, HTML, VCF, ICS, PDF, or EML files packed into a .tgz), or to MBOX files. The caller
 * must set the public properties before the form loads, because Load copies tempPath and the file,
 * folder and archive data into the reader. The worker updates controls through Invoke, and the
 * Exit button doubles as Cancel by raising a flag that the worker polls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Newtonsoft.Json;
using SevenZip;

namespace PritaTra
{
    public partial class OLMExportOptions : Form
    {
        /// <summary>
        /// PST folder that incoming messages are added to. initFolder sets it for each exported
        /// folder and again after a size split, and the PST branch of the worker calls AddMessage
        /// on it.
        /// </summary>
        private FolderInfo currentFolder;
       
        /// <summary>
        /// PST store currently being written. CreatePST replaces it and ReleaseStore disposes it,
        /// while AddFolder and initFolder walk its folder tree, so after a split every later write
        /// goes to the new file.
        /// </summary>
        private PersonalStorage pst;
        /// <summary>
        /// Reader that extracts message files. Load creates it, and the worker points its file
        /// list, folder list and archive at each source in turn before extracting anything.
        /// </summary>
        private OLMFileReader olmreader;
        /// <summary>
        /// Source-side key of the folder being exported; getOLMCurrentFolderFileList matches it
        /// exactly against each file's FolderPath.
        /// </summary>
        private string foldername = "";
        /// <summary>
        /// Output root chosen with the Browse button. The Save handler refuses to start while it is
        /// null or empty, and every export branch builds its paths beneath it.
        /// </summary>
        private string destinationPath;
        /// <summary>
        /// Raised by the Cancel button on the UI thread and polled by the worker. The worker clears
        /// it at the start of each run, and a run that ends with it raised closes the form instead
        /// of showing the completion message.
        /// </summary>
        bool cancel_process;
        /// <summary>
        /// Source being exported. Its isFolderSelectionOption and isFiletoFolderOption flags decide
        /// whether message files are read from disk paths or from archive entries.
        /// </summary>
        private sourceFileList CurrentSource;
        private List<savingLogProgress> MessageLog;
        public TreeView treeView { get; set; }
        /// <summary>
        /// Edition string. The worker compares it case-insensitively with "full", and any other
        /// value caps each folder at 30 saved messages. The click handler compares it exactly with
        /// "Full" only to decide whether to show the notice.
        /// </summary>
        public string SoftwareAs { get; set; }
        /// <summary>
        /// Scratch directory. The reader extracts into it, the MBOX branch writes each message
        /// there briefly as an .eml, and the tgz mode stages its files under its ZimbraExport
        /// subfolder.
        /// </summary>
        public string tempPath { get; set; }
        /// <summary>
        /// Base name for output. The worker overwrites it with each source's FileName. It then
        /// names the PST file and the PST display name, the output subfolder for file modes, the
        /// per-folder MBOX tree and the .tgz archive.
        /// </summary>
        public string DestinationStoreName { get; set; }
        public vsoftware_comman_api.Lisense lc { get; set; }
        public vsoftware_comman_api.Product pd { get; set; }
        /// <summary>
        /// Sources to export, handled in list order. An empty list makes the worker skip
        /// everything, including the final reset and completion message.
        /// </summary>
        public List<sourceFileList> sourceFileListData { get; set; }
        /// <summary>
        /// Starting folder list, file list and archive handed to the reader in Load; the worker
        /// reassigns all three from each source before reading.
        /// </summary>
        public List<OLMFolderInfo> olmfolderInfo { get; set; }
        public List<OLMFileInfo> olmfileInfo { get; set; }
        public SevenZipExtractor zipfile { get; set; }
        /// <summary>
        /// When true, files whose path or entry name contains ".meta" are dropped unless that name
        /// also contains "calendar" or "contacts".
        /// </summary>
        public bool IgnoreMetafile { get; set; }

        /// <summary>
        /// Lower-cased ExportOption of the selected list row, set by
        /// objectListView1_SelectedIndexChanged. The worker chooses its branch by comparing it with
        /// fixed lower-case strings.
        /// </summary>
        private string export_mode="pst";

        /// <summary>
        /// Rows shown in objectListView1; Load fills it once with ten options.
        /// </summary>
        List<ExportDataOption> exportOptionList = new List<ExportDataOption>();

        /// <summary>
        /// Counter for split PST names. Each call to getPSTPath in split mode uses it and then adds
        /// one, and nothing here resets it, so numbering carries on across sources and runs for the
        /// life of the form.
        /// </summary>
        int pstindex;
        /// <summary>
        /// Path of the PST most recently returned by getPSTPath; the split-size check measures this
        /// file.
        /// </summary>
        string pstpath = "";

        private static string dateFormat = "yyyy-MM-dd HH:mm:ss";
        private static System.Globalization.DateTimeFormatInfo dti = new System.Globalization.DateTimeFormatInfo();


        public OLMExportOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends each non-empty piece of append, split on both backslash and slash, to sourcePath
        /// with Path.Combine, so mixed or doubled separators collapse. For example "out" plus
        /// "/Inbox//Work" gives "out\Inbox\Work" on Windows. A null or empty append returns
        /// sourcePath unchanged.
        /// </summary>
        string PathCombine(string sourcePath, string append)
        {
            if (!string.IsNullOrEmpty(append))
            {
                // RemoveEmptyEntries drops the empty pieces that leading, trailing or repeated
                // separators would leave.
                var strtemp = append.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in strtemp)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        sourcePath = Path.Combine(sourcePath, item);
                    }
                }
            }
            return sourcePath;
        }

        /// <summary>
        /// Lets the user pick the output root, creates it if absent (CreateDirectory does nothing
        /// for a folder that already exists) and shows it in the disabled text box. A cancelled
        /// dialog keeps the earlier choice.
        /// </summary>
        private void BrowseFile_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dr = new FolderBrowserDialog();
            if (dr.ShowDialog() == DialogResult.OK)
            {
                destinationPath = dr.SelectedPath;
                if (destinationPath != "")
                {
                    Directory.CreateDirectory(destinationPath);
                    textBox1.Text = destinationPath;
                }
            }
        }

        /// <summary>
        /// The same button reads Exit when idle and Cancel while the worker runs, and the worker
        /// switches its text. Cancel only raises the flag, so the message being written finishes
        /// first; the worker then resets the controls and closes the form.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (button3.Text == "Cancel")
            {
                cancel_process = true;
            }
            else
            {
                Close();
            }

        }

        /// <summary>
        /// Fills the format list with ten rows, only PST checked, and selects the first row so
        /// SelectedIndexChanged applies PST's control states. It then defaults the split size to
        /// 1-GB and creates the reader from the properties the caller set before showing the form.
        /// </summary>
        private void OLMExportOptions_Load(object sender, EventArgs e)
        {
            ExportDataOption exf = new ExportDataOption();
            // Only the PST row starts checked, matching the default export_mode of "pst".
            exf.exportcheck = true;
            exf.ExportOption = "PST";
            exf.ExportDesc = "Export to Outlook PST";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "EML";
            exf.ExportDesc = "Export to Windows Live Message";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "EMLX";
            exf.ExportDesc = "Export to MAC EMLX Message";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "MSG";
            exf.ExportDesc = "Export to Outlook Message";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "HTML";
            exf.ExportDesc = "Export Message to HTML";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "MBOX";
            exf.ExportDesc = "Export to MBOX Format";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "VCF";
            exf.ExportDesc = "Export to vCard File Format";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "ICS";
            exf.ExportDesc = "Export to ICS Calendar File Format";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "PDF";
            exf.ExportDesc = "Export Message to PDF";
            exportOptionList.Add(exf);

            exf = new ExportDataOption();
            exf.ExportOption = "tgz";
            exf.ExportDesc = "Export to Zimbra (*.tgz) File";
            exportOptionList.Add(exf);

            // Rows appear in the order added, so PST is row 0, the one selected next.
            objectListView1.AddObjects(exportOptionList);
            objectListView1.SelectedIndex = 0;


            cancel_process = false;
            // FindString matches by prefix from the top. "1-GB" is item 3 ("10-GB" does not start
            // with "1-GB"), so the split size starts at 1073741824 bytes.
            int index = comboBoxSplitSize.FindString("1-GB");
            comboBoxSplitSize.SelectedIndex = index;
            export_mode = "pst";



            // The worker reassigns tempPath and the reader's file list, folder list and archive
            // for every source before it reads any message.
            olmreader = new OLMFileReader();
            olmreader.tempPath = tempPath;
            olmreader.olmfileInfo = olmfileInfo;
            olmreader.olmfolderInfo = olmfolderInfo;
            olmreader.zipfile = zipfile;
        }

        
        /// <summary>
        /// Turns a date-time string into a DateTime by replacing every "T" with a space and parsing
        /// with the current culture. Null or empty input gives the current local time, and text
        /// DateTime.Parse cannot read throws FormatException.
        /// </summary>
        public DateTime convertStringToDateTime(string dateTimeInString)
        {
            if (!string.IsNullOrEmpty(dateTimeInString))
            {
                dateTimeInString = dateTimeInString.Replace("T", " ");
                dti.LongTimePattern = dateFormat;
                return DateTime.Parse(dateTimeInString);
            }
            else
                return DateTime.Now;
        }

        /// <summary>
        /// Starts an export run on a BackgroundWorker once a destination is chosen. The text check
        /// lets a run start only from the idle "Save Data" state, and the worker also disables the
        /// button until it finishes. pd must be set, since its title is used for every message box.
        /// </summary>
        private void SaveMailboxBtn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(destinationPath))
            {
                MessageBox.Show("Please select destination path where you want to save mailbox", pd.pd_title);
                return;
            }
            if (SaveMailboxBtn.Text == "Save Data")
            {
                if (SoftwareAs !="Full")
                {
                    // The notice only informs; the 30-message cap itself is enforced per folder
                    // inside the worker.
                    MessageBox.Show("This is trail version of software, trail version export the only 30 emails from each folders", pd.pd_title);
                }

                // bw_DoWorkSaveMailbox runs off the UI thread, which is why every control update
                // inside it is marshalled through Invoke.
                System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWorkSaveMailbox);
                // A run that stops on an error (the PST or the merged MBOX cannot be written)
                // resets the controls and shows the error.
                bw.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
                {
                    if (args.Error == null)
                        return;
                    this.progressBar1.Value = 0;
                    button3.Text = "Exit";
                    toolStripStatusL1.Text = args.Error.Message;
                    SaveMailboxBtn.Enabled = true;
                    MessageBox.Show(args.Error.Message, pd.pd_title);
                };
                bw.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Opens or creates the PST at Path and stores it in pst. A new file uses the Unicode
        /// format. An existing file is opened writable, and if that open throws, the file is
        /// deleted and recreated empty. With a non-empty store name it renames the store and adds
        /// the standard folders. Any exception there is swallowed, and folders made before it stay.
        /// </summary>
        void CreatePST(string Path, string PSTStoreName)
        {
            if (!System.IO.File.Exists(Path))
            {
                pst = PersonalStorage.Create(Path, FileFormatVersion.Unicode);
            }
            else
            {
                try
                {
                    pst = PersonalStorage.FromFile(Path, true);
                }
                catch
                {
                    System.IO.File.Delete(Path);
                    pst = PersonalStorage.Create(Path, FileFormatVersion.Unicode);
                }
            }
            if (PSTStoreName != "")
            {
                pst.Store.ChangeDisplayName(PSTStoreName);
                try
                {
                    pst.CreatePredefinedFolder("Calendar", StandardIpmFolder.Appointments);
                    pst.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                    pst.CreatePredefinedFolder("Journal", StandardIpmFolder.Journal);
                    pst.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                    pst.CreatePredefinedFolder("Outbox", StandardIpmFolder.Outbox);
                    pst.CreatePredefinedFolder("Sent Items", StandardIpmFolder.SentItems);
                    pst.CreatePredefinedFolder("Drafts", StandardIpmFolder.Drafts);

                }
                catch { }
            }
        }

        /// <summary>
        /// Builds the next PST path under destinationPath from DestinationStoreName. In split mode
        /// it removes ".ost"/".OST" and appends the running index, so "mail.ost" with pstindex 2
        /// gives "mail(2).pst" and pstindex becomes 3. If that file exists, the current time text
        /// with ":", "\", "/" and "?" removed is appended; its exact form follows the current
        /// culture. The result is also kept in pstpath for the size check.
        /// </summary>
        public string getPSTPath(string SelectedFolder)
        {
            string pstName = "";
            if (pMode.Checked)
            {
                pstName = DestinationStoreName;
                pstName = pstName.Replace(".ost", "");
                pstName = pstName.Replace(".OST", "");
                pstName = pstName + "(" + pstindex.ToString() + ")";
                pstindex = pstindex + 1;
            }
            else
            {
                pstName = DestinationStoreName;
            }
            // Joined with a literal backslash rather than PathCombine, so the store name is used
            // exactly as given.
            string temppstpath = destinationPath + "\\" + pstName + ".pst";

            if (System.IO.File.Exists(temppstpath) == true)
            {
                string dt = DateTime.Now.ToString();
                dt = dt.Replace(":", "");
                dt = dt.Replace("\\", "");
                dt = dt.Replace("/", "");
                dt = dt.Replace("?", "");

                temppstpath = destinationPath + "\\" + pstName + dt + ".pst";
            }

            pstpath = temppstpath;
            return temppstpath;
        }

        /// <summary>
        /// Disposes the current PST so its file is closed before a split and at the end of each
        /// source. Any exception, including one from a null pst, is swallowed.
        /// </summary>
        private void ReleaseStore()
        {
            try
            {
                pst.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Makes sure every segment of folderPath, split on the platform directory separator,
        /// exists under the PST root, creating missing ones with a container class. FolderType is
        /// first normalised from loose hints to an IPF class. The worker always passes an empty
        /// string, so the class then comes from the name of the first missing segment.
        /// </summary>
        private string AddFolder(string folderPath, string FolderType)
        {
            string[] arrayApth = folderPath.Split(Path.DirectorySeparatorChar);




            // Hints are matched by substring on the lower-cased value, and check order settles
            // overlaps. For example "task journal" fails the appointment test, matches the journal
            // test first and becomes IPF.Activity, never reaching the task test.
            if (FolderType == "Appointment" || FolderType.ToLower().Contains("calendar")
                    || FolderType.ToLower().Contains("appointment"))
            {
                FolderType = "IPF.Appointment";
            }
            else if (FolderType == "Activity" || FolderType == "journal" || FolderType.ToLower().Contains("journal")
                    || FolderType.ToLower().Contains("activity"))
            {
                FolderType = "IPF.Activity";
            }
            else if (FolderType == "Task" || FolderType == "task" || FolderType.ToLower().Contains("task"))
            {
                FolderType = "IPF.Task";
            }
            else if (FolderType == "Notes" || FolderType == "note" || FolderType.ToLower().Contains("stickynote"))
            {
                FolderType = "IPF.StickyNote";
            }
            else if (FolderType == "Contact" || FolderType == "contact" || FolderType.ToLower().Contains("contact")
                 || FolderType.ToLower().Contains("address book"))
            {
                FolderType = "IPF.Contact";
            }

            // The walk starts at the root and descends one level per path segment.
            FolderInfo folderInfo = pst.RootFolder;
            foreach (var item in arrayApth)
            {
                if (string.IsNullOrEmpty(item))
                    continue;

                if (pst == null)
                    continue;

                // A failure at one segment is swallowed and the walk goes on from the last folder
                // reached, so the next segment is looked up or created under that folder.
                try
                {
                    IEnumerable<FolderInfo> folderInfoCollEnum = folderInfo.EnumerateFolders();
                    bool isFlder = false;
                    // Display names are compared exactly and case-sensitively, and the loop does
                    // not stop at a match, so if siblings share a name the last one enumerated is
                    // used.
                    foreach (FolderInfo item1 in folderInfoCollEnum)
                    {
                        if (item1.DisplayName == item)
                        {
                            isFlder = true;
                            folderInfo = item1;
                        }
                    }
                    // FolderType is chosen only while still empty, then kept for deeper missing
                    // segments. For "Calendar\Work" with neither present, Calendar is created as
                    // IPF.Appointment and Work reuses that class. A missing "Top-of-Information"
                    // always forces IPF.Note, which deeper new segments then inherit.
                    if (isFlder == false)
                    {
                        if (item == "Top-of-Information")
                            FolderType = "IPF.Note";
                        else if (FolderType == "")
                        {
                            if (item == "Inbox")
                                FolderType = "IPF.Note";
                            else if (item == "Contacts")
                                FolderType = "IPF.Contact";
                            else if (item.ToLower() == "address book")
                                FolderType = "IPF.Contact";
                            else if (item == "Calendar")
                                FolderType = "IPF.Appointment";
                            else if (item == "Journal")
                                FolderType = "IPF.Activity";
                            else if (item == "Notes")
                                FolderType = "IPF.StickyNote";
                            else if (item == "Tasks")
                                FolderType = "IPF.Task";
                            else
                                FolderType = "IPF.Note";
                        }
                        folderInfo = folderInfo.AddSubFolder(item, FolderType);
                    }
                }
                catch { }
            }
            return pst.RootFolder.RetrieveFullPath();
        }

        /// <summary>
        /// Resolves FolderPath to a PST folder by the same exact-name walk as AddFolder and stores
        /// it in currentFolder. The worker calls AddFolder on the same path first, so the walk
        /// normally finds every segment; one still missing is added without a container class. If
        /// anything outside the per-segment try throws, the earlier currentFolder is returned.
        /// </summary>
        private FolderInfo initFolder(string FolderPath)
        {
            try
            {
                string[] arrayApth = FolderPath.Split(Path.DirectorySeparatorChar);
                FolderInfo folderInfo = pst.RootFolder;
                foreach (var item in arrayApth)
                {
                    if (string.IsNullOrEmpty(item))
                        continue;
                    if (pst == null)
                        continue;
                    try
                    {
                        IEnumerable<FolderInfo> folderInfoCollEnum = folderInfo.EnumerateFolders();
                        bool isFlder = false;
                        foreach (FolderInfo item1 in folderInfoCollEnum)
                        {
                            if (item1.DisplayName == item)
                            {
                                isFlder = true;
                                folderInfo = item1;
                            }
                        }
                        if (isFlder == false)
                        {
                            folderInfo = folderInfo.AddSubFolder(item);
                        }
                    }
                    catch { }
                }
                // Messages for an empty or all-separator path go to the predefined Inbox instead
                // of the root.
                if (folderInfo == pst.RootFolder)
                {
                    folderInfo = pst.GetPredefinedFolder(StandardIpmFolder.Inbox);
                }
                currentFolder = folderInfo;

            }
            catch
            {
            }

            return currentFolder;
        }

        /// <summary>
        /// Removes colons and every space from a relative folder path before it becomes part of the
        /// output path. Separators stay, so "Sent Items\Old: Mail" becomes "SentItems\OldMail".
        /// </summary>
        private string GetValidFileName(string fileName)
        {
            fileName = fileName.Replace(":", "");
            return fileName.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Collects the files of CurrentSource whose FolderPath equals folderpath exactly, in the
        /// source's order. Sources opened with the folder-selection or file-to-folder option carry
        /// disk paths, copied into FilePath. The rest carry archive entries, copied into entry, and
        /// the worker reads whichever one the same option test points to. A folder with no matching
        /// files gives an empty list.
        /// </summary>
        List<xFileInfo> getOLMCurrentFolderFileList(string folderpath)
        {
            List<xFileInfo> FileList = new List<xFileInfo>();
            foreach (var item in CurrentSource.olmfileInfo)
            {
                xFileInfo FL = new xFileInfo();
                if (CurrentSource.isFolderSelectionOption == true || CurrentSource.isFiletoFolderOption == true)
                {
                    if (folderpath == item.FolderPath)
                    {
                        // The meta filter tests substrings of the whole lower-cased path, so a
                        // ".meta" file is kept whenever any part of its path contains "calendar"
                        // or "contacts".
                        if (item.FullFilePath.ToLower().Contains(".meta") == true 
                            && IgnoreMetafile==true)
                        {
                            if (item.FullFilePath.ToLower().Contains("calendar") == true)
                            {
                                FL.FilePath = item.FullFilePath;
                                FileList.Add(FL);
                            }
                            else if (item.FullFilePath.ToLower().Contains("contacts") == true)
                            {
                                FL.FilePath = item.FullFilePath;
                                FileList.Add(FL);
                            }
                        }
                        else
                        {
                            FL.FilePath = item.FullFilePath;
                            FileList.Add(FL);
                        }
                    }
                }
                else
                {
                    if (folderpath == item.FolderPath)
                    {
                        // Same filter, applied to the archive entry name.
                        if (item.entry.FileName.ToLower().Contains(".meta") == true
                            && IgnoreMetafile == true)
                        {
                            if (item.entry.FileName.ToLower().Contains("calendar") == true)
                            {
                                FL.entry = item.entry;
                                FileList.Add(FL);
                            }
                            else if (item.entry.FileName.ToLower().Contains("contacts") == true)
                            {

                                FL.entry = item.entry;
                                FileList.Add(FL);
                            }
                        }
                        else
                        {
                            FL.entry = item.entry;
                            FileList.Add(FL);
                        }
                    }
                }
                
            }
            return FileList;
        }
        private static void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
        }
        private void EmailToPdf(string emailPath)
        {
            using (FileStream fstreamOFmsgFile = File.OpenRead(emailPath))
            {
                var mail = MailMessage.Load(fstreamOFmsgFile);
                using (MemoryStream MHTMLStream = new MemoryStream())
                {
                    mail.Save(MHTMLStream, SaveOptions.DefaultMhtml);
                }
            }
        }


        /// <summary>
        /// Returns the file length in bytes, or 0 when the file cannot be read, for example before
        /// it exists. A 0 result never reaches the split threshold.
        /// </summary>
        long GetFileSize(string filePath)
        {
            long iSize = 0;
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                iSize = fi.Length;
            }
            catch { }
            return iSize;
        }
        /// <summary>
        /// Worker body for one run. For each source in order it repoints the reader and form
        /// fields, reads the split size from the UI, converts it to bytes and runs the branch for
        /// export_mode. Each branch visits the source's checked folders, builds the folder's file
        /// list, extracts each message, writes it and adds one progress row per folder. Errors on a
        /// folder or a message are swallowed so the run continues.
        /// </summary>
        void bw_DoWorkSaveMailbox(object sender, DoWorkEventArgs e)
        {
            // Starting values only. textFileSize is reread from the combo box for each source, and
            // if that text matched none of the sizes below, the 209715200-byte starting limit
            // would stand.
            string textFileSize = "1-GB";
            long maxsizeofPST = 209715200;
            // With no sources, nothing below runs: no controls change and no completion message
            // appears.
            if (this.sourceFileListData.Count > 0)
            {
                MessageLog = new List<savingLogProgress>();
                // Cleared first so a cancel left over from an earlier run does not stop this one
                // at once.
                cancel_process = false;

                foreach (sourceFileList source in this.sourceFileListData)
                {
                    if (cancel_process == true)
                    {
                        break;
                    }
                    // The chained assignments point both the reader and this form at the current
                    // source before any file is read, since getOLMCurrentFolderFileList and the
                    // extract calls depend on these fields.
                    olmreader.olmfolderInfo = olmfolderInfo = source.olmfolderInfo;
                    DestinationStoreName = source.FileName;
                    olmreader.olmfileInfo = olmfileInfo = source.olmfileInfo;
                    olmreader.zipfile = zipfile = source.zipfile;
                    this.CurrentSource = source;

                    // A source without folder data is skipped entirely, leaving the controls as
                    // they were.
                    if (olmfolderInfo != null)
                    {

                        // Invoke waits for the delegate to finish, so textFileSize already holds
                        // the combo's text when the size mapping below runs.
                        if (progressBar1.InvokeRequired)
                        {
                            progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                            {
                                this.progressBar1.Value = 0;
                                textFileSize = comboBoxSplitSize.Text;
                                button3.Text = "Cancel";
                                SaveMailboxBtn.Enabled = false;
                                szFile.Text = source.FilePath;
                            });
                        }
                        else
                        {
                            this.progressBar1.Value = 0;
                            textFileSize = comboBoxSplitSize.Text;
                            button3.Text = "Cancel";
                            SaveMailboxBtn.Enabled = false;
                            szFile.Text = source.FilePath;
                        }

                        // Sizes are binary multiples. "100-MB" is 100 × 1048576 = 104857600 bytes,
                        // each GB is 1073741824 bytes, so "15-GB" is 15 × 1073741824 =
                        // 16106127360. Matching is exact on the combo item text.
                        if (textFileSize == "100-MB")
                        {
                            maxsizeofPST = 104857600;
                        }
                        else if (textFileSize == "200-MB")
                        {
                            maxsizeofPST = 209715200;
                        }
                        else if (textFileSize == "500-MB")
                        {
                            maxsizeofPST = 524288000;
                        }
                        else if (textFileSize == "1-GB")
                        {
                            maxsizeofPST = 1073741824;
                        }
                        else if (textFileSize == "2-GB")
                        {
                            maxsizeofPST = 2147483648;
                        }
                        else if (textFileSize == "3-GB")
                        {
                            maxsizeofPST = 3221225472;
                        }
                        else if (textFileSize == "4-GB")
                        {
                            maxsizeofPST = 4294967296;
                        }
                        else if (textFileSize == "5-GB")
                        {
                            maxsizeofPST = 5368709120;
                        }
                        else if (textFileSize == "6-GB")
                        {
                            maxsizeofPST = 6442450944;
                        }
                        else if (textFileSize == "7-GB")
                        {
                            maxsizeofPST = 7516192768;
                        }
                        else if (textFileSize == "8-GB")
                        {
                            maxsizeofPST = 8589934592;
                        }
                        else if (textFileSize == "9-GB")
                        {
                            maxsizeofPST = 9663676416;
                        }
                        else if (textFileSize == "10-GB")
                        {
                            maxsizeofPST = 10737418240;
                        }
                        else if (textFileSize == "15-GB")
                        {
                            maxsizeofPST = 16106127360;
                        }
                        else if (textFileSize == "20-GB")
                        {
                            maxsizeofPST = 21474836480;
                        }
                        else if (textFileSize == "25-GB")
                        {
                            maxsizeofPST = 26843545600;
                        }
                        else if (textFileSize == "30-GB")
                        {
                            maxsizeofPST = 32212254720;
                        }
                        else if (textFileSize == "35-GB")
                        {
                            maxsizeofPST = 37580963840;
                        }
                        if (export_mode == "pst")
                        {
                            // Opens the first PST for this source. In split mode this call uses
                            // the current pstindex and advances it.
                            CreatePST(getPSTPath(destinationPath), DestinationStoreName);
                            foreach (OLMFolderInfo item in olmfolderInfo)
                            {
                                // Only folders whose tree node exists and is checked are exported;
                                // others are passed over silently.
                                if (item.TreeNode != null)
                                {
                                    if (item.TreeNode.Checked)
                                    {
                                        try
                                        {
                                            // FolderTreePath carries the source location as a
                                            // prefix. Removing the source file path and any
                                            // extracted TAR or TGZ path leaves the relative folder
                                            // path. String.Replace removes every occurrence of
                                            // each, not only a leading one.
                                            string path = item.FolderTreePath;
                                            if (!string.IsNullOrEmpty(source.FilePath))
                                            {
                                                path = path.Replace(source.FilePath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTARPath))
                                            {
                                                path = path.Replace(source.ExtractedTARPath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTGZPath))
                                            {
                                                path = path.Replace(source.ExtractedTGZPath, "");
                                            }

                                            // AddFolder must run first so missing folders get
                                            // container classes. initFolder then finds the same
                                            // folders and sets currentFolder for AddMessage.
                                            AddFolder(path, "");
                                            currentFolder = initFolder(path);
                                            // One progress row per exported folder. Its count
                                            // rises as messages are saved and is shown through
                                            // RefreshObject.
                                            savingLogProgress SaveLog = new savingLogProgress();
                                            SaveLog.folder_path = path;
                                            SaveLog.saved_message_count = 0;
                                            try
                                            {
                                                foldername = item.FolderPath;
                                                List<xFileInfo> FileList = getOLMCurrentFolderFileList(foldername);
                                                if (progressBar1.InvokeRequired)
                                                {
                                                    progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                    {
                                                        this.progressBar1.Value = 0;
                                                        this.toolStripStatusL1.Text = "Loading Message";
                                                        this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                        this.toolStripStatusL1.Refresh();
                                                        // The bar's range is the folder's file count. i
                                                        // counts only saved messages and cannot exceed it,
                                                        // so Value = i stays in range.
                                                        this.progressBar1.Maximum = FileList.Count;
                                                        if (SaveLog != null)
                                                        {
                                                            this.fastObjectListView1.AddObject(SaveLog);
                                                            this.fastObjectListView1.RefreshObject(SaveLog);
                                                            this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);
                                                        }
                                                    });
                                                }
                                                else
                                                {
                                                    this.progressBar1.Value = 0;
                                                    if (SaveLog != null)
                                                    {
                                                        this.fastObjectListView1.AddObject(SaveLog);
                                                        this.fastObjectListView1.RefreshObject(SaveLog);
                                                        this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);
                                                    }
                                                    toolStripStatusL1.Text = "Loading Message";
                                                    this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                    this.toolStripStatusL1.Refresh();
                                                    this.progressBar1.Maximum = FileList.Count;

                                                }
                                                // Here leftover preview extractions are cleared only
                                                // for archive sources (zipfile set); the other
                                                // branches clear them whenever the folder exists.
                                                string previewPath = tempPath + "\\MessagePrivew\\";
                                                int i = 0;
                                                if (this.zipfile != null && Directory.Exists(previewPath))
                                                {
                                                    try
                                                    {
                                                        var directoryInfo = new DirectoryInfo(previewPath);
                                                        olmreader.RecursiveDelete(directoryInfo);

                                                    }
                                                    catch { }
                                                }

                                                this.olmreader.tempPath = tempPath;
                                                // The whole file list goes to the reader before
                                                // messages are pulled from it one at a time below.
                                                this.olmreader.ExtractZimbraFileList(FileList);
                                                // Restarts at zero for every folder, so the first 30
                                                // files of each folder are written before the PST
                                                // size is measured.
                                                int messagesSinceSizeCheck = 0;
                                                foreach (xFileInfo xFileItem in FileList)
                                                {
                                                    // A failure on one message is swallowed, so the rest of
                                                    // the folder still exports.
                                                    try
                                                    {
                                                        ArchiveFileInfo archiveFileInfo = xFileItem.entry;
                                                        string emlExportPath = "";
                                                        MapiMessage message = null;
                                                        // Disk sources pass the file path and archive
                                                        // sources pass the entry. For disk sources
                                                        // emlExportPath is then set to the file path itself.
                                                        if (CurrentSource.isFolderSelectionOption == true || CurrentSource.isFiletoFolderOption == true)
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(xFileItem.FilePath, out emlExportPath);

                                                            emlExportPath = xFileItem.FilePath;
                                                        }
                                                        else
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(archiveFileInfo, archiveFileInfo.FileName, out emlExportPath);
                                                        }                                                    
                                                        // Edition cap. i counts saved messages, so after 30
                                                        // saves i is 30, which is greater than 29, and the
                                                        // next file ends the folder. Files that yield no
                                                        // message are not counted.
                                                        if (SoftwareAs.ToLower() != "full")
                                                        {
                                                            if (i > 29)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        messagesSinceSizeCheck = messagesSinceSizeCheck + 1;
                                                        // The size check runs only once messagesSinceSizeCheck
                                                        // passes 30, and it is reset to 0 after each check. So
                                                        // the PST file is measured about once every 31
                                                        // messages, and a split file can grow past
                                                        // maxsizeofPST by up to that many messages before a
                                                        // new file is started.
                                                        if (pMode.Checked && maxsizeofPST != 0 && maxsizeofPST > 0 && messagesSinceSizeCheck > 30)
                                                        {
                                                            // On reaching the limit, the store is closed, the
                                                            // next numbered PST is created and the current
                                                            // folder path is rebuilt in it, so the rest of this
                                                            // folder continues in the new file. A failure here
                                                            // is swallowed, and writing goes on to whatever pst
                                                            // and currentFolder then hold.
                                                            try
                                                            {
                                                                long PSTSize = GetFileSize(pstpath);
                                                                if (PSTSize >= maxsizeofPST)
                                                                {
                                                                    ReleaseStore();
                                                                    CreatePST(getPSTPath(destinationPath), DestinationStoreName);
                                                                    AddFolder(path, "");
                                                                    currentFolder = initFolder(path);
                                                                }
                                                            }
                                                            catch { }
                                                            messagesSinceSizeCheck = 0;
                                                        }
                                                        // A null message is skipped and neither counted nor
                                                        // shown.
                                                        if (message != null)
                                                        {
                                                            // Goes into whichever PST folder is current, which
                                                            // after a split is the matching folder in the new
                                                            // file.
                                                            currentFolder.AddMessage(message);
                                                    
                                                            i++;
                                                            SaveLog.saved_message_count = i;
                                                            // Invoke on any control of the form runs on the UI
                                                            // thread and waits, so the closure shows this
                                                            // iteration's i and subject.
                                                            if (label1.InvokeRequired)
                                                            {
                                                                label1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                                {
                                                                    try
                                                                    {
                                                                        progressBar1.Value = i;
                                                                        if (message.Subject != null)
                                                                        {
                                                                            toolStripStatusL1.Text = "Saving Message " + i.ToString() + ": ( " + message.Subject + " )";

                                                                            if (SaveLog != null)
                                                                            {
                                                                                this.fastObjectListView1.RefreshObject(SaveLog);
                                                                            }
                                                                        }
                                                                    }
                                                                    catch { }
                                                                });
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    if (message.Subject != null)
                                                                    {
                                                                        toolStripStatusL1.Text = "Saving Message " + i.ToString() + ": ( " + message.Subject + " )";

                                                                        if (SaveLog != null)
                                                                        {
                                                                            this.fastObjectListView1.RefreshObject(SaveLog);
                                                                        }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                    catch { }
                                                    // Cancel is checked after each file, then after each
                                                    // folder and at the start of each source, so a
                                                    // cancel takes effect within one message.
                                                    if (cancel_process == true)
                                                    {
                                                        break;
                                                    }



                                                }
                                            }
                                            catch
                                            {
                                            }

                                        }
                                        catch { }
                                    }
                                    if (cancel_process == true)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Closes the last PST of this source, so the next source begins a new
                            // file.
                            ReleaseStore();

                        }
                        else if (export_mode == "msg"
                            || export_mode == "pdf"
                            || export_mode == "vcf"
                            || export_mode == "ics"
                            || export_mode == "eml"
                            || export_mode == "emlx"
                            || export_mode == "html"
                            || export_mode == "mhtml"
                            || export_mode == "tgz")
                        {
                            // The tgz mode writes its .eml files here first and packs them after
                            // the last folder.
                            string tgzStorePath = PathCombine(PathCombine(tempPath, "ZimbraExport"), DestinationStoreName);
                            foreach (OLMFolderInfo item in olmfolderInfo)
                            {
                                // Same checked-folder filter and prefix stripping as the PST
                                // branch.
                                if (item.TreeNode != null)
                                {
                                    if (item.TreeNode.Checked)
                                    {
                                        try
                                        {
                                            string path = item.FolderTreePath;

                                            if (!string.IsNullOrEmpty(source.FilePath))
                                            {
                                                path = path.Replace(source.FilePath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTARPath))
                                            {
                                                path = path.Replace(source.ExtractedTARPath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTGZPath))
                                            {
                                                path = path.Replace(source.ExtractedTGZPath, "");
                                            }

                                            // File modes write under destination\store
                                            // name\relative path, and tgz writes the same layout
                                            // under the temp staging folder. The relative part
                                            // first loses colons and spaces through
                                            // GetValidFileName.
                                            string savepath = export_mode == "tgz" ? tgzStorePath : PathCombine(destinationPath, DestinationStoreName);
                                            savepath = PathCombine(savepath, GetValidFileName(path));

                                            // Creation is skipped only when a file has that exact
                                            // name; for an existing folder, CreateDirectory does
                                            // nothing.
                                            if (File.Exists(savepath) == false)
                                            {
                                                Directory.CreateDirectory(savepath);
                                            }
                                            savingLogProgress SaveLog = new savingLogProgress();
                                            SaveLog.folder_path = path;
                                            SaveLog.saved_message_count = 0;
                                            try
                                            {
                                                foldername = item.FolderPath;
                                                List<xFileInfo> FileList = getOLMCurrentFolderFileList(foldername);
                                                if (progressBar1.InvokeRequired)
                                                {
                                                    progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                    {
                                                        this.toolStripStatusL1.Text = "Loading Message";
                                                        this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                        this.toolStripStatusL1.Refresh();
                                                        this.progressBar1.Value = 0;
                                                        if (SaveLog != null)
                                                        {
                                                            this.fastObjectListView1.AddObject(SaveLog);
                                                            this.fastObjectListView1.RefreshObject(SaveLog);
                                                            this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);

                                                        }
                                                        this.progressBar1.Maximum = FileList.Count;
                                                    });
                                                }
                                                else
                                                {
                                                    if (SaveLog != null)
                                                    {
                                                        this.progressBar1.Value = 0;
                                                        this.fastObjectListView1.AddObject(SaveLog);
                                                        this.fastObjectListView1.RefreshObject(SaveLog);
                                                        this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);

                                                    }
                                                    toolStripStatusL1.Text = "Loading Message";
                                                    this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                    this.toolStripStatusL1.Refresh();
                                                    this.progressBar1.Maximum = FileList.Count;

                                                }
                                                // Unlike the PST branch, leftover preview files are
                                                // cleared whether or not the source is an archive.
                                                string previewPath = PathCombine(tempPath, "MessagePrivew");

                                                int i = 0;
                                                if (Directory.Exists(previewPath))
                                                {
                                                    try
                                                    {
                                                        var directoryInfo = new DirectoryInfo(previewPath);
                                                        olmreader.RecursiveDelete(directoryInfo);

                                                    }
                                                    catch { }
                                                }

                                                this.olmreader.tempPath = tempPath;
                                                this.olmreader.ExtractZimbraFileList(FileList);
                                                foreach (xFileInfo xFileItem in FileList)
                                                {
                                                    try
                                                    {
                                                        ArchiveFileInfo archiveFileInfo = xFileItem.entry;
                                                        string emlExportPath = "";
                                                        MapiMessage message = null;
                                                        if (CurrentSource.isFolderSelectionOption == true || CurrentSource.isFiletoFolderOption == true)
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(xFileItem.FilePath, out emlExportPath);

                                                            emlExportPath = xFileItem.FilePath;
                                                        }
                                                        else
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(archiveFileInfo, archiveFileInfo.FileName, out emlExportPath);
                                                        }

                                                        // Same 30-message cap. Here i also counts the
                                                        // contacts and appointments that the vcf and ics
                                                        // modes skip, so the cap applies to processed
                                                        // messages.
                                                        if (SoftwareAs.ToLower() != "full")
                                                        {
                                                            if (i > 29)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        if (message != null)
                                                        {
                                                            // The output name comes from the source file: the
                                                            // disk path for disk sources, the archive entry name
                                                            // otherwise. An entry with a null name leaves it
                                                            // empty, giving names such as "-0.eml".
                                                            string fileName = "";
                                                            if (CurrentSource.isFolderSelectionOption == true || CurrentSource.isFiletoFolderOption == true)
                                                            {
                                                                fileName = Path.GetFileName(emlExportPath);
                                                            }
                                                            else
                                                            {
                                                                if (archiveFileInfo.FileName != null)
                                                                    fileName = Path.GetFileName(archiveFileInfo.FileName);
                                                            }

                                                            // Replace removes every occurrence of the extension
                                                            // text, not only the ending: "a.eml" becomes "a",
                                                            // and "x.eml.eml" becomes "x".
                                                            if (Path.HasExtension(fileName))
                                                                fileName = fileName.Replace(Path.GetExtension(fileName), "");
                                                            // Characters that Windows does not allow in file
                                                            // names are removed.
                                                            fileName = fileName.Replace(":", "");
                                                            fileName = fileName.Replace("<", "");
                                                            fileName = fileName.Replace(">", "");
                                                            fileName = fileName.Replace(":", "");
                                                            fileName = fileName.Replace("\"", "");
                                                            fileName = fileName.Replace("\\", "");
                                                            fileName = fileName.Replace("/", "");
                                                            fileName = fileName.Replace("|", "");
                                                            fileName = fileName.Replace("?", "");
                                                            fileName = fileName.Replace("*", "");
                                                            // A name longer than 80 characters is cut to its
                                                            // first 79; one of exactly 80 stays whole.
                                                            if (fileName.Length > 80)
                                                            {
                                                                fileName = fileName.Substring(0, 79);
                                                            }

                                                            string saveFilepath;
                                                            if (export_mode == "msg")
                                                            {
                                                                // The "-" plus count suffix keeps names unique
                                                                // within a folder. Two messages both named "note"
                                                                // become "note-0.msg" and "note-1.msg", since i
                                                                // grows only after a successful save.
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".msg");

                                                                message.Save(saveFilepath);
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "eml" || export_mode == "tgz")
                                                            {
                                                                // tgz shares the EML writer; only savepath differs,
                                                                // pointing into the staging folder.
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".eml");

                                                                message.Save(saveFilepath, SaveOptions.DefaultEml);
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "emlx")
                                                            {
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".emlx");
                                                                message.Save(saveFilepath, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "html")
                                                            {
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".html");
                                                                message.Save(saveFilepath, SaveOptions.CreateSaveOptions(MailMessageSaveType.HtmlFormat));
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "mhtml")
                                                            {
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".mhtml");
                                                                message.Save(saveFilepath, SaveOptions.CreateSaveOptions(MailMessageSaveType.MHtmlFormat));
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "vcf")
                                                            {
                                                                // Only contact items are written as vCards. Other
                                                                // messages are skipped but still counted in i and
                                                                // the progress row.
                                                                if (message.MessageClass.ToLower().Contains("contact"))
                                                                {
                                                                    saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".vcf");
                                                                    MapiContact contact = (MapiContact)message.ToMapiMessageItem();
                                                                    contact.Save(saveFilepath, ContactSaveFormat.VCard);
                                                                }
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "ics")
                                                            {
                                                                // Only appointment items are written as ICS. Other
                                                                // messages are skipped but still counted.
                                                                if (message.MessageClass.ToLower().Contains("appointment"))
                                                                {
                                                                    saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".ics");
                                                                    MapiCalendar appointment = (MapiCalendar)message.ToMapiMessageItem();
                                                                    appointment.Save(saveFilepath, AppointmentSaveFormat.Ics);
                                                                }
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }
                                                            else if (export_mode == "pdf")
                                                            {
                                                                // PDF output goes through the shared PDFCreator,
                                                                // given the message itself, with a new creator for
                                                                // each message.
                                                                vsoftware_comman_api.PDFCreator pdfc = new vsoftware_comman_api.PDFCreator();
                                                                saveFilepath = PathCombine(savepath, fileName + "-" + i.ToString() + ".pdf");
                                                                pdfc.CreatePDFFromHTMLFile(message, saveFilepath);
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                            }

                                                            // Reached only when the save branch did not throw; a
                                                            // throw jumps to the catch below and leaves the
                                                            // count unchanged.
                                                            if (label1.InvokeRequired)
                                                            {
                                                                label1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                                {
                                                                    try
                                                                    {
                                                                        progressBar1.Value = i;
                                                                        if (message.Subject != null)
                                                                        {
                                                                            toolStripStatusL1.Text = "Please wait ... Saving Message : " + i.ToString() + ": ( " + message.Subject + " )";

                                                                            if (SaveLog != null)
                                                                            {
                                                                                this.fastObjectListView1.RefreshObject(SaveLog);
                                                                            }
                                                                        }
                                                                    }
                                                                    catch { }
                                                                });
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    if (message.Subject != null)
                                                                    {
                                                                        toolStripStatusL1.Text = "Please wait ... Saving Message : " + i.ToString() + ": ( " + message.Subject + " )";

                                                                        if (SaveLog != null)
                                                                        {
                                                                            this.fastObjectListView1.RefreshObject(SaveLog);
                                                                        }
                                                                    }
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                    catch { }
                                                    if (cancel_process == true)
                                                    {
                                                        break;
                                                    }

                                                }
                                            }
                                            catch
                                            {

                                            }
                                            // Runs after every folder, including after a cap or
                                            // cancel, so a folder that received no files is not
                                            // left behind in the output.
                                            try
                                            {
                                                //check if directory have any file if not then remove it
                                                if (Directory.GetFiles(savepath, "*", SearchOption.AllDirectories).Length == 0)
                                                {
                                                    if (Directory.Exists(savepath))
                                                        Directory.Delete(savepath);
                                                }

                                            }
                                            catch
                                            {

                                            }
                                        }
                                        catch { }
                                    }
                                    if (cancel_process == true)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The tgz mode packs what it wrote into destination\store name.tgz,
                            // one entry per message under its folder path.
                            if (export_mode == "tgz" && Directory.Exists(tgzStorePath))
                            {
                                // Runs after the folder loop even when it was cancelled. The
                                // staging folder is then removed, so the next source starts with
                                // an empty staging area.
                                new SevenZipCompressor().CompressDirectory(tgzStorePath, PathCombine(destinationPath, DestinationStoreName + ".tgz"));
                                olmreader.RecursiveDelete(new DirectoryInfo(tgzStorePath));
                            }

                        }
                        else if (export_mode == "mbox")
                        {
                            // In merged mode a single writer per source writes
                            // destination\MergeAllOLMFile.mbox for all folders and is disposed
                            // after the last one. Otherwise each folder gets its own writer,
                            // disposed after that folder.
                            string savepath = PathCombine(destinationPath, "MergeAllOLMFile.mbox");
                            MboxStorageWriter mbox = null;
                            if (mergeMbox.Checked == true)
                            {
                                mbox = new MboxrdStorageWriter(savepath, false);
                            }
                            foreach (OLMFolderInfo item in olmfolderInfo)
                            {
                                if (item.TreeNode != null)
                                {
                                    if (item.TreeNode.Checked)
                                    {
                                        try
                                        {
                                            string path = item.FolderTreePath;
                                            if (!string.IsNullOrEmpty(source.FilePath))
                                            {
                                                path = path.Replace(source.FilePath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTARPath))
                                            {
                                                path = path.Replace(source.ExtractedTARPath, "");
                                            }
                                            if (!string.IsNullOrEmpty(source.ExtractedTGZPath))
                                            {
                                                path = path.Replace(source.ExtractedTGZPath, "");
                                            }
                                            // A per-folder MBOX is named after the last path
                                            // segment. Relative path "Inbox\Work" gives
                                            // destination\store name\Inbox\Work\Work.mbox, and
                                            // PathCombine absorbs a leading separator in the path.
                                            string folderSavePath = PathCombine(destinationPath, DestinationStoreName + "\\" + path);
                                            if (mergeMbox.Checked == false)
                                            {
                                                Directory.CreateDirectory(folderSavePath);
                                                DirectoryInfo dimbox = new DirectoryInfo(folderSavePath);
                                                string filename = dimbox.Name;
                                                savepath = PathCombine(folderSavePath, filename + ".mbox");
                                                mbox = new MboxrdStorageWriter(savepath, false);
                                            }
                                            savingLogProgress SaveLog = new savingLogProgress();
                                            SaveLog.folder_path = path;
                                            SaveLog.saved_message_count = 0;
                                            try
                                            {
                                                foldername = item.FolderPath;
                                                List<xFileInfo> FileList = getOLMCurrentFolderFileList(foldername);
                                                if (progressBar1.InvokeRequired)
                                                {
                                                    progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                    {
                                                        this.toolStripStatusL1.Text = "Loading Message";
                                                        this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                        this.toolStripStatusL1.Refresh();
                                                        this.progressBar1.Value = 0;
                                                        if (SaveLog != null)
                                                        {
                                                            this.fastObjectListView1.AddObject(SaveLog);
                                                            this.fastObjectListView1.RefreshObject(SaveLog);
                                                            this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);

                                                        }
                                                        this.progressBar1.Maximum = FileList.Count;
                                                    });
                                                }
                                                else
                                                {
                                                    if (SaveLog != null)
                                                    {
                                                        this.progressBar1.Value = 0;
                                                        this.fastObjectListView1.AddObject(SaveLog);
                                                        this.fastObjectListView1.RefreshObject(SaveLog);
                                                        this.fastObjectListView1.EnsureVisible(this.fastObjectListView1.GetItemCount() - 1);

                                                    }
                                                    toolStripStatusL1.Text = "Loading Message";
                                                    this.toolStripStatusL1.Text = "Loading Message Folder: ( " + path + " )";
                                                    this.toolStripStatusL1.Refresh();
                                                    this.progressBar1.Maximum = FileList.Count;

                                                }
                                                string previewPath = PathCombine(tempPath, "MessagePrivew");
                                                int i = 0;
                                                if (Directory.Exists(previewPath))
                                                {
                                                    try
                                                    {
                                                        var directoryInfo = new DirectoryInfo(previewPath);
                                                        olmreader.RecursiveDelete(directoryInfo);

                                                    }
                                                    catch { }
                                                }

                                                this.olmreader.tempPath = tempPath;
                                                this.olmreader.ExtractZimbraFileList(FileList);
                                                foreach (xFileInfo xFileItem in FileList)
                                                {
                                                    try
                                                    {
                                                        ArchiveFileInfo archiveFileInfo = xFileItem.entry;
                                                        string emlExportPath = "";
                                                        MapiMessage message = null;
                                                        if (CurrentSource.isFolderSelectionOption == true || CurrentSource.isFiletoFolderOption == true)
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(xFileItem.FilePath, out emlExportPath);

                                                            emlExportPath = xFileItem.FilePath;
                                                        }
                                                        else
                                                        {
                                                            message = olmreader.ExtractZimbraMessage(archiveFileInfo, archiveFileInfo.FileName, out emlExportPath);
                                                        }

                                                        if (SoftwareAs.ToLower() != "full")
                                                        {
                                                            if (i > 29)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        try
                                                        {
                                                            if (message != null)
                                                            {
                                                                //save the message to disk in eml format
                                                                string tempFile = PathCombine(tempPath, i.ToString() + ".eml");
                                                                // The temp name is the running count, for example
                                                                // "0.eml" for the first saved message of the folder,
                                                                // and the file is deleted right after the append.
                                                                message.Save(tempFile, SaveOptions.DefaultEml);
                                                                //append eml file into destination Mbox file
                                                                mbox.WriteMessage(Aspose.Email.MailMessage.Load(tempFile));
                                                                File.Delete(tempFile);
                                                                i++;
                                                                SaveLog.saved_message_count = i;
                                                                if (label1.InvokeRequired)
                                                                {
                                                                    label1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                                                                    {
                                                                        try
                                                                        {
                                                                            progressBar1.Value = i;
                                                                            if (message.Subject != null)
                                                                            {
                                                                                toolStripStatusL1.Text = "Saving Message " + i.ToString() + ": ( " + message.Subject + " )";

                                                                                if (SaveLog != null)
                                                                                {
                                                                                    this.fastObjectListView1.RefreshObject(SaveLog);
                                                                                }
                                                                            }
                                                                        }
                                                                        catch { }
                                                                    });
                                                                }
                                                                else
                                                                {
                                                                    try
                                                                    {
                                                                        if (message.Subject != null)
                                                                        {
                                                                            toolStripStatusL1.Text = "Saving Message " + i.ToString() + ": ( " + message.Subject + " )";

                                                                            if (SaveLog != null)
                                                                            {
                                                                                this.fastObjectListView1.RefreshObject(SaveLog);
                                                                            }
                                                                        }
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                        }
                                                        catch { }
                                                    }
                                                    catch { }
                                                    if (cancel_process == true)
                                                    {
                                                        break;
                                                    }
                                                    
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            // Closes this folder's writer so its file is complete
                                            // before the next folder opens its own.
                                            if (mergeMbox.Checked == false)
                                            {
                                                mbox.Dispose();
                                            }
                                        }
                                        catch { }
                                    }
                                    if (cancel_process == true)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The merged writer is closed only after all folders, including after
                            // a cancel.
                            if (mergeMbox.Checked == true)
                            {
                                mbox.Dispose();
                            }
                        }
                        
                        // Per-source reset. The source path label stays empty until the next
                        // source sets it.
                        if (progressBar1.InvokeRequired)
                        {
                            progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                            {
                                this.progressBar1.Value = 0; // progress end
                                szFile.Text = "";
                            });
                        }
                        else
                        {
                            this.progressBar1.Value = 0;
                            szFile.Text = "";
                        }

                    }
                }
                // Opens the destination in the shell, resets the controls and turns the Cancel
                // button back into Exit. This runs whether the run finished or was cancelled; a
                // shell that cannot open the folder does not stop the reset.
                if (progressBar1.InvokeRequired)
                {
                    progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                    {
                        try
                        {
                            if (Directory.Exists(destinationPath))
                                System.Diagnostics.Process.Start(destinationPath);
                        }
                        catch { }
                        this.progressBar1.Value = 0; // progress end
                        button3.Text = "Exit";
                        toolStripStatusL1.Text = "Conversion process has been completed"; // message show when conversation end
                        SaveMailboxBtn.Enabled = true;
                    });
                }
                else
                {
                    try
                    {
                        if (Directory.Exists(destinationPath))
                            System.Diagnostics.Process.Start(destinationPath);
                    }
                    catch { }
                    this.progressBar1.Value = 0; // progress end
                    button3.Text = "Exit";
                    toolStripStatusL1.Text = "Conversion process has been completed"; // message show when conversation end
                    SaveMailboxBtn.Enabled = true;
                }
                // A cancelled run closes the form on the UI thread; a finished run shows the
                // completion message instead.
                if (cancel_process == true)
                {
                    if (progressBar1.InvokeRequired)
                    {
                        progressBar1.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                        {
                            Close();
                        });
                    }
                    else
                    {
                        Close();
                    }
                }
                else
                {
                    MessageBox.Show("File Conversion process has been completed", pd.pd_title);
                }
            }
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Makes the check column behave as a single choice. Checking a row selects it and unchecks
        /// every other row, and selecting lets SelectedIndexChanged set export_mode. Unchecking a
        /// row leaves export_mode as it was, since the mode follows the selection.
        /// </summary>
        private void objectListView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            BrightIdeasSoftware.OLVListItem item = e.Item as BrightIdeasSoftware.OLVListItem;
            if ((item != null) && (e.Item.Checked))
            {
                objectListView1.SelectedItem = item;
                // The true argument asks for a new list, so removing the current row touches only
                // this copy before the rest are unchecked.
                var others = BrightIdeasSoftware.ObjectListView.EnumerableToArray(objectListView1.Objects, true);
                others.Remove(item.RowObject);
                objectListView1.UncheckObjects(others);
            }

        }

        /// <summary>
        /// Keeps check and selection in step and applies the chosen format. export_mode takes the
        /// row's ExportOption lower-cased, for example "PST" becomes "pst". The split controls are
        /// enabled only for PST and the merge checkbox only for MBOX. With no selection,
        /// export_mode is left as it was.
        /// </summary>
        private void objectListView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            BrightIdeasSoftware.OLVListItem item = this.objectListView1.SelectedItem;
            if (item != null)
            {
                item.Checked = true;
                var others = BrightIdeasSoftware.ObjectListView.EnumerableToArray(objectListView1.Objects, true);
                others.Remove(item.RowObject);
                objectListView1.UncheckObjects(others);
            }

            object selectedObject = this.objectListView1.SelectedObject;
            if (selectedObject == null)
            {
                return;
            }

            ExportDataOption option = (ExportDataOption)selectedObject;

            export_mode = option.ExportOption.ToLower();
            if (export_mode == "pst")
            {
                SplitPanel.Enabled = true;
                mergeMbox.Enabled = false;
            }
            else if (export_mode == "mbox")
            {
                mergeMbox.Enabled = true;
                SplitPanel.Enabled = false;

            }
            else
            {
                SplitPanel.Enabled = false;
                mergeMbox.Enabled = false;
            }
        }
    }
}
