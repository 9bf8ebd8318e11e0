/*
 * The "Devices" root node. Its context command opens DeviceConfigForm modally and, only when the
 * form's Result is OK, passes the entered serial to STKDeviceFactory.GetDevice, whose return value
 * is not used here; exceptions go to the message log.
 */
using System;
using System.Windows.Forms;

using FenreVan.MessageLog;
using FenreVan.SPIToolkit;

namespace FenreVan.Controls.ProjectTree
{
	public class DevicesRootTreeNode : BaseTreeNode {

        MenuItem addDevice;

		public DevicesRootTreeNode() : base()
		{
			this.Text = "Devices";
			this.ImageIndex = 0;
			this.SelectedImageIndex = 0;

            this.addDevice = new MenuItem();
            this.contextMenu.MenuItems.AddRange(new MenuItem[] { addDevice });

            addDevice.Text = "Add SPIToolkit...";
            addDevice.Click += new System.EventHandler(this.addDevice_Click);
        }

        private void addDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // Disposed when done with, as a form shown modally is not.
                using (var dialog = new DeviceConfigForm())
                {
                    dialog.ShowDialog();
                    if (dialog.Result == DialogResult.OK)
                    {
                        STKDeviceFactory.GetDevice(dialog.DeviceSNR);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.PostException(ex.Message, ex, "");
            }
        }

        /// <summary>
        /// Returns null because this node has no property object of its own, unlike the signal
        /// nodes, which return their signal.
        /// </summary>
        public override object GetProperties()
        {
            return null;
        }
    }
}
