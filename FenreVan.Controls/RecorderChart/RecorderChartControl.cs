/*
 * Shows chosen tree signals as stepped curves on a ZedGraph pane, with a toolstrip for moving a
 * read window through the sample data. Each signal maps to its curve in one dictionary, and its
 * live Keys view is handed to both scrolling helpers, so signals added or removed later are seen
 * by them too. StartRecording and StopRecording set the recording flag and rebuild the window-size
 * list. While recording, UpdateChart advances triggeredScrolling; otherwise the toolstrip buttons
 * and the overview bar move historyScrolling. OpenProperties loads settings into this instance,
 * but SaveProperties writes them from RecorderChartFactory.MainChart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using FenreVan.SPIToolkit;
using FenreVan.MessageLog;
using FenreVan.TraceChart;
using ZedGraph;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.Properties;

namespace FenreVan.Controls.RecorderChart
{
    public partial class RecorderChartControl : UserControl, ITabPage, IChart
    {
        #region Constants

        /// <summary>
        /// Constant value, used as maximum for the internal progress bar for the buffer overview.
        /// </summary>
        private const int PROGRESSBAR_MAXVALUE = 100;

        #endregion

        #region private Members

        /// <summary>
        /// Reference to the chart pane interface.
        /// </summary>
        private GraphPane myPane;
        /// <summary>
        /// Returned and replaced through ID; the constructor sets the same fixed value on every
        /// instance.
        /// </summary>
        private Guid id;
        /// <summary>
        /// Each charted signal with the curve drawn for it. The scrolling helpers hold this
        /// dictionary's Keys collection, which is a live view, so they must be built after it and
        /// need no separate update.
        /// </summary>
        private Dictionary<ITreeSignal, LineItem> signals;

        /// <summary>
        /// True, if the device has been started in triggered mode.
        /// </summary>
        private bool recording;

        /// <summary>
        /// True, if the device has been started in single shot mode.
        /// </summary>
        private bool singleShot;

        /// <summary>
        /// This value contains all predefined read window sizes.
        /// </summary>
        private int[] allReadWindowSizes = new int[] {10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000};
        
        /// <summary>
        /// This value contains all predefined read window sizes as strings.
        /// </summary>
        private string[] allReadWindowSizesStr = new string[] {"10 Samples", "20 Samples", "50 Samples", "100 Samples", "200 Samples", "500 Samples", "1k Samples", "2k Samples", "5k Samples",
                                                                "10k Samples", "20k Samples", "50k Samples", "100k Samples", "200k Samples"};

        /// <summary>
        /// Combined subscriber list behind TriggerEventDetected; it is raised only from
        /// triggeredScrolling_TriggerEventDetected, and only in single-shot mode.
        /// </summary>
        private TriggerEvent triggerEventDetected;
        /// <summary>
        /// Moves the read window while recording: UpdateChart calls its Scroll, and
        /// UpdateDataOverview reads its BufferFillState.
        /// </summary>
        private TriggeredScrolling triggeredScrolling;
        /// <summary>
        /// Moves the read window when not recording; its SampleCount limits the window-size list,
        /// and its start position and size drive the overview bar.
        /// </summary>
        private DataHistoryScrolling historyScrolling;

        /// <summary>
        /// Default Values
        /// </summary>
        private bool yAxisLimitsAutomatic = true;
        /// <summary>
        /// The limits reach the pane only while yAxisLimitsAutomatic is false; the property setters
        /// keep low below high.
        /// </summary>
        private double yAxisHighLimit = 1000;
        private double yAxisLowLimit = 0;
        /// <summary>
        /// The CustomScale setter ignores zero, so this never becomes zero.
        /// </summary>
        private double customScale = 1;
        private SaveStyles saveStyle = SaveStyles.SaveAsPrintable;
        private ChartStyle chartStyle = ChartStyle.Oscilloscope;
        /// <summary>
        /// Used as the X-axis title only while xAxisUnit is Custom_time.
        /// </summary>
        private String customName = "";
        private XAxisUnits xAxisUnit = XAxisUnits.Toolkit_time;

        /// <summary>
        /// This dictionary containes the view state of the measure controls.
        /// </summary>
        private Dictionary<string, bool> MeasurementItemSelectionList = new Dictionary<string, bool>();
        /// <summary>
        /// This list contains the measure controls.
        /// </summary>
        private List<MeasureItemBase> measureItemSelectionList = new List<MeasureItemBase>();

        /// <summary>
        /// A separate ProgressBar laid over toolStripProgressBarBuffer whose position and width
        /// mark the visible window; Value equals Maximum, so it always draws full.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBarFront;
        /// <summary>
        /// Combo index chosen while recording. It is saved when switching to history mode and
        /// restored when recording starts again, because the two modes use different lists.
        /// </summary>
        private int lastReadWindowSelectionRecording;

        /// <summary>
        /// Reference to the default cursor images
        /// </summary>
        private Image DEFAULT_CURSOR_VISIBLE_IMAGE;
        /// <summary>
        /// Both cursor images are read from imageListCursors (indexes 4 and 5), so they can only be
        /// set after InitializeComponent has loaded it.
        /// </summary>
        private Image DEFAULT_CURSOR_INVISIBLE_IMAGE;

        #endregion

        #region Events

        /// <summary>
        /// Handlers are added and removed with a compare-and-swap loop. This keeps the delegate
        /// field consistent when subscribers change on several threads at once. If another thread
        /// replaces triggerEventDetected between the read and the swap, the loop retries with the
        /// new value.
        /// </summary>
        public event TriggerEvent TriggerEventDetected
        {
            // Reads the current list, builds a combined one, and stores it only if the field still
            // holds what was read.
            add
            {
                TriggerEvent handler = triggerEventDetected;
                TriggerEvent compareTo;
                do
                {
                    compareTo = handler;
                    TriggerEvent temp = (TriggerEvent)Delegate.Combine(compareTo, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field, that value differs from compareTo, and the loop rebuilds from it.
                    handler = System.Threading.Interlocked.CompareExchange(ref triggerEventDetected, temp, compareTo);
                } while (handler != compareTo);
            }
            remove
            {
                TriggerEvent handler = triggerEventDetected;
                TriggerEvent compareTo;
                do
                {
                    compareTo = handler;
                    // If value is not in the list, Delegate.Remove returns it unchanged, so the
                    // swap succeeds and the list stays the same.
                    TriggerEvent temp = (TriggerEvent)Delegate.Remove(compareTo, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref triggerEventDetected, temp, compareTo);
                } while (handler != compareTo);
            }
        } 

        #endregion

        #region Construction

		/// <summary>
		/// Order matters here: the dictionary must exist before the scrolling helpers take its
		/// Keys, and zg1 and the image lists exist only after InitializeComponent.
		/// </summary>
		public RecorderChartControl()
		{
		    signals = new Dictionary<ITreeSignal, LineItem>();
			triggeredScrolling = new TriggeredScrolling(signals.Keys);
			triggeredScrolling.TriggerEventDetected += new TriggerEvent(triggeredScrolling_TriggerEventDetected);
			historyScrolling = new DataHistoryScrolling(signals.Keys);

            // The overlay is parented before InitializeComponent adds the table panel. A control
            // added later goes behind earlier ones in z-order, so the overlay stays drawn above
            // the toolstrip.
            CreateDataOverview();

			InitializeComponent();

            DEFAULT_CURSOR_VISIBLE_IMAGE = imageListCursors.Images[4];
            DEFAULT_CURSOR_INVISIBLE_IMAGE = imageListCursors.Images[5];

            // The same fixed identifier on every instance until ID is assigned.
            id = new Guid("{16E327DD-6F82-4d56-977F-5186DB953A3C}");
            // Get a reference to the GraphPane instance in the ZedGraphControl
            myPane = zg1.GraphPane;

            // Set chart style
            myPane.XAxis.MinSpace = 70;
            myPane.YAxis.MinSpace = 10;
            myPane.XAxis.Title.FontSpec.IsBold = false;
            myPane.YAxis.Title.FontSpec.IsBold = false;
            myPane.XAxis.Title.Text = "Time [s]";
            myPane.YAxis.Title.Text = "";
            myPane.Title.Text = "";
            myPane.XAxis.Scale.FontSpec.Size = 7;
            myPane.YAxis.Scale.FontSpec.Size = 7;

            // Set default values
            recording = false;
            singleShot = false;
            yAxisLimitsAutomatic = true;
            yAxisHighLimit = 1000;
            yAxisLowLimit = 0;
            customScale = 1;
            // The field is set directly, so no pane colours are applied here; the pane keeps
            // ZedGraph's defaults until the ChartStyle property is set.
            chartStyle = ChartStyle.Oscilloscope;
            // Set through the property, not the field, so the value also reaches zg1's CSV config;
            // this needs zg1, so it must follow InitializeComponent.
            SaveStyle = SaveStyles.SaveAsPrintable;
            xAxisUnit = XAxisUnits.Toolkit_time;
            customName = "";
            
            // Index 6 is "1k Samples" in the designer's list. Setting it raises
            // SelectedIndexChanged, which finds no signals yet to resize.
            toolStripComboBoxWindowSize.SelectedIndex = 6;
            // The combo box index is stored, as UpdateReadWindowSizes uses this field as one.
            this.lastReadWindowSelectionRecording = toolStripComboBoxWindowSize.SelectedIndex;
            
            // Builds the history-mode list. If SampleCount is zero, the list holds only "10
            // Samples", and the saved index 6 falls back to index 0.
            UpdateReadWindowSizes(this.recording);
		}

		#endregion

		#region Data Overview

        /// <summary>
        /// Turns the visible window into a share of PROGRESSBAR_MAXVALUE, then into pixels over the
        /// toolstrip bar, and moves the overlay there. It returns early while the toolstrip is
        /// hidden, leaving the overlay where it was.
        /// </summary>
        public void UpdateDataOverview()
        {
            ulong readWindowStart = 0;
            ulong readWindowEnd = 0;
            

            if(!this.toolStripHistory.Visible)
                return;

            if (recording)
            {
                // While recording, the overlay runs from 0 to BufferFillState, which is used
                // directly as a percentage and not clamped.
                readWindowEnd = (ulong)this.triggeredScrolling.BufferFillState;
            }
            else
            {
                if(this.historyScrolling.SampleCount != 0)
                {
                    // Example: SampleCount 2000, start 500 and size 1000 give start 25 and end 75;
                    // integer division rounds both down.
                    readWindowStart = (this.historyScrolling.ReadWindowStartPosition * PROGRESSBAR_MAXVALUE) / this.historyScrolling.SampleCount;
                    readWindowEnd = (ulong)(((long)this.historyScrolling.ReadWindowStartPosition + this.historyScrolling.ReadWindowSize) * PROGRESSBAR_MAXVALUE) / this.historyScrolling.SampleCount;
                }

                // A window that runs past the end is clipped, e.g. start 1800, size 1000 and count
                // 2000 give end 140, cut to 100.
                if(readWindowEnd > PROGRESSBAR_MAXVALUE)
                    readWindowEnd = PROGRESSBAR_MAXVALUE;

                // almost due to rounding issue
                if(readWindowStart > readWindowEnd)
                    readWindowStart = readWindowEnd;
                
            }

            // The overlay is a child of this control, not of the toolstrip, so the bar's screen
            // origin is converted into this control's client coordinates.
            Point posBorder = this.PointToClient(this.toolStripProgressBarBuffer.ProgressBar.PointToScreen(Point.Empty));
            Size sizeBorder = this.toolStripProgressBarBuffer.ProgressBar.Size;

            // Example: a bar 200 px wide with start 25 and end 75 gives sBegin 50 and sEnd 150.
            int sBegin = (sizeBorder.Width * (int)readWindowStart) / PROGRESSBAR_MAXVALUE;
            int sEnd = (sizeBorder.Width * (int)readWindowEnd) / PROGRESSBAR_MAXVALUE;

            posBorder.X += sBegin;
            // Together with the next line this is sEnd - sBegin, 100 px in the example; the
            // minimum of 2 keeps a very small window visible.
            int w = sizeBorder.Width - sBegin;
            w -= sizeBorder.Width - sEnd;
            if (w < 2)
                w = 2;
            sizeBorder.Width = w;

            this.progressBarFront.Location = posBorder;
            this.progressBarFront.Size = sizeBorder;
            this.progressBarFront.Visible = true;
        }

        /// <summary>
        /// Builds the hidden overlay; UpdateDataOverview later sizes it and makes it visible.
        /// </summary>
        private void CreateDataOverview()
        {            
		    progressBarFront = new ProgressBar();
		    progressBarFront.Visible = false;
		    progressBarFront.Parent = this;
		    progressBarFront.Maximum = PROGRESSBAR_MAXVALUE;
		    progressBarFront.Value = PROGRESSBAR_MAXVALUE;
		    progressBarFront.BringToFront();
        }
		#endregion

        #region ITabPage Members

        /// <summary>
        /// Settings are reloaded from disk first so that values saved by another chart are picked
        /// up. The low limit is applied before and after YAxisHighLimit, so a stored range below or
        /// above the current one is taken whole. The CSV settings are written to the main chart,
        /// not to this instance.
        /// </summary>
        public void OpenProperties()
        {
            Settings.Default.Reload();
            // Display Options
             this.Grid = Convert.ToBoolean(Settings.Default.RecorderChart_Grid);
            // Scale Options
            this.CustomScale = Settings.Default.RecorderChart_CustomScale;
            this.XAxisUnit = (XAxisUnits)Convert.ToInt16(Settings.Default.RecorderChart_XAxisUnit);
            this.YAxisLowLimit = Settings.Default.RecorderChart_YAxisLowLimit;
            this.YAxisHighLimit = Settings.Default.RecorderChart_YAxisHighLimit;
            this.YAxisLimitsAutomatic = Convert.ToBoolean(Settings.Default.RecorderChart_YAxisLimitsAutomatic);
            this.YAxisLowLimit = Settings.Default.RecorderChart_YAxisLowLimit;
            // Style and Design Options
             this.ChartStyle = (ChartStyle)Convert.ToInt16(Settings.Default.RecorderChart_Style);
             this.YAxisName = Settings.Default.RecorderChart_YAxisName;
             this.Title = Settings.Default.RecorderChart_Title;
             this.CustomName = Settings.Default.RecorderChart_CustomName;
            // CSV Export
             this.SaveStyle = (SaveStyles)Convert.ToInt16(Settings.Default.RecorderChart_SaveStyle);
             this.ShowLegend = Convert.ToBoolean(Settings.Default.RecorderChart_ShowLegend);
             RecorderChartFactory.MainChart.CSVconfig.DecimalSymbol = (ZedGraphControlSaveDataAsCSV.DecimalSeperator)Convert.ToInt16(Settings.Default.FileRecorder_DecimalSymbol);
             // Empty stored separators leave the current CSV separators in place.
             if (Settings.Default.FileRecorder_EntrySeparator.Length > 0)
             {
                 RecorderChartFactory.MainChart.CSVconfig.EntrySeparator = Settings.Default.FileRecorder_EntrySeparator;
             }
             if (Settings.Default.FileRecorder_TextSeparator.Length > 0)
             {
                 RecorderChartFactory.MainChart.CSVconfig.TextSeparator = Settings.Default.FileRecorder_TextSeparator;
             }
             RecorderChartFactory.MainChart.CSVconfig.SplitFile = Settings.Default.FileRecorder_SplitFile;
             RecorderChartFactory.MainChart.CSVconfig.SplitMaxSampleCount = Settings.Default.FileRecorder_SplitMaxSampleCount;
             RecorderChartFactory.MainChart.CSVconfig.SaveStyle = (ZedGraphControlSaveDataAsCSV.SaveStyles)Convert.ToInt16(Settings.Default.RecorderChart_SaveStyle);
        }

        /// <summary>
        /// Persists MainChart's values, not this instance's; only RecorderChart_ keys are written,
        /// and Save stores them so the next Reload sees them.
        /// </summary>
        public void SaveProperties()
        {
            // Display Options
            Settings.Default.RecorderChart_Grid = RecorderChartFactory.MainChart.Grid;
            // Scale Options
            Settings.Default.RecorderChart_CustomScale = RecorderChartFactory.MainChart.CustomScale;
            Settings.Default.RecorderChart_XAxisUnit = Convert.ToInt16(RecorderChartFactory.MainChart.XAxisUnit);
            Settings.Default.RecorderChart_YAxisHighLimit = RecorderChartFactory.MainChart.YAxisHighLimit;
            Settings.Default.RecorderChart_YAxisLimitsAutomatic = RecorderChartFactory.MainChart.YAxisLimitsAutomatic;
            Settings.Default.RecorderChart_YAxisLowLimit = RecorderChartFactory.MainChart.YAxisLowLimit;
            // Style & Design Options
            Settings.Default.RecorderChart_Style = Convert.ToInt16(RecorderChartFactory.MainChart.ChartStyle);
            Settings.Default.RecorderChart_YAxisName = RecorderChartFactory.MainChart.YAxisName;
            Settings.Default.RecorderChart_Title = RecorderChartFactory.MainChart.Title;
            Settings.Default.RecorderChart_CustomName = RecorderChartFactory.MainChart.CustomName;
            // CSV Export
            Settings.Default.RecorderChart_ShowLegend = RecorderChartFactory.MainChart.ShowLegend;
            Settings.Default.RecorderChart_SaveStyle = Convert.ToInt16(RecorderChartFactory.MainChart.SaveStyle);
            Settings.Default.Save();
        }

        #endregion

		#region Buffer Overview Update

        /// <summary>
        /// A trigger matters only in single-shot mode. Clearing recording makes the next
        /// UpdateChart stop scrolling triggeredScrolling and show the history buttons; subscribers
        /// are then notified.
        /// </summary>
        private void triggeredScrolling_TriggerEventDetected()
        {
            if (singleShot)
            {
                recording = false;
                triggerEventDetected.Invoke();
            }
        }

		#endregion

        #region Read Window Options

        /// <summary>
        /// Rebuilds the combo list for the given mode. Recording uses the fixed list and restores
        /// the remembered index. History saves the current index first, then lists the fixed sizes
        /// up to SampleCount plus one entry for the whole buffer.
        /// </summary>
        private void UpdateReadWindowSizes(bool newRecordingState)
        {
            int selectedIndex = toolStripComboBoxWindowSize.SelectedIndex;

            string[] tempWindowSizes = null;
            if (newRecordingState)
            {
                tempWindowSizes = allReadWindowSizesStr;
                selectedIndex = this.lastReadWindowSelectionRecording;
            }
            else
            {
                this.lastReadWindowSelectionRecording = selectedIndex;

                int i = 0;
                List<string> tempWindowSizesList = new List<string>();
                tempWindowSizesList.Add(allReadWindowSizesStr[i]);
                // The list stops at the first size above SampleCount. Example: count 750 adds 20
                // through 500, stops at 1000, then adds "750 Samples", 7 entries in all.
                for(i = 1; i < allReadWindowSizes.Length; i++)
                {
                    if((ulong)allReadWindowSizes[i] > this.historyScrolling.SampleCount)
                    {
                        i--;
                        break;
                    }
                    
                    tempWindowSizesList.Add(allReadWindowSizesStr[i]);
                }

                // The final entry is the whole buffer; ReadWindowSizeFromComboBox maps the last
                // index to SampleCount.
                if(this.historyScrolling.SampleCount > 0)
                    tempWindowSizesList.Add(this.historyScrolling.SampleCount.ToString() + " Samples");
                
                tempWindowSizes = tempWindowSizesList.ToArray();
            }
            
            // When setting SelectedIndex below changes the index, SelectedIndexChanged fires and
            // passes the new size to every signal.
            toolStripComboBoxWindowSize.Items.Clear();
            toolStripComboBoxWindowSize.Items.AddRange(tempWindowSizes);
            // A remembered index past the new list falls back to the last entry, e.g. 6 with 4
            // entries becomes 3.
            if(selectedIndex < tempWindowSizes.Length)
                toolStripComboBoxWindowSize.SelectedIndex = selectedIndex;
            else
                toolStripComboBoxWindowSize.SelectedIndex = tempWindowSizes.Length - 1;
            
        }

        /// <summary>
        /// Sets the tool strip components to the correct visible state. The selection of some time
        /// window is only possible in history mode.
        /// </summary>
        private void UpdateToolStrip()
        {
            // The overview is redrawn before the scroll buttons are shown or hidden.
            this.UpdateDataOverview();

            // set tool strip scrolling component visibility
	        this.toolStripButtonNextPage.Visible = !this.recording;
	        this.toolStripButtonNextSmp.Visible = !this.recording;
	        this.toolStripButtonPrevPage.Visible = !this.recording;
            this.toolStripButtonPrevSmp.Visible = !this.recording;
        }
        #endregion

        /// <summary>
        /// Called to refresh the display. While recording it first advances the triggered window,
        /// then copies signal styles onto the curves; AxisChange recomputes the scales before
        /// Invalidate repaints.
        /// </summary>
        public void UpdateChart()
        {
		    if(this.recording)
                this.triggeredScrolling.Scroll();

            UpdateCurveStyles();
	        UpdateYAxis();
	        UpdateXAxis();

            this.zg1.AxisChange();
	        zg1.Invalidate();
	        this.UpdateToolStrip();
        }

        private void UpdateYAxis()
        {
        }
        private void UpdateXAxis()
        {            
        }

        #region Public Functions

        /// <summary>
        /// A signal already charted is ignored. ForwardStep draws each value as a flat step up to
        /// the next sample. The new signal takes historyScrolling's window size, not the combo's
        /// value.
        /// </summary>
        public void AddSignal(ITreeSignal signal)
        {
            if (signals.ContainsKey(signal))
                return;

            ZedGraphSignal graphSignal = new ZedGraphSignal(signal);
            LineItem lineItem = myPane.AddCurve(signal.DisplayName, graphSignal, signal.LineColor, (SymbolType)signal.SymbolType);
            lineItem.Line.IsVisible=signal.LineVisible;
            lineItem.Line.StepType = StepType.ForwardStep;
            // The curve is tagged with the signal's ID so the signal can be found from the curve.
            lineItem.Tag = signal.SignalID;
            lineItem.Line.Width = signal.Width;
            signals.Add(signal, lineItem);
            signal.IsInChart = true;
            signal.ReadWindow.Size = this.historyScrolling.ReadWindowSize;
        }

        /// <summary>
        /// Does nothing if the signal is not charted; otherwise it removes both the curve and the
        /// dictionary entry.
        /// </summary>
        public void RemoveSignal(ITreeSignal signal)
        {
            if (!signals.ContainsKey(signal))
                return;

            myPane.CurveList.Remove(signals[signal]);
            signals.Remove(signal);
            signal.IsInChart = false;
        }

        /// <summary>
        /// The keys are copied first because RemoveSignal changes the dictionary, which cannot be
        /// changed while a foreach runs over it. The copy has the same length, so walking back from
        /// Count - 1 visits each entry once.
        /// </summary>
        public void RemoveAllSignals()
        {
            List<ITreeSignal> items = new List<ITreeSignal>();

            foreach (KeyValuePair<ITreeSignal, LineItem> pair in signals)
            {
                items.Add(pair.Key);
                pair.Key.IsInChart = false;
            }

            for (int i = signals.Count - 1; i > -1; i--)
                RemoveSignal(items[i]);
        }
        #endregion

        #region Auxiliaries

        /// <summary>
        /// Copies each signal's current colour, name, symbol, line visibility and width onto its
        /// curve on every UpdateChart, so changes made in the tree show on the next refresh.
        /// </summary>
        private void UpdateCurveStyles()
        {
            foreach (ITreeSignal signal in signals.Keys)
            {
                LineItem lineItem = signals[signal];
                lineItem.Color = signal.LineColor;
                lineItem.Label.Text = signal.DisplayName;
                // A new Symbol is built on every call, so the marker always matches the current
                // colour and type.
                lineItem.Symbol = new Symbol((SymbolType)signal.SymbolType, signal.LineColor);
                lineItem.Line.IsVisible = signal.LineVisible;
                lineItem.Line.Width = signal.Width;
                // Add unit if available
                if (signal.Unit.Length > 0)
                {
                    // A unit is added in brackets, giving a label like "name [unit]".
                    lineItem.Label.Text = signal.DisplayName + " [" + signal.Unit + "]";
                }
                else
                {
                    lineItem.Label.Text = signal.DisplayName;
                }
            }
        }

    
	    #endregion

        #region ITabPage Members

        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Passes the chosen size to every charted signal; any exception is posted to the message
        /// log and not passed on.
        /// </summary>
        private void toolStripComboBoxWindowSize_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                int selectedWindowSize = this.ReadWindowSizeFromComboBox;
                foreach (ITreeSignal signal in signals.Keys)
                    signal.ReadWindow.Size = selectedWindowSize;
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        /// <summary>
        /// While recording, the combo index goes straight into allReadWindowSizes. In history mode
        /// the last entry means the whole buffer: SampleCount, or 10 if that is zero. Example:
        /// count 750 with 7 entries, index 6 gives 750 and index 3 gives 100.
        /// </summary>
        private int ReadWindowSizeFromComboBox
        {
            get{
                    if(this.recording == true)
                        return allReadWindowSizes[toolStripComboBoxWindowSize.SelectedIndex];
                    else
                    {
                        if(toolStripComboBoxWindowSize.SelectedIndex == (toolStripComboBoxWindowSize.Items.Count - 1))
                        {
                            if((int)this.historyScrolling.SampleCount > 0)
                                return (int)this.historyScrolling.SampleCount;
                            else
                                return allReadWindowSizes[0];
                        }
                        else
                            return allReadWindowSizes[toolStripComboBoxWindowSize.SelectedIndex];
                    }
            }
        }

        /// <summary>
        /// Switches the combo to the recording list; the trigger handler reads singleShot to decide
        /// whether a trigger stops recording.
        /// </summary>
        public void StartRecording(bool singleShot)
        {
            this.recording = true;
            this.singleShot = singleShot;
            this.UpdateReadWindowSizes(this.recording);
        }

        /// <summary>
        /// Switches the combo back to the history list, built from the current SampleCount.
        /// </summary>
        public void StopRecording()
        {
            this.recording = false;
            this.UpdateReadWindowSizes(this.recording);
        }

        /// <summary>
        /// Fast forward scrolls in history mode throw the saved data buffer.
        /// </summary>
        private void toolStripButtonNextPage_Click(object sender, EventArgs e)
        {
            // Moves a quarter of the window per click, e.g. 250 samples for a 1000-sample window.
            historyScrolling.ScrollSampleForward(ReadWindowSizeFromComboBox/4);
        }

        /// <summary>
        /// Fast reverse scrolls in history mode throw the saved data buffer.
        /// </summary>
        private void toolStripButtonPrevPage_Click(object sender, EventArgs e)
        {
            historyScrolling.ScrollSampleBackward(ReadWindowSizeFromComboBox / 4);
        }

        /// <summary>
        /// A sample forward is the smallest scrolling step in history mode.
        /// </summary>
        private void toolStripButtonNextSmp_Click(object sender, EventArgs e)
        {
            // A sixteenth of the window, at least one sample: 1000 gives 62, and 10 gives 0,
            // raised to 1.
            int scrollSize = ReadWindowSizeFromComboBox / 16;
            
            if(scrollSize < 1)
                scrollSize = 1;

             historyScrolling.ScrollSampleForward(scrollSize);
        }

        /// <summary>
        /// A sample backward is the smallest reverse scrolling step in history mode.
        /// </summary>
        private void toolStripButtonPrevSmp_Click(object sender, EventArgs e)
        {
            // Same step size as NextSmp, in the other direction.
            int scrollSize = ReadWindowSizeFromComboBox / 16;

            if(scrollSize < 1)
                scrollSize = 1;

            historyScrolling.ScrollSampleBackward(scrollSize);
        }

        /// <summary>
        /// Sub-signals are checked first. The dropped item gets a chart node in the project tree
        /// through ProjectTreeFactory, and that node's Signal is charted; AddSignal ignores a
        /// signal already shown.
        /// </summary>
        private void zg1_DragDrop(object sender, DragEventArgs e)
        {
            IDataObject data = e.Data;
            TreeSubSignal signal = data.GetData(typeof(TreeSubSignal)) as TreeSubSignal;
            if (signal != null)
            {
                ChartSubSignalTreeNode SubSignalNode = ProjectTreeFactory.AddChartSubSignalNode(signal.DeviceSNR, signal.SignalID, signal.SubIndex);
                this.AddSignal(SubSignalNode.Signal);
            }
            else
            {
                TreeSignal Signal = data.GetData(typeof(TreeSignal)) as TreeSignal;
                if (Signal != null)
                {
                    ChartSignalTreeNode SignalNode = ProjectTreeFactory.AddChartSignalNode(Signal.DeviceSNR, Signal.SignalID);
                    this.AddSignal(SignalNode.Signal);
                }
            }
        }

        /// <summary>
        /// Only TreeSignal and TreeSubSignal data is accepted, so any other drop shows no effect
        /// and DragDrop is not raised for it.
        /// </summary>
        private void zg1_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(TreeSignal)) || e.Data.GetDataPresent(typeof(TreeSubSignal)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter recolours the pane for the chosen style. The toolbar button then shows the
        /// other style's image and tooltip, so clicking it offers the switch. A value matching
        /// neither case still gets stored and passed on.
        /// </summary>
        public ChartStyle ChartStyle
        {
            get { return chartStyle; }
            set
            {

                switch (value)
                {
                    case ChartStyle.Oscilloscope:
                        // Pane Config
                        myPane.Fill.Color = Color.FromArgb(255, 45, 45, 45);
                        myPane.XAxis.MajorGrid.Color = Color.FromArgb(255, 105, 105, 105);
                        myPane.YAxis.MajorGrid.Color = Color.FromArgb(255, 105, 105, 105);
                        myPane.Legend.Fill.Color = Color.Black;
                        myPane.Legend.Fill.Brush = new SolidBrush(Color.Black);
                        myPane.Legend.FontSpec.FontColor = Color.White;
                        myPane.XAxis.Title.FontSpec.FontColor = Color.White;
                        myPane.YAxis.Title.FontSpec.FontColor = Color.White;
                        myPane.XAxis.Scale.FontSpec.FontColor = Color.White;
                        myPane.YAxis.Scale.FontSpec.FontColor = Color.White;
                        myPane.Chart.Border.Color = Color.White;
                        myPane.Chart.Fill.Brush = new SolidBrush(Color.Black);
                        myPane.Chart.Fill.Color = Color.Black;
                        myPane.Title.FontSpec.FontColor = Color.White;
                        myPane.XAxis.Color = Color.White;
                        myPane.YAxis.Color = Color.White;
                        toolStripButtonChartStyle.Image = imageListChartStyle.Images[7];
                        toolStripButtonChartStyle.ToolTipText = "Set printable chart style";
                        break;

                    case ChartStyle.Printable:
                        // Pane Config
                        myPane.Fill.Color = Color.White;
                        myPane.XAxis.MajorGrid.Color = Color.Black;
                        myPane.YAxis.MajorGrid.Color = Color.Black;
                        myPane.Legend.Fill.Color = Color.White;
                        myPane.Legend.Fill.Brush = new SolidBrush(Color.White);
                        myPane.Legend.FontSpec.FontColor = Color.Black;
                        myPane.XAxis.Title.FontSpec.FontColor = Color.Black;
                        myPane.YAxis.Title.FontSpec.FontColor = Color.Black;
                        myPane.XAxis.Scale.FontSpec.FontColor = Color.Black;
                        myPane.YAxis.Scale.FontSpec.FontColor = Color.Black;
                        myPane.Chart.Border.Color = Color.Black;
                        myPane.Chart.Fill.Brush = new SolidBrush(Color.White);
                        myPane.Chart.Fill.Color = Color.White;
                        myPane.Title.FontSpec.FontColor = Color.Black;
                        myPane.XAxis.Color = Color.Black;
                        myPane.YAxis.Color = Color.Black;
                        toolStripButtonChartStyle.Image = imageListChartStyle.Images[6];
                        toolStripButtonChartStyle.ToolTipText = "Set oscilloscope chart style";
                        break;
                }
                chartStyle = value;
                // Converted by numeric value into the CSV config's own enum.
                CSVconfig.ChartStyle = (ZedGraphControlSaveDataAsCSV.ChartStyles)value;
            }
        }

        /// <summary>
        /// Changes the X-axis title only while the unit is Custom_time; otherwise the name is kept
        /// for when XAxisUnit switches to it.
        /// </summary>
        public String CustomName
        {
            get { return customName; }
            set
            {
                if (this.XAxisUnit == XAxisUnits.Custom_time)
                {
                    myPane.XAxis.Title.Text = value;
                }
                customName = value;
            }
        }

        public String Title
        {
            get { return myPane.Title.Text; }
            set { myPane.Title.Text = value; }
        }

        public String YAxisName
        {
            get { return myPane.YAxis.Title.Text; }
            set { myPane.YAxis.Title.Text = value; }
        }

        /// <summary>
        /// Zero is ignored and the previous scale kept.
        /// </summary>
        public double CustomScale
        {
            get { return customScale; }
            set
            {
                if (value != 0)
                {
                    customScale = value;
                }
            }
        }

        public SaveStyles SaveStyle
        {
            get { return saveStyle; }
            set 
            { 
                saveStyle = value;
                CSVconfig.SaveStyle = (ZedGraphControlSaveDataAsCSV.SaveStyles)value;
            }
        }

        public bool Grid
        {
            get { return myPane.XAxis.MajorGrid.IsVisible; }
            set 
            { 
                myPane.XAxis.MajorGrid.IsVisible = value;
                myPane.YAxis.MajorGrid.IsVisible = value; 
            }
        }

        public bool ShowLegend
        {
            get { return myPane.Legend.IsVisible; }
            set{ myPane.Legend.IsVisible = value; }
        }

        /// <summary>
        /// True hands both Y-axis ends back to ZedGraph's automatic scaling; false fixes them to
        /// the stored limits.
        /// </summary>
        public Boolean YAxisLimitsAutomatic
        {
            get { return yAxisLimitsAutomatic; }
            set
            {
                if (value)
                {
                    zg1.GraphPane.YAxis.Scale.MinAuto = true;
                    zg1.GraphPane.YAxis.Scale.MaxAuto = true;
                }
                else
                {
                    zg1.GraphPane.YAxis.Scale.Min = this.yAxisLowLimit;
                    zg1.GraphPane.YAxis.Scale.Max = this.yAxisHighLimit;
                }
                this.yAxisLimitsAutomatic = value;
            }

        }

        /// <summary>
        /// Rejects values not below the high limit, e.g. 1200 while high is 1000; this is why
        /// OpenProperties sets the low limit twice.
        /// </summary>
        public double YAxisLowLimit
        {
            get { return yAxisLowLimit; }
            set
            {
                if (value < yAxisHighLimit)
                {
                    this.yAxisLowLimit = value;
                    if (this.yAxisLimitsAutomatic == false)
                        zg1.GraphPane.YAxis.Scale.Min = value;
                }
            }
        }

        /// <summary>
        /// Rejects values not above the low limit; the pane changes only while manual limits are in
        /// use.
        /// </summary>
        public double YAxisHighLimit
        {
            get { return yAxisHighLimit; }
            set
            {
                if (value > yAxisLowLimit)
                {
                    this.yAxisHighLimit = value;
                    if (this.yAxisLimitsAutomatic == false)
                        zg1.GraphPane.YAxis.Scale.Max = value;
                }
            }  
        }

        /// <summary>
        /// Custom_time uses CustomName as the axis title; every other unit uses "Time [s]".
        /// </summary>
        public XAxisUnits XAxisUnit
        {
            get { return xAxisUnit; }
            set
            {
                if (value == XAxisUnits.Custom_time)
                {
                    myPane.XAxis.Title.Text = this.CustomName;
                }
                else
                {
                    myPane.XAxis.Title.Text = "Time [s]";
                }
                xAxisUnit = value;
            }
        }

        /// <summary>
        /// The CSV export settings held by zg1; ChartStyle and SaveStyle write into them.
        /// </summary>
        public ZedGraphControlSaveDataAsCSV CSVconfig
        {
            get { return zg1.csvConfig;}
        }
        #endregion

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.UpdateDataOverview(); 
        }

        /// <summary>
        /// Only in history mode: the click's x position becomes a percentage, which sets the window
        /// start. Example: clicking 30 px into a 100 px bar with 2000 samples gives start 600.
        /// </summary>
        private void toolStripProgressBarBuffer_Click(object sender, EventArgs e)
        {
            if (recording == false)
            {
                ulong buttondPosInPercent  = (ulong)((e as MouseEventArgs).X * PROGRESSBAR_MAXVALUE / this.toolStripProgressBarBuffer.Width);
                this.historyScrolling.ReadWindowStartPosition = (this.historyScrolling.SampleCount * buttondPosInPercent) / PROGRESSBAR_MAXVALUE;
            }
        }

        /// <summary>
        /// The overlay sits outside the toolstrip, so it has to be repositioned when the strip
        /// resizes.
        /// </summary>
        private void toolStripHistory_SizeChanged(object sender, EventArgs e)
        {
            this.UpdateDataOverview();
        }

        /// <summary>
        /// UpdateDataOverview returns early while the strip is hidden, so it runs again here once
        /// visibility changes.
        /// </summary>
        private void toolStripHistory_VisibleChanged(object sender, EventArgs e)
        {
            this.UpdateDataOverview();
        }

        /// <summary>
        /// A linear search for the signal drawn by the given curve; returns null when no signal
        /// matches.
        /// </summary>
        private ITreeSignal GetSignalFromLineItem(LineItem lineItem)
        {
            foreach (KeyValuePair<ITreeSignal, LineItem> pair in signals)
            {
                if (pair.Value == lineItem)
                    return pair.Key;
            }
            return null;
        }

        
        /// <summary>
        /// Oscilloscope switches to Printable; any other style switches to Oscilloscope.
        /// </summary>
        private void toolStripButtonChartStyle_Click(object sender, EventArgs e)
        {
            if (this.ChartStyle == ChartStyle.Oscilloscope)
            {
                this.ChartStyle = ChartStyle.Printable;
            }
            else
            {
                this.ChartStyle = ChartStyle.Oscilloscope;
            }
        }
    }
}
