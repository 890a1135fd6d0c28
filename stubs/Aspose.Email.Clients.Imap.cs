// Stand-in for Aspose.Email.Clients.Imap (a paid library, not to be used here): only the members this
// program calls, handed on to MailKit's IMAP client, plus the constructor that connects and logs in.
using System;
using System.Collections.Generic;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        private IMailFolder current;

        /// <summary>Connects (TLS where the port or the server asks for it) and logs in; throws on a refused login.</summary>
        public ImapClient(string host, int port, string username, string password)
        {
            client.Connect(host, port, SecureSocketOptions.Auto);
            client.Authenticate(username, password);
        }

        public ImapFolderInfo CurrentFolder => current == null ? null : new ImapFolderInfo(current.FullName);

        public string Delimiter => client.PersonalNamespaces[0].DirectorySeparator.ToString();

        private IMailFolder GetFolder(string name)
        {
            return string.Equals(name, "INBOX", StringComparison.OrdinalIgnoreCase) ? client.Inbox : client.GetFolder(name);
        }

        public void SelectFolder(string name)
        {
            IMailFolder folder = GetFolder(name);
            folder.Open(FolderAccess.ReadWrite);
            current = folder;
        }

        public void SubscribeFolder(string name)
        {
            GetFolder(name).Subscribe();
        }

        public bool ExistFolder(string name)
        {
            try
            {
                GetFolder(name);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        /// <summary>Creates the folder (its full name, with the server's delimiter) under its parent.</summary>
        public void CreateFolder(string name)
        {
            int last = name.LastIndexOf(Delimiter, StringComparison.Ordinal);
            IMailFolder parent = last < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : GetFolder(name.Substring(0, last));
            parent.Create(name.Substring(last + 1), true);
        }

        public ImapFolderInfo GetFolderInfo(string name)
        {
            return new ImapFolderInfo(GetFolder(name).FullName);
        }

        /// <summary>Uploads the .eml file at emlPath into the folder.</summary>
        public void AppendMessage(string folder, string emlPath)
        {
            GetFolder(folder).Append(MimeMessage.Load(emlPath));
        }
    }

    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }
}
