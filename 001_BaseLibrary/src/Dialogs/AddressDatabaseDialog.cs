/*
 * Shows a modal dialog where the user either names a new address database file or picks an
 * existing one for a project database, then exposes the chosen path and a template path. The
 * constructor derives the database format from the project file, by its content if it exists and
 * by its name otherwise, and that format then drives the browse filter, the default new file name
 * and the template choice. The two radio buttons switch which group box is enabled, and every
 * radio or path-text change recomputes whether OK is enabled through the validating text boxes.
 * Browsing reports rejected files in a message box and leaves the path unchanged. The window's
 * close button is removed, so the dialog ends through OK or Cancel.
 */
using BaseLibrary.Controls;
using BaseLibrary.Database;
using BaseLibrary.Misc;
using BaseLibrary.ProjectClasses;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace BaseLibrary.Dialogs {
	public class AddressDatabaseDialog : Form {

		private enum DialogMode {
			CreateNewAdrDb,
			UseExistingAdrDb
		}

		private readonly ResourceManager resourceManager;
		private readonly string projectDbPath;
		private readonly BaseLibrary.Database.DatabaseFormat dbFormat;

		/// <summary>
		/// Returns the trimmed path of whichever mode is selected, or an empty string when neither
		/// radio button is checked.
		/// </summary>
		public string AdrDbPath {
			get {
				if (radioButtonNewAdrDb.Checked) {
					return vtbNewAdrDbPath.Text.Trim();
				}
				if (radioButtonExistingAdrDb.Checked) {
					return vtbExistingAdrDbPath.Text.Trim();
				}
				return "";
			}
		}
		/// <summary>
		/// Set once in the constructor and not changed by the user's choices.
		/// </summary>
		public string AdrDbTemplatePath { get; private set; }

		public AddressDatabaseDialog(string projectDbPath) {
			// Must run first because the lines below use the designer-created controls.
			InitializeComponent();
			this.resourceManager = new ResourceManager("BaseLibrary.DialogResources.AddressDatabaseDialog", typeof(AddressDatabaseDialog).Assembly);
			vtbNewAdrDbPath.ValidationAction = IsNewAdrDbPathValid;
			vtbNewAdrDbPath.ErrorMessage = resourceManager.GetString("VTB_ADRDB_ERROR_MESSAGE");
			vtbExistingAdrDbPath.ValidationAction = IsExistingAdrDbPathValid;
			vtbExistingAdrDbPath.ErrorMessage = resourceManager.GetString("VTB_ADRDB_ERROR_MESSAGE");
			this.projectDbPath = projectDbPath;
			// The format is fixed here, before the default path and template path are computed,
			// because both depend on it.
			if (File.Exists(this.projectDbPath)) {
				this.dbFormat = DatabaseFormatTools.DetermineDatabaseFormat(this.projectDbPath);
			} else {
				this.dbFormat = DatabaseFormatTools.GuessDatabaseFormatFromFileName(this.projectDbPath);
			}
			this.AdrDbTemplatePath = GetDefaultAdrDbTemplatePath();
			// Checking this raises radioButtonNewAdrDb_CheckedChanged, which fills in the default
			// new path and sets OK's state, so it must come after dbFormat is assigned.
			radioButtonNewAdrDb.Checked = true;
		}

		/// <summary>
		/// The chained constructor has already selected new-database mode and filled the default
		/// path; the branches below only override that when adrDbPath is non-blank.
		/// </summary>
		public AddressDatabaseDialog(string projectDbPath, string adrDbPath) : this(projectDbPath) {
			if (System.IO.File.Exists(projectDbPath)) { // there's already a project db in place
														// => user wants to use an existing
				if (!string.IsNullOrWhiteSpace(adrDbPath)) { // adrDb already present
					radioButtonExistingAdrDb.Checked = true;
					vtbExistingAdrDbPath.Text = adrDbPath;
				}
			} else {
				if (!string.IsNullOrWhiteSpace(adrDbPath)) { // user wants to overwrite old adrDb path
					vtbNewAdrDbPath.Text = adrDbPath;
				}
			}
		}

		private void radioButtonNewAdrDb_CheckedChanged(object sender, EventArgs e) {
			this.SetDialogMode(DialogMode.CreateNewAdrDb);
			// The default is filled only into an empty box, so a path already set by the
			// constructor or the browse button is kept.
			if (radioButtonNewAdrDb.Checked && String.IsNullOrEmpty(vtbNewAdrDbPath.Text.Trim())) {
				vtbNewAdrDbPath.Text = GetDefaultNewAdrDbPath();
			}
			this.buttonOK.Enabled = IsDialogDataValid();
		}
		
		private void radioButtonExistingAdrDb_CheckedChanged(object sender, EventArgs e) {
			this.SetDialogMode(DialogMode.UseExistingAdrDb);
			this.buttonOK.Enabled = IsDialogDataValid();
		}

		private void buttonChooseNewAdrDb_Click(object sender, EventArgs e) {
			string newAdrDbPath = this.ChooseAdressDatabase(DialogMode.CreateNewAdrDb);
			// A null result means cancel or a rejected file, so the text box and OK state stay as
			// they were.
			if (string.IsNullOrWhiteSpace(newAdrDbPath)) { return; }
			vtbNewAdrDbPath.Text = newAdrDbPath;
		}

		private void buttonChooseExistingAdrDb_Click(object sender, EventArgs e) {
			string existingAdrDbPath = this.ChooseAdressDatabase(DialogMode.UseExistingAdrDb);
			if (string.IsNullOrWhiteSpace(existingAdrDbPath)) { return; }
			vtbExistingAdrDbPath.Text = existingAdrDbPath;
		}

		private void vtbAdrDbPath_TextChanged(object sender, EventArgs e) {
			this.buttonOK.Enabled = IsDialogDataValid();
		}

		/// <summary>
		/// Uses a save dialog for a new file and an open dialog for an existing one, starting in
		/// the project database's folder. The filter is empty for formats other than Access and
		/// SQLite. It returns null on cancel or on any error, the error text having been shown to
		/// the user.
		/// </summary>
		private string ChooseAdressDatabase(DialogMode dialogMode) {
			try {
				FileDialog fileDialog = null;
				if (dialogMode == DialogMode.CreateNewAdrDb) {
					fileDialog = new SaveFileDialog();
				} else if (dialogMode == DialogMode.UseExistingAdrDb) {
					fileDialog = new OpenFileDialog();
				}
				string filter = "";
				if (dbFormat == DatabaseFormat.ACCESS) {
					filter = this.resourceManager.GetString("FILTER_ACCESS_ADRDB_FILES");
				} else if (dbFormat == DatabaseFormat.SQLITEV3) {
					filter = resourceManager.GetString("FILTER_SQLITE_ADRDB_FILES");
				}
				fileDialog.Title = this.resourceManager.GetString("CHOOSE_SOURCE_ADRDB");
				fileDialog.Filter = filter;
				if (!string.IsNullOrEmpty(projectDbPath)) {
					fileDialog.InitialDirectory = Path.GetDirectoryName(projectDbPath);
				}

				if (fileDialog.ShowDialog() == DialogResult.Cancel) { return null; }
				string newAdrDbPath = fileDialog.FileName;

				// Reference databases are recognised by name suffix, ignoring case, so for example
				// "JobRef.mdbs" is refused in either mode.
				if (newAdrDbPath.EndsWith("Ref.mdb", StringComparison.CurrentCultureIgnoreCase) || newAdrDbPath.EndsWith("Ref.mdbs", StringComparison.CurrentCultureIgnoreCase)) {
					throw new Exception(this.resourceManager.GetString("REFERENCE_DB_DETECTED"));
				}
				// Only an existing file is checked for location and content: it is opened and must
				// pass the address-database check.
				if (dialogMode == DialogMode.UseExistingAdrDb) {
					string error = "";
					if (Project.IsProgramFilesPath(newAdrDbPath, out error)) { throw new Exception(error); }
					using (DatabaseConnection connection = DatabaseConnectionFactory.Create(newAdrDbPath)) {
						connection.Open();
						if (!Project.IsAddressDatabase(connection, out error)) {
							throw new Exception(error);
						}
					}
				}
				return newAdrDbPath;
			} catch (Exception exception) {
				MessageBox.Show(exception.Message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return null;
		}

		/// <summary>
		/// OK can only be enabled while one of the two modes is selected and its path box holds
		/// valid content.
		/// </summary>
		private bool IsDialogDataValid() {
			if (radioButtonNewAdrDb.Checked) {
				return vtbNewAdrDbPath.IsContentValid();
			} else if (radioButtonExistingAdrDb.Checked) {
				return vtbExistingAdrDbPath.IsContentValid();
			}
			return false;
		}

		/// <summary>
		/// The new file need not exist, only its folder; for example "C:\Data\JobAdr.mdb" passes if
		/// C:\Data exists, while a relative "JobAdr.mdb" fails.
		/// </summary>
		private bool IsNewAdrDbPathValid(string str) {
			if (string.IsNullOrEmpty(str) || !Path.IsPathRooted(str)) { return false; }
			return Directory.Exists(Path.GetDirectoryName(str));
		}

		private bool IsExistingAdrDbPathValid(string str) {
			if (string.IsNullOrEmpty(str) || !Path.IsPathRooted(str)) { return false; }
			return File.Exists(str);
		}

		private void SetDialogMode(DialogMode dialogMode) {
			groupBoxNewAdrDb.Enabled = (dialogMode == DialogMode.CreateNewAdrDb);
			groupBoxExistingAdrDb.Enabled = (dialogMode == DialogMode.UseExistingAdrDb);
		}

		/// <summary>
		/// Appends "Adr" to the project file name in the same folder, for example "C:\P\Job.mdbs"
		/// becomes "C:\P\JobAdr.mdbs" for SQLite; other formats yield an empty string.
		/// </summary>
		private string GetDefaultNewAdrDbPath() {
			string path = Path.GetDirectoryName(projectDbPath);
			string fileName = Path.GetFileNameWithoutExtension(projectDbPath);
			if (dbFormat == BaseLibrary.Database.DatabaseFormat.ACCESS) {
				return Path.Combine(path, string.Format("{0}Adr.mdb", fileName));
			} else if (dbFormat == BaseLibrary.Database.DatabaseFormat.SQLITEV3) {
				return Path.Combine(path, string.Format("{0}Adr.mdbs", fileName));
			}
			return "";
		}

		/// <summary>
		/// The SQLite template is chosen only when the format is SQLite and that file exists under
		/// the program folder; every other case returns the Access template path, whether or not it
		/// exists.
		/// </summary>
		private string GetDefaultAdrDbTemplatePath() {
			string defaultAccessAdrDbTemplatePath = Path.Combine("system", "LisyAdrL.mdb");
			string defaultSQLiteAdrDbTemplatePath = Path.Combine("system", "LisyAdrL.mdbs");
			var mdbsPath = Path.Combine(Paths.ProgramBasePath, defaultSQLiteAdrDbTemplatePath);
			var mdbPath = Path.Combine(Paths.ProgramBasePath, defaultAccessAdrDbTemplatePath);

			if (dbFormat == DatabaseFormat.SQLITEV3 && File.Exists(mdbsPath)) {
				return mdbsPath;
			}

			return mdbPath;
		}

		/// <summary>
		/// Adding the Win32 CS_NOCLOSE class style disables the close button in the title bar.
		/// </summary>
		const int CP_NOCLOSE_BUTTON = 0x200;
		protected override CreateParams CreateParams {
			get {
				CreateParams myCp = base.CreateParams;
				myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
				return myCp;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label3;
		private ValidatingTextBox vtbExistingAdrDbPath;
		private System.Windows.Forms.Button buttonChooseExistingAdrDb;
		private ValidatingTextBox vtbNewAdrDbPath;
		private System.Windows.Forms.Button buttonChooseNewAdrDb;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioButtonExistingAdrDb;
		private System.Windows.Forms.RadioButton radioButtonNewAdrDb;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBoxExistingAdrDb;
		private System.Windows.Forms.GroupBox groupBoxNewAdrDb;

		/// <summary>
		/// Both path boxes are read-only, so their text only changes through the browse buttons or
		/// the constructors, and both share one TextChanged handler.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressDatabaseDialog));
			this.label3 = new System.Windows.Forms.Label();
			this.vtbExistingAdrDbPath = new BaseLibrary.Controls.ValidatingTextBox();
			this.buttonChooseExistingAdrDb = new System.Windows.Forms.Button();
			this.vtbNewAdrDbPath = new BaseLibrary.Controls.ValidatingTextBox();
			this.buttonChooseNewAdrDb = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.radioButtonExistingAdrDb = new System.Windows.Forms.RadioButton();
			this.radioButtonNewAdrDb = new System.Windows.Forms.RadioButton();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxExistingAdrDb = new System.Windows.Forms.GroupBox();
			this.groupBoxNewAdrDb = new System.Windows.Forms.GroupBox();
			this.groupBoxExistingAdrDb.SuspendLayout();
			this.groupBoxNewAdrDb.SuspendLayout();
			this.SuspendLayout();
			
			// label3
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";

			// vtbExistingAdrDbPath
			this.vtbExistingAdrDbPath.BackColor = System.Drawing.SystemColors.Control;
			this.vtbExistingAdrDbPath.DefaultText = null;
			this.vtbExistingAdrDbPath.ErrorMessage = null;
			resources.ApplyResources(this.vtbExistingAdrDbPath, "vtbExistingAdrDbPath");
			this.vtbExistingAdrDbPath.Name = "vtbExistingAdrDbPath";
			this.vtbExistingAdrDbPath.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
			this.vtbExistingAdrDbPath.ReadOnly = true;
			this.vtbExistingAdrDbPath.SelectAllUponEnter = false;
			this.vtbExistingAdrDbPath.SetDefaultTextOnLeave = false;
			this.vtbExistingAdrDbPath.ValidateUponInput = true;
			this.vtbExistingAdrDbPath.TextChanged += new EventHandler(this.vtbAdrDbPath_TextChanged);

			// buttonChooseExistingAdrDb
			resources.ApplyResources(this.buttonChooseExistingAdrDb, "buttonChooseExistingAdrDb");
			this.buttonChooseExistingAdrDb.Name = "buttonChooseExistingAdrDb";
			this.buttonChooseExistingAdrDb.UseVisualStyleBackColor = true;
			this.buttonChooseExistingAdrDb.Click += new EventHandler(this.buttonChooseExistingAdrDb_Click);

			// vtbNewAdrDbPath
			this.vtbNewAdrDbPath.BackColor = System.Drawing.SystemColors.Control;
			this.vtbNewAdrDbPath.DefaultText = null;
			this.vtbNewAdrDbPath.ErrorMessage = null;
			resources.ApplyResources(this.vtbNewAdrDbPath, "vtbNewAdrDbPath");
			this.vtbNewAdrDbPath.Name = "vtbNewAdrDbPath";
			this.vtbNewAdrDbPath.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
			this.vtbNewAdrDbPath.ReadOnly = true;
			this.vtbNewAdrDbPath.SelectAllUponEnter = false;
			this.vtbNewAdrDbPath.SetDefaultTextOnLeave = false;
			this.vtbNewAdrDbPath.ValidateUponInput = true;
			this.vtbNewAdrDbPath.TextChanged += new EventHandler(this.vtbAdrDbPath_TextChanged);

			// buttonChooseNewAdrDb
			resources.ApplyResources(this.buttonChooseNewAdrDb, "buttonChooseNewAdrDb");
			this.buttonChooseNewAdrDb.Name = "buttonChooseNewAdrDb";
			this.buttonChooseNewAdrDb.UseVisualStyleBackColor = true;
			this.buttonChooseNewAdrDb.Click += new EventHandler(this.buttonChooseNewAdrDb_Click);

			// label2
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";

			// radioButtonExistingAdrDb
			resources.ApplyResources(this.radioButtonExistingAdrDb, "radioButtonExistingAdrDb");
			this.radioButtonExistingAdrDb.Name = "radioButtonExistingAdrDb";
			this.radioButtonExistingAdrDb.TabStop = true;
			this.radioButtonExistingAdrDb.UseVisualStyleBackColor = true;
			this.radioButtonExistingAdrDb.CheckedChanged += new EventHandler(this.radioButtonExistingAdrDb_CheckedChanged);

			// radioButtonNewAdrDb
			resources.ApplyResources(this.radioButtonNewAdrDb, "radioButtonNewAdrDb");
			this.radioButtonNewAdrDb.Name = "radioButtonNewAdrDb";
			this.radioButtonNewAdrDb.TabStop = true;
			this.radioButtonNewAdrDb.UseVisualStyleBackColor = true;
			this.radioButtonNewAdrDb.CheckedChanged += new EventHandler(this.radioButtonNewAdrDb_CheckedChanged);

			// buttonCancel
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;

			// buttonOK
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;

			// groupBoxExistingAdrDb
			this.groupBoxExistingAdrDb.Controls.Add(this.label3);
			this.groupBoxExistingAdrDb.Controls.Add(this.vtbExistingAdrDbPath);
			this.groupBoxExistingAdrDb.Controls.Add(this.buttonChooseExistingAdrDb);
			resources.ApplyResources(this.groupBoxExistingAdrDb, "groupBoxExistingAdrDb");
			this.groupBoxExistingAdrDb.Name = "groupBoxExistingAdrDb";
			this.groupBoxExistingAdrDb.TabStop = false;

			// groupBoxNewAdrDb
			this.groupBoxNewAdrDb.Controls.Add(this.vtbNewAdrDbPath);
			this.groupBoxNewAdrDb.Controls.Add(this.buttonChooseNewAdrDb);
			this.groupBoxNewAdrDb.Controls.Add(this.label2);
			resources.ApplyResources(this.groupBoxNewAdrDb, "groupBoxNewAdrDb");
			this.groupBoxNewAdrDb.Name = "groupBoxNewAdrDb";
			this.groupBoxNewAdrDb.TabStop = false;

			// AddressDatabaseDialog
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxExistingAdrDb);
			this.Controls.Add(this.groupBoxNewAdrDb);
			this.Controls.Add(this.radioButtonExistingAdrDb);
			this.Controls.Add(this.radioButtonNewAdrDb);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddressDatabaseDialog";
			this.groupBoxExistingAdrDb.ResumeLayout(false);
			this.groupBoxExistingAdrDb.PerformLayout();
			this.groupBoxNewAdrDb.ResumeLayout(false);
			this.groupBoxNewAdrDb.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
