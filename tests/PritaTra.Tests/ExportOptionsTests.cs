/*
 * Tests the export dialog that Program.CreateExportForm builds over a sample .tgz, reading the
 * form's private fields through Private. The first test checks that the option list acts as a
 * single choice. Checking a row makes the stub list write exportcheck on that row's object, and
 * the form is expected to clear the other options and set export_mode. SplitPanel is enabled only
 * for PST, and mergeMbox only for MBOX. The second test checks the message shown when no
 * destination is set, and that button3 closes the form.
 */
using System.Linq;
using BrightIdeasSoftware;
using Xunit;

namespace PritaTra.Tests
{
    public class ExportOptionsTests
    {
        [Fact]
        public void OptionListAllowsOneChoiceAndSetsTheMode()
        {
            using (var export = SampleExport.Standard())
            using (var form = Program.CreateExportForm(new[] { export.WriteTgz() }))
            {
                form.Show();
                var list = Private.Get<FastObjectListView>(form, "objectListView1");
                var options = list.Objects.Cast<ExportDataOption>().ToList();
                // Reads the options' own exportcheck flags rather than the list's check marks, so
                // it shows what the form wrote back to the data.
                string Checked() => string.Join(",", options.Where(o => o.exportcheck).Select(o => o.ExportOption));

                // Ten options are offered, and PST is the one chosen when the form opens.
                Assert.Equal(10, options.Count);
                Assert.Equal("PST", Checked());
                Assert.Equal("pst", Private.Get<string>(form, "export_mode"));
                Assert.True(Private.Get<System.Windows.Forms.Panel>(form, "SplitPanel").Enabled);

                // Row 5 is the MBOX option. Checking it goes through the stub's OnItemChecked,
                // which sets exportcheck on the row object before the form's handler runs.
                list.Items[5].Checked = true;
                Assert.Equal("MBOX", Checked());
                // Only one row stays checked, so the PST row's check was cleared along with its
                // flag.
                Assert.Single(list.CheckedItems.Cast<object>());
                Assert.Equal("mbox", Private.Get<string>(form, "export_mode"));
                Assert.True(Private.Get<System.Windows.Forms.CheckBox>(form, "mergeMbox").Enabled);
                Assert.False(Private.Get<System.Windows.Forms.Panel>(form, "SplitPanel").Enabled);

                // Row 9 selects the tgz mode, which again disables the merge box.
                list.Items[9].Checked = true;
                Assert.Equal("tgz", Private.Get<string>(form, "export_mode"));
                Assert.False(Private.Get<System.Windows.Forms.CheckBox>(form, "mergeMbox").Enabled);
            }
        }
    
        [Fact]
        public void SaveWithoutDestinationAsksForOneAndExitCloses()
        {
            using (var export = SampleExport.Standard())
            using (var watcher = new MessageBoxWatcher())
            using (var form = Program.CreateExportForm(new[] { export.WriteTgz() }))
            {
                form.Show();
                // No destinationPath is set, so saving should only show the warning, which the
                // watcher records and closes.
                Private.Get<System.Windows.Forms.Button>(form, "SaveMailboxBtn").PerformClick();
                Assert.True(watcher.Saw("Please select destination path"));
                // The button keeps its idle text and stays enabled, which means no run was
                // started.
                Assert.Equal("Save Data", Private.Get<System.Windows.Forms.Button>(form, "SaveMailboxBtn").Text);
                Assert.True(Private.Get<System.Windows.Forms.Button>(form, "SaveMailboxBtn").Enabled);

                Private.Get<System.Windows.Forms.Button>(form, "button3").PerformClick();
                Assert.True(form.IsDisposed);
            }
        }
    }
}
