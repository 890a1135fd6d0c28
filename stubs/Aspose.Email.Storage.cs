// Stand-in for Aspose.Email.Storage.Pst and Aspose.Email.Storage.Mbox (a paid library, not to be used
// here): only the members this program calls. Members that are not done yet throw
// NotImplementedException.
using System;
using System.Collections.Generic;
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
    public class MboxStorageWriter : IDisposable
    {
        public void WriteMessage(MailMessage message) => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
    }

    public class MboxrdStorageWriter : MboxStorageWriter
    {
        public MboxrdStorageWriter(string path, bool leaveOpen) => throw new NotImplementedException();
    }
}
