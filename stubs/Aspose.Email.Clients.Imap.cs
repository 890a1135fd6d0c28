// Stand-in for Aspose.Email.Clients.Imap (a paid library, not to be used here): only the members this
// program calls. Members that are not done yet throw NotImplementedException.
using System;
using System.Collections.Generic;

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient
    {
        public ImapFolderInfo CurrentFolder => throw new NotImplementedException();
        public string Delimiter => throw new NotImplementedException();
        public void SelectFolder(string name) => throw new NotImplementedException();
        public void SubscribeFolder(string name) => throw new NotImplementedException();
        public bool ExistFolder(string name) => throw new NotImplementedException();
        public void CreateFolder(string name) => throw new NotImplementedException();
        public ImapFolderInfo GetFolderInfo(string name) => throw new NotImplementedException();
        public void AppendMessage(string folder, string emlPath) => throw new NotImplementedException();
    }

    public class ImapFolderInfo
    {
        public string Name => throw new NotImplementedException();
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }
}
