/*
 * Test helpers. SampleExport writes a small export to a temporary folder, either as files or as a
 * tar.gz of the same files. Private reads and writes non-public fields by reflection. ExportRun
 * drives the export dialog the way a user would and waits until the run ends. MessageBoxWatcher
 * closes message boxes from a background thread and keeps their text. Create the watcher before
 * the form so that boxes opened during a run are closed, and dispose the form before the watcher.
 * Parallel test runs are turned off below, because the dialogs share one display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SharpCompress.Common;
using SharpCompress.Writers;
using Xunit;

// The dialogs share one display and their message boxes are told apart by text only: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PritaTra.Tests
{
    /// <summary>Writes a small Zimbra export, as a folder and as a .tgz of the same files.</summary>
    internal class SampleExport : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder. Nothing is written until WriteFolder, WriteTgz or
        /// NewFolder is called.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "pritatra-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Keys are relative paths with forward slashes, and values are file contents written as
        /// UTF-8 text.
        /// </summary>
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();

        /// <summary>
        /// Builds headers with CRLF line ends, a blank line and the body. Every mail has the same
        /// sender, recipient and date. A null body becomes "Body of " followed by the subject.
        /// </summary>
        public static string Mail(string subject, string body = null, string contentType = "text/plain") =>
            "From: Bob <bob@example.com>\r\nTo: alice@example.com\r\nSubject: " + subject +
            "\r\nDate: Mon, 1 Jun 2026 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: " + contentType +
            "\r\n\r\n" + (body ?? "Body of " + subject) + "\r\n";

        public static SampleExport Standard()
        {
            var export = new SampleExport();
            // The second body line starts with "From ", which the mbox export must escape.
            export.Files["Inbox/0001-Hello.eml"] = Mail("Hello", "Hi there\r\nFrom the start");
            export.Files["Inbox/0001-Hello.eml.meta"] = "{}";
            // A multipart/mixed mail with one text part and one attachment named note.txt,
            // separated by the b1 boundary.
            export.Files["Inbox/0002-Report.eml"] = Mail("Report", "--b1\r\nContent-Type: text/plain\r\n\r\nSee attached\r\n--b1\r\n" +
                "Content-Type: text/plain; name=note.txt\r\nContent-Disposition: attachment; filename=note.txt\r\n\r\nattached text\r\n--b1--",
                "multipart/mixed; boundary=\"b1\"");
            export.Files["Inbox/0003-News.eml"] = Mail("News", "<html><body><p>Big <b>news</b></p></body></html>", "text/html");
            export.Files["Inbox/Work/0004-Plan.eml"] = Mail("Plan");
            export.Files["Inbox/Work/0005-Budget.eml"] = Mail("Budget");
            export.Files["Contacts/0006-Carol.vcf"] = "BEGIN:VCARD\r\nVERSION:3.0\r\nFN:Carol Jones\r\nN:Jones;Carol;;;\r\n" +
                "EMAIL;TYPE=INTERNET:carol@example.com\r\nTEL;TYPE=WORK:+1 555 0100\r\nORG:Acme\r\nEND:VCARD\r\n";
            export.Files["Contacts/0006-Carol.vcf.meta"] = "{}";
            export.Files["Calendar/0007-Meeting.ics"] = "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nBEGIN:VEVENT\r\nSUMMARY:Team Meeting\r\n" +
                "DTSTART:20260601T090000Z\r\nDTEND:20260601T100000Z\r\nLOCATION:Room 1\r\nDESCRIPTION:Weekly sync\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
            return export;
        }

        /// <summary>
        /// Both the folder form and the default archive name use "mailbox", so exports land under
        /// "mailbox/" either way.
        /// </summary>
        public string FolderPath => Path.Combine(Root, "mailbox");

        public string WriteFolder()
        {
            foreach (var file in Files)
            {
                string path = Path.Combine(FolderPath, file.Key);
                // Creates each file's parent folder first, because a key such as
                // "Inbox/Work/x.eml" can name folders that do not exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file.Value);
            }
            return FolderPath;
        }

        public string WriteTgz(string name = "mailbox.tgz")
        {
            string path = Path.Combine(Root, name);
            Directory.CreateDirectory(Root);
            using (var stream = File.Create(path))
            using (var writer = WriterFactory.OpenWriter(stream, ArchiveType.Tar, new WriterOptions(CompressionType.GZip)))
            {
                foreach (var file in Files)
                    writer.Write(file.Key, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(file.Value)), DateTime.Now);
            }
            return path;
        }

        public string NewFolder(string name)
        {
            string path = Path.Combine(Root, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            // Deletes the whole tree. An IOException, such as a file still held open, is ignored
            // so that cleanup cannot fail a test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    internal static class Private
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks up instance fields only, not properties, on the object's runtime type. If the name
        /// is not found, GetField gives null and the call throws a NullReferenceException.
        /// </summary>
        public static T Get<T>(object target, string name) => (T)target.GetType().GetField(name, Flags).GetValue(target);

        public static void Set(object target, string name, object value) => target.GetType().GetField(name, Flags).SetValue(target, value);

        /// <summary>
        /// Finds the method by name alone, so an overloaded name throws AmbiguousMatchException.
        /// </summary>
        public static object Call(object target, string name, params object[] args) => target.GetType().GetMethod(name, Flags).Invoke(target, args);
    }

    /// <summary>Runs the export dialog as a user does: picks the option, the destination, and clicks Save Data.</summary>
    internal static class ExportRun
    {
        public static OLMExportOptions Start(string[] sources, string option, string destination, MessageBoxWatcher watcher, Action<OLMExportOptions> setUp = null)
        {
            var form = Program.CreateExportForm(sources);
            form.Show();
            var list = Private.Get<BrightIdeasSoftware.FastObjectListView>(form, "objectListView1");
            // Exactly one row must carry the option, or Single throws. Checking the row makes the
            // stub write exportcheck, just as a click would.
            list.Items.Cast<BrightIdeasSoftware.OLVListItem>().Single(i => ((ExportDataOption)i.RowObject).ExportOption == option).Checked = true;
            // Sets the field directly instead of going through a folder picker.
            Private.Set(form, "destinationPath", destination);
            // Runs after the option is chosen, so setUp sees the controls that option enables.
            setUp?.Invoke(form);
            Private.Get<Button>(form, "SaveMailboxBtn").PerformClick();
            return form;
        }

        /// <summary>
        /// Pumps the dialog's messages until the run has ended: the form closed, or the completion
        /// message seen and the controls reset (Mono may run the worker's last Invoke calls late).
        /// </summary>
        public static void WaitForEnd(Form form, MessageBoxWatcher watcher, Func<bool> reset = null)
        {
            // Stops after 120 seconds with a failed assertion. Otherwise it pumps messages every
            // 10 ms until the form is disposed, or until the completion box was seen and the reset
            // check, if one is given, passes.
            var deadline = DateTime.Now.AddSeconds(120);
            while (!form.IsDisposed && !(watcher.Saw("File Conversion process has been completed") && (reset == null || reset())))
            {
                Assert.True(DateTime.Now < deadline, "the run did not end");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // One last pump handles anything queued after the loop's final check.
            Application.DoEvents();
        }

        /// <summary>Runs an export to its end and gives the "Save Items" rows (folder path and count).</summary>
        public static string[] Run(string[] sources, string option, string destination, Action<OLMExportOptions> setUp = null)
        {
            using (var watcher = new MessageBoxWatcher())
            {
                using (var form = Start(sources, option, destination, watcher, setUp))
                {
                    var status = Private.Get<Label>(form, "toolStripStatusL1");
                    var exit = Private.Get<Button>(form, "button3");
                    var save = Private.Get<Button>(form, "SaveMailboxBtn");
                    // Waits for the idle state as well: Save enabled again, button3 back to "Exit"
                    // and the status text final. Only then are the results complete.
                    WaitForEnd(form, watcher, () => save.Enabled && exit.Text == "Exit" && status.Text == "Conversion process has been completed");
                    // The results list shows the folder in its first column and the count in
                    // column 1, so a row reads like "/Inbox 3".
                    return Private.Get<BrightIdeasSoftware.FastObjectListView>(form, "fastObjectListView1").Items.Cast<ListViewItem>()
                        .Select(row => row.Text + " " + row.SubItems[1].Text).ToArray();
                }
            }
        }
    }

    /// <summary>Closes every message box the program opens, as a user would, and keeps its texts.</summary>
    internal class MessageBoxWatcher : IDisposable
    {
        private readonly Thread thread;
        private volatile bool stop;
        public readonly List<string> Texts = new List<string>();

        public MessageBoxWatcher()
        {
            // A background thread, so a watcher that is never disposed does not keep the test
            // process alive.
            thread = new Thread(Watch) { IsBackground = true };
            thread.Start();
        }

        private void Watch()
        {
            while (!stop)
            {
                // Copies the open forms to a list first, because closing a box changes
                // Application.OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Recognises message boxes only by the runtime type name "MessageBoxForm", and
                    // only once they are shown and have a handle.
                    if (form.GetType().Name != "MessageBoxForm" || !form.IsHandleCreated || !form.Visible)
                        continue;
                    // Joins every private string field of the box, which holds its text among
                    // others, so Saw matches any part of it.
                    string text = string.Join(" ", form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form)));
                    lock (Texts)
                        Texts.Add(text);
                    // The box is closed on its own UI thread through BeginInvoke. The 200 ms pause
                    // gives that thread time to handle the close before the forms are read again.
                    form.BeginInvoke(new Action(form.Close));
                    Thread.Sleep(200);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Matches substrings, under the same lock the watcher thread uses when it adds text.
        /// </summary>
        public bool Saw(string text)
        {
            lock (Texts)
                return Texts.Any(t => t.Contains(text));
        }

        public void Dispose()
        {
            stop = true;
            // Waits for the watcher loop to see the flag, which can take up to one sleep period.
            thread.Join();
        }
    }
}
