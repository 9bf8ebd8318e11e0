using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenreVan.Controls;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.ProjectTree;
using FenreVan.MessageLog;
using FenreVan.SPIToolkit;
using Xunit;

namespace FenreVan.Tests
{
    /// <summary>
    /// The program's main window as Program.Main starts it, with the stand-in as the toolkit.
    /// </summary>
    [Collection("STK device")]
    public class ProgramTests : IDisposable
    {
        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        static void PumpUntil(Func<bool> done)
        {
            for (Stopwatch watch = Stopwatch.StartNew(); !done(); System.Threading.Thread.Sleep(20))
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                Application.DoEvents();
            }
        }

        [Fact]
        public void MainWindowWelcomesListsTheToolkitAndRecordsWithItsButtons()
        {
            // A toolkit that an earlier test of the collection made the factory know raises no
            // NewDeviceDetected, so the tree is then filled as a fresh start would have done it.
            bool known = STKDeviceFactory.DeviceNumber > 0;
            using (MainForm form = new MainForm())
            {
                form.Show();
                Version version = typeof(MainForm).Assembly.GetName().Version;
                string shown = version.Major + "." + version.Minor + "." + version.Build;
                Assert.Equal("FenreVan " + shown, form.Text);
                ListView log = Find<ListView>(Find<MessageControl>(form));
                Assert.Contains(log.Items.Cast<ListViewItem>(), item => item.SubItems[2].Text == "Welcome to FenreVan " + shown);

                // The refresh timer's device scan puts the toolkit into the tree.
                ProjectTreeControl tree = Find<ProjectTreeControl>(form);
                if (known) ProjectTreeFactory.FillProjectTree();
                Func<DeviceTreeNode> toolkit = () => tree.DevicesRoot.Nodes.OfType<DeviceTreeNode>().FirstOrDefault(n => n.DeviceSNR == "STK00001");
                PumpUntil(() => toolkit() != null);
                Assert.Equal(16, toolkit().Nodes.Count);

                ISTKDevice device = STKDeviceFactory.GetDevice(toolkit().DeviceSNR);
                device.Open();
                ToolStripItem[] buttons = form.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().ToArray();
                buttons.Single(b => b.Text == "Start Trigger (cont.)").PerformClick();
                Assert.True(STKDeviceFactory.IsRecording());
                PumpUntil(() => device.SampleCount > 100);
                buttons.Single(b => b.Text == "Stop trigger").PerformClick();
                Assert.False(STKDeviceFactory.IsRecording());

                // Free SampleMemory empties the buffers, and the next recording fills them again.
                ((ToolStripDropDownButton)buttons.Single(b => b.Text == "Tools")).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Free SampleMemory").PerformClick();
                Assert.Equal(0ul, device.SampleCount);
                Assert.Null(((STKDevice)device).STKBuffer.TimeBase);

                // With the file recorder on, closing the window while recording leaves a whole last row.
                FileRecorder recorder = FileRecorderFactory.MainFileRecorder;
                recorder.RecorderFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fenrevan-" + Guid.NewGuid().ToString("N"))).FullName;
                recorder.EntrySeparator = ";";
                recorder.SplitFile = false;
                recorder.ActivateRecorder = true;
                recorder.AddSignal(ProjectTreeFactory.GetSignalFromDeviceRoot("STK00001", "TSPI0"));
                buttons.Single(b => b.Text == "Start Trigger (cont.)").PerformClick();
                PumpUntil(() => device.SampleCount > 2000);
                form.Close();
                Assert.False(device.IsOpen);
                string[] rows = File.ReadAllText(Directory.GetFiles(recorder.RecorderFolder).Single()).Split('\n');
                Directory.Delete(recorder.RecorderFolder, true);
                Assert.True(rows.Length > 3);
                Assert.Equal("", rows.Last());
                Assert.All(rows.Take(rows.Length - 1), row => Assert.Equal(3, row.Split(';').Length));
            }
        }

        /// <summary>
        /// The closed window stays subscribed to NewDeviceDetected and stays the log's service, so
        /// it is handed a live tree and taken off the log for the tests after it.
        /// </summary>
        public void Dispose()
        {
            ProjectTreeFactory.ProjectTree = new ProjectTreeControl();
            MsgLog.MessageService = null;
        }
    }
}
