/*
 * Checks that MsgLog.PostMessage and PostException reach a MessageControl's list view, with an
 * image index per message type, filtering by the type menu, and the exception text placed in the
 * last column. Each test builds its own control and clears it before posting, and reads the list
 * through ListOf because the list view is a child control.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using FenreVan.MessageLog;
using Xunit;

namespace FenreVan.Tests
{
    // Shares the collection with the tests that post to MsgLog, so no post lands in these lists.
    [Collection("STK device")]
    public class MessageLogTests
    {
        static ListView ListOf(MessageControl control)
        {
            // Returns the first ListView among the direct children and throws if there is none.
            foreach (Control child in control.Controls) if (child is ListView) return (ListView)child;
            throw new InvalidOperationException("no list");
        }

        [Fact]
        public void MsgLogPostsThroughTheControlWithTheTypeIcon()
        {
            using (MessageControl control = new MessageControl())
            {
                control.Clear();
                foreach (EnumMessageType type in Enum.GetValues(typeof(EnumMessageType)))
                    MsgLog.PostMessage(type, "posted " + type, "v1");
                ListView list = ListOf(control);
                // One post per enum value gives four rows, and each row's image index equals its
                // type's numeric value.
                Assert.Equal(4, list.Items.Count);
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(i, list.Items[i].ImageIndex);
                    Assert.Equal("posted " + (EnumMessageType)i, list.Items[i].SubItems[2].Text);
                }
                // The image list holds six images, more than the four message types use.
                Assert.Equal(6, list.SmallImageList.Images.Count);
            }
        }

        [Fact]
        public void TypeSwitchedOffIsDropped()
        {
            using (MessageControl control = new MessageControl())
            {
                control.Clear();
                // The user's click on the filter menu's Warning entry switches the type off.
                ToolStripMenuItem warningFilter = (ToolStripMenuItem)typeof(MessageControl)
                    .GetField("enableTypeWarningCommand", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                warningFilter.PerformClick();
                try
                {
                    MsgLog.PostMessage(EnumMessageType.Warning, "dropped", "");
                    MsgLog.PostMessage(EnumMessageType.Error, "kept", "");
                }
                finally { warningFilter.PerformClick(); }
                ListView list = ListOf(control);
                Assert.Single(list.Items);
                Assert.Equal("kept", list.Items[0].SubItems[2].Text);
            }
        }

        [Fact]
        public void PostExceptionPutsTheExceptionTextInTheLastColumn()
        {
            using (MessageControl control = new MessageControl())
            {
                control.Clear();
                // The version text "$v2$" shows up in the fourth column as "v2", without the
                // dollar signs.
                MsgLog.PostException("failed", new InvalidOperationException("broken part"), "$v2$");
                ListViewItem item = ListOf(control).Items[0];
                Assert.Equal(0, item.ImageIndex);
                Assert.Equal("v2", item.SubItems[3].Text);
                Assert.Contains("broken part", item.SubItems[4].Text);
            }
        }
    }
}
