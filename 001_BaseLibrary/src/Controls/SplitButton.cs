/*
 * A button whose click always opens a context menu built from items added with `AddItem` and
 * `AddSeparator`. `BeforeShowMenu` is raised just before each opening so that handlers can adjust
 * the items. `MenuPlacement` chooses where, relative to the button, the menu appears. The button
 * owns the menu and disposes it with itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseLibrary.Controls
{
    /// <summary>
    ///     This class defines a ButtonSplitter, which also can act as a DropDownButton.
    /// </summary> 
    internal class SplitButton : Button
    {
        /// <summary>
        ///     Gets or sets the location of the ContextMenu (up or down).
        /// </summary>
        public SplitButtonMenuPlacement MenuPlacement { get; set; }

        private readonly ContextMenuStrip contextMenu;

        /// <summary>
        /// The empty default handler keeps the event non-null, so `ShowMenu` can raise it without a
        /// check.
        /// </summary>
        public event EventHandler BeforeShowMenu = delegate { };

        /// <summary>
        ///     Initializes a new instance of the SplitButton object.
        /// </summary>
        public SplitButton() : base()
        {
            contextMenu = new ContextMenuStrip();
            MenuPlacement = SplitButtonMenuPlacement.Down;
            Click += SplitButton_Click;
        }

        private void SplitButton_Click(object sender, EventArgs e)
        {
            ShowMenu();
        }

        public int AddItem(string text, EventHandler clickEventHandler)
        {
            return AddItem(text, "", null, clickEventHandler);
        }

        public int AddItem(string text, string tooltip, Image img, EventHandler clickEventHandler)
        {
            // The count taken before adding equals the new item's position, which is what
            // `GetItem` expects.
            var itemIdx = contextMenu.Items.Count;
            var tsi = contextMenu.Items.Add(text);
            tsi.ToolTipText = tooltip;
            tsi.Image = img;
            tsi.Click += clickEventHandler;

            return itemIdx;
        }

        public int AddSeparator()
        {
            // `Items.Add` with an item returns that item's index, matching what `AddItem` returns.
            return contextMenu.Items.Add(new ToolStripSeparator());
        }

        public ToolStripItem GetItem(int index)
        {
            return contextMenu.Items[index];
        }

        private void ShowMenu()
        {
            BeforeShowMenu(this, new EventArgs());

            // Positions are in button coordinates: `Down` uses (0, `Height`), the lower-left
            // corner, and `Right` uses (`Width`, 0), the upper-right. Any other placement stays at
            // (0, 0).
            var pos = new Point(0, 0);
            switch (MenuPlacement)
            {
                case SplitButtonMenuPlacement.Down:
                {
                    pos.Y = Height;
                    break;
                }
                case SplitButtonMenuPlacement.Right:
                {
                    pos.X = Width;
                    break;
                }
            }
            contextMenu.Show(this, pos);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // The menu is created in the constructor and not exposed, so it is disposed only
                // here.
                contextMenu.Dispose();
            }
        }
    }
}
