/*
 * Main window of a device recording tool. It connects the project tree, property grid, chart and
 * file recorder through static factory classes in the constructor, then uses three trigger buttons
 * and one state field to start and stop recording across devices, chart and file recorder
 * together. A 500 ms timer pushes edited device properties, scans for new devices, redraws the
 * chart and feeds the file recorder. Selecting a tree node shows its properties and the tab pages
 * it lists. Load opens stored chart and file recorder properties, FormClosing stops recording and
 * closes devices, and FormClosed saves the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using FenreVan.Controls;
using FenreVan.Controls.FileRecorder;
using FenreVan.Controls.ProjectTree;
using FenreVan.Controls.RecorderChart;
using FenreVan.MessageLog;
using FenreVan.PropertyGrid;
using FenreVan.SPIToolkit;

namespace FenreVan
{
  /// <summary>
  /// The factories assigned in the constructor hold the shared objects, so the tick handler and
  /// menu handlers reach the tree, chart and file recorder through them rather than through fields
  /// of this form.
  /// </summary>
  public class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Counted in timer ticks, not seconds. With the 500 ms refresh interval, a device scan runs
    /// every third tick, which is about every 1.5 s.
    /// </summary>
    const int DEVICE_REFRESH_TIMEOUT_s = 3;
    /// <summary>
    /// Single is reachable only through singleShotCommand, which the designer hides, and through
    /// the chart's trigger path.
    /// </summary>
    private enum TrigButtonState {Continuous, Single, Stop};

    #region designer fields ...

    /// <summary>
    /// Owns the two image lists and the refresh timer, which Dispose releases together.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStrip mainToolStrip;
    private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
    private System.Windows.Forms.ToolStripMenuItem exitCommand;
    private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
    private System.Windows.Forms.ToolStripMenuItem updateFirmwareCommand;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton startTriggerCommand;
    private System.Windows.Forms.ToolStripButton singleShotCommand;
    private System.Windows.Forms.ToolStripButton stopTriggerCommand;
    private System.Windows.Forms.ImageList recorderImageList;
    private FenreVan.MessageLog.MessageControl messageControl1;
    private FenreVan.PropertyGrid.PropertyGridControl propertyGridControl1;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.SplitContainer splitContainer3;
    private System.Windows.Forms.TabControl tabControl;
    private FenreVan.Controls.Welcome welcomeControl;
    private System.Windows.Forms.Timer timerRefresh;
    private System.Windows.Forms.TabPage tabPageWelcome;
    private System.Windows.Forms.TabPage tabPageChart;
    private System.Windows.Forms.TabPage tabPageAout;
    private System.Windows.Forms.TabPage tabPageSPI;
    private FenreVan.Controls.ProjectTree.ProjectTreeControl projectTreeControl1;
    private System.Windows.Forms.ToolStripButton toolStripButtonAddTest;
    private System.Windows.Forms.ToolStripMenuItem saveConfigurationToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem freeSampleMemoryToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openConfigurationToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private FenreVan.Controls.RecorderChart.RecorderChartControl chartControl;
    private System.Windows.Forms.ImageList treeViewImageList;
    /// <summary>
    /// Created once in the constructor and reused for each firmware update, so the dialog keeps its
    /// state between openings.
    /// </summary>
    private SerialLoaderForm serialLoader;

    #endregion

    #region properties ...

    /// <summary>
    /// The assembly must carry an AssemblyTitleAttribute, because the cast result is dereferenced
    /// directly.
    /// </summary>
    private string APP_TITLE = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title;

    private string AppVersion
    {
      get
      {
        int vMajor = Assembly.GetExecutingAssembly().GetName().Version.Major;
        int vMinor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
        int vBuild = Assembly.GetExecutingAssembly().GetName().Version.Build;
        return vMajor + "." + vMinor + "." + vBuild;
      }
    }

    /// <summary>
    /// Maps the ID of a page's ITabPage control to its page. A page removed from tabControl stays
    /// referenced here, so UpdateWorkingZone can add the same instance back later.
    /// </summary>
    Dictionary<Guid, TabPage> workingPanels;

    // Device refresh
    private bool deviceScanEnabled;
    /// <summary>
    /// Consecutive failed device scans, read by RefreshDeviceTreeNodes to decide when to give up.
    /// </summary>
    private int scanTries;
    /// <summary>
    /// Ticks since the last scan, compared with DEVICE_REFRESH_TIMEOUT_s.
    /// </summary>
    private int refreshCycleCount;

    /// <summary>
    /// The current recording mode. Start, single shot, stop, the trigger event and IsRecording all
    /// branch on it.
    /// </summary>
    TrigButtonState triggerButtonState;
    /// <summary>
    /// Tells StartRecording whether to start the file recorder too. It is set only after a failed
    /// file recorder start and cleared by stop and by a successful start.
    /// </summary>
    bool startFileRecorder;
    
    /// <summary>
    /// Object shown in the property grid when the chart is entered or clicked.
    /// </summary>
    FenreVan.Controls.RecorderChart.RecorderChartProperties chartProperties;

    #endregion


    #region constructor and form control

    /// <summary>
    /// The timer is enabled inside InitializeComponent, but a WinForms timer ticks only through the
    /// message loop, so every factory assignment below is done before the first tick reads them.
    /// </summary>
    public MainForm()
    {
      InitializeComponent();

      // define application title
      this.Text = APP_TITLE + " " + AppVersion;
      // Goes to the shared message log, which messageControl1 shows and saves on close.
      MsgLog.PostMessage(EnumMessageType.Message, "Welcome to FenreVan " + AppVersion, "");

      // initialize workspace
      InitializeWorkingPanels();

      // start scanning for new devices
      deviceScanEnabled = true;
      // Scanning starts with zero failures and an empty tick count, so the first scan runs on the
      // third tick.
      scanTries = 0;
      refreshCycleCount = 0;

      // setup project tree control
      ProjectTreeFactory.ProjectTree = projectTreeControl1;
      // Must be set before the handlers are attached and before any tick, because
      // RefreshDeviceProperties and UpdateWorkingZone read ProjectTree.Selected through this
      // property.
      ProjectTreeFactory.ProjectTree.OnSelectionChanged += new ProjectTreeEventHandler(ceTreeView_OnSelectionChanged);
      ProjectTreeFactory.ProjectTree.OnBeforeSelectionChanged += new ProjectTreeEventHandler(ceTreeView_OnBeforeSelectionChanged);

      // setup SerialLoaderForm
      serialLoader = new SerialLoaderForm();

      // reconnect working panel
      ReconnectWorkingPanels();

      // setup device factory
      STKDeviceFactory.NewDeviceDetected += new NewDeviceEvent(STKDeviceFactory_NewDeviceDetected);

      // DXPropertyGrid
      DXPropertyGrid.PropertyGridService = this.propertyGridControl1;

      // ChartFactory
      RecorderChartFactory.MainChart = chartControl;
      // A separate properties object rather than the chart control itself is handed to the
      // property grid.
      chartProperties = new RecorderChartProperties();
      // Lets a detected trigger end a single shot recording.
      chartControl.TriggerEventDetected += new TriggerEvent(chartControl_TriggerEventDetected);

      // Start button states..
      UpdateTriggerButtons(TrigButtonState.Stop);
      // Recording starts in Stop, so the file recorder is not pending.
      startFileRecorder = false;
    }

    /// <summary>
    /// Eventhandler for the welcome control
    /// </summary>
    private void welcomeControl_openConfiguration_Click(object sender, EventArgs e)
    {
      // Routed through the menu handler so its exception logging also applies to this button.
      openConfigurationToolStripMenuItem_Click(sender, e);
    }

    #endregion

    #region ProjectTree events

    private void dxChartControl1_OnDropSignal(string chartNameId, string fullSignalId)
    {
    }

    private void STKDeviceFactory_NewDeviceDetected(ISTKDevice device)
    {
      // Each detected device gets a tree node keyed by its serial number.
      ProjectTreeFactory.AddDeviceTreeNode(device.DeviceSNR);
    }

    void ceTreeView_OnBeforeSelectionChanged(TreeNode treeNode)
    {
    }

    void ceTreeView_OnSelectionChanged(TreeNode treeNode)
    {
      // Shows the new node's properties first, then rebuilds the tab pages for it.
      DXPropertyGrid.SelectObject(ProjectTreeFactory.ProjectTree.Selected.GetProperties());
      UpdateWorkingZone();
    }

    #endregion

    #region Tab Page behavior...

    /// <summary>
    /// Returns the ID a page is matched by in AssociatedDockingPanels and workingPanels.
    /// </summary>
    private Guid PageID(TabPage page)
    {
      // Fallback ID for pages whose first control is not an ITabPage, such as the empty Aout and
      // SPI pages. Such pages stay visible only if the selected node lists this ID.
      Guid id = new Guid("{4D6EB5AD-5B6F-4C6A-A994-B6F29A988B2B}");

      // Only the first child control is checked. A page whose ITabPage sits at a later index gets
      // the fallback ID.
      if (page.Controls.Count >= 1 && page.Controls[0] is ITabPage)
        id = (page.Controls[0] as ITabPage).ID;

      return id;
    }

    /// <summary>
    /// Makes the tabs match the selected node in two passes: first it drops pages the node does not
    /// list, then it re-adds listed pages from workingPanels that are missing. Example: if the node
    /// lists only the chart ID, Welcome, Aout and SPI are removed and the Chart page stays or comes
    /// back.
    /// </summary>
    public void UpdateWorkingZone()
    {
      List<TabPage> remove = new List<TabPage>();

      // remove every page not associated with the selected node...
      foreach (TabPage page in tabControl.TabPages)
      {
        // Selected must be non-null here. Pages are removed in a second loop because TabPages
        // cannot change while being enumerated.
        if (!ProjectTreeFactory.ProjectTree.Selected.AssociatedDockingPanels.ContainsKey(PageID(page)))
        {
          remove.Add(page);
        }
      }
      foreach (TabPage page in remove)
      {
        tabControl.TabPages.Remove(page);
      }

      // Adding in dictionary order of AssociatedDockingPanels sets the order of re-added tabs
      // after those still present.
      foreach (var panel in ProjectTreeFactory.ProjectTree.Selected.AssociatedDockingPanels)
      {
        TabPage page;
        // Only the welcome and chart pages are registered, so other associated panel IDs leave
        // page null and are skipped.
        workingPanels.TryGetValue(panel.Key, out page);
        // The Contains check keeps a page that survived the first pass from being added twice.
        if (page != null && !tabControl.TabPages.Contains(page))
          tabControl.TabPages.Add(page);
      }
    }

    /// <summary>
    /// Keys are the IDs the designer assigns to welcomeControl and chartControl, the same values
    /// PageID reads from those pages.
    /// </summary>
    private void InitializeWorkingPanels()
    {
      workingPanels = new Dictionary<Guid, TabPage>();
      workingPanels.Add(welcomeControl.ID, tabPageWelcome);
      workingPanels.Add(chartControl.ID, tabPageChart);
    }

    private void ReconnectWorkingPanels()
    {
    }

    #endregion

    #region shutdown/cleanup ...
    /// <summary>
    /// Runs twice on Exit, because Close raises FormClosing, which calls it again. Stopping the
    /// timer and CloseAll must therefore tolerate a repeat call.
    /// </summary>
    private void CleanUp()
    {
      // One try covers all three steps, so an exception in an earlier step skips the later ones.
      // The timer stops first so that no tick runs against devices that are closing.
      try
      {
        timerRefresh.Stop();
        // Writes the samples still pending and closes the CSV before the devices close.
        FileRecorderFactory.MainFileRecorder.StopRecording();
        STKDeviceFactory.CloseAll();
      }
      catch (Exception ex)
      { MsgLog.PostException(ex.Message, ex, ""); }
    }

    /// <summary>
    /// Releases the designer components, including the timer and image lists, before the base form
    /// disposes its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// Also reached by the Close call in exitCommand_Click and by closing the window directly, so
    /// device shutdown happens on every close path.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      CleanUp();
    }

    /// <summary>
    /// Only sets the drag effect. Nothing in this handler accepts the data.
    /// </summary>
    private void MainForm_DragOver(object sender, DragEventArgs e)
    {
      // Only TreeSignal payloads can be dropped. Any other data is refused.
      if (e.Data.GetDataPresent(typeof(TreeSignal)))
        e.Effect = DragDropEffects.Move;
      else
        e.Effect = DragDropEffects.None;
    }
    /// <summary>
    /// The image indices follow the key order of recorderImageList: 0/1 start, 2/3 single shot, 4/5
    /// stop, with the odd index being the active image. Reordering that list changes which button
    /// looks active. Freeing sample memory is enabled only in Stop.
    /// </summary>
    private void UpdateTriggerButtons(TrigButtonState state)
    {
      // Single shows the active single shot image and leaves the start button's Checked flag
      // unchanged.
      if (state == TrigButtonState.Single)
      {
        startTriggerCommand.Image = this.recorderImageList.Images[0];
        singleShotCommand.Image = this.recorderImageList.Images[3];
        stopTriggerCommand.Image = this.recorderImageList.Images[4];
        freeSampleMemoryToolStripMenuItem.Enabled = false;
      }
      else if (state == TrigButtonState.Continuous)
      {
        startTriggerCommand.Image = this.recorderImageList.Images[1];
        startTriggerCommand.Checked = true;
        singleShotCommand.Image = this.recorderImageList.Images[2];
        stopTriggerCommand.Image = this.recorderImageList.Images[4];
        freeSampleMemoryToolStripMenuItem.Enabled = false;
      }
      else
      {
        startTriggerCommand.Image = this.recorderImageList.Images[0];
        startTriggerCommand.Checked = false;
        singleShotCommand.Image = this.recorderImageList.Images[2];
        stopTriggerCommand.Image = this.recorderImageList.Images[5];
        freeSampleMemoryToolStripMenuItem.Enabled = true;
      }
      // Every start, stop and trigger handler checks this one field, so it must be set on every
      // state change.
      triggerButtonState = state;
    }

    /// <summary>
    /// Opens the stored properties of both consumers. MainForm_FormClosed saves them again.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
      FileRecorderFactory.MainFileRecorder.OpenProperties();
      RecorderChartFactory.MainChart.OpenProperties();
    }

    /// <summary>
    /// Raised by the chart. In Single mode recording stops and the buttons go back to Stop, so a
    /// later start begins from a clean state.
    /// </summary>
    private void chartControl_TriggerEventDetected()
    {
      // The trigger ends recording only in single-shot mode. In continuous mode the event is
      // ignored and recording keeps running.
      if (triggerButtonState == TrigButtonState.Single)
      {
        StopRecording();
        UpdateTriggerButtons(TrigButtonState.Stop);
      }
    }

    /// <summary>
    /// Errors from any step are logged and the file recorder flag is cleared, but the state set by
    /// UpdateTriggerButtons is kept if the failure came after it.
    /// </summary>
    private void startTriggerCommand_Click(object sender, EventArgs e)
    {
      try
      {
        // Pressing start again while already continuous does nothing. A running single shot is
        // stopped first so devices are not started twice.
        if (triggerButtonState == TrigButtonState.Continuous)
          return;
        if (triggerButtonState == TrigButtonState.Single)
        {
          StopRecording();
        }

        // Device and chart recording start before the file recorder here. On a first press the
        // file recorder therefore starts only through this block, not inside StartRecording.
        StartRecording(false);
        UpdateTriggerButtons(TrigButtonState.Continuous);

        // start also the file recorder if enabled
        if (FileRecorderFactory.MainFileRecorder.ActivateRecorder)
        {
          // A false return leaves startFileRecorder set, so the next StartRecording call starts
          // the file recorder again.
          if(FileRecorderFactory.MainFileRecorder.StartRecording())
            startFileRecorder = false;
          else
            startFileRecorder = true;
        }
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
        startFileRecorder = false;
      }
    }

    /// <summary>
    /// Devices stop first so no new samples arrive while the chart and file recorder finish.
    /// </summary>
    private void StopRecording()
    {
      // stop device recording
      STKDeviceFactory.StopRecording();
      // stop chart recording
      RecorderChartFactory.MainChart.StopRecording();
      // stop FileRecording
      FileRecorderFactory.MainFileRecorder.StopRecording();
    }

    /// <summary>
    /// Buffers and consumers are prepared first, and devices start last. Samples arriving before
    /// the chart or file recorder is ready would otherwise be lost.
    /// </summary>
    private void StartRecording(bool singleShot)
    {
      // reset device data buffers
      STKDeviceFactory.ResetSignalBuffers();
      // reset chart data buffers
      RecorderChartFactory.MainChart.StartRecording(singleShot);
      // reset file recording buffer
      if (startFileRecorder)
        FileRecorderFactory.MainFileRecorder.StartRecording();

      // start device recording last so we get no missed samples
      STKDeviceFactory.StartRecording();
    }

    /// <summary>
    /// Starts a chart single shot. The file recorder is started only when startFileRecorder was
    /// left set by an earlier failed start.
    /// </summary>
    private void singleShotCommand_Click(object sender, EventArgs e)
    {
      try
      {
        if (triggerButtonState == TrigButtonState.Single)
          return;                // We are already single shooting!
        if (triggerButtonState == TrigButtonState.Continuous)
        {
          StopRecording();
        }
        StartRecording(true); // Start a Single Shot
        UpdateTriggerButtons(TrigButtonState.Single);
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    /// <summary>
    /// Works from any state, including Stop, and always ends with the buttons in Stop.
    /// </summary>
    private void stopTriggerCommand_Click(object sender, EventArgs e)
    {
      try
      {
        // stop the file recorder as well
        if (FileRecorderFactory.MainFileRecorder.ActivateRecorder)
        {
          FileRecorderFactory.MainFileRecorder.StopRecording();
          // Cleared so the next StartRecording does not restart the file recorder. StopRecording
          // below stops it a second time.
          startFileRecorder = false;
        }
        StopRecording();
        UpdateTriggerButtons(TrigButtonState.Stop);
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    /// <summary>
    /// The timer is turned back on after ShowDialog returns, whatever the dialog result.
    /// </summary>
    private void updateFirmwareCommand_Click(object sender, EventArgs e)
    {
      try
      {
        // A modal dialog still pumps messages, so timer ticks would keep scanning devices and
        // sending properties while the loader runs.
        timerRefresh.Enabled = false;
        serialLoader.ShowDialog(this);
        timerRefresh.Enabled = true;
      }
      catch(Exception ex)
      { MsgLog.PostException(ex.Message,ex,""); }
    }

    /// <summary>
    /// Example: if the form's ActiveControl is a SplitContainer whose ActiveControl is a text box,
    /// the loop steps form, split container, text box and returns the text box, since a text box is
    /// not a ContainerControl.
    /// </summary>
    public static System.Windows.Forms.Control FindFocusedControl(System.Windows.Forms.Control control)
    {
      // Follows ActiveControl through nested containers to the innermost focused control. Returns
      // null when a container has no active control.
      var container = control as System.Windows.Forms.ContainerControl;
      while (container != null)
      {
        control = container.ActiveControl;
        container = control as System.Windows.Forms.ContainerControl;
      }
      return control;
    }

    /// <summary>
    /// One exception ends the rest of this tick's steps. It is logged, and the next tick runs all
    /// steps again.
    /// </summary>
    private void timerRefresh_Tick(object sender, EventArgs e)
    {
      try
      {
        RefreshDeviceProperties();
        RefreshDeviceTreeNodes();
        RefreshChart();
        // The file recorder is fed from this tick, every 500 ms.
        FileRecorderFactory.MainFileRecorder.RecordSamples();
      }
      catch (Exception ex)
      { MsgLog.PostException(ex.Message, ex, ""); }
    }

    /// <summary>
    /// Called on every tick, whether or not recording runs.
    /// </summary>
    private void RefreshChart()
    {
      RecorderChartFactory.MainChart.UpdateChart();
    }

    /// <summary>
    /// Does nothing unless the selected node is a DeviceTreeNode; a null selection also fails the
    /// is test.
    /// </summary>
    private void RefreshDeviceProperties()
    {
      var deviceNode = ProjectTreeFactory.ProjectTree.Selected;
      if (deviceNode is DeviceTreeNode)
      {
        ISTKDevice device = ((DeviceTreeNode)deviceNode).Device;

        // Refresh the PropertyGrid only if it doesn't have the focus.
        // Otherwise editing the grid isn't possible anymore :-)
        System.Windows.Forms.Control focusedControl = FindFocusedControl(this);
        // Focus on a control inside the grid (its editor, or the button of an open drop-down list)
        // means an edit is in progress. Refreshing then would discard it.
        if (!this.propertyGridControl1.Contains(focusedControl))
          this.propertyGridControl1.Refresh();

        device.SendChangedProperties();                 // Just checks if the properties of the device have changed, and updates
        // the device if necessary.
      }
    }

    /// <summary>
    /// Example with DEVICE_REFRESH_TIMEOUT_s at 3: ticks one and two only count up, tick three
    /// resets the count and scans, and the cycle repeats. Once scanning is off, no scan runs again
    /// until the form is created anew.
    /// </summary>
    private void RefreshDeviceTreeNodes()
    {
      if (deviceScanEnabled)
      {
        refreshCycleCount++;
        // scanTries goes up before the scan and back to zero after a successful one, so it counts
        // consecutive failures. Failures 1 to 3 are silent. The 4th is logged and turns scanning
        // off for the rest of the session.
        if (refreshCycleCount >= DEVICE_REFRESH_TIMEOUT_s)
        {
          refreshCycleCount = 0;
          try
          {
            // scan if we found additional devices
            scanTries++;
            STKDeviceFactory.UpdateDeviceList();
            scanTries = 0;
          }
          catch (Exception ex)
          {
            if (scanTries > 3)
            {
              MsgLog.PostException(ex.Message, ex, "");
              deviceScanEnabled = false;
            }
          }
        }//if (refreshCycleCount ....
      }
    }//RefreshDeviceTreeNodes()

    #region menu tabPages
 
    /// <summary>
    /// CleanUp runs here and again from FormClosing when Close raises it.
    /// </summary>
    private void exitCommand_Click(object sender, EventArgs e)
    {
      try
      {
        CleanUp();
        Close();
      }
      catch (Exception ex)
      { MsgLog.PostException(ex.Message, ex, ""); }
    }

    /// <summary>
    /// The button is hidden in the designer. When stopped it starts continuous recording through
    /// the start handler before test data is added.
    /// </summary>
    private void toolStripButtonAddTest_Click(object sender, EventArgs e)
    {
      // Starts continuous recording only when stopped, so test data added during a recording does
      // not restart it.
      if(!IsRecording())                                                  // ignore start button while recording
        startTriggerCommand_Click(this, null);        // start recording..
      STKDeviceFactory.AddTestData();
    }

    /// <summary>
    /// True in both Continuous and Single.
    /// </summary>
    private bool IsRecording() { return (triggerButtonState != TrigButtonState.Stop); }

    /// <summary>
    /// Any exception from the dialog or loading is logged here instead of ending the application.
    /// </summary>
    private void openConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        openConfiguration();
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    private void saveConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        saveConfiguration();
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    /// <summary>
    /// A cancelled dialog returns before anything is cleared, so the current setup stays in place.
    /// </summary>
    private void openConfiguration()
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "xml files (*.xml)|*.xml";
      dlg.Title = "Open configuration...";
      DialogResult dlgResult = dlg.ShowDialog();
      if (dlgResult != DialogResult.OK) return;

      // Clears the chart and file recorder so that signals from the previous setup are not kept
      // alongside the loaded one.
      RemoveAllSignals();

      // Loads the device tree from the chosen file. The loop below then rebuilds chart and file
      // recorder membership from the flags stored in that tree.
      ProjectTreeFactory.OpenDeviceConfiguration(dlg.FileName);

      // Signals are restored only for devices listed by STKDeviceFactory.DeviceSNRs. A null signal
      // still lets its sub-signals be processed.
      foreach (var snr in STKDeviceFactory.DeviceSNRs)
      {
        ISTKDevice device = STKDeviceFactory.GetDevice(snr);
        foreach (var signalId in device.SignalIDs)
        {
          TreeSignal signal = ProjectTreeFactory.GetSignalFromDeviceRoot(snr, signalId);
          List<TreeSubSignal> subSignals = ProjectTreeFactory.GetSubSignalsFromSignal(snr, signalId);
          if (signal != null)
          {
            if (signal.IsInChart)
            {
              ProjectTreeFactory.AddChartSignalNode(signal.DeviceSNR, signal.SignalID);
              RecorderChartFactory.MainChart.AddSignal(signal);
            }
            if (signal.IsInFileRecorder)
            {
              ProjectTreeFactory.AddFileRecorderSignalNode(signal.DeviceSNR, signal.SignalID);
              FileRecorderFactory.MainFileRecorder.AddSignal(signal);
            }
          }
          foreach (var subSignal in subSignals)
          {
            if (subSignal != null)
            {
              if (subSignal.IsInChart)
              {
                ChartSubSignalTreeNode chartNode = ProjectTreeFactory.AddChartSubSignalNode(subSignal.DeviceSNR, subSignal.SignalID, subSignal.SubIndex);
                // The node's Signal is added to the chart, not the TreeSubSignal read from the
                // tree.
                RecorderChartFactory.MainChart.AddSignal(chartNode.Signal);
              }
              if (subSignal.IsInFileRecorder)
              {
                FileRecorderSubSignalTreeNode fileRecorderNode = ProjectTreeFactory.AddFileRecorderSubSignalNode(subSignal.DeviceSNR, subSignal.SignalID, subSignal.SubIndex);
                FileRecorderFactory.MainFileRecorder.AddSignal(fileRecorderNode.Signal);
              }
            }
          }
        }
      }
      // Expanding and refreshing after all nodes are added shows the loaded configuration at once.
      ProjectTreeFactory.ExpandProjectTree();
      this.propertyGridControl1.Refresh();
    }

    /// <summary>
    /// Only the tree's device configurations are written. Recording state and chart contents are
    /// not part of the file.
    /// </summary>
    private void saveConfiguration()
    {
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.Filter = "xml files (*.xml)|*.xml";
      dlg.Title = "Save configuration as...";
      dlg.OverwritePrompt = true;
      DialogResult dlgResult = dlg.ShowDialog();
      if (dlgResult != DialogResult.OK) return;

      ProjectTreeFactory.SaveAllDeviceConfigurations(dlg.FileName);
    }

    #endregion

    /// <summary>
    /// Tree nodes for chart and file recorder go first, then the consumers' signal lists, and
    /// sub-signal nodes last.
    /// </summary>
    private void RemoveAllSignals()
    {
      ProjectTreeFactory.RemoveAllChartNodes();
      ProjectTreeFactory.RemoveAllFileRecorderNodes();
      RecorderChartFactory.MainChart.RemoveAllSignals();
      FileRecorderFactory.MainFileRecorder.RemoveAllSignals();
      ProjectTreeFactory.RemoveAllSubSignalNodes();
    }

    #region free sample memory ...
    /// <summary>
    /// The menu item is already disabled outside Stop, and this check covers any other caller.
    /// </summary>
    private void freeSampleMemoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Refused while recording, matching the menu item being disabled outside Stop. GC.Collect
      // returns the released buffers right away.
      if (IsRecording())
        return;
      try
      {
        STKDeviceFactory.FreeBufferMemory();
        GC.Collect();
      }
      catch (Exception ex)
      {
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    #endregion

    /// <summary>
    /// Enter, Click and MouseClick all select the same chartProperties object, so the grid shows
    /// chart settings however the chart gains attention.
    /// </summary>
    private void chartControl_Enter(object sender, EventArgs e)
    {
      DXPropertyGrid.SelectObject(chartProperties);
    }

    private void chartControl_Click(object sender, EventArgs e)
    {
      DXPropertyGrid.SelectObject(chartProperties);
    }

    /// <summary>
    /// Without a selection there is nothing to show, and the grid keeps its current object.
    /// </summary>
    private void projectTreeControl1_Enter(object sender, EventArgs e)
    {
      if(ProjectTreeFactory.ProjectTree.Selected != null)
        DXPropertyGrid.SelectObject(ProjectTreeFactory.ProjectTree.Selected.GetProperties());
    }

    private void chartControl_MouseClick(object sender, MouseEventArgs e)
    {
      DXPropertyGrid.SelectObject(chartProperties);
    }

    /// <summary>
    /// Runs after FormClosing's CleanUp. It saves the properties that MainForm_Load opened.
    /// </summary>
    private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Saving happens after CleanUp has stopped recording in FormClosing, so the file recorder
      // and chart are idle when their properties are written.
      FileRecorderFactory.MainFileRecorder.SaveProperties();
      RecorderChartFactory.MainChart.SaveProperties();
      messageControl1.SyncAndSave();
    }

    #region designer layout ...

    /// <summary>
    /// Designer layout: the tree fills the left side, the right side is split into tabs with the
    /// property grid above and the message log below. The refresh timer is enabled at 500 ms here,
    /// and the key order of recorderImageList is what UpdateTriggerButtons indexes.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.mainToolStrip = new System.Windows.Forms.ToolStrip();
      this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
      this.openConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.saveConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.exitCommand = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
      this.updateFirmwareCommand = new System.Windows.Forms.ToolStripMenuItem();
      this.freeSampleMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.startTriggerCommand = new System.Windows.Forms.ToolStripButton();
      this.singleShotCommand = new System.Windows.Forms.ToolStripButton();
      this.stopTriggerCommand = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddTest = new System.Windows.Forms.ToolStripButton();
      this.recorderImageList = new System.Windows.Forms.ImageList(this.components);
      this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this.splitContainer3 = new System.Windows.Forms.SplitContainer();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPageWelcome = new System.Windows.Forms.TabPage();
      this.tabPageChart = new System.Windows.Forms.TabPage();
      this.tabPageAout = new System.Windows.Forms.TabPage();
      this.tabPageSPI = new System.Windows.Forms.TabPage();
      this.timerRefresh = new System.Windows.Forms.Timer(this.components);
      this.projectTreeControl1 = new FenreVan.Controls.ProjectTree.ProjectTreeControl();
      this.welcomeControl = new FenreVan.Controls.Welcome();
      this.chartControl = new FenreVan.Controls.RecorderChart.RecorderChartControl();
      this.propertyGridControl1 = new FenreVan.PropertyGrid.PropertyGridControl();
      this.messageControl1 = new FenreVan.MessageLog.MessageControl();
      this.mainToolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
      this.splitContainer3.Panel1.SuspendLayout();
      this.splitContainer3.Panel2.SuspendLayout();
      this.splitContainer3.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.tabPageWelcome.SuspendLayout();
      this.tabPageChart.SuspendLayout();
      this.SuspendLayout();
      // 
      // mainToolStrip
      // 
      this.mainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripDropDownButton2,
            this.toolStripSeparator1,
            this.startTriggerCommand,
            this.singleShotCommand,
            this.stopTriggerCommand,
            this.toolStripButtonAddTest});
      this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
      this.mainToolStrip.Name = "mainToolStrip";
      this.mainToolStrip.Size = new System.Drawing.Size(1203, 25);
      this.mainToolStrip.TabIndex = 0;
      this.mainToolStrip.Text = "toolStrip1";
      // 
      // toolStripDropDownButton1
      // 
      this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openConfigurationToolStripMenuItem,
            this.saveConfigurationToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitCommand});
      this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
      this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
      this.toolStripDropDownButton1.Size = new System.Drawing.Size(38, 22);
      this.toolStripDropDownButton1.Text = "File";
      // 
      // openConfigurationToolStripMenuItem
      // 
      this.openConfigurationToolStripMenuItem.Name = "openConfigurationToolStripMenuItem";
      this.openConfigurationToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.openConfigurationToolStripMenuItem.Text = "Open configuration...";
      this.openConfigurationToolStripMenuItem.Click += new System.EventHandler(this.openConfigurationToolStripMenuItem_Click);
      // 
      // saveConfigurationToolStripMenuItem
      // 
      this.saveConfigurationToolStripMenuItem.Name = "saveConfigurationToolStripMenuItem";
      this.saveConfigurationToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
      this.saveConfigurationToolStripMenuItem.Text = "Save configuration as...";
      this.saveConfigurationToolStripMenuItem.Click += new System.EventHandler(this.saveConfigurationToolStripMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(193, 6);
      // 
      // exitCommand
      // 
      this.exitCommand.Name = "exitCommand";
      this.exitCommand.Size = new System.Drawing.Size(196, 22);
      this.exitCommand.Text = "Exit";
      this.exitCommand.Click += new System.EventHandler(this.exitCommand_Click);
      // 
      // toolStripDropDownButton2
      // 
      this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareCommand,
            this.freeSampleMemoryToolStripMenuItem});
      this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
      this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
      this.toolStripDropDownButton2.Size = new System.Drawing.Size(49, 22);
      this.toolStripDropDownButton2.Text = "Tools";
      // 
      // updateFirmwareCommand
      // 
      this.updateFirmwareCommand.Name = "updateFirmwareCommand";
      this.updateFirmwareCommand.Size = new System.Drawing.Size(183, 22);
      this.updateFirmwareCommand.Text = "Update Firmware";
      this.updateFirmwareCommand.Click += new System.EventHandler(this.updateFirmwareCommand_Click);
      // 
      // freeSampleMemoryToolStripMenuItem
      // 
      this.freeSampleMemoryToolStripMenuItem.Name = "freeSampleMemoryToolStripMenuItem";
      this.freeSampleMemoryToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
      this.freeSampleMemoryToolStripMenuItem.Text = "Free SampleMemory";
      this.freeSampleMemoryToolStripMenuItem.Click += new System.EventHandler(this.freeSampleMemoryToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // startTriggerCommand
      // 
      this.startTriggerCommand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.startTriggerCommand.Image = ((System.Drawing.Image)(resources.GetObject("startTriggerCommand.Image")));
      this.startTriggerCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.startTriggerCommand.Name = "startTriggerCommand";
      this.startTriggerCommand.Size = new System.Drawing.Size(23, 22);
      this.startTriggerCommand.Text = "Start Trigger (cont.)";
      this.startTriggerCommand.ToolTipText = "Start Trigger (cont.)\r\nUpdate all charts continuously.";
      this.startTriggerCommand.Click += new System.EventHandler(this.startTriggerCommand_Click);
      // 
      // singleShotCommand
      // 
      this.singleShotCommand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.singleShotCommand.Image = ((System.Drawing.Image)(resources.GetObject("singleShotCommand.Image")));
      this.singleShotCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.singleShotCommand.Name = "singleShotCommand";
      this.singleShotCommand.Size = new System.Drawing.Size(23, 22);
      this.singleShotCommand.Text = "Start trigger (once)";
      this.singleShotCommand.ToolTipText = "Start trigger (once)\r\nUpdate all charts once.";
      this.singleShotCommand.Visible = false;
      this.singleShotCommand.Click += new System.EventHandler(this.singleShotCommand_Click);
      // 
      // stopTriggerCommand
      // 
      this.stopTriggerCommand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.stopTriggerCommand.Image = ((System.Drawing.Image)(resources.GetObject("stopTriggerCommand.Image")));
      this.stopTriggerCommand.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.stopTriggerCommand.Name = "stopTriggerCommand";
      this.stopTriggerCommand.Size = new System.Drawing.Size(23, 22);
      this.stopTriggerCommand.Text = "Stop trigger";
      this.stopTriggerCommand.ToolTipText = "Stop trigger\r\nStops update for all charts.";
      this.stopTriggerCommand.Click += new System.EventHandler(this.stopTriggerCommand_Click);
      // 
      // toolStripButtonAddTest
      // 
      this.toolStripButtonAddTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.toolStripButtonAddTest.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAddTest.Image")));
      this.toolStripButtonAddTest.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonAddTest.Name = "toolStripButtonAddTest";
      this.toolStripButtonAddTest.Size = new System.Drawing.Size(57, 22);
      this.toolStripButtonAddTest.Text = "TestData";
      this.toolStripButtonAddTest.Visible = false;
      this.toolStripButtonAddTest.Click += new System.EventHandler(this.toolStripButtonAddTest_Click);
      // 
      // recorderImageList
      // 
      this.recorderImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("recorderImageList.ImageStream")));
      this.recorderImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.recorderImageList.Images.SetKeyName(0, "StartRecord.bmp");
      this.recorderImageList.Images.SetKeyName(1, "StartRecord_active.bmp");
      this.recorderImageList.Images.SetKeyName(2, "Singleshot.bmp");
      this.recorderImageList.Images.SetKeyName(3, "Singleshot_active.bmp");
      this.recorderImageList.Images.SetKeyName(4, "StoppRecord.bmp");
      this.recorderImageList.Images.SetKeyName(5, "StoppRecord_active.bmp");
      this.recorderImageList.Images.SetKeyName(6, "FileRecorder_Play.ico");
      this.recorderImageList.Images.SetKeyName(7, "FileRecorder_Play_active.ico");
      this.recorderImageList.Images.SetKeyName(8, "FileRecorder_Stop.ico");
      this.recorderImageList.Images.SetKeyName(9, "FileRecorder_Stop_active.ico");
      // 
      // treeViewImageList
      // 
      this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
      this.treeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.treeViewImageList.Images.SetKeyName(0, "TreeView_Devices.ico");
      this.treeViewImageList.Images.SetKeyName(1, "TreeView_Signals.ico");
      this.treeViewImageList.Images.SetKeyName(2, "TreeView_DAQFile.ico");
      this.treeViewImageList.Images.SetKeyName(3, "TreeView_MotorApplication.ico");
      this.treeViewImageList.Images.SetKeyName(4, "Chart.ico");
      this.treeViewImageList.Images.SetKeyName(5, "TreeView_SubSignals.ico");
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 25);
      this.splitContainer1.Margin = new System.Windows.Forms.Padding(2);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Panel1.Controls.Add(this.projectTreeControl1);
      this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
      this.splitContainer1.Size = new System.Drawing.Size(1203, 692);
      this.splitContainer1.SplitterDistance = 150;
      this.splitContainer1.TabIndex = 3;
      // 
      // splitContainer2
      // 
      this.splitContainer2.BackColor = System.Drawing.SystemColors.ControlDark;
      this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer2.Location = new System.Drawing.Point(0, 0);
      this.splitContainer2.Margin = new System.Windows.Forms.Padding(2);
      this.splitContainer2.Name = "splitContainer2";
      this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
      this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
      this.splitContainer2.Panel2.Controls.Add(this.messageControl1);
      this.splitContainer2.Size = new System.Drawing.Size(1049, 692);
      this.splitContainer2.SplitterDistance = 599;
      this.splitContainer2.SplitterWidth = 5;
      this.splitContainer2.TabIndex = 0;
      // 
      // splitContainer3
      // 
      this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer3.Location = new System.Drawing.Point(0, 0);
      this.splitContainer3.Margin = new System.Windows.Forms.Padding(2);
      this.splitContainer3.Name = "splitContainer3";
      this.splitContainer3.Panel1.Controls.Add(this.tabControl);
      this.splitContainer3.Panel2.Controls.Add(this.propertyGridControl1);
      this.splitContainer3.Size = new System.Drawing.Size(1049, 599);
      this.splitContainer3.SplitterDistance = 849;
      this.splitContainer3.TabIndex = 0;
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.tabPageWelcome);
      this.tabControl.Controls.Add(this.tabPageChart);
      this.tabControl.Controls.Add(this.tabPageAout);
      this.tabControl.Controls.Add(this.tabPageSPI);
      this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl.Location = new System.Drawing.Point(0, 0);
      this.tabControl.Margin = new System.Windows.Forms.Padding(2);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(849, 599);
      this.tabControl.TabIndex = 0;
      // 
      // tabPageWelcome
      // 
      this.tabPageWelcome.BackColor = System.Drawing.Color.White;
      this.tabPageWelcome.Controls.Add(this.welcomeControl);
      this.tabPageWelcome.ForeColor = System.Drawing.SystemColors.ControlText;
      this.tabPageWelcome.Location = new System.Drawing.Point(4, 22);
      this.tabPageWelcome.Margin = new System.Windows.Forms.Padding(2);
      this.tabPageWelcome.Name = "tabPageWelcome";
      this.tabPageWelcome.Padding = new System.Windows.Forms.Padding(2);
      this.tabPageWelcome.Size = new System.Drawing.Size(841, 573);
      this.tabPageWelcome.TabIndex = 0;
      this.tabPageWelcome.Text = "Welcome";
      this.tabPageWelcome.ToolTipText = "Welcome";
      // 
      // tabPageChart
      // 
      this.tabPageChart.BackColor = System.Drawing.Color.White;
      this.tabPageChart.Controls.Add(this.chartControl);
      this.tabPageChart.Location = new System.Drawing.Point(4, 22);
      this.tabPageChart.Margin = new System.Windows.Forms.Padding(2);
      this.tabPageChart.Name = "tabPageChart";
      this.tabPageChart.Padding = new System.Windows.Forms.Padding(2);
      this.tabPageChart.Size = new System.Drawing.Size(841, 573);
      this.tabPageChart.TabIndex = 1;
      this.tabPageChart.Text = "Chart";
      this.tabPageChart.ToolTipText = "Chart";
      // 
      // tabPageAout
      // 
      this.tabPageAout.Location = new System.Drawing.Point(4, 22);
      this.tabPageAout.Margin = new System.Windows.Forms.Padding(2);
      this.tabPageAout.Name = "tabPageAout";
      this.tabPageAout.Padding = new System.Windows.Forms.Padding(2);
      this.tabPageAout.Size = new System.Drawing.Size(841, 573);
      this.tabPageAout.TabIndex = 2;
      this.tabPageAout.Text = "Aout";
      this.tabPageAout.UseVisualStyleBackColor = true;
      // 
      // tabPageSPI
      // 
      this.tabPageSPI.Location = new System.Drawing.Point(4, 22);
      this.tabPageSPI.Margin = new System.Windows.Forms.Padding(2);
      this.tabPageSPI.Name = "tabPageSPI";
      this.tabPageSPI.Padding = new System.Windows.Forms.Padding(2);
      this.tabPageSPI.Size = new System.Drawing.Size(841, 573);
      this.tabPageSPI.TabIndex = 3;
      this.tabPageSPI.Text = "SPI";
      this.tabPageSPI.UseVisualStyleBackColor = true;
      // 
      // timerRefresh
      // 
      this.timerRefresh.Enabled = true;
      this.timerRefresh.Interval = 500;
      this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
      // 
      // projectTreeControl1
      // 
      this.projectTreeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.projectTreeControl1.Location = new System.Drawing.Point(0, 0);
      this.projectTreeControl1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
      this.projectTreeControl1.Name = "projectTreeControl1";
      this.projectTreeControl1.Size = new System.Drawing.Size(150, 692);
      this.projectTreeControl1.TabIndex = 0;
      this.projectTreeControl1.Enter += new System.EventHandler(this.projectTreeControl1_Enter);
      this.projectTreeControl1.ImageList = this.treeViewImageList;
      // 
      // welcomeControl
      // 
      this.welcomeControl.BackColor = System.Drawing.Color.White;
      this.welcomeControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.welcomeControl.ID = new System.Guid("820eaf38-b811-45b5-9e39-3f75a1600d67");
      this.welcomeControl.Location = new System.Drawing.Point(2, 2);
      this.welcomeControl.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
      this.welcomeControl.Name = "welcomeControl";
      this.welcomeControl.Size = new System.Drawing.Size(837, 569);
      this.welcomeControl.TabIndex = 0;
      this.welcomeControl.OpenConfigurationClick += new System.EventHandler(this.welcomeControl_openConfiguration_Click);
      // 
      // chartControl
      // 
      this.chartControl.ChartStyle = default(FenreVan.Controls.ChartStyle);
      this.chartControl.CustomName = "";
      this.chartControl.CustomScale = 1D;
      this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.chartControl.Grid = true;
      this.chartControl.ID = new System.Guid("16e327dd-6f82-4d56-977f-5186db953a3c");
      this.chartControl.Location = new System.Drawing.Point(2, 2);
      this.chartControl.Margin = new System.Windows.Forms.Padding(4);
      this.chartControl.Name = "chartControl";
      this.chartControl.SaveStyle = default(FenreVan.Controls.SaveStyles);
      this.chartControl.ShowLegend = true;
      this.chartControl.Size = new System.Drawing.Size(837, 569);
      this.chartControl.TabIndex = 3;
      this.chartControl.Title = "";
      this.chartControl.XAxisUnit = default(FenreVan.Controls.XAxisUnits);
      this.chartControl.YAxisHighLimit = 1000D;
      this.chartControl.YAxisLimitsAutomatic = true;
      this.chartControl.YAxisLowLimit = 0D;
      this.chartControl.YAxisName = "";
      this.chartControl.Enter += new System.EventHandler(this.chartControl_Enter);
      this.chartControl.Click += new System.EventHandler(this.chartControl_Click);
      this.chartControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.chartControl_MouseClick);
      // 
      // propertyGridControl1
      // 
      this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
      this.propertyGridControl1.Margin = new System.Windows.Forms.Padding(2);
      this.propertyGridControl1.Name = "propertyGridControl1";
      this.propertyGridControl1.Size = new System.Drawing.Size(196, 599);
      this.propertyGridControl1.TabIndex = 2;
      // 
      // messageControl1
      // 
      this.messageControl1.AdditionalInfoText = "Additional information";
      this.messageControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.messageControl1.IconText = "Type";
      this.messageControl1.Location = new System.Drawing.Point(0, 0);
      this.messageControl1.Margin = new System.Windows.Forms.Padding(2);
      this.messageControl1.MessageText = "Message";
      this.messageControl1.Name = "messageControl1";
      this.messageControl1.Size = new System.Drawing.Size(1049, 88);
      this.messageControl1.TabIndex = 1;
      this.messageControl1.TimeText = "Time";
      this.messageControl1.VersionInfoText = "Version Info";
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.ClientSize = new System.Drawing.Size(1203, 717);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.mainToolStrip);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Margin = new System.Windows.Forms.Padding(2);
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "FenreVan";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.DragOver += new System.Windows.Forms.DragEventHandler(this.MainForm_DragOver);
      this.mainToolStrip.ResumeLayout(false);
      this.mainToolStrip.PerformLayout();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
      this.splitContainer2.ResumeLayout(false);
      this.splitContainer3.Panel1.ResumeLayout(false);
      this.splitContainer3.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
      this.splitContainer3.ResumeLayout(false);
      this.tabControl.ResumeLayout(false);
      this.tabPageWelcome.ResumeLayout(false);
      this.tabPageChart.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
