// Stand-in for Aspose.Email.Storage.Pst and Aspose.Email.Storage.Mbox (a paid library, not to be used
// here): only the members this program calls. No served package writes Outlook's PST format, so
// PersonalStorage is a plain stand-in that keeps its folders and messages in a simple record file at
// the .pst path (not Outlook's format). The mbox writer writes the mboxrd format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Appointments,
        Contacts,
        Journal,
        Inbox,
        Outbox,
        SentItems,
        Drafts
    }

    /// <summary>
    /// A plain stand-in store, not Outlook's PST format: a record file at the .pst path, one line a
    /// change (store name, folder, predefined folder, message), appended as each change happens, so
    /// the file grows with every message. FromFile rebuilds the store from those lines.
    /// </summary>
    public class PersonalStorage : IDisposable
    {
        private const string Header = "PritaTra stand-in store, not Outlook PST";
        private readonly string path;
        private readonly List<FolderInfo> folders = new List<FolderInfo>();
        private readonly Dictionary<StandardIpmFolder, FolderInfo> predefined = new Dictionary<StandardIpmFolder, FolderInfo>();

        private PersonalStorage(string path)
        {
            this.path = path;
            Store = new StoreInfo(this);
            folders.Add(new FolderInfo(this, 0, null, "Top of Personal Folders", null));
        }

        public StoreInfo Store { get; }

        public FolderInfo RootFolder => folders[0];

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            File.WriteAllText(path, Header + "\n");
            return new PersonalStorage(path);
        }

        public static PersonalStorage FromFile(string path, bool writable)
        {
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0 || lines[0] != Header)
                throw new InvalidDataException(path + " is not a store of this program");
            var pst = new PersonalStorage(path);
            foreach (string[] record in lines.Skip(1).Select(line => line.Split('\t')))
            {
                switch (record[0])
                {
                    case "N":
                        pst.Store.DisplayName = record[1];
                        break;
                    case "F":
                        pst.folders.Add(new FolderInfo(pst, pst.folders.Count, pst.folders[int.Parse(record[1])], record[3], record[2]));
                        break;
                    case "P":
                        pst.predefined[(StandardIpmFolder)Enum.Parse(typeof(StandardIpmFolder), record[1])] = pst.folders[int.Parse(record[2])];
                        break;
                    case "M":
                        pst.folders[int.Parse(record[1])].ContentCount++;
                        break;
                }
            }
            return pst;
        }

        /// <summary>Creates the standard folder under the root, or gives the one that is already there.</summary>
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folder)
        {
            if (!predefined.ContainsKey(folder))
            {
                string containerClass = folder == StandardIpmFolder.Appointments ? "IPF.Appointment"
                    : folder == StandardIpmFolder.Contacts ? "IPF.Contact"
                    : folder == StandardIpmFolder.Journal ? "IPF.Journal" : "IPF.Note";
                predefined[folder] = RootFolder.AddSubFolder(name, containerClass);
                Append("P", folder.ToString(), predefined[folder].Id.ToString());
            }
            return predefined[folder];
        }

        public FolderInfo GetPredefinedFolder(StandardIpmFolder folder)
        {
            return predefined.TryGetValue(folder, out FolderInfo info) ? info : null;
        }

        internal FolderInfo AddFolder(FolderInfo parent, string name, string containerClass)
        {
            var folder = new FolderInfo(this, folders.Count, parent, name, containerClass);
            folders.Add(folder);
            Append("F", parent.Id.ToString(), containerClass, name);
            return folder;
        }

        internal IEnumerable<FolderInfo> Children(FolderInfo parent) => folders.Where(folder => folder.Parent == parent);

        internal void Append(params string[] record)
        {
            File.AppendAllText(path, string.Join("\t", record.Select(field => (field ?? "").Replace('\t', ' ').Replace('\n', ' '))) + "\n");
        }

        public void Dispose()
        {
        }
    }

    public class StoreInfo
    {
        private readonly PersonalStorage pst;

        internal StoreInfo(PersonalStorage pst)
        {
            this.pst = pst;
        }

        public string DisplayName { get; internal set; }

        public void ChangeDisplayName(string name)
        {
            DisplayName = name;
            pst.Append("N", name);
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage pst;

        internal FolderInfo(PersonalStorage pst, int id, FolderInfo parent, string displayName, string containerClass)
        {
            this.pst = pst;
            Id = id;
            Parent = parent;
            DisplayName = displayName;
            ContainerClass = containerClass;
        }

        internal int Id { get; }
        internal FolderInfo Parent { get; }
        public string DisplayName { get; }
        public string ContainerClass { get; }
        public int ContentCount { get; internal set; }

        public IEnumerable<FolderInfo> EnumerateFolders() => pst.Children(this).ToList();

        public FolderInfo AddSubFolder(string name) => AddSubFolder(name, "IPF.Note");

        public FolderInfo AddSubFolder(string name, string containerClass) => pst.AddFolder(this, name, containerClass);

        public string RetrieveFullPath() => Parent == null ? "\\" + DisplayName : Parent.RetrieveFullPath() + "\\" + DisplayName;

        /// <summary>Appends the message (class and MIME form) to the store's file.</summary>
        public void AddMessage(MapiMessage message)
        {
            var mime = new MemoryStream();
            message.Mime.WriteTo(mime);
            pst.Append("M", Id.ToString(), message.MessageClass, Convert.ToBase64String(mime.ToArray()));
            ContentCount++;
        }
    }
}

namespace Aspose.Email.Storage.Mbox
{
    /// <summary>Appends messages to an mbox file.</summary>
    public class MboxStorageWriter : IDisposable
    {
        private readonly StreamWriter writer;

        protected MboxStorageWriter(string path)
        {
            writer = new StreamWriter(path, false, new UTF8Encoding(false)) { NewLine = "\n" };
        }

        /// <summary>
        /// Writes a "From " separator line, then the message with LF line ends, mboxrd-quoted: a
        /// line that matches "^>*From " gets one more ">".
        /// </summary>
        public void WriteMessage(MailMessage message)
        {
            string sender = message.Mime.From.Mailboxes.FirstOrDefault()?.Address ?? "MAILER-DAEMON";
            DateTimeOffset date = message.Mime.Headers.Contains(MimeKit.HeaderId.Date) ? message.Mime.Date : DateTimeOffset.Now;
            writer.WriteLine("From " + sender + " " + date.UtcDateTime.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture));
            var mime = new MemoryStream();
            message.Mime.WriteTo(new MimeKit.FormatOptions { NewLineFormat = MimeKit.NewLineFormat.Unix }, mime);
            foreach (string line in Encoding.UTF8.GetString(mime.ToArray()).TrimEnd('\n').Split('\n'))
                writer.WriteLine(Regex.IsMatch(line, "^>*From ") ? ">" + line : line);
            writer.WriteLine();
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        public MboxrdStorageWriter(string path, bool leaveOpen) : base(path)
        {
        }
    }
}
