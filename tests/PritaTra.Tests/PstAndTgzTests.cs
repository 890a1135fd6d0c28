/*
 * Checks export to PST and to tgz, and the form helpers behind them. Each test builds a sample
 * mailbox in a scratch area, which is disposed at the end, and runs the export. It then opens the
 * result with Aspose.Email's PersonalStorage, or loads it back as a source. The PST tests check
 * folder classes and per-folder item counts. They also check that one unreadable item does not
 * stop its folder, and how output file names are numbered. The tgz test confirms that an exported
 * archive can be read again.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace PritaTra.Tests
{
    public class PstAndTgzTests
    {
        [Fact]
        public void PstHoldsTheFolderTreeClassesAndMessages()
        {
            using (var export = SampleExport.Standard())
            {
                string destination = export.NewFolder("out");
                ExportRun.Run(new[] { export.WriteTgz() }, "PST", destination);
                // Only one store is written, and it is named after the source mailbox rather than
                // the destination folder.
                Assert.Equal(new[] { "mailbox.pst" }, Directory.GetFiles(destination).Select(Path.GetFileName));

                using (var pst = PersonalStorage.FromFile(Path.Combine(destination, "mailbox.pst"), false))
                {
                    Assert.Equal("mailbox", pst.Store.DisplayName);
                    var top = pst.RootFolder.EnumerateFolders().ToDictionary(f => f.DisplayName);
                    Assert.Equal(("IPF.Appointment", 1), (top["Calendar"].ContainerClass, top["Calendar"].ContentCount));
                    Assert.Equal(("IPF.Contact", 1), (top["Contacts"].ContainerClass, top["Contacts"].ContentCount));
                    // Inbox counts 3 items while Work holds 2 of its own, so ContentCount is per
                    // folder, not a total that includes subfolders.
                    Assert.Equal(("IPF.Note", 3), (top["Inbox"].ContainerClass, top["Inbox"].ContentCount));
                    var work = top["Inbox"].EnumerateFolders().Single();
                    Assert.Equal(("Work", "IPF.Note", 2), (work.DisplayName, work.ContainerClass, work.ContentCount));
                    Assert.Equal(1, top.Count(f => f.Key == "Inbox"));
                }
            }
        }

        [Fact]
        public void PstKeepsTheRestOfAFolderPastAnItemThatCannotBeRead()
        {
            using (var export = new SampleExport())
            {
                // An empty .eml cannot be parsed. The assertion below expects exactly 1 Inbox
                // item, so the export must skip this entry and go on to the next.
                export.Files["Inbox/0001-Empty.eml"] = "";
                export.Files["Inbox/0002-Hello.eml"] = SampleExport.Mail("Hello");
                string destination = export.NewFolder("out");
                ExportRun.Run(new[] { export.WriteFolder() }, "PST", destination);
                using (var pst = PersonalStorage.FromFile(Path.Combine(destination, "mailbox.pst"), false))
                    Assert.Equal(1, pst.RootFolder.EnumerateFolders().Single(f => f.DisplayName == "Inbox").ContentCount);
            }
        }

        [Fact]
        public void GetPstPathNumbersSplitFilesAndAvoidsExistingOnes()
        {
            using (var export = SampleExport.Standard())
            using (var form = Program.CreateExportForm(new[] { export.WriteTgz() }))
            {
                string destination = export.NewFolder("out");
                // The destination is set on the form directly instead of through the user
                // interface.
                Private.Set(form, "destinationPath", destination);
                // The ".ost" extension is dropped, and the expected names below always end in
                // ".pst".
                form.DestinationStoreName = "Box.ost";
                var split = Private.Get<CheckBox>(form, "pMode");
                split.Checked = true;
                // In split mode each call moves the counter on, so two calls give (0) and then
                // (1). Calling getPSTPath only to preview a name therefore uses up a number.
                Assert.Equal(destination + "\\Box(0).pst", form.getPSTPath(destination));
                Assert.Equal(destination + "\\Box(1).pst", form.getPSTPath(destination));

                split.Checked = false;
                form.DestinationStoreName = "Box";
                Assert.Equal(destination + "\\Box.pst", form.getPSTPath(destination));
                // An empty placeholder file is enough to take the plain name and force a different
                // one.
                File.WriteAllText(Path.Combine(destination, "Box.pst"), "");
                string next = form.getPSTPath(destination);
                Assert.StartsWith(destination + "\\Box", next);
                Assert.NotEqual(destination + "\\Box.pst", next);
                // Past the destination prefix the new name must contain no ':', because Windows
                // accepts a colon only after a drive letter.
                Assert.DoesNotContain(":", next.Substring(destination.Length));
            }
        }

        [Fact]
        public void TgzExportIsReadBackAsASource()
        {
            using (var export = SampleExport.Standard())
            {
                string destination = export.NewFolder("out");
                ExportRun.Run(new[] { export.WriteTgz() }, "tgz", destination);
                string archive = Path.Combine(destination, "mailbox.tgz");
                Assert.Equal(new[] { archive }, Directory.GetFiles(destination));

                // A TreeView is passed because loading fills it with folder nodes, even though
                // this test only looks at the returned source.
                var source = Program.LoadSources(new[] { archive }, new TreeView()).Single();
                Assert.Equal(new[] { "Calendar", "Contacts", "Inbox", "Inbox/Work" }, source.olmfolderInfo.Select(f => f.FolderPath).OrderBy(p => p));
                // The exact entry names are asserted, so any change to how the exporter names
                // entries breaks this check.
                Assert.Equal(new[] { "0004-Plan-0.eml", "0005-Budget-1.eml" },
                    source.olmfileInfo.Where(i => i.FolderPath == "Inbox/Work").Select(i => Path.GetFileName(i.entry.FileName)));
                // The reader pulls entries straight from the source's open archive and needs its
                // own temp folder to extract into.
                var reader = new OLMFileReader { tempPath = export.NewFolder("temp"), zipfile = source.zipfile };
                var plan = source.olmfileInfo.First(i => i.FolderPath == "Inbox/Work");
                Assert.Equal("Plan", reader.ExtractZimbraMessage(plan.entry, plan.entry.FileName, out _).Subject);
                // Seven items is 3 in Inbox, 2 in Work, 1 contact and 1 appointment, so no .meta
                // sidecar ends up counted as an item.
                Assert.Equal(7, source.olmfileInfo.Count);
            }
        }

        [Fact]
        public void ConvertStringToDateTimeReadsIsoDates()
        {
            using (var form = new OLMExportOptions())
            {
                Assert.Equal(new DateTime(2026, 6, 1, 10, 30, 15), form.convertStringToDateTime("2026-06-01T10:30:15"));
                // Empty input falls back to the current time. The one-minute window on either side
                // allows for time passing during the test.
                Assert.InRange(form.convertStringToDateTime(""), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }
    }
}
