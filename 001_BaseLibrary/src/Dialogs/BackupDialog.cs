/*
 * Backs up a project's database files and related outputs into a new folder named with a
 * timestamp, and can zip them. The constructor enables or hides each option from what exists on
 * disk and in the project. The checkbox and text handlers keep the backup button and the
 * dependency radio buttons consistent. On click, the current settings are copied into a
 * BackupParameters object and handed to a ProgressDialog. That dialog runs DoBackup, which copies,
 * optionally rewrites database paths, zips, and reports the result back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using BaseLibrary.Controls;
using BaseLibrary.Database;
using BaseLibrary.IO;
using BaseLibrary.Misc;
using System.Resources;
using BaseLibrary.ProjectClasses;

namespace BaseLibrary.Dialogs
{
    public class BackupDialog : Form
    {
        /// <summary>
        /// Reference and address options are checked and enabled only when the project has that
        /// database. The drawing option is checked when a .dwg with the project database's name
        /// sits beside it, and disabled otherwise. The results option is shown only when the
        /// matching .Ergebnisse folder exists.
        /// </summary>
        public BackupDialog(Project project)
        {
            InitializeComponent();

            resourceManager = new ResourceManager("BaseLibrary.DialogResources.BackupDialog", typeof(BackupDialog).Assembly);

            // This must come before the Checked assignments below. Changing Checked fires
            // checkBoxDatabase_CheckedChanged, which was wired in InitializeComponent, and that
            // handler reads this.project through AreSettingsValid.
            this.project = project;

            // A path counts as valid only if, after trimming, it is non-blank and names an
            // existing directory.
            validatingTextBoxDir.ValidationAction = (str) => { return (!string.IsNullOrEmpty(str.Trim()) && Directory.Exists(str.Trim())); };

            this.checkBoxRefDb.Checked = this.checkBoxRefDb.Enabled = this.project.ReferenceDb != null;
            this.checkBoxAdrDb.Checked = this.checkBoxAdrDb.Enabled = this.project.AddressDb != null;

            string dbName = Path.GetFileNameWithoutExtension(this.project.ProjectDb.Database);
            string dbDir = Path.GetDirectoryName(this.project.ProjectDb.Database);

            if (File.Exists(Path.Combine(dbDir, dbName + ".dwg")))
            {
                this.checkBoxDwg.Checked = true;
            }
            else
            {
                this.checkBoxDwg.Enabled = false;
            }

            checkBoxLTS.Visible = Directory.Exists(Path.Combine(dbDir, dbName + ".Ergebnisse"));
        }

        private readonly ResourceManager resourceManager;
        private readonly Project project;

        /// <summary>
        /// Handles changes to all three database checkboxes. Adjusting dependencies only makes
        /// sense when the project database is copied and at least one database it points to is
        /// copied as well.
        /// </summary>
        private void checkBoxDatabase_CheckedChanged(object sender, EventArgs e)
        {
            buttonDoBackup.Enabled = AreSettingsValid();

            
            //disable "Abhaengigkeiten anpassen" if project database is not selected
            if (!this.checkBoxProDb.Checked)
            {
                radioButtonAdjustNo.Checked = radioButtonAdjustYes.Checked = false;
                radioButtonAdjustNo.Enabled = radioButtonAdjustYes.Enabled = false;

                return;
            }

            radioButtonAdjustNo.Enabled = radioButtonAdjustYes.Enabled = true;
            //disable "Abhaengigkeiten anpassen" if ref db or adr db are not selected
            if (!this.checkBoxRefDb.Checked && !this.checkBoxAdrDb.Checked)
            {
                radioButtonAdjustYes.Enabled = false;
                radioButtonAdjustNo.Checked = true;

                return;
            }

            // Re-enabling the option also selects Yes, replacing an earlier No. For example, with
            // project and reference checked, Yes becomes enabled and checked.
            radioButtonAdjustYes.Enabled = radioButtonAdjustYes.Checked = true;
        }

        private void validatingTextBoxDir_TextChanged(object sender, EventArgs e)
        {
            buttonDoBackup.Enabled = AreSettingsValid();
        }

        private void buttonChooseDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog ofd = new FolderBrowserDialog();
            ofd.Description = resourceManager.GetString("SELECT_TARGET_DIRECTORY");

            // On cancel the old text stays. Otherwise, assigning Text raises TextChanged, which
            // re-validates the folder and updates the backup button.
            if (ofd.ShowDialog() == DialogResult.Cancel) { return; }

            validatingTextBoxDir.Text = ofd.SelectedPath;
        }

        private void buttonDoBackup_Click(object sender, EventArgs e)
        {
            // The control state is copied here on the UI thread, so the worker that runs DoBackup
            // never reads controls. The ProgressDialog is disposed by the using declaration once
            // ShowDialog returns.
            var backupParams = new BackupParameters();
            backupParams.WithProjectDb = this.checkBoxProDb.Checked;
            backupParams.WithRefDb = this.checkBoxRefDb.Checked;
            backupParams.WithAdrDb = this.checkBoxAdrDb.Checked;
            backupParams.WithDWG = this.checkBoxDwg.Checked;
            backupParams.WithLTSResults = this.checkBoxLTS.Checked;
            backupParams.AdjustDependencyDb = this.radioButtonAdjustYes.Checked;
            backupParams.ZipFiles = this.checkBoxZipFiles.Checked;
            backupParams.TargetDirectory = this.validatingTextBoxDir.Text.Trim();

            using ProgressDialog pd = new ProgressDialog(resourceManager.GetString("BACKUP_IN_PROGRESS"), DoBackup, backupParams);
            pd.ShowDialog();
        }

        /// <summary>
        /// The copied files end up in &lt;target&gt;/&lt;project name&gt;/&lt;timestamp&gt;.
        /// filesAndDirs collects each top-level entry created there, so zipping and cleanup can act
        /// on exactly those entries.
        /// </summary>
        private void DoBackup(object args)
        {
            try
            {
                BackupParameters backupParams = (BackupParameters)args;

                string projectName = Path.GetFileNameWithoutExtension(this.project.ProjectDb.Database);
                string projectDirectory = Path.GetDirectoryName(this.project.ProjectDb.Database);
                string targetDir = CreateTargetDirectory(backupParams.TargetDirectory, projectName);

                // The timestamp text has whole-second precision at most, so a second backup that
                // produces the same text lands here and aborts.
                if (Directory.Exists(targetDir))
                {
                    throw new IOException(string.Format(resourceManager.GetString("DIRECTORY_EXISTS"), targetDir));
                }

                Directory.CreateDirectory(targetDir);

                System.Collections.Generic.List<string> filesAndDirs = new List<string>();

                //backup reference database file?
                if (backupParams.WithRefDb)
                {
                    string source = this.project.ReferenceDb.Database;
                    string target = CreateTargetPath(source, targetDir);

                    File.Copy(source, target, true);
                    filesAndDirs.Add(target);
                }

                //backup adr file?
                if (backupParams.WithAdrDb)
                {
                    string source = this.project.AddressDb.Database;
                    string target = CreateTargetPath(source, targetDir);

                    File.Copy(source, target, true);
                    filesAndDirs.Add(target);
                }

                //backup pro file?
                if (backupParams.WithProjectDb)
                {
                    string source = this.project.ProjectDb.Database;
                    string target = CreateTargetPath(source, targetDir);

                    File.Copy(source, target, true);
                    filesAndDirs.Add(target);

                    // Only the copied project database is changed. Its path columns are pointed at
                    // the copies in targetDir, and the original project stays untouched. The
                    // UPDATE has no WHERE clause, so every row of tabParaProjekt gets the new
                    // path.
                    if (backupParams.AdjustDependencyDb)
                    {
                        using (DatabaseConnection targetProDb = DatabaseConnectionFactory.Create(target))
                        {
                            targetProDb.Open();
                            if (backupParams.WithRefDb)
                            {
                                string newDb = CreateTargetPath(this.project.ReferenceDb.Database, targetDir);

                                using (var command = targetProDb.CreateCommand("UPDATE tabParaProjekt SET Referenzdatenbank = @refDb;"))
                                {
                                    command.Parameters.Add(targetProDb.CreateParameter("refDb", newDb));
                                    command.ExecuteNonQuery();
                                }
                            }

                            if (backupParams.WithAdrDb)
                            {
                                string newDb = CreateTargetPath(this.project.AddressDb.Database, targetDir);

                                using (var command = targetProDb.CreateCommand("UPDATE tabParaProjekt SET Adressdatenbank = @adrDb;"))
                                {
                                    command.Parameters.Add(targetProDb.CreateParameter("adrDb", newDb));
                                    command.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }

                //backup DWG file?
                if (backupParams.WithDWG)
                {
                    string source = Path.Combine(projectDirectory, projectName + ".dwg");
                    string target = Path.Combine(targetDir, projectName + ".dwg");

                    File.Copy(source, target, true);
                    filesAndDirs.Add(target);
                }

                //backup LTS results?
                if (backupParams.WithLTSResults)
                {
                    string dirName = projectName + ".Ergebnisse";
                    string source = Path.Combine(projectDirectory, dirName);
                    string target = Path.Combine(targetDir, dirName);

                    if (Directory.Exists(target))
                    {
                        throw new IOException(string.Format(resourceManager.GetString("DIRECTORY_EXISTS"), target));
                    }

                    Directory.CreateDirectory(target);
                    filesAndDirs.Add(target);

                    // Only files directly inside the results folder are copied. Subfolders are
                    // not. The folder itself is recorded in filesAndDirs, not its individual
                    // files.
                    string[] filesInResultDir = Directory.GetFiles(source);

                    foreach (string filePath in filesInResultDir)
                    {
                        string targetResultFile = CreateTargetPath(filePath, target);
                        File.Copy(filePath, targetResultFile, true);
                    }

                    // The .cnt and .hyk files next to the project are copied together with the
                    // results. If either one is missing, File.Copy throws and the catch reports
                    // the error.
                    string cntPath = Path.Combine(projectDirectory, projectName + ".cnt");
                    string targetCnt = Path.Combine(targetDir, projectName + ".cnt");

                    File.Copy(cntPath, targetCnt, true);
                    filesAndDirs.Add(targetCnt);

                    string hyksPath = Path.Combine(projectDirectory, projectName + ".hyk");
                    string targetHyks = Path.Combine(targetDir, projectName + ".hyk");

                    File.Copy(hyksPath, targetHyks, true);
                    filesAndDirs.Add(targetHyks);
                }

                if (backupParams.ZipFiles)
                {
                    // The archive is written inside targetDir. After the recorded entries are
                    // deleted, the archive is left there on its own.
                    string zipPath = Path.Combine(targetDir, projectName + ".zip");

                    ZipUtils zipUtils = new ZipUtils();
                    zipUtils.ZipFiles(filesAndDirs, zipPath);

                    //delete all files/directory
                    foreach (string fileOrDir in filesAndDirs)
                    {
                        // Directory entries come only from the results folder and are deleted
                        // recursively. All other entries are files.
                        if (Directory.Exists(fileOrDir))
                        {
                            Directory.Delete(fileOrDir, true);
                        }
                        else
                        {
                            File.Delete(fileOrDir);
                        }
                    }
                }

                // This runs on the progress dialog's worker. Mono's forms are not safe across
                // threads (a message box painted here beside the progress dialog can crash), so the
                // message is shown on the UI thread. A Close() from here is dropped (Mono) while
                // the progress dialog keeps this one disabled; the result set on the UI thread
                // ends the dialog once the progress dialog is gone.
                Invoke((Action)(() => MessageBox.Show(resourceManager.GetString("BACKUP_SUCCESS"), ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Information)));
                BeginInvoke((Action)(() => DialogResult = DialogResult.Cancel));
            }
            catch (Exception ex)
            {
                // Files already copied and folders already created are left in place. No
                // DialogResult is set, so the dialog stays open.
                Invoke((Action)(() => MessageBox.Show(string.Format(resourceManager.GetString("BACKUP_ERROR"), ex.Message), ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
        }

        /// <summary>
        /// Every non-digit character in the culture-formatted current time becomes an underscore,
        /// so the separators can't break the path. For example, "12:34:56" becomes "12_34_56".
        /// </summary>
        private string CreateTargetDirectory(string backupBaseDirectory, string projectName)
        {
            //target directory = <adjusted base directory>/<project name>/<date and time>
            return Path.Combine(Path.Combine(backupBaseDirectory, projectName), Regex.Replace(DateTime.Now.ToString(), @"[^0-9]", "_"));
        }

        /// <summary>
        /// Keeps only the file name of the source and places it in targetDirectory.
        /// </summary>
        private string CreateTargetPath(string sourceFilePath, string targetDirectory)
        {
            string fileName = Path.GetFileName(sourceFilePath);
            return Path.Combine(targetDirectory, fileName);
        }

        /// <summary>
        /// A snapshot of the dialog's choices, passed as the object argument to DoBackup.
        /// </summary>
        private class BackupParameters
        {
            public bool WithProjectDb;
            public bool WithRefDb;
            public bool WithAdrDb;
            public bool WithDWG;
            public bool WithLTSResults;
            public bool AdjustDependencyDb;
            public bool ZipFiles;
            public string TargetDirectory;
        }

        /// <summary>
        /// The backup button needs at least one database selected: project, reference, or address
        /// (the last only when the project has one). It also needs a valid folder. Selecting only
        /// the drawing or the results does not enable it.
        /// </summary>
        private bool AreSettingsValid()
        {
            bool validSettings = this.checkBoxProDb.Checked || this.checkBoxRefDb.Checked;

            if (this.project.AddressDb != null)
            {
                validSettings = validSettings || this.checkBoxAdrDb.Checked;
            }

            validSettings = validSettings && this.validatingTextBoxDir.IsContentValid();

            return validSettings;
        }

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

        /// <summary>
        /// Only the three database checkboxes are wired to checkBoxDatabase_CheckedChanged. The
        /// project database option and Yes start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupDialog));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.radioButtonAdjustNo = new System.Windows.Forms.RadioButton();
            this.radioButtonAdjustYes = new System.Windows.Forms.RadioButton();
            this.buttonDoBackup = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxAdrDb = new System.Windows.Forms.CheckBox();
            this.checkBoxRefDb = new System.Windows.Forms.CheckBox();
            this.checkBoxProDb = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonChooseDir = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxLTS = new System.Windows.Forms.CheckBox();
            this.checkBoxZipFiles = new System.Windows.Forms.CheckBox();
            this.checkBoxDwg = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.validatingTextBoxDir = new BaseLibrary.Controls.ValidatingTextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonAdjustNo
            // 
            resources.ApplyResources(this.radioButtonAdjustNo, "radioButtonAdjustNo");
            this.radioButtonAdjustNo.Name = "radioButtonAdjustNo";
            this.toolTip1.SetToolTip(this.radioButtonAdjustNo, resources.GetString("radioButtonAdjustNo.ToolTip"));
            this.radioButtonAdjustNo.UseVisualStyleBackColor = true;
            // 
            // radioButtonAdjustYes
            // 
            resources.ApplyResources(this.radioButtonAdjustYes, "radioButtonAdjustYes");
            this.radioButtonAdjustYes.Checked = true;
            this.radioButtonAdjustYes.Name = "radioButtonAdjustYes";
            this.radioButtonAdjustYes.TabStop = true;
            this.toolTip1.SetToolTip(this.radioButtonAdjustYes, resources.GetString("radioButtonAdjustYes.ToolTip"));
            this.radioButtonAdjustYes.UseVisualStyleBackColor = true;
            // 
            // buttonDoBackup
            // 
            resources.ApplyResources(this.buttonDoBackup, "buttonDoBackup");
            this.buttonDoBackup.Name = "buttonDoBackup";
            this.buttonDoBackup.UseVisualStyleBackColor = true;
            this.buttonDoBackup.Click += new System.EventHandler(this.buttonDoBackup_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // checkBoxAdrDb
            // 
            resources.ApplyResources(this.checkBoxAdrDb, "checkBoxAdrDb");
            this.checkBoxAdrDb.Name = "checkBoxAdrDb";
            this.checkBoxAdrDb.UseVisualStyleBackColor = true;
            this.checkBoxAdrDb.CheckedChanged += new System.EventHandler(this.checkBoxDatabase_CheckedChanged);
            // 
            // checkBoxRefDb
            // 
            resources.ApplyResources(this.checkBoxRefDb, "checkBoxRefDb");
            this.checkBoxRefDb.Name = "checkBoxRefDb";
            this.checkBoxRefDb.UseVisualStyleBackColor = true;
            this.checkBoxRefDb.CheckedChanged += new System.EventHandler(this.checkBoxDatabase_CheckedChanged);
            // 
            // checkBoxProDb
            // 
            resources.ApplyResources(this.checkBoxProDb, "checkBoxProDb");
            this.checkBoxProDb.Checked = true;
            this.checkBoxProDb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxProDb.Name = "checkBoxProDb";
            this.checkBoxProDb.UseVisualStyleBackColor = true;
            this.checkBoxProDb.CheckedChanged += new System.EventHandler(this.checkBoxDatabase_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonChooseDir
            // 
            resources.ApplyResources(this.buttonChooseDir, "buttonChooseDir");
            this.buttonChooseDir.Name = "buttonChooseDir";
            this.buttonChooseDir.UseVisualStyleBackColor = true;
            this.buttonChooseDir.Click += new System.EventHandler(this.buttonChooseDir_Click);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.checkBoxLTS);
            this.groupBox1.Controls.Add(this.checkBoxZipFiles);
            this.groupBox1.Controls.Add(this.checkBoxDwg);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.checkBoxProDb);
            this.groupBox1.Controls.Add(this.checkBoxRefDb);
            this.groupBox1.Controls.Add(this.checkBoxAdrDb);
            this.groupBox1.Controls.Add(this.radioButtonAdjustNo);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.radioButtonAdjustYes);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxLTS
            // 
            resources.ApplyResources(this.checkBoxLTS, "checkBoxLTS");
            this.checkBoxLTS.Name = "checkBoxLTS";
            this.checkBoxLTS.UseVisualStyleBackColor = true;
            // 
            // checkBoxZipFiles
            // 
            resources.ApplyResources(this.checkBoxZipFiles, "checkBoxZipFiles");
            this.checkBoxZipFiles.Name = "checkBoxZipFiles";
            this.checkBoxZipFiles.UseVisualStyleBackColor = true;
            // 
            // checkBoxDwg
            // 
            resources.ApplyResources(this.checkBoxDwg, "checkBoxDwg");
            this.checkBoxDwg.Name = "checkBoxDwg";
            this.checkBoxDwg.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.validatingTextBoxDir);
            this.groupBox2.Controls.Add(this.buttonChooseDir);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // validatingTextBoxDir
            // 
            resources.ApplyResources(this.validatingTextBoxDir, "validatingTextBoxDir");
            this.validatingTextBoxDir.BackColor = System.Drawing.Color.White;
            this.validatingTextBoxDir.DefaultText = null;
            this.validatingTextBoxDir.ErrorMessage = "Das angegebene Zielverzeichnis ist ungültig";
            this.validatingTextBoxDir.Name = "validatingTextBoxDir";
            this.validatingTextBoxDir.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
            this.validatingTextBoxDir.SelectAllUponEnter = false;
            this.validatingTextBoxDir.SetDefaultTextOnLeave = false;
            this.validatingTextBoxDir.ValidateUponInput = true;
            this.validatingTextBoxDir.TextChanged += new System.EventHandler(this.validatingTextBoxDir_TextChanged);
            // 
            // BackupDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonDoBackup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupDialog";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonDoBackup;
        private System.Windows.Forms.RadioButton radioButtonAdjustNo;
        private System.Windows.Forms.RadioButton radioButtonAdjustYes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxAdrDb;
        private System.Windows.Forms.CheckBox checkBoxRefDb;
        private System.Windows.Forms.CheckBox checkBoxProDb;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonChooseDir;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private BaseLibrary.Controls.ValidatingTextBox validatingTextBoxDir;
        private System.Windows.Forms.CheckBox checkBoxDwg;
        private System.Windows.Forms.CheckBox checkBoxZipFiles;
        private System.Windows.Forms.CheckBox checkBoxLTS;

        #endregion
    }
}
