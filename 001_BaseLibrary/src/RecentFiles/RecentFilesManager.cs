/*
 * Maintains a most-recent-first list of file paths mirrored one-to-one by items in a menu's
 * drop-down. Every add and remove changes the list and the menu at the same index, so both stay
 * aligned and the parent item is enabled only while entries exist. Clicking an entry opens the
 * file through the owning form's IRecentFilesManager, or offers to drop an entry whose file no
 * longer exists.
 */
using BaseLibrary.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace BaseLibrary.RecentFiles
{
    public class RecentFilesManager
    {
        private readonly Form parentForm;
        private readonly ToolStripMenuItem parentItem;
        private readonly int maxElements;

        private readonly List<string> elements;

        public Form ParentForm
        {
            get
            {
                return parentForm;
            }
        }

        public ToolStripMenuItem ParentItem
        {
            get
            {
                return parentItem;
            }
        }

        public int MaxElements
        {
            get
            {
                return maxElements;
            }
        }

        public IList<string> Elements
        {
            get
            {
                return elements.AsReadOnly();
            }
        }


        /// <summary>
        /// The owning form must implement IRecentFilesManager because clicks are forwarded to it;
        /// the menu starts disabled until the first AddItem.
        /// </summary>
        public RecentFilesManager(Form parentForm, ToolStripMenuItem parentItem, int maxElements)
        {
            if (!(parentForm is IRecentFilesManager))
            {
                throw new ArgumentException("Client form doesn't implement IRecentFilesManager interface");
            }

            this.parentForm = parentForm;
            this.parentItem = parentItem;
            this.maxElements = maxElements;

            elements = new List<string>(this.maxElements);

            this.parentItem.Enabled = false;
        }

        public RecentFilesManager(Form parentForm, ToolStripMenuItem parentItem, int maxElements, IEnumerable<string> elements)
            : this(parentForm, parentItem, maxElements)
        {
            // Items are added in reverse because each AddItem inserts at the top, so the first
            // supplied path ends up first in the menu.
            foreach (string recentFile in elements.Reverse())
            {
                AddItem(recentFile);
            }
        }

        public RecentFilesManager(Form parentForm, ToolStripMenuItem parentItem, int maxElements, RecentFilesRegistryReader reader)
            : this(parentForm, parentItem, maxElements)
        {
            reader.Read();
            foreach (string recentFile in reader.GetRecentFiles().Reverse())
            {
                AddItem(recentFile);
            }
        }

        /// <summary>
        /// Adding an existing path (compared ignoring case) moves it to the top; when full, the
        /// oldest entry is dropped. With a maximum of 3 and [a,b,c], adding d gives [d,a,b], and
        /// adding b gives [b,a,c].
        /// </summary>
        public void AddItem(string item)
        {
            int existIndex = GetItemIndex(item);
            if (existIndex != -1)
            {
                elements.RemoveAt(existIndex);
                parentItem.DropDownItems.RemoveAt(existIndex);
            }

            if (elements.Count == maxElements)
            {
                elements.RemoveAt(maxElements - 1);
                parentItem.DropDownItems.RemoveAt(maxElements - 1);
            }

            elements.Insert(0, item);
            ToolStripMenuItem menuItem = new ToolStripMenuItem(item);
            menuItem.Click += ItemClicked;
            parentItem.DropDownItems.Insert(0, menuItem);

            parentItem.Enabled = true;
        }

        /// <summary>
        /// Out-of-range indexes, including -1 from an unknown path, are ignored.
        /// </summary>
        public void RemoveItem(int index)
        {
            if (index < 0 || index >= elements.Count)
            {
                return;
            }
            elements.RemoveAt(index);
            parentItem.DropDownItems[index].Click -= ItemClicked;
            parentItem.DropDownItems.RemoveAt(index);

            if (elements.Count == 0)
            {
                parentItem.Enabled = false;
            }
        }

        public void RemoveItem(string item)
        {
            RemoveItem(GetItemIndex(item));
        }

        #region Hilfsmethoden

        private void ItemClicked(object sender, EventArgs e)
        {
            // The menu text is the full path, so it is used directly as the file name.
            string filename = ((ToolStripMenuItem)sender).Text;

            if (!File.Exists(filename))
            {
                DialogResult result = MessageBox.Show(string.Format(RecentFilesResource.REMOVE_RECENT_FILES_ITEM_QUESTION, filename), ProgramInformation.ProgramInfo, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    RemoveItem(filename);
                }
            }
            else
            {
                try
                {
                    ((IRecentFilesManager)parentForm).UseRecentFilesManager(filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Linear search ignoring case under the current culture; returns -1 when absent.
        /// </summary>
        private int GetItemIndex(string item)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i].Equals(item, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion
    }
}
