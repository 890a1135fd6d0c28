/*
 * Integration tests for the IMAP import window that Program.CreateImapForm returns, run against a
 * local IMAP server. Import empties the account, clicks the import button and pumps messages until
 * the window reports the end. It then checks the status of every source, both in the data and in
 * the list. The tests read folder counts back over fresh MailKit connections. All tests share one
 * account, so they depend on the sequential runs set in Harness.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MailKit;
using Xunit;

namespace PritaTra.Tests
{
    /// <summary>Against the dovecot that .ci/run starts (imap/start.sh): 127.0.0.1, IMAP_PORT or 1143.</summary>
    public class ImapTests
    {
        private const string Host = "127.0.0.1";
        private const string User = "alice@example.com";
        private const string Password = "secret";
        /// <summary>
        /// Uses IMAP_PORT when it is set, otherwise 1143. A value that is not a number makes
        /// int.Parse throw when the class is first used.
        /// </summary>
        private static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("IMAP_PORT") ?? "1143");

        /// <summary>
        /// Connects without TLS and logs in. The caller owns the client and must dispose it.
        /// </summary>
        private static MailKit.Net.Imap.ImapClient Connect()
        {
            var client = new MailKit.Net.Imap.ImapClient();
            client.Connect(Host, Port, MailKit.Security.SecureSocketOptions.None);
            client.Authenticate(User, Password);
            return client;
        }

        /// <summary>Empties the account: every folder but INBOX removed, INBOX expunged.</summary>
        private static void ResetAccount()
        {
            using (var client = Connect())
            {
                // Goes depth first, so a folder's subfolders are deleted before the folder itself.
                // INBOX is skipped so that it always remains.
                void DeleteBelow(IMailFolder parent)
                {
                    foreach (var folder in parent.GetSubfolders(false).Where(f => f != client.Inbox))
                    {
                        DeleteBelow(folder);
                        folder.Delete();
                    }
                }
                DeleteBelow(client.GetFolder(client.PersonalNamespaces[0]));
                // Also clears folders under INBOX, which the loop above skips along with INBOX.
                DeleteBelow(client.Inbox);
                client.Inbox.Open(FolderAccess.ReadWrite);
                // Marks messages 0 to Count - 1 as deleted without notifications, then expunges
                // them. The guard skips an empty inbox.
                if (client.Inbox.Count > 0)
                {
                    client.Inbox.AddFlags(Enumerable.Range(0, client.Inbox.Count).ToList(), MessageFlags.Deleted, true);
                    client.Inbox.Expunge();
                }
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// INBOX is taken from client.Inbox, and other names are looked up by full path, such as
        /// "Inbox/Work".
        /// </summary>
        private static int Count(string folderName)
        {
            using (var client = Connect())
            {
                var folder = folderName == "INBOX" ? client.Inbox : client.GetFolder(folderName);
                folder.Open(FolderAccess.ReadOnly);
                return folder.Count;
            }
        }

        private static string[] Folders()
        {
            using (var client = Connect())
                return client.GetFolders(client.PersonalNamespaces[0]).Select(f => f.FullName).OrderBy(f => f).ToArray();
        }

        /// <summary>
        /// Builds a sample with the given number of Inbox mails, plus one mail in Inbox/Work, one
        /// in Sent, and a .meta file that must not be uploaded.
        /// </summary>
        private static SampleExport Mailbox(int inbox = 2)
        {
            var export = new SampleExport();
            for (int i = 0; i < inbox; i++)
                export.Files[$"Inbox/{i:D4}-In.eml"] = SampleExport.Mail("In " + i);
            export.Files["Inbox/Work/0100-Plan.eml"] = SampleExport.Mail("Plan");
            export.Files["Sent/0200-Reply.eml"] = SampleExport.Mail("Reply");
            export.Files["Sent/0200-Reply.eml.meta"] = "{}";
            return export;
        }

        /// <summary>
        /// rootFolders sets checkBox1. The returned form is still open, so callers dispose it or
        /// click the button again.
        /// </summary>
        private static GmailMigration Import(string[] sources, bool rootFolders, string status = "Completed")
        {
            ResetAccount();
            using (var watcher = new MessageBoxWatcher())
            {
                var form = Program.CreateImapForm(Host, Port, User, Password, sources);
                form.Show();
                Private.Get<CheckBox>(form, "checkBox1").Checked = rootFolders;
                var button = Private.Get<Button>(form, "buttonImport");
                button.PerformClick();
                // The run counts as finished once the button reads "Completed" and is enabled
                // again.
                ExportRun.WaitForEnd(form, watcher, () => button.Text == "Completed" && button.Enabled);
                Assert.Equal("Completed", button.Text);
                // Every source must reach the given status, both in sourceFileListData and in
                // column 2 of the list.
                Assert.All(form.sourceFileListData, s => Assert.Equal(status, s.Status));
                var list = Private.Get<BrightIdeasSoftware.FastObjectListView>(form, "objectListView1");
                Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.Equal(status, item.SubItems[2].Text));
                // The status label ends in "with errors" when sources failed, and in
                // "successfully" otherwise.
                Assert.EndsWith(status == "Failed" ? "with errors" : "successfully", Private.Get<Label>(form, "labelStatus").Text);
                return form;
            }
        }

        [Fact]
        public void ImportUploadsEveryFolderOfEverySource()
        {
            using (var alice = Mailbox(3))
            using (var bob = Mailbox(2))
            {
                // One .tgz source and one folder source. Inbox mails from both land in the
                // server's INBOX: 3 + 2 = 5. Work gets 1 + 1 = 2, and Sent gets 2.
                var form = Import(new[] { alice.WriteTgz("alice@example.com.tgz"), bob.WriteFolder() }, rootFolders: true);
                Assert.Equal(5, Count("INBOX"));
                Assert.Equal(2, Count("Inbox/Work"));
                Assert.Equal(2, Count("Sent"));
                // a second click closes the window
                Private.Get<Button>(form, "buttonImport").PerformClick();
                Application.DoEvents();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void WithoutRootFoldersTheFoldersNestUnderTheArchiveName()
        {
            using (var alice = Mailbox())
            {
                Import(new[] { alice.WriteTgz("alice@example.com.tgz") }, rootFolders: false).Dispose();
                Assert.Equal(0, Count("INBOX"));
                Assert.Equal(2, Count("alice@example.com/Inbox"));
                Assert.Equal(1, Count("alice@example.com/Inbox/Work"));
                Assert.Equal(1, Count("alice@example.com/Sent"));
            }
        }

        [Fact]
        public void AFolderTheServerCannotCreateGoesUnderASingleInbox()
        {
            using (var alice = Mailbox())
            {
                // dovecot's maildir refuses "tmp" as a folder name, at the root and under Inbox
                alice.Files["tmp/0300-Scratch.eml"] = SampleExport.Mail("Scratch");
                Import(new[] { alice.WriteFolder() }, rootFolders: true).Dispose();
                // No tmp folder is made. Its mail goes to INBOX, which then holds the 2 Inbox
                // mails plus Scratch, so 3.
                Assert.Equal(new[] { "INBOX", "INBOX/Work", "Sent" }, Folders());
                Assert.Equal(3, Count("INBOX"));
            }
        }

        [Fact]
        public void AMessageTheServerRefusesMarksItsSourceFailed()
        {
            using (var alice = Mailbox())
            {
                // the local server refuses a message over 1 MB
                alice.Files["Inbox/0002-Big.eml"] = SampleExport.Mail("Big", string.Join("\r\n", Enumerable.Repeat(new string('x', 70), 20000)));
                string tempPath = Path.Combine(Path.GetTempPath(), "PritaTra");
                // Removes leftover temporary files from earlier runs, so that the last assertion
                // looks only at this run.
                foreach (string file in Directory.Exists(tempPath) ? Directory.GetFiles(tempPath, "temp_*.eml") : new string[0])
                    File.Delete(file);
                Import(new[] { alice.WriteTgz("alice@example.com.tgz") }, rootFolders: true, status: "Failed").Dispose();
                // The other messages still upload; only the refused one is missing, and the source
                // is marked Failed.
                Assert.Equal(2, Count("INBOX"));
                Assert.Equal(1, Count("Sent"));
                // The temporary .eml copies are removed even when an upload fails.
                Assert.Empty(Directory.GetFiles(tempPath, "temp_*.eml"));
            }
        }

        [Fact]
        public void TrialUploadsThirtyMessagesOfAFolder()
        {
            using (var alice = Mailbox(31))
            {
                Import(new[] { alice.WriteTgz("alice@example.com.tgz") }, rootFolders: true).Dispose();
                // 31 Inbox mails give only 30 on the server, the trial limit per folder.
                Assert.Equal(30, Count("INBOX"));
            }
        }

        [Fact]
        public void SourcesAreMappedByLocalPartElseToTheDefaultUser()
        {
            using (var alice = Mailbox())
            {
                // The same sample is written under two archive names, so only the names differ.
                string aliceTgz = alice.WriteTgz("alice@example.com.tgz"), bobTgz = alice.WriteTgz("bob@example.com.tgz");
                using (var form = Program.CreateImapForm(Host, Port, User, Password, new[] { aliceTgz, bobTgz }))
                {
                    // Set before Show, so the mapping made when the window opens already uses it.
                    // alice matches the login user, while bob falls back to the default mailbox.
                    form.defaultusername = "default@example.com";
                    form.Show();
                    Assert.Equal(new[] { "alice@example.com", "default@example.com" }, form.sourceFileListData.Select(s => s.Mailbox));
                    Assert.All(form.sourceFileListData, s => Assert.Equal("Pending", s.Status));

                    // Changing a mapping updates both the source node and column 1 of its list
                    // row.
                    form.ChangeMappingField(bobTgz, "bob@example.com");
                    Assert.Equal("bob@example.com", form.getSourceFileNode(bobTgz).Mailbox);
                    var list = Private.Get<BrightIdeasSoftware.FastObjectListView>(form, "objectListView1");
                    Assert.Equal("bob@example.com", list.Items[1].SubItems[1].Text);
                    // An unknown path gives a node with a null FilePath rather than a null node.
                    Assert.Null(form.getSourceFileNode("missing.tgz").FilePath);
                }
            }
        }

        [Fact]
        public void RefusedLoginEndsTheStartWithTheServersAnswer()
        {
            using (var alice = Mailbox())
            {
                var error = new StringWriter();
                var stderr = Console.Error;
                // Captures standard error so the server's answer can be checked. The finally block
                // restores it for the tests that follow.
                Console.SetError(error);
                try
                {
                    // A wrong password makes Main return 1 before any import window opens.
                    Assert.Equal(1, Program.Main(new[] { "--imap", Host, Port.ToString(), User, "wrong", alice.WriteTgz() }));
                }
                finally
                {
                    Console.SetError(stderr);
                }
                Assert.Contains("Authentication failed", error.ToString());
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), form => form is GmailMigration);
            }
        }
    }
}
