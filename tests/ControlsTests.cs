/*
 * Exercises the project tree, main chart, file recorder, history scrolling and related settings
 * objects against the toolkit with serial STK00001, driving them through their menus, private
 * drag-drop handler and property setters. The tree, the chart and the factories that hold them are
 * static, so each test's constructor installs fresh instances and fills the tree before any test
 * body runs. Data reaches the signals in one of two ways: Record streams a generated sample file
 * through the opened device, and AddTestData injects exact 100-sample batches. Dispose stops
 * recording and closes every device so the next test in the shared collection starts idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FenreVan.Controls;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.RecorderChart;
using FenreVan.SPIToolkit;
using FenreVan.TraceChart;
using Xunit;
using ZedGraph;

namespace FenreVan.Tests
{
    /// <summary>
    /// The controls part joined as MainForm joins it: a project tree filled from the stand-in's
    /// toolkit (serial number at its default), the main chart, the file recorder.
    /// </summary>
    [Collection("STK device")]
    public class ControlsTests : IDisposable
    {
        const string Snr = "STK00001";
        /// <summary>
        /// TSPI0 counts the rows, TSPI1 holds 0x4008: bit 14 (sign of a 15-bit value) and bit 3.
        /// </summary>
        const ushort Raw1 = 0x4008;
        /// <summary>
        /// Unique per test instance, so parallel or repeated runs never see each other's CSV files;
        /// Dispose deletes it recursively.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "fenrevan-" + Guid.NewGuid().ToString("N"));
        readonly ProjectTreeControl tree = new ProjectTreeControl();
        readonly RecorderChartControl chart = new RecorderChartControl();

        public ControlsTests()
        {
            Directory.CreateDirectory(folder);
            // The recorder and chart format numbers with the current culture, so the assertions
            // that parse times and values need a fixed culture.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Both factories must point at this instance's controls before FillProjectTree, which
            // builds the device nodes into the tree held by the factory.
            ProjectTreeFactory.ProjectTree = tree;
            RecorderChartFactory.MainChart = chart;
            ProjectTreeFactory.FillProjectTree();
        }

        public void Dispose()
        {
            // Stopping before closing means no device is closed while still recording; a test that
            // already stopped simply stops again.
            STKDeviceFactory.StopRecording();
            STKDeviceFactory.CloseAll();
            Directory.Delete(folder, true);
        }

        static TreeSignal Signal(string id)
        {
            // Looks the signal up under the device root of STK00001, so the tree must have been
            // filled in the constructor.
            return ProjectTreeFactory.GetSignalFromDeviceRoot(Snr, id);
        }

        /// <summary>
        /// Streams the rows of a sample file from the stand-in until the toolkit holds at least
        /// count samples: started runs once the device records (as MainForm starts the file
        /// recorder), tick meanwhile as MainForm's timer does.
        /// </summary>
        void Record(int count, Action started, Action tick)
        {
            string file = Path.Combine(folder, "samples.txt");
            // Writes 1000 rows, each holding the row number for TSPI0 and the decimal form of
            // Raw1, 16392, for TSPI1; the counter therefore cycles 0 to 999.
            File.WriteAllLines(file, Enumerable.Range(0, 1000).Select(r => r + " " + Raw1));
            ISTKDevice device = STKDeviceFactory.GetDevice(Snr);
            // The variable is set only around Open and cleared in finally, so the device picks up
            // the file when it opens and no later test inherits it.
            Environment.SetEnvironmentVariable("STK_SIM_SAMPLES", file);
            try { device.Open(); }
            finally { Environment.SetEnvironmentVariable("STK_SIM_SAMPLES", null); }
            // Buffers are cleared before recording starts so SampleCount counts only this run's
            // samples.
            STKDeviceFactory.ResetSignalBuffers();
            STKDeviceFactory.StartRecording();
            started();
            // Polls every 20 ms and fails after 20 seconds instead of hanging if the device never
            // delivers count samples.
            for (Stopwatch watch = Stopwatch.StartNew(); device.SampleCount < (ulong)count; Thread.Sleep(20))
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                tick();
            }
        }

        /// <summary>
        /// Exactly 100 samples per batch, without the device (MainForm's test data button).
        /// </summary>
        static void AddTestData(int batches)
        {
            // Each AddTestData call adds exactly 100 samples, so three batches leave 300 samples
            // in every signal buffer.
            STKDeviceFactory.ResetSignalBuffers();
            STKDeviceFactory.StartRecording();
            for (int i = 0; i < batches; i++)
                STKDeviceFactory.AddTestData();
            STKDeviceFactory.StopRecording();
        }

        /// <summary>
        /// Drops a signal or sub-signal on the tree, as a drag onto its FileRecorder node does.
        /// </summary>
        void DropOnTree(object signal)
        {
            // The drop handler is private, so it is called by reflection with a DataObject
            // wrapping the signal, the same payload a real drag would carry.
            MethodInfo drop = typeof(ProjectTreeControl).GetMethod("treeView_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance);
            drop.Invoke(tree, new object[] { tree.TreeView, new DragEventArgs(new DataObject(signal), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move) });
        }

        /// <summary>
        /// The device node holds TSPI0 to TSPI15 and the tree has exactly three top-level nodes;
        /// menu item 0 opens the device, item 1 closes it.
        /// </summary>
        [Fact]
        public void TreeListsTheToolkitAndItsMenuConnectsIt()
        {
            DeviceTreeNode node = tree.DevicesRoot.Nodes.OfType<DeviceTreeNode>().Single(n => n.DeviceSNR == Snr);
            Assert.Equal(Enumerable.Range(0, 16).Select(i => "TSPI" + i), node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "Devices", "Chart", "FileRecorder" }, tree.TreeView.Nodes.Cast<TreeNode>().Select(n => n.Text));

            node.NodeContextMenu.MenuItems[0].PerformClick();
            Assert.True(node.Device.IsOpen);
            DeviceTreeNodeProperties properties = (DeviceTreeNodeProperties)node.GetProperties();
            // The software version is only known after the device was opened through the menu, so
            // a non-empty value shows the properties were read from it.
            Assert.False(string.IsNullOrEmpty(properties.SWVersion));
            node.NodeContextMenu.MenuItems[1].PerformClick();
            Assert.False(node.Device.IsOpen);
        }

        /// <summary>
        /// Menu item 0 on a signal node adds a sub-signal, item 1 removes all of them; the
        /// assertions show a new sub-signal takes the number above the highest one present rather
        /// than reusing a freed number.
        /// </summary>
        [Fact]
        public void SubSignalMenuNumbersAfterTheHighestAndRemovesAll()
        {
            DeviceSignalTreeNode node = ProjectTreeFactory.GetSignalNodeFromSignal(Snr, "TSPI3");
            MenuItem add = node.NodeContextMenu.MenuItems[0];
            add.PerformClick();
            add.PerformClick();
            // A removed sub-signal leaves the file recorder too.
            TreeSubSignal first = ((SubSignalTreeNode)node.Nodes[0]).Signal;
            DropOnTree(first);
            ((SubSignalTreeNode)node.Nodes[0]).NodeContextMenu.MenuItems[0].PerformClick();
            add.PerformClick();
            // The surviving sub-signal is TSPI3_2 and the new one TSPI3_3, one above the highest
            // remaining.
            Assert.Equal(new[] { "TSPI3_2", "TSPI3_3" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeSubSignal last = ((SubSignalTreeNode)node.Nodes[1]).Signal;
            DropOnTree(last);
            Assert.True(last.IsInFileRecorder);

            node.NodeContextMenu.MenuItems[1].PerformClick();
            Assert.Empty(node.Nodes);
            // Both the individually removed sub-signal and the one cleared by remove-all must have
            // left the file recorder.
            Assert.False(first.IsInFileRecorder);
            Assert.False(last.IsInFileRecorder);
        }

        /// <summary>
        /// Dropping the same signal twice must create a single recorder node and a single list
        /// entry.
        /// </summary>
        [Fact]
        public void SignalDroppedOnTheFileRecorderNodeIsRecordedOnce()
        {
            TreeSignal signal = Signal("TSPI4");
            // The drop handler adds to the factory's main recorder, so it is replaced here before
            // dropping to have a fresh, empty recorder to check.
            FileRecorder recorder = FileRecorderFactory.MainFileRecorder = new FileRecorder();
            for (int i = 0; i < 2; i++)
                DropOnTree(signal);

            Assert.Equal(new[] { signal }, tree.FileRecorder.Nodes.Cast<FileRecorderSignalTreeNode>().Select(n => n.Signal));
            Assert.True(signal.IsInFileRecorder);
            recorder.RemoveSignal(signal);
            Assert.False(signal.IsInFileRecorder); // was in the recorder's list once only
        }

        /// <summary>
        /// Records 250 or more samples with files split every 100 samples, a comma decimal mark,
        /// "|" between entries and "'" as the text separator, then checks each file's header, row
        /// count, timing and values.
        /// </summary>
        [Fact]
        public void FileRecorderWritesSplitCsvFilesWithTheChosenSymbols()
        {
            TreeSignal counter = Signal("TSPI0"), constant = Signal("TSPI1");
            // The apostrophe equals the chosen text separator; the header assertion shows it
            // written as an underscore, raw_1.
            constant.DisplayName = "raw'1";
            FileRecorder recorder = new FileRecorder();
            recorder.RecorderFolder = folder;
            recorder.DecimalSymbol = FileRecorder.DecimalSeperator.Comma;
            recorder.EntrySeparator = "|";
            recorder.TextSeparator = "'";
            recorder.SplitFile = true;
            recorder.SplitMaxSampleCount = 100;
            recorder.AddSignal(counter);
            recorder.AddSignal(constant);
            // An earlier recording of one fragment took index 000: every fragment goes to index 001.
            File.WriteAllText(Path.Combine(folder, "rec_FileName__000_000.csv"), "");

            // The file recorder starts only once the device records, and each polling tick calls
            // RecordSamples as the main timer would.
            Record(250, () => Assert.True(recorder.StartRecording()), recorder.RecordSamples);
            recorder.StopRecording();
            STKDeviceFactory.StopRecording();

            // Ordered by name, the fragment suffixes _000, _001, and so on give the recording
            // order.
            string[] files = Directory.GetFiles(folder, "rec_FileName__001_*.csv").OrderBy(f => f).ToArray();
            // 250 samples split at 100 give at least three fragments; more samples may arrive
            // before the loop ends.
            Assert.True(files.Length >= 3);
            NumberFormatInfo comma = new NumberFormatInfo { NumberDecimalSeparator = "," };
            double lastTime = -1;
            int lastCount = -1;
            for (int f = 0; f < files.Length; f++)
            {
                Assert.EndsWith("_" + f.ToString("D3") + ".csv", files[f]);
                // Splitting on '\n' leaves an empty last entry after the final line break, so a
                // full fragment of a header plus 100 rows yields 102 entries.
                string[] lines = File.ReadAllText(files[f]).Split('\n');
                Assert.Equal("Time TSPI0|TSPI0|Time raw_1|raw_1|", lines[0]);
                Assert.Equal("", lines.Last());
                Assert.True(f == files.Length - 1 ? lines.Length <= 102 : lines.Length == 102);
                foreach (string line in lines.Skip(1).Take(lines.Length - 2))
                {
                    string[] fields = line.Split('|');
                    // Two time/value pairs give four fields, and the trailing "|" after the last
                    // entry adds an empty fifth.
                    Assert.Equal(5, fields.Length);
                    Assert.Contains(",", fields[0]);
                    double time = double.Parse(fields[0], comma);
                    Assert.True(time > lastTime);
                    // Both signals come from the same samples, so their time columns must match
                    // exactly.
                    Assert.Equal(fields[0], fields[2]);
                    int count = int.Parse(fields[1]);
                    // The counter cycles through the 1000 file rows, so after 999 the next row
                    // holds 0; any other step means a row was lost or duplicated across fragments.
                    Assert.True(lastCount < 0 || count == (lastCount + 1) % 1000, "rows lost or repeated");
                    Assert.Equal(Raw1.ToString(), fields[3]);
                    lastTime = time;
                    lastCount = count;
                }
            }
        }

        /// <summary>
        /// StartRecording throws with this exact message for a missing folder and leaves
        /// IsRecording false; with the folder present and the date format, the file name holds
        /// today's date between the prefix and a trailing underscore.
        /// </summary>
        [Fact]
        public void FileRecorderRefusesAMissingFolderAndNamesItsFileByDate()
        {
            FileRecorder recorder = new FileRecorder();
            recorder.RecorderFolder = Path.Combine(folder, "missing");
            recorder.AddSignal(Signal("TSPI0"));
            Assert.Equal("RecorderFolder does not exist.", Assert.Throws<Exception>(() => recorder.StartRecording()).Message);
            Assert.False(recorder.IsRecording);

            recorder.RecorderFolder = folder;
            recorder.FileNameFormat = FileRecorder.FileNameFormats.Prefix_Date;
            Assert.True(recorder.StartRecording());
            recorder.StopRecording();
            Assert.True(File.Exists(Path.Combine(folder, "rec_FileName__" + DateTime.Today.ToString("yyyy-MM-dd") + "_.csv")));
        }

        /// <summary>
        /// With Raw1 = 16392, scale 0.5 and offset 10, UINT15 gives 16392 × 0.5 + 10 = 8206, and
        /// INT15 treats bit 14 as sign, 16392 − 32768 = −16376, giving −8178.
        /// </summary>
        [Fact]
        public void SignalValueFollowsItsDataTypeAndSubSignalPacksItsBits()
        {
            Record(10, () => { }, () => { });
            STKDeviceFactory.StopRecording();
            TreeSignal signal = Signal("TSPI1");
            signal.ReadWindow.Size = 2;
            signal.ReadWindow.StartPosition = 0;
            signal.Scale = 0.5;
            signal.Offset = 10;
            Func<SignalDataTypes, double[]> values = type =>
            {
                signal.DataType = type;
                return new[] { signal.GetYFromWindow(0), signal.GetYFromWindow(1) }.OrderBy(v => v).ToArray();
            };
            // Consecutive samples differ in the block toggle, bit 15, which only the 16-bit types read.
            Assert.Equal(new[] { 8206.0, 8206.0 }, values(SignalDataTypes.UINT15));
            Assert.Equal(new[] { -8178.0, -8178.0 }, values(SignalDataTypes.INT15));
            // With bit 15 set the 16-bit reading is 49160, giving 24590 unsigned, and 49160 −
            // 65536 = −16376 signed, giving −8178 again.
            Assert.Equal(new[] { 8206.0, 24590.0 }, values(SignalDataTypes.UINT16));
            Assert.Equal(new[] { -8178.0, 8206.0 }, values(SignalDataTypes.INT16));

            TreeSubSignal sub = new TreeSubSignal(signal.STKSignal);
            sub.Bit14 = sub.Bit03 = sub.Bit00 = true;
            sub.Scale = 2;
            // The chosen bits 0, 3 and 14 are packed in order into bits 0, 1 and 2, so 0, 1, 1
            // make 6, and scale 2 gives 12.
            Assert.Equal(12.0, sub.GetYFromWindow(0)); // bits 14, 3, 0 of 0x4008 are 1, 1, 0
            // The binary form keeps the chosen bits.
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, sub);
                stream.Position = 0;
                // A deserialised copy yields 12 again, so the bit selection and scale survive
                // binary serialisation.
                Assert.Equal(12.0, ((TreeSubSignal)formatter.Deserialize(stream)).GetYFromWindow(0));
            }
        }

        /// <summary>
        /// Saves every device configuration to XML, then reads the TSPI2 signal and its sub-signal
        /// with index 4 into new objects and compares all the settings.
        /// </summary>
        [Fact]
        public void SavedSignalAndSubSignalSettingsReadBack()
        {
            TreeSignal signal = Signal("TSPI2");
            signal.DisplayName = "speed <rpm> & temp";
            // A colour without a known name is chosen so the value goes through the ARGB form
            // rather than a colour name.
            signal.LineColor = Color.FromArgb(10, 200, 30); // a custom colour, saved as its ARGB hex
            signal.Scale = 0.25;
            signal.Offset = -3;
            signal.DataType = SignalDataTypes.INT16;
            signal.IsInChart = signal.IsInFileRecorder = true;
            SubSignalTreeNode subNode = ProjectTreeFactory.CreateSubSignalNode(Snr, "TSPI2", 4);
            // CreateSubSignalNode does not attach the node itself, so it is added under the signal
            // node to be included in the save.
            ProjectTreeFactory.GetSignalNodeFromSignal(Snr, "TSPI2").Nodes.Add(subNode);
            subNode.Signal.Bit03 = subNode.Signal.Bit14 = true;
            subNode.Signal.IsInFileRecorder = true;
            string file = Path.Combine(folder, "configuration.xml");
            ProjectTreeFactory.SaveAllDeviceConfigurations(file);

            XmlDocument xml = new XmlDocument();
            xml.Load(file);
            // Devices are found by their id attribute under configuration_data, signals by node
            // type, id and, for sub-signals, subindex.
            XmlNode device = xml.SelectSingleNode("/configuration_data/device[@id='" + Snr + "']");
            TreeSignal readSignal = new TreeSignal(signal.STKSignal);
            readSignal.SetObjectData(device.SelectSingleNode("DeviceSignalTreeNode[@id='TSPI2']"));
            TreeSubSignal readSub = new TreeSubSignal(signal.STKSignal);
            readSub.SetObjectData(device.SelectSingleNode("SubSignalTreeNode[@id='TSPI2'][@subindex='4']"));

            // The angle brackets come back as spaces while the ampersand survives.
            Assert.Equal("speed  rpm  & temp", readSignal.DisplayName);
            Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), readSignal.LineColor.ToArgb());
            Assert.Equal(new object[] { 0.25, -3.0, SignalDataTypes.INT16, true, true },
                new object[] { readSignal.Scale, readSignal.Offset, readSignal.DataType, readSignal.IsInChart, readSignal.IsInFileRecorder });
            Assert.Equal("speed  rpm  & temp_4", readSub.DisplayName);
            // Reads the properties Bit00 to Bit14 by reflection and collects the indices set to
            // true, expecting only 3 and 14.
            Assert.Equal(new[] { 3, 14 }, Enumerable.Range(0, 15).Where(i => (bool)typeof(TreeSubSignal).GetProperty("Bit" + i.ToString("D2")).GetValue(readSub)));
            Assert.False(readSub.IsInChart);
            Assert.True(readSub.IsInFileRecorder);
        }

        /// <summary>
        /// Three batches give 300 samples; a 120-sample window makes three pages, and every scroll
        /// is clamped between start 0 and 300 − 120 = 180.
        /// </summary>
        [Fact]
        public void HistoryScrollingPagesAndClampsToTheSamples()
        {
            AddTestData(3);
            List<ITreeSignal> signals = new List<ITreeSignal> { Signal("TSPI0"), Signal("TSPI1") };
            DataHistoryScrolling history = new DataHistoryScrolling(signals);
            // The window must be sized before paging, since the page count and clamping both
            // depend on the window size.
            signals.ForEach(s => { s.ReadWindow.Size = 120; s.ReadWindow.StartPosition = 0; });

            Assert.Equal(3, history.SamplePages);
            // Paging forward returns the new page number, which stays at 3 once the last page is
            // reached.
            Assert.Equal(new[] { 2, 3, 3 }, new[] { history.ScrollPageForward(), history.ScrollPageForward(), history.ScrollPageForward() });
            Assert.All(signals, s => Assert.Equal(180ul, s.ReadWindow.StartPosition)); // the last window ends at sample 300
            // Scrolling back by more than the start position stops at 0 rather than wrapping.
            history.ScrollSampleBackward(1000);
            Assert.All(signals, s => Assert.Equal(0ul, s.ReadWindow.StartPosition));
            history.ScrollSampleForward(50);
            history.ScrollSampleForward(1000);
            Assert.All(signals, s => Assert.Equal(180ul, s.ReadWindow.StartPosition));
        }

        /// <summary>
        /// In single-shot mode the chart selects a 1000-sample window and fires
        /// TriggerEventDetected once that window is full.
        /// </summary>
        [Fact]
        public void SingleShotRecordsTheSelectedWindowAndEndsOnTheTrigger()
        {
            TreeSignal signal = Signal("TSPI0");
            chart.AddSignal(signal);
            int triggers = 0;
            chart.TriggerEventDetected += () => triggers++;
            STKDeviceFactory.ResetSignalBuffers();
            chart.StartRecording(true);
            Assert.Equal(1000, signal.ReadWindow.Size); // the selected "1k Samples"

            STKDeviceFactory.StartRecording();
            for (int i = 0; i < 9; i++)
                STKDeviceFactory.AddTestData();
            // 900 samples do not yet fill the 1000-sample window, so no trigger is raised.
            chart.UpdateChart();
            Assert.Equal(0, triggers);
            STKDeviceFactory.AddTestData();
            chart.UpdateChart();
            // After the tenth batch, two updates still give exactly one trigger, so the event is
            // raised once, not on every update.
            chart.UpdateChart();
            Assert.Equal(1, triggers);
            Assert.True(signal.IsInChart);
        }

        /// <summary>
        /// Settings are made on a RecorderChartProperties object and only reach the ZedGraph pane
        /// on the next UpdateChart.
        /// </summary>
        [Fact]
        public void ChartSettingsFromThePropertyGridReachThePane()
        {
            // The object that MainForm shows in the grid for the chart.
            RecorderChartProperties settings = new RecorderChartProperties();
            // The pane is reached through the control named "zg1", searched recursively among the
            // chart's children.
            GraphPane pane = ((FenreVan.TraceChart.ZedGraphControl)chart.Controls.Find("zg1", true)[0]).GraphPane;
            settings.Title = "Run 1";
            settings.ShowLegend = false;
            settings.YAxisHighLimit = 800;
            settings.YAxisLowLimit = 900; // not below the high limit: refused
            // The earlier low limit of 900 was refused because it is not below 800, so the pane
            // ends with −5 to 800.
            settings.YAxisLowLimit = -5;
            settings.YAxisLimitsAutomatic = false;
            settings.CustomName = "Time [ms]";
            settings.XAxisUnit = XAxisUnits.Custom_time;
            settings.ChartStyle = ChartStyle.Printable;
            chart.UpdateChart();

            Assert.Equal(new object[] { "Run 1", false, -5.0, 800.0, "Time [ms]", Color.White.ToArgb() },
                new object[] { pane.Title.Text, pane.Legend.IsVisible, pane.YAxis.Scale.Min, pane.YAxis.Scale.Max, pane.XAxis.Title.Text, pane.Chart.Fill.Color.ToArgb() });
            // The chart style also reaches the CSV settings, so exported data follows the
            // printable style.
            Assert.Equal(ZedGraphControlSaveDataAsCSV.ChartStyles.Printable, chart.CSVconfig.ChartStyle);
        }

        /// <summary>
        /// Records at least 50 samples into the chart, then writes its curves to CSV with a point
        /// decimal mark, "|" entries and "'" around text.
        /// </summary>
        [Fact]
        public void SaveDataAsCsvWritesTheChartsCurvesWithTheChosenSymbols()
        {
            TreeSignal counter = Signal("TSPI0"), constant = Signal("TSPI1");
            counter.DisplayName = "count";
            constant.DisplayName = "raw'1";
            chart.AddSignal(counter);
            chart.AddSignal(constant);
            // The chart starts recording in continuous mode once the device records, and each tick
            // redraws the chart.
            Record(50, () => chart.StartRecording(false), chart.UpdateChart);
            STKDeviceFactory.StopRecording();
            chart.StopRecording();
            // One more update after stopping brings the last recorded samples into the curves
            // before they are written.
            chart.UpdateChart();
            FenreVan.TraceChart.ZedGraphControl graph = (FenreVan.TraceChart.ZedGraphControl)chart.Controls.Find("zg1", true)[0];
            chart.CSVconfig.DecimalSymbol = ZedGraphControlSaveDataAsCSV.DecimalSeperator.Point;
            chart.CSVconfig.EntrySeparator = "|";
            chart.CSVconfig.TextSeparator = "'";
            string file = Path.Combine(folder, "chart.csv");

            // What the chart's "Save data as CSV..." item does with the file chosen in its dialog.
            graph.csvConfig.SaveData(graph.GraphPane.CurveList, file);

            string[] lines = File.ReadAllLines(file);
            // Unlike the file recorder's header, the chart's header has each name wrapped in the
            // text separator, and the apostrophe inside raw'1 is written as an underscore.
            Assert.Equal("'Time count'|'count'|'Time raw_1'|'raw_1'|", lines[0]);
            // One CSV line is written per point of the first curve, after the header.
            Assert.Equal(graph.GraphPane.CurveList[0].Points.Count, lines.Length - 1);
            Assert.True(lines.Length > 10);
            int lastCount = -1;
            foreach (string[] fields in lines.Skip(1).Select(l => l.Split('|')))
            {
                // Each row has the same time for both curves, Raw1 for the constant signal, and an
                // empty field after the trailing separator.
                Assert.Equal(new[] { fields[0], Raw1.ToString(), "" }, new[] { fields[2], fields[3], fields[4] });
                Assert.DoesNotContain(",", fields[0]);
                double.Parse(fields[0], CultureInfo.InvariantCulture);
                int count = int.Parse(fields[1]);
                Assert.True(lastCount < 0 || count == (lastCount + 1) % 1000, "rows lost or repeated");
                lastCount = count;
            }
        }

        /// <summary>
        /// Entered volts are stored in hundredths: 1.5V becomes 150 and 0.29V becomes 29, and
        /// reading back gives the same volt text.
        /// </summary>
        [Fact]
        public void AnalogOutputOffsetIsEnteredInVolts()
        {
            ISTKDevice device = STKDeviceFactory.GetDevice(Snr);
            int[] before = { device.GetAoutOffset(0), device.GetAoutOffset(1) };
            DeviceTreeNodeProperties properties = new DeviceTreeNodeProperties(Snr);
            try
            {
                properties.Aout1_Offset = "1.5V";
                properties.Aout2_Offset = "0.29V";
                Assert.Equal(new[] { 150, 29 }, new[] { device.GetAoutOffset(0), device.GetAoutOffset(1) });
                Assert.Equal("1.5V", properties.Aout1_Offset);
            }
            finally
            {
                // The original offsets are restored even if an assertion fails, so later tests see
                // the device's own settings.
                device.SetAoutOffset(0, before[0]);
                device.SetAoutOffset(1, before[1]);
            }
        }

        /// <summary>
        /// The file lists devices B and C while A and B are connected; the expected mapping pairs B
        /// with B and A with C, and an empty connected list makes FillConfigurationsLists return
        /// false.
        /// </summary>
        [Fact]
        public void MapperOffersConnectedDevicesForTheFilesDevices()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<configuration_data><software_data/><device id=\"B\"/><device id=\"C\"/></configuration_data>");
            using (ConfigurationsMapperForm form = new ConfigurationsMapperForm())
            {
                Assert.True(form.FillConfigurationsLists(new List<string> { "A", "B" }, xml.DocumentElement));
                // Same serial where connected, else the first connected device.
                Assert.Equal(new Dictionary<string, string> { { "B", "B" }, { "A", "C" } }, form.GetDeviceIDMapping());
            }
            using (ConfigurationsMapperForm form = new ConfigurationsMapperForm())
                Assert.False(form.FillConfigurationsLists(new List<string>(), xml.DocumentElement));
        }
    }
}
