/*
 * Shows one device, identified by its serial number, as a tree node. Its context menu drives the
 * device object that the factory returns for that number. Each menu handler calls one device
 * operation and sends any exception to the message log instead of letting it reach the UI. A
 * failed command therefore leaves the node and its menu unchanged.
 */
using System;
using System.Windows.Forms;
using FenreVan.MessageLog;
using FenreVan.SPIToolkit;

namespace FenreVan.Controls.ProjectTree
{
    /// <summary>
    /// Tree node for one SPI Toolkit. Its children are the device's signals; its context menu
    /// connects and disconnects the device and resets or flashes its settings.
    /// </summary>
    public class DeviceTreeNode : BaseTreeNode
    {
        #region Fields (6)

        private string deviceSNR;
        /// <summary>
        /// Fetched once in the constructor and kept for the node's lifetime, so every menu command
        /// and the Device property act on the same object.
        /// </summary>
        private ISTKDevice device;
        private MenuItem connectCommand;
        private MenuItem disconnectCommand;
        private MenuItem resetToDefaultsCommand;
        private MenuItem flashPropertiesCommand;

        #endregion Fields

        #region Constructors (1)

        public DeviceTreeNode(string deviceSNR)
        {
            Text = deviceSNR;
            ImageIndex = 0;
            SelectedImageIndex = 0;
            this.deviceSNR = deviceSNR;
            // The lookup happens before the menu exists, so a handler never runs without a device
            // reference having been requested.
            device = STKDeviceFactory.GetDevice(deviceSNR);

            connectCommand = new MenuItem("Connect", new EventHandler(connectCommand_Click));
            disconnectCommand = new MenuItem("Disconnect", new EventHandler(disconnectCommand_Click));
            resetToDefaultsCommand = new MenuItem("Reset to defaults", new EventHandler(resetToDefaultsCommand_Click));
            flashPropertiesCommand = new MenuItem("Flash properties", new EventHandler(flashPropertiesCommand_Click));
            // contextMenu is inherited from BaseTreeNode. The array order is the order the
            // commands appear in the menu.
            contextMenu.MenuItems.AddRange(new MenuItem[] { connectCommand, disconnectCommand, resetToDefaultsCommand, flashPropertiesCommand });
        }

        #endregion Constructors

        #region Properties (2)

        public string DeviceSNR
        {
            get { return deviceSNR; }
        }

        public ISTKDevice Device
        {
            get { return device; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Opens the device and reads its settings, so the property grid shows the device's values.
        /// </summary>
        private void connectCommand_Click(object sender, EventArgs e)
        {
            try
            {
                // Open must succeed before RefreshProperties is reached. If Open throws, no read
                // is attempted.
                device.Open();
                device.RefreshProperties();
            }
            catch (Exception ex)
            {
                // If Open succeeded but RefreshProperties threw, the device stays open. Nothing
                // here closes it again.
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        private void disconnectCommand_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception is only logged, so the node gives no other sign that Close failed.
                device.Close();
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        private void resetToDefaultsCommand_Click(object sender, EventArgs e)
        {
            try
            {
                (device as STKDevice).ResetToDefaults();
            }
            catch (Exception ex)
            {
                // The message text is posted with the exception itself and an empty third
                // argument, like every handler in this class.
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        private void flashPropertiesCommand_Click(object sender, EventArgs e)
        {
            try
            {
                (device as STKDevice).FlashProperties();
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        public override object GetProperties()
        {
            // Builds a new object on every call from the serial number alone, so no properties
            // object is shared between calls.
            return new DeviceTreeNodeProperties(deviceSNR);
        }

        #endregion Methods
    }
}
