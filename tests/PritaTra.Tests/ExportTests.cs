/*
 * Runs complete exports of the sample data through ExportRun, one output option at a time, and
 * checks the files written to disk. The files are read back with MimeKit, OpenMcdf and the
 * external pdftotext tool. Each export gets a fresh folder under the sample's temporary root, so
 * several runs in one test never mix. Files gives sorted relative paths so whole listings can be
 * compared as arrays. Two tests build larger samples to check the per-folder limit of 30 items and
 * cancelling a run partway through.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MimeKit;
using Xunit;

namespace PritaTra.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Skips the folder and its separator, for example "/tmp/r/out-EML-x/mailbox/Inbox/a.eml"
        /// becomes "mailbox/Inbox/a.eml", and searches all subfolders.
        /// </summary>
        private static string[] Files(string folder, string pattern = "*") =>
            Directory.GetFiles(folder, pattern, SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f).ToArray();

        private static string Export(SampleExport export, string option, System.Action<OLMExportOptions> setUp = null)
        {
            // The GUID suffix keeps two exports with the same option apart when one test runs
            // both.
            string destination = export.NewFolder("out-" + option + "-" + System.Guid.NewGuid().ToString("N"));
            ExportRun.Run(new[] { export.WriteTgz() }, option, destination, setUp);
            return destination;
        }

        [Fact]
        public void EmlWritesEachFolderUnderTheStoreName()
        {
            using (var export = SampleExport.Standard())
            {
                string destination = export.NewFolder("out");
                string[] saveItems = ExportRun.Run(new[] { export.WriteTgz() }, "EML", destination);
                // Each Save Items row is the folder path followed by its item count. Backslashes
                // are turned into slashes so the comparison does not depend on the platform. The
                // .meta files are not counted: Inbox has 3 items, not 4.
                Assert.Equal(new[] { "/Inbox 3", "/Inbox/Work 2", "/Contacts 1", "/Calendar 1" }, saveItems.Select(r => r.Replace('\\', '/')));
                // Output files sit under "mailbox", the name of the archive, and each keeps the
                // source stem with an index that counts from 0 within its folder. For example,
                // "0002-Report.eml" is the second item in Inbox, so it becomes
                // "0002-Report-1.eml".
                Assert.Equal(new[] {
                    "mailbox/Calendar/0007-Meeting-0.eml", "mailbox/Contacts/0006-Carol-0.eml",
                    "mailbox/Inbox/0001-Hello-0.eml", "mailbox/Inbox/0002-Report-1.eml", "mailbox/Inbox/0003-News-2.eml",
                    "mailbox/Inbox/Work/0004-Plan-0.eml", "mailbox/Inbox/Work/0005-Budget-1.eml" }, Files(destination));
                var report = MimeMessage.Load(Path.Combine(destination, "mailbox/Inbox/0002-Report-1.eml"));
                Assert.Equal("Report", report.Subject);
                Assert.Equal("note.txt", report.Attachments.Single().ContentDisposition.FileName);
                // a contact in EML mode goes as a message carrying its vCard
                var contact = MimeMessage.Load(Path.Combine(destination, "mailbox/Contacts/0006-Carol-0.eml"));
                Assert.Equal("Carol Jones", contact.Subject);
                Assert.Contains("EMAIL;TYPE=INTERNET:carol@example.com", contact.TextBody);
            }
        }

        [Fact]
        public void EmlxMsgAndHtmlWriteReadableFiles()
        {
            using (var export = SampleExport.Standard())
            {
                string emlx = File.ReadAllText(Path.Combine(Export(export, "EMLX"), "mailbox/Inbox/0001-Hello-0.emlx"));
                // An EMLX file starts with a line giving the message length, then the MIME
                // message, then an XML trailer. The sample is ASCII, so that byte count also works
                // as a character count for Substring.
                int length = int.Parse(emlx.Substring(0, emlx.IndexOf('\n')));
                string mime = emlx.Substring(emlx.IndexOf('\n') + 1, length);
                Assert.Equal("Hello", MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(mime))).Subject);
                Assert.StartsWith("<?xml", emlx.Substring(emlx.IndexOf('\n') + 1 + length));

                string msgFolder = Export(export, "MSG");
                Assert.Equal(7, Files(msgFolder, "*.msg").Length);
                using (var msg = OpenMcdf.RootStorage.OpenRead(Path.Combine(msgFolder, "mailbox/Inbox/0002-Report-1.msg")))
                {
                    // This stream is expected to hold the subject as UTF-16 text. Trailing NUL
                    // characters are trimmed before the comparison.
                    using (var subject = msg.OpenStream("__substg1.0_0037001F"))
                    using (var text = new StreamReader(subject, Encoding.Unicode))
                        Assert.Equal("Report", text.ReadToEnd().TrimEnd('\0'));
                    // The note.txt attachment of the Report mail must appear as an attachment
                    // storage inside the .msg file.
                    Assert.Contains(msg.EnumerateEntries(), e => e.Name.StartsWith("__attach_version1.0_"));
                }

                string htmlFolder = Export(export, "HTML");
                string html = File.ReadAllText(Path.Combine(htmlFolder, "mailbox/Inbox/0003-News-2.html"));
                // An HTML body is kept as markup, and the sender's address appears in the header
                // part.
                Assert.Contains("<p>Big <b>news</b></p>", html);
                Assert.Contains("bob@example.com", html);
                string text2 = File.ReadAllText(Path.Combine(htmlFolder, "mailbox/Inbox/0001-Hello-0.html"));
                // A plain text body is wrapped in a pre block, under a table of header rows.
                Assert.Contains("<pre>Hi there", text2);
                Assert.Contains("<b>Subject:</b></td><td>Hello", text2);
            }
        }

        [Fact]
        public void MboxPerFolderAndMerged()
        {
            using (var export = SampleExport.Standard())
            {
                string perFolder = Export(export, "MBOX");
                // In MBOX mode each folder gets one file named after the folder, and contacts and
                // calendar items are included.
                Assert.Equal(new[] { "mailbox/Calendar/Calendar.mbox", "mailbox/Contacts/Contacts.mbox",
                    "mailbox/Inbox/Inbox.mbox", "mailbox/Inbox/Work/Work.mbox" }, Files(perFolder));
                Assert.Equal(new[] { "Hello", "Report", "News" }, ReadMbox(Path.Combine(perFolder, "mailbox/Inbox/Inbox.mbox")));
                // The Hello body contains a line that starts with "From ", which must be written
                // as ">From" so that mbox readers do not take it for the start of a new message.
                Assert.Contains("\n>From the start\n", File.ReadAllText(Path.Combine(perFolder, "mailbox/Inbox/Inbox.mbox")));

                // setUp runs after the MBOX option is chosen, when mergeMbox is enabled, and
                // before Save is clicked. The merged file then holds all 7 items.
                string merged = Export(export, "MBOX", form => Private.Get<CheckBox>(form, "mergeMbox").Checked = true);
                Assert.Equal(new[] { "MergeAllOLMFile.mbox" }, Files(merged));
                Assert.Equal(7, ReadMbox(Path.Combine(merged, "MergeAllOLMFile.mbox")).Length);
            }
        }

        private static string[] ReadMbox(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                // In Mbox format the parser reads one message after another, so the subjects come
                // back in file order.
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                var subjects = new System.Collections.Generic.List<string>();
                while (!parser.IsEndOfStream)
                    subjects.Add(parser.ParseMessage().Subject);
                return subjects.ToArray();
            }
        }

        [Fact]
        public void VcfAndIcsWriteOnlyTheirOwnItems()
        {
            using (var export = SampleExport.Standard())
            {
                // Only the contact turns into a vCard: mail and calendar items give no .vcf file.
                string vcf = Export(export, "VCF");
                Assert.Equal(new[] { "mailbox/Contacts/0006-Carol-0.vcf" }, Files(vcf));
                string card = File.ReadAllText(Path.Combine(vcf, "mailbox/Contacts/0006-Carol-0.vcf"));
                // Each property must end in CRLF, as the vCard format requires.
                foreach (string line in new[] { "BEGIN:VCARD", "FN:Carol Jones", "N:Jones;Carol;;;", "EMAIL;TYPE=INTERNET:carol@example.com", "TEL;TYPE=WORK:+1 555 0100", "ORG:Acme" })
                    Assert.Contains(line + "\r\n", card);

                string ics = Export(export, "ICS");
                Assert.Equal(new[] { "mailbox/Calendar/0007-Meeting-0.ics" }, Files(ics));
                string calendar = File.ReadAllText(Path.Combine(ics, "mailbox/Calendar/0007-Meeting-0.ics"));
                foreach (string line in new[] { "BEGIN:VEVENT", "SUMMARY:Team Meeting", "DTSTART:20260601T090000Z", "DTEND:20260601T100000Z", "LOCATION:Room 1", "DESCRIPTION:Weekly sync" })
                    Assert.Contains(line + "\r\n", calendar);
            }
        }

        [Fact]
        public void PdfShowsSubjectAndBody()
        {
            using (var export = SampleExport.Standard())
            {
                string pdf = Export(export, "PDF");
                Assert.Equal(7, Files(pdf, "*.pdf").Length);
                // Needs pdftotext on the PATH. The "-" argument makes it write the text to
                // standard output.
                var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + Path.Combine(pdf, "mailbox/Inbox/0001-Hello-0.pdf") + "\" -")
                    { RedirectStandardOutput = true, UseShellExecute = false });
                // The output is read to its end before waiting, so the child process cannot block
                // on a full pipe.
                string text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                Assert.Contains("Hello", text);
                Assert.Contains("Hi there", text);
            }
        }

        [Fact]
        public void TrialExportsThirtyItemsOfAFolder()
        {
            using (var export = new SampleExport())
            {
                // 31 mails go into one folder and only 30 come out, which is the per-folder trial
                // limit.
                for (int i = 0; i < 31; i++)
                    export.Files[$"Inbox/{i:D4}-Mail.eml"] = SampleExport.Mail("Mail " + i);
                Assert.Equal(30, Files(Export(export, "EML")).Length);
            }
        }

        [Fact]
        public void CancelStopsTheRunAndClosesTheDialog()
        {
            using (var export = new SampleExport())
            using (var watcher = new MessageBoxWatcher())
            {
                // i / 30 spreads the 300 mails over Folder0 to Folder9, 30 each, so no folder hits
                // the trial limit and the run lasts long enough to be cancelled.
                for (int i = 0; i < 300; i++)
                    export.Files[$"Folder{i / 30}/{i:D4}-Mail.eml"] = SampleExport.Mail("Mail " + i);
                string destination = export.NewFolder("out");
                // Start returns without waiting, so the test can act while the export is still
                // running.
                var form = ExportRun.Start(new[] { export.WriteTgz() }, "EML", destination, watcher);
                var progress = Private.Get<ProgressBar>(form, "progressBar1");
                // Pumps messages until the progress bar has moved, which shows the run is under
                // way.
                while (progress.Value == 0)
                    Application.DoEvents();
                Assert.Equal("Cancel", Private.Get<Button>(form, "button3").Text);
                Private.Get<Button>(form, "button3").PerformClick();
                ExportRun.WaitForEnd(form, watcher);
                Assert.True(form.IsDisposed);
                // At least one file was written, but fewer than all 300, so the cancel stopped the
                // run partway through.
                Assert.InRange(Files(destination).Length, 1, 299);
            }
        }
    }
}
