namespace BaseLibrary.Dialogs
{
    partial class SendProjectToSupportDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendProjectToSupportDialog));
            this.groupBoxProjectFiles = new System.Windows.Forms.GroupBox();
            this.textBoxDWG = new System.Windows.Forms.TextBox();
            this.textBoxAdrDb = new System.Windows.Forms.TextBox();
            this.textBoxRefDb = new System.Windows.Forms.TextBox();
            this.textBoxProjectDb = new System.Windows.Forms.TextBox();
            this.checkBoxDWG = new System.Windows.Forms.CheckBox();
            this.checkBoxAdrDb = new System.Windows.Forms.CheckBox();
            this.checkBoxRefDb = new System.Windows.Forms.CheckBox();
            this.checkBoxProjectDb = new System.Windows.Forms.CheckBox();
            this.buttonContinue = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxUserFiles = new System.Windows.Forms.GroupBox();
            this.splitButtonAdd = new BaseLibrary.Controls.SplitButton();
            this.listBoxAdditionalFiles = new System.Windows.Forms.ListBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.groupBoxProjectFiles.SuspendLayout();
            this.groupBoxUserFiles.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxProjectFiles
            // 
            resources.ApplyResources(this.groupBoxProjectFiles, "groupBoxProjectFiles");
            this.groupBoxProjectFiles.Controls.Add(this.textBoxDWG);
            this.groupBoxProjectFiles.Controls.Add(this.textBoxAdrDb);
            this.groupBoxProjectFiles.Controls.Add(this.textBoxRefDb);
            this.groupBoxProjectFiles.Controls.Add(this.textBoxProjectDb);
            this.groupBoxProjectFiles.Controls.Add(this.checkBoxDWG);
            this.groupBoxProjectFiles.Controls.Add(this.checkBoxAdrDb);
            this.groupBoxProjectFiles.Controls.Add(this.checkBoxRefDb);
            this.groupBoxProjectFiles.Controls.Add(this.checkBoxProjectDb);
            this.groupBoxProjectFiles.Name = "groupBoxProjectFiles";
            this.groupBoxProjectFiles.TabStop = false;
            // 
            // textBoxDWG
            // 
            resources.ApplyResources(this.textBoxDWG, "textBoxDWG");
            this.textBoxDWG.Name = "textBoxDWG";
            this.textBoxDWG.ReadOnly = true;
            // 
            // textBoxAdrDb
            // 
            resources.ApplyResources(this.textBoxAdrDb, "textBoxAdrDb");
            this.textBoxAdrDb.Name = "textBoxAdrDb";
            this.textBoxAdrDb.ReadOnly = true;
            // 
            // textBoxRefDb
            // 
            resources.ApplyResources(this.textBoxRefDb, "textBoxRefDb");
            this.textBoxRefDb.Name = "textBoxRefDb";
            this.textBoxRefDb.ReadOnly = true;
            // 
            // textBoxProjectDb
            // 
            resources.ApplyResources(this.textBoxProjectDb, "textBoxProjectDb");
            this.textBoxProjectDb.Name = "textBoxProjectDb";
            this.textBoxProjectDb.ReadOnly = true;
            // 
            // checkBoxDWG
            // 
            resources.ApplyResources(this.checkBoxDWG, "checkBoxDWG");
            this.checkBoxDWG.Name = "checkBoxDWG";
            this.checkBoxDWG.UseVisualStyleBackColor = true;
            // 
            // checkBoxAdrDb
            // 
            resources.ApplyResources(this.checkBoxAdrDb, "checkBoxAdrDb");
            this.checkBoxAdrDb.Name = "checkBoxAdrDb";
            this.checkBoxAdrDb.UseVisualStyleBackColor = true;
            // 
            // checkBoxRefDb
            // 
            resources.ApplyResources(this.checkBoxRefDb, "checkBoxRefDb");
            this.checkBoxRefDb.Name = "checkBoxRefDb";
            this.checkBoxRefDb.UseVisualStyleBackColor = true;
            // 
            // checkBoxProjectDb
            // 
            resources.ApplyResources(this.checkBoxProjectDb, "checkBoxProjectDb");
            this.checkBoxProjectDb.Name = "checkBoxProjectDb";
            this.checkBoxProjectDb.UseVisualStyleBackColor = true;
            // 
            // buttonContinue
            // 
            resources.ApplyResources(this.buttonContinue, "buttonContinue");
            this.buttonContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonContinue.Name = "buttonContinue";
            this.buttonContinue.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxUserFiles
            // 
            resources.ApplyResources(this.groupBoxUserFiles, "groupBoxUserFiles");
            this.groupBoxUserFiles.Controls.Add(this.splitButtonAdd);
            this.groupBoxUserFiles.Controls.Add(this.listBoxAdditionalFiles);
            this.groupBoxUserFiles.Controls.Add(this.buttonRemove);
            this.groupBoxUserFiles.Name = "groupBoxUserFiles";
            this.groupBoxUserFiles.TabStop = false;
            // 
            // splitButtonAdd
            // 
            resources.ApplyResources(this.splitButtonAdd, "splitButtonAdd");
            this.splitButtonAdd.MenuPlacement = BaseLibrary.Controls.SplitButtonMenuPlacement.Down;
            this.splitButtonAdd.Name = "splitButtonAdd";
            this.splitButtonAdd.UseVisualStyleBackColor = true;
            // 
            // listBoxAdditionalFiles
            // 
            resources.ApplyResources(this.listBoxAdditionalFiles, "listBoxAdditionalFiles");
            this.listBoxAdditionalFiles.FormattingEnabled = true;
            this.listBoxAdditionalFiles.Name = "listBoxAdditionalFiles";
            this.listBoxAdditionalFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // SendProjectToSupportDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxUserFiles);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonContinue);
            this.Controls.Add(this.groupBoxProjectFiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendProjectToSupportDialog";
            this.ShowIcon = false;
            this.groupBoxProjectFiles.ResumeLayout(false);
            this.groupBoxProjectFiles.PerformLayout();
            this.groupBoxUserFiles.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxProjectFiles;
        private System.Windows.Forms.Button buttonContinue;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.CheckBox checkBoxDWG;
        private System.Windows.Forms.CheckBox checkBoxAdrDb;
        private System.Windows.Forms.CheckBox checkBoxRefDb;
        private System.Windows.Forms.CheckBox checkBoxProjectDb;
        private System.Windows.Forms.GroupBox groupBoxUserFiles;
        private System.Windows.Forms.ListBox listBoxAdditionalFiles;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.TextBox textBoxDWG;
        private System.Windows.Forms.TextBox textBoxAdrDb;
        private System.Windows.Forms.TextBox textBoxRefDb;
        private System.Windows.Forms.TextBox textBoxProjectDb;
        private Controls.SplitButton splitButtonAdd;
    }
}
