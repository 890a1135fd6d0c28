// Stand-in for Aspose.Email.Storage.Pst and Aspose.Email.Storage.Mbox (a paid library, not to be used
// here): only the members this program calls. Members that are not done yet throw
// NotImplementedException. The mbox writer writes the mboxrd format.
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

    public class PersonalStorage : IDisposable
    {
        public StoreInfo Store => throw new NotImplementedException();
        public FolderInfo RootFolder => throw new NotImplementedException();

        public static PersonalStorage Create(string path, FileFormatVersion version) => throw new NotImplementedException();
        public static PersonalStorage FromFile(string path, bool writable) => throw new NotImplementedException();
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folder) => throw new NotImplementedException();
        public FolderInfo GetPredefinedFolder(StandardIpmFolder folder) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }

    public class StoreInfo
    {
        public void ChangeDisplayName(string name) => throw new NotImplementedException();
    }

    public class FolderInfo
    {
        public string DisplayName => throw new NotImplementedException();
        public IEnumerable<FolderInfo> EnumerateFolders() => throw new NotImplementedException();
        public FolderInfo AddSubFolder(string name) => throw new NotImplementedException();
        public FolderInfo AddSubFolder(string name, string containerClass) => throw new NotImplementedException();
        public string RetrieveFullPath() => throw new NotImplementedException();
        public void AddMessage(MapiMessage message) => throw new NotImplementedException();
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
