/*
 * Lets the user tick drainage area names from a full list and returns the ticked names as a new
 * collection. The constructor fills the check-box list with every name and ticks those in the
 * pre-selection. The ItemCheck handler keeps the first row apart from all other rows and enables
 * OK only while at least one row is ticked. GetSelectedDrainageAreas reads the ticks back after
 * the dialog closes.
 */
using BaseLibrary.DataStructures;
using System;
using System.Windows.Forms;

namespace BaseLibrary.Dialogs
{
    internal partial class SelectDrainageAreasDialog : Form
    {
        public SelectDrainageAreasDialog(DrainageAreaCollection allDrainageAreas, DrainageAreaCollection selectedDrainageAreas)
        {
            InitializeComponent();

            foreach (string drainageAreaName in allDrainageAreas.GetNames())
            { listViewDrainageAreas.Items.Add(drainageAreaName); }

            string[] pre_selected = selectedDrainageAreas.GetNames();
            for (int i = 0; i < pre_selected.Length; i++)
            {
                for (int j = 0; j < listViewDrainageAreas.Items.Count; j++)
                {
                    // Names match case-insensitively under the current culture, and only the first
                    // matching row is ticked; a pre-selected name that is not in the full list is
                    // ignored.
                    if (pre_selected[i].Equals(listViewDrainageAreas.Items[j].Text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        listViewDrainageAreas.Items[j].Checked = true;
                        break;
                    }
                }
            }
        }



        private void SelectDrainageAreasDialog_Load(object sender, EventArgs e)
        {
            ResizeListViewColumns();
        }

        private void SelectDrainageAreasDialog_Resize(object sender, EventArgs e)
        {
            ResizeListViewColumns();
        }

        private void ResizeListViewColumns()
        {
            // The column follows the list width on load and on every resize; e.g. a list 300
            // pixels wide gets a 290-pixel column.
            columnHeaderName.Width = listViewDrainageAreas.Width - 10;
        }



        /// <summary>
        /// Ticking row 0 unticks every other row, and ticking any other row unticks row 0, so row 0
        /// and the remaining rows are kept apart.
        /// </summary>
        private void listViewDrainageAreas_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.Index == 0 && e.NewValue == CheckState.Checked)
            {
                for (int i = 1; i < listViewDrainageAreas.Items.Count; i++)
                {
                    listViewDrainageAreas.Items[i].Checked = false;
                }
            }
            else if (e.Index > 0 && e.NewValue == CheckState.Checked)
            {
                listViewDrainageAreas.Items[0].Checked = false;
            }

            buttonOK.Enabled = (NumCheckedListViewItems(e) > 0);
        }

        private int NumCheckedListViewItems(ItemCheckEventArgs e)
        {
            int checkedCount = 0;
            for (int i = 0; i < listViewDrainageAreas.Items.Count; i++)
            {
                // ItemCheck fires before the row's Checked property changes, so for the row in the
                // event its NewValue is counted instead of the old state; e.g. unticking the only
                // ticked row gives 0 and disables OK.
                if (i == e.Index)
                {
                    if (e.NewValue == CheckState.Checked) { ++checkedCount; }
                }
                else if (listViewDrainageAreas.Items[i].Checked)
                { ++checkedCount; }
            }

            return checkedCount;
        }



        /// <summary>
        /// Collects the texts of the checked rows in list order; with nothing checked the
        /// collection is built from an empty list.
        /// </summary>
        public DrainageAreaCollection GetSelectedDrainageAreas()
        {
            System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
            for (int i = 0; i < listViewDrainageAreas.Items.Count; i++)
            {
                if (listViewDrainageAreas.Items[i].Checked)
                {
                    lst.Add(listViewDrainageAreas.Items[i].Text);
                }
            }

            return new DrainageAreaCollection(lst);
        }
    }
}
