/*
 * Checks that three forms of the same sample mailbox load as equal sources: the tgz the sample
 * writes, a POSIX-format archive built with the system tar tool, and a plain folder. Each source
 * must yield the same folders and items, and every item must read as the right message class. The
 * helpers below smooth out the differences between sources. They drop the source's own path from
 * folder paths, and they read from the archive entry or from disk depending on whether an archive
 * is open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Xunit;

namespace PritaTra.Tests
{
    public class ReaderTests
    {
        /// <summary>
        /// FolderTreePath begins with the source's FilePath. Stripping that prefix and turning
        /// backslashes into slashes gives names like "/Inbox/Work" that compare the same across
        /// sources.
        /// </summary>
        private static List<string> MailboxFolders(sourceFileList source) =>
            source.olmfolderInfo.Select(f => f.FolderTreePath.Replace(source.FilePath, "").Replace('\\', '/')).OrderBy(p => p).ToList();

        private static MapiMessage Read(OLMFileReader reader, sourceFileList source, OLMFileInfo item)
        {
            // Folder sources have no archive open, so their items are read from the full file path
            // on disk.
            return source.zipfile == null
                ? reader.ExtractZimbraMessage(item.FullFilePath, out _)
                : reader.ExtractZimbraMessage(item.entry, item.entry.FileName, out _);
        }

        [Fact]
        public void TgzPaxTgzAndFolderGiveTheSameFoldersAndItems()
        {
            using (var export = SampleExport.Standard())
            {
                // With its prefix and extension this name runs to 119 characters, more than the
                // 100-byte name field of a classic tar header. The POSIX archive has to carry it
                // in an extended header, which the reader must follow.
                export.Files["Inbox/0004-" + new string('x', 110) + ".eml"] = export.Files["Inbox/0003-News.eml"];
                string pax = System.IO.Path.Combine(export.NewFolder("pax"), "mailbox.tgz");
                string folder = export.WriteFolder();
                // This needs tar on the path. The call waits so the archive is complete before
                // loading.
                System.Diagnostics.Process.Start("tar", $"czf {pax} --format=posix -C {folder} .").WaitForExit();
                var tree = new TreeView();
                var sources = Program.LoadSources(new[] { export.WriteTgz(), pax, folder }, tree);
                Assert.Equal(new[] { "mailbox", "mailbox", "mailbox" }, sources.Select(s => s.FileName));
                // The POSIX-format archive is loaded as an archive, with an open zipfile, and is
                // not rejected.
                Assert.NotNull(sources[1].zipfile);
                Assert.True(sources[2].isFolderSelectionOption);
                var expected = new[] { "/Calendar", "/Contacts", "/Inbox", "/Inbox/Work" };
                Assert.All(sources, source => Assert.Equal(expected, MailboxFolders(source)));
                Assert.All(sources.SelectMany(s => s.olmfolderInfo), f => Assert.True(f.TreeNode.Checked));
                Assert.Equal("Work", sources[0].olmfolderInfo.Single(f => f.FolderPath == "Inbox/Work").TreeNode.Text);

                foreach (sourceFileList source in sources)
                {
                    // Each source gets its own temp folder so that extractions from different
                    // sources do not overwrite each other.
                    var reader = new OLMFileReader { tempPath = export.NewFolder("temp" + source.GetHashCode()), zipfile = source.zipfile };
                    // Keys are built in the same "folder/name" form as the sample's file keys, so
                    // the two sets can be compared directly.
                    var read = source.olmfileInfo.ToDictionary(i => i.FolderPath + "/" + System.IO.Path.GetFileName(i.FullFilePath ?? i.entry.FileName),
                        i => Read(reader, source, i));
                    // Every sample file is listed as an item here, .meta sidecars and the
                    // long-named copy included.
                    Assert.Equal(export.Files.Keys.OrderBy(k => k), read.Keys.OrderBy(k => k));
                    Assert.Equal(("IPM.Note", "Hello"), (read["Inbox/0001-Hello.eml"].MessageClass, read["Inbox/0001-Hello.eml"].Subject));
                    Assert.Equal(("IPM.Contact", "Carol Jones"), (read["Contacts/0006-Carol.vcf"].MessageClass, read["Contacts/0006-Carol.vcf"].Subject));
                    Assert.Equal(("IPM.Appointment", "Team Meeting"), (read["Calendar/0007-Meeting.ics"].MessageClass, read["Calendar/0007-Meeting.ics"].Subject));
                    // Reading a .meta sidecar gives null, not a message.
                    Assert.Null(read["Inbox/0001-Hello.eml.meta"]);
                }
            }
        }

        [Fact]
        public void IgnoreMetafileKeepsMetaItemsOnlyForCalendarAndContacts()
        {
            using (var export = SampleExport.Standard())
            {
                foreach (string path in new[] { export.WriteTgz(), export.WriteFolder() })
                {
                    var form = Program.CreateExportForm(new[] { path });
                    // CurrentSource must be set first, because the folder listing works on that
                    // source.
                    Private.Set(form, "CurrentSource", form.sourceFileListData[0]);
                    List<string> Items(string folder) => ((List<xFileInfo>)Private.Call(form, "getOLMCurrentFolderFileList", folder))
                        .Select(x => System.IO.Path.GetFileName(x.FilePath ?? x.entry.FileName)).ToList();

                    // With IgnoreMetafile at its default, Inbox lists only the messages, in name
                    // order, with no .meta files.
                    Assert.Equal(new[] { "0001-Hello.eml", "0002-Report.eml", "0003-News.eml" }, Items("Inbox"));
                    Assert.Equal(new[] { "0006-Carol.vcf", "0006-Carol.vcf.meta" }, Items("Contacts"));
                    form.IgnoreMetafile = false;
                    // Turning the flag off brings the Inbox sidecars back into the listing.
                    Assert.Contains("0001-Hello.eml.meta", Items("Inbox"));
                }
            }
        }
    }
}
