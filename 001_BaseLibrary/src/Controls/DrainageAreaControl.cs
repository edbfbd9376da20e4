/*
 * Keeps a master list of drainage areas and a current selection, shows the selection as read-only
 * text with a matching tooltip, and lets a dialog change it. The master list starts with only the
 * global area. ReadAllDrainageAreas fills it from the project database, and
 * SelectLastCalculatedDrainageAreas restores the selection saved from the last hydraulic
 * calculation. Every selection goes through SetSelectedDrainageAreas, which filters it against the
 * master list, falls back to the global area, updates the display and may raise
 * SelectedDrainageAreasChanged. A saved selection restored before the master list is read is
 * reduced to the global area.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using BaseLibrary.Database;
using BaseLibrary.DataStructures;
using BaseLibrary.Dialogs;
using BaseLibrary.Extensions;

namespace BaseLibrary.Controls
{
    public class DrainageAreaControl : UserControl
    {
        DrainageAreaCollection allDrainageAreas;
        DrainageAreaCollection selectedDrainageAreas;

        private System.ComponentModel.IContainer components;
        private TextBox textBoxDrainageAreas;
        private Button buttonSelectDrainageAreas;
        private ToolTip toolTip1;

        public event EventHandler<SelectedDrainageAreasChangedEventArgs> SelectedDrainageAreasChanged = delegate { };

        /// <summary>
        /// Left false while the constructor's first SetSelectedDrainageAreas runs, so creating the
        /// control raises no change event.
        /// </summary>
        public bool FireSelectedDrainageAreasChangedEvent { get; set; }

        public DrainageAreaControl()
        {
            InitializeComponent();

            allDrainageAreas = new DrainageAreaCollection(TextResource.GLOBAL_DRAINAGE_AREA);
            // Sets selectedDrainageAreas so it is never null when ReadAllDrainageAreas checks it.
            SetSelectedDrainageAreas(allDrainageAreas);

            FireSelectedDrainageAreasChangedEvent = true;
        }
        private void buttonSelectDrainageAreas_Click(object sender, EventArgs e)
        {
            // The dialog gets both lists; on cancel the current selection stays unchanged.
            using (SelectDrainageAreasDialog dialog = new SelectDrainageAreasDialog(allDrainageAreas, selectedDrainageAreas))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                DrainageAreaCollection newSelection = dialog.GetSelectedDrainageAreas();
                SetSelectedDrainageAreas(newSelection);
            }
        }

        # region ReadAllDrainageAreas

        public void ReadAllDrainageAreas(DatabaseConnection projectDb)
        {
            List<string> drainageAreas = new List<string>();
            drainageAreas.Add(TextResource.GLOBAL_DRAINAGE_AREA);

            string statement = "SELECT DISTINCT Entwässerungsgebiet FROM tabHalGeometrie " +
                               "WHERE LEN(TRIM(Entwässerungsgebiet)) <> 0 AND Entwässerungsgebiet IS NOT NULL;";
            using (DbCommand selectCommand = projectDb.CreateCommand(statement))
            using (DbDataReader reader = selectCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    drainageAreas.Add(reader.SafeToString("Entwässerungsgebiet"));
                }
            }

            // Sorts from index 1 so the global entry stays first and only database names are
            // ordered, e.g. [global, B, A] becomes [global, A, B]; with no rows the count is zero
            // and nothing moves.
            drainageAreas.Sort(1, drainageAreas.Count - 1, null);
            allDrainageAreas = new DrainageAreaCollection(drainageAreas);

            // Filters the current selection against the new list so names missing from the
            // database are dropped; a global selection needs no check.
            if (!selectedDrainageAreas.IsGlobalDrainageArea())
            {
                SetSelectedDrainageAreas(selectedDrainageAreas);
            }
        }
        public void ReadAllDrainageAreas(ProjectClasses.Project project)
        {
            ReadAllDrainageAreas(project.ProjectDb);
        }

        # endregion ReadAllDrainageAreas


        # region SelectLastCalculatedDrainageAreas

        public void SelectLastCalculatedDrainageAreas(DatabaseConnection projectDb)
        {
            using (DbDataReader dataReader = projectDb.ExecuteReader("SELECT LetztesEntwäss FROM tabParaHydraulik;"))
            {
                if (dataReader.Read())
                {
                    string lastCalculationDrainageArea = dataReader.SafeToString("LetztesEntwäss");
                    // A blank stored value leaves the current selection as it is.
                    if (!String.IsNullOrWhiteSpace(lastCalculationDrainageArea))
                    {
                        DrainageAreaCollection lastCalculationDrainageAreaCollection = new DrainageAreaCollection(lastCalculationDrainageArea);
                        SetSelectedDrainageAreas(lastCalculationDrainageAreaCollection);
                    }
                }
            }
        }
        public void SelectLastCalculatedDrainageAreas(ProjectClasses.Project project)
        {
            SelectLastCalculatedDrainageAreas(project.ProjectDb);
        }

        # endregion SelectLastCalculatedDrainageAreas


        # region Public Get/Set

        public void SetSelectedDrainageAreas(DrainageAreaCollection drainageAreas)
        {
            selectedDrainageAreas = ValidateDrainageAreaCollection(drainageAreas);

            textBoxDrainageAreas.Text = selectedDrainageAreas.ToString();
            toolTip1.SetToolTip(textBoxDrainageAreas, textBoxDrainageAreas.Text);

            if (FireSelectedDrainageAreasChangedEvent)
            {
                SelectedDrainageAreasChanged(this, new SelectedDrainageAreasChangedEventArgs(selectedDrainageAreas));
            }
        }
        public DrainageAreaCollection GetSelectedDrainageAreas()
        {
            return selectedDrainageAreas;
        }

        # endregion Public Get/Set


        /// <summary>
        /// Keeps only names found in the master list, in their input order; if none remain the
        /// result is the global area. With master [global, A], the input [A, X] yields [A].
        /// </summary>
        private DrainageAreaCollection ValidateDrainageAreaCollection(DrainageAreaCollection drainageAreas)
        {
            List<string> validatedList = new List<string>();

            foreach (string area in drainageAreas.GetNames())
            {
                if (allDrainageAreas.Contains(area))
                {
                    validatedList.Add(area);
                }
            }

            if (validatedList.Count == 0)
            {
                validatedList.Add(TextResource.GLOBAL_DRAINAGE_AREA);
            }
            return new DrainageAreaCollection(validatedList);
        }

        /// <summary>
        /// components owns the tooltip, so disposing it releases the tooltip too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box is read-only, so the selection changes only through the button and the
        /// public methods.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrainageAreaControl));
            this.textBoxDrainageAreas = new System.Windows.Forms.TextBox();
            this.buttonSelectDrainageAreas = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // textBoxDrainageAreas
            // 
            resources.ApplyResources(this.textBoxDrainageAreas, "textBoxDrainageAreas");
            this.textBoxDrainageAreas.Name = "textBoxDrainageAreas";
            this.textBoxDrainageAreas.ReadOnly = true;
            // 
            // buttonSelectDrainageAreas
            // 
            resources.ApplyResources(this.buttonSelectDrainageAreas, "buttonSelectDrainageAreas");
            this.buttonSelectDrainageAreas.Name = "buttonSelectDrainageAreas";
            this.toolTip1.SetToolTip(this.buttonSelectDrainageAreas, resources.GetString("buttonSelectDrainageAreas.ToolTip"));
            this.buttonSelectDrainageAreas.UseVisualStyleBackColor = true;
            this.buttonSelectDrainageAreas.Click += new System.EventHandler(this.buttonSelectDrainageAreas_Click);
            // 
            // DrainageAreaControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonSelectDrainageAreas);
            this.Controls.Add(this.textBoxDrainageAreas);
            this.Name = "DrainageAreaControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
