/*
 * Lets the user pick a project database format: Access or SQLite. A button click sets the choice
 * and closes the dialog with OK. Cancel closes it without changing the stored value.
 */
using BaseLibrary.Database;
using System;
using System.Windows.Forms;

namespace BaseLibrary.Dialogs
{
    public partial class ChooseProjectDatabaseFormat : Form
    {
        /// <summary>
        /// Defaults to Access.
        /// </summary>
        public ChooseProjectDatabaseFormat()
            : this(DatabaseFormat.ACCESS)
        {
        }

        public ChooseProjectDatabaseFormat(DatabaseFormat defaultFormat)
        {
            InitializeComponent();

            // Select gives the matching button focus, so pressing Enter picks the default. Any
            // other format focuses neither button but is still stored.
            if (defaultFormat == DatabaseFormat.ACCESS)
            {
                buttonAccess.Select();
            }
            else if (defaultFormat == DatabaseFormat.SQLITEV3)
            {
                buttonSQLite.Select();
            }

            selectedFormat = defaultFormat;
        }

        private DatabaseFormat selectedFormat;

        private void buttonAccess_Click(object sender, EventArgs e)
        {
            selectedFormat = DatabaseFormat.ACCESS;
            this.DialogResult = DialogResult.OK;
        }

        private void buttonSQLite_Click(object sender, EventArgs e)
        {
            selectedFormat = DatabaseFormat.SQLITEV3;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// After Cancel this still returns the format passed to the constructor.
        /// </summary>
        public DatabaseFormat GetSelectedDatabaseFormat() => selectedFormat;

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseProjectDatabaseFormat));
            this.buttonAccess = new System.Windows.Forms.Button();
            this.buttonSQLite = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonAccess
            // 
            resources.ApplyResources(this.buttonAccess, "buttonAccess");
            this.buttonAccess.Name = "buttonAccess";
            this.buttonAccess.UseVisualStyleBackColor = true;
            this.buttonAccess.Click += new System.EventHandler(this.buttonAccess_Click);
            // 
            // buttonSQLite
            // 
            resources.ApplyResources(this.buttonSQLite, "buttonSQLite");
            this.buttonSQLite.Name = "buttonSQLite";
            this.buttonSQLite.UseVisualStyleBackColor = true;
            this.buttonSQLite.Click += new System.EventHandler(this.buttonSQLite_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ChooseProjectDatabaseFormat
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSQLite);
            this.Controls.Add(this.buttonAccess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseProjectDatabaseFormat";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonAccess;
        private System.Windows.Forms.Button buttonSQLite;
        private System.Windows.Forms.Button buttonCancel;

        #endregion
    }
}
