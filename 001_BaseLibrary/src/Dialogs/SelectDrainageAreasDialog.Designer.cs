namespace BaseLibrary.Dialogs
{
    partial class SelectDrainageAreasDialog
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDrainageAreasDialog));
            this.listViewDrainageAreas = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewDrainageAreas
            // 
            resources.ApplyResources(this.listViewDrainageAreas, "listViewDrainageAreas");
            this.listViewDrainageAreas.CheckBoxes = true;
            this.listViewDrainageAreas.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName});
            this.listViewDrainageAreas.FullRowSelect = true;
            this.listViewDrainageAreas.HideSelection = false;
            this.listViewDrainageAreas.Name = "listViewDrainageAreas";
            this.listViewDrainageAreas.UseCompatibleStateImageBehavior = false;
            this.listViewDrainageAreas.View = System.Windows.Forms.View.Details;
            this.listViewDrainageAreas.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewDrainageAreas_ItemCheck);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SelectDrainageAreasDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.listViewDrainageAreas);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDrainageAreasDialog";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.SelectDrainageAreasDialog_Load);
            this.Resize += new System.EventHandler(this.SelectDrainageAreasDialog_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listViewDrainageAreas;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
    }
}
