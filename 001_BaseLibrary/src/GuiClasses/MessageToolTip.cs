/*
 * Shows short balloon messages next to a parent window through one owned ToolTip, which Dispose
 * releases.
 */
using System;
using System.Windows.Forms;

namespace BaseLibrary.GuiClasses
{
    public class MessageToolTip : IDisposable
    {
        #region private members

        private readonly IWin32Window parent;
        private readonly ToolTip toolTip;
        private bool disposed;

        #endregion
        #region constructors

        public MessageToolTip(IWin32Window parent)
        {
            this.parent = parent;
            toolTip = new ToolTip();
            toolTip.IsBalloon = true;
        }

        #endregion
        #region methods

        public void ShowMessage(string msg)
        {
            ShowMessage(msg, 2000);
        }

        public void ShowMessage(string msg, int duration)
        {
            // By default the balloon sits at x 0, 38 pixels above the parent's top-left corner.
            ShowMessage(msg, 0, -38, duration);
        }

        /// <summary>
        /// x and y are pixel offsets from the parent window's client area.
        /// </summary>
        public void ShowMessage(string msg, int x, int y, int duration)
        {
            // Hiding first lets a new message replace any message still showing.
            toolTip.Hide(this.parent);
            toolTip.Show(msg, this.parent, x, y, duration);
        }

        public void HideMessage()
        {
            toolTip.Hide(this.parent);
        }

        #endregion
        #region IDisposable Support

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            CleanUpManagedResources();
        }

        private void CleanUpManagedResources()
        {
            // The flag makes repeated Dispose calls harmless, so the tooltip is disposed only
            // once.
            if (this.disposed)
            {
                return;
            }
            toolTip.Dispose();
            this.disposed = true;
        }

        #endregion
    }
}
