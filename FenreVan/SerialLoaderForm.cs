/*
 * Dialog that drives an SRecLoader. The user picks a serial number and a file, Flash passes both
 * to StartFlash, and the loader's progress and finished events update the bar and the status
 * label. SetBusy locks the inputs and the close controls from the start until the finished event.
 * The finished handler then reports the loader's success flag or its exception to the label and
 * the message log.
 */
using System;
using System.Windows.Forms;

using FenreVan.MessageLog;
using FenreVan.SPIToolkit;

namespace FenreVan
{
  /// <summary>
  /// Firmware update dialog: flashes an S-record file into a connected SPI Toolkit with the
  /// SRecLoader and shows its progress.
  /// </summary>
  public class SerialLoaderForm : System.Windows.Forms.Form
  {
    #region designer fields ...

    private System.Windows.Forms.Label deviceLabel;
    private System.Windows.Forms.ComboBox deviceComboBox;
    private System.Windows.Forms.Label fileLabel;
    private System.Windows.Forms.TextBox fileTextBox;
    private System.Windows.Forms.Button browseButton;
    private System.Windows.Forms.ProgressBar flashProgressBar;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.Button flashButton;
    private System.Windows.Forms.Button closeButton;

    #endregion

    /// <summary>
    /// One loader per form, created in the constructor and reused for every flash the dialog
    /// starts.
    /// </summary>
    private SRecLoader loader;

    #region constructor and form control

    public SerialLoaderForm()
    {
      InitializeComponent();

      loader = new SRecLoader();
      loader.OnFlashProgress += new SRecLoader_OnFlashProgressEvent(loader_OnFlashProgress);
      // Subscribed once here. The handlers outlive any single flash, so results from every flash
      // reach this form.
      loader.OnFlashFinished += new SRecLoader_OnFlashFinishedEvent(loader_OnFlashFinished);
    }

    /// <summary>
    /// Lists the connected devices each time the dialog is shown.
    /// </summary>
    private void SerialLoaderForm_Shown(object sender, EventArgs e)
    {
      // Cleared first, so showing the dialog again does not duplicate entries.
      deviceComboBox.Items.Clear();
      foreach (string snr in STKDeviceFactory.DeviceSNRs)
        deviceComboBox.Items.Add(snr);
      // The first device is preselected. With no devices the selection stays null, and Flash
      // refuses to start.
      if (deviceComboBox.Items.Count > 0)
        deviceComboBox.SelectedIndex = 0;
      flashProgressBar.Value = 0;
      statusLabel.Text = "";
    }

    #endregion

    #region flashing ...

    private void browseButton_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "S-record files (*.s19;*.srec;*.mot;*.sx)|*.s19;*.srec;*.mot;*.sx|All files (*.*)|*.*";
      dlg.Title = "Select firmware file...";
      if (dlg.ShowDialog(this) == DialogResult.OK)
        fileTextBox.Text = dlg.FileName;
    }

    private void flashButton_Click(object sender, EventArgs e)
    {
      // Only emptiness is checked here. Whether the file exists is left to the loader.
      if (deviceComboBox.SelectedItem == null || fileTextBox.Text == "")
      {
        statusLabel.Text = "Choose a device and a firmware file.";
        return;
      }
      try
      {
        flashProgressBar.Value = 0;
        statusLabel.Text = "Flashing...";
        // Locked before StartFlash, so a second click cannot start another flash while this one is
        // running.
        SetBusy(true);
        loader.StartFlash((string)deviceComboBox.SelectedItem, fileTextBox.Text);
      }
      catch (Exception ex)
      {
        // Runs only if StartFlash throws straight away. In that case no finished event unlocks the
        // form, so it is done here.
        SetBusy(false);
        statusLabel.Text = ex.Message;
        MsgLog.PostException(ex.Message, ex, "");
      }
    }

    private void loader_OnFlashProgress(object sender, int progress, string message)
    {
      // The value is clamped to the bar's 0 to 100 range, so 130 shows as 100 and -5 as 0, instead
      // of the ProgressBar throwing.
      flashProgressBar.Value = Math.Max(0, Math.Min(100, progress));
      statusLabel.Text = message;
      // Painted at once: during a flash the queued progress steps leave no time for a later paint.
      statusLabel.Update();
    }

    private void loader_OnFlashFinished(object sender)
    {
      SetBusy(false);
      // The loader decides success. On failure its FlashResultException supplies the message for
      // both the label and the log.
      if (loader.WasFlashingSuccessful())
      {
        // The status label keeps the loader's last message with the bytes flashed.
        flashProgressBar.Value = 100;
        // The combo box is disabled during the flash, so SelectedItem still names the device that
        // was flashed.
        MsgLog.PostMessage(EnumMessageType.Message, "Firmware of " + deviceComboBox.SelectedItem + " updated from " + fileTextBox.Text, "");
      }
      else
      {
        statusLabel.Text = loader.FlashResultException.Message;
        MsgLog.PostException(loader.FlashResultException.Message, loader.FlashResultException, "");
      }
    }

    /// <summary>
    /// A flash must run to its end before the dialog closes or another one starts.
    /// </summary>
    private void SetBusy(bool busy)
    {
      flashButton.Enabled = !busy;
      browseButton.Enabled = !busy;
      closeButton.Enabled = !busy;
      deviceComboBox.Enabled = !busy;
      // Hiding the control box also removes the title-bar close button while busy.
      this.ControlBox = !busy;
    }

    #endregion

    #region designer layout ...

    private void InitializeComponent()
    {
      this.deviceLabel = new System.Windows.Forms.Label();
      this.deviceComboBox = new System.Windows.Forms.ComboBox();
      this.fileLabel = new System.Windows.Forms.Label();
      this.fileTextBox = new System.Windows.Forms.TextBox();
      this.browseButton = new System.Windows.Forms.Button();
      this.flashProgressBar = new System.Windows.Forms.ProgressBar();
      this.statusLabel = new System.Windows.Forms.Label();
      this.flashButton = new System.Windows.Forms.Button();
      this.closeButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // deviceLabel
      // 
      this.deviceLabel.AutoSize = true;
      this.deviceLabel.Location = new System.Drawing.Point(12, 15);
      this.deviceLabel.Name = "deviceLabel";
      this.deviceLabel.Text = "Device:";
      // 
      // deviceComboBox
      // 
      this.deviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.deviceComboBox.Location = new System.Drawing.Point(90, 12);
      this.deviceComboBox.Name = "deviceComboBox";
      this.deviceComboBox.Size = new System.Drawing.Size(200, 21);
      this.deviceComboBox.TabIndex = 0;
      // 
      // fileLabel
      // 
      this.fileLabel.AutoSize = true;
      this.fileLabel.Location = new System.Drawing.Point(12, 45);
      this.fileLabel.Name = "fileLabel";
      this.fileLabel.Text = "Firmware:";
      // 
      // fileTextBox
      // 
      this.fileTextBox.Location = new System.Drawing.Point(90, 42);
      this.fileTextBox.Name = "fileTextBox";
      this.fileTextBox.Size = new System.Drawing.Size(280, 20);
      this.fileTextBox.TabIndex = 1;
      // 
      // browseButton
      // 
      this.browseButton.Location = new System.Drawing.Point(376, 40);
      this.browseButton.Name = "browseButton";
      this.browseButton.Size = new System.Drawing.Size(30, 23);
      this.browseButton.TabIndex = 2;
      this.browseButton.Text = "...";
      this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
      // 
      // flashProgressBar
      // 
      this.flashProgressBar.Location = new System.Drawing.Point(15, 75);
      this.flashProgressBar.Name = "flashProgressBar";
      this.flashProgressBar.Size = new System.Drawing.Size(391, 20);
      // 
      // statusLabel
      // 
      this.statusLabel.Location = new System.Drawing.Point(12, 102);
      this.statusLabel.Name = "statusLabel";
      this.statusLabel.Size = new System.Drawing.Size(394, 32);
      // 
      // flashButton
      // 
      this.flashButton.Location = new System.Drawing.Point(250, 140);
      this.flashButton.Name = "flashButton";
      this.flashButton.Size = new System.Drawing.Size(75, 23);
      this.flashButton.TabIndex = 3;
      this.flashButton.Text = "Flash";
      this.flashButton.Click += new System.EventHandler(this.flashButton_Click);
      // 
      // closeButton
      // 
      this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.closeButton.Location = new System.Drawing.Point(331, 140);
      this.closeButton.Name = "closeButton";
      this.closeButton.Size = new System.Drawing.Size(75, 23);
      this.closeButton.TabIndex = 4;
      this.closeButton.Text = "Close";
      // 
      // SerialLoaderForm
      // 
      this.CancelButton = this.closeButton;
      this.ClientSize = new System.Drawing.Size(420, 175);
      this.Controls.Add(this.deviceLabel);
      this.Controls.Add(this.deviceComboBox);
      this.Controls.Add(this.fileLabel);
      this.Controls.Add(this.fileTextBox);
      this.Controls.Add(this.browseButton);
      this.Controls.Add(this.flashProgressBar);
      this.Controls.Add(this.statusLabel);
      this.Controls.Add(this.flashButton);
      this.Controls.Add(this.closeButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SerialLoaderForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Update Firmware";
      this.Shown += new System.EventHandler(this.SerialLoaderForm_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
