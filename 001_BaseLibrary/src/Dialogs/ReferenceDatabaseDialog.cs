/*
 * Windows Forms dialog that yields a reference database path, either a new file beside the project
 * database or an existing file. The constructor works out the project's database format and
 * template path, then checks the "new" button. Its handler fills a default path and decides
 * whether OK is enabled. The radio handlers enable one group box each, and every text change
 * re-runs the validity check. The browse buttons go through ChooseReferenceDatabase, which filters
 * by format and opens an existing file to test it. Both text boxes are read-only, so paths come
 * only from defaults, constructor arguments or file dialogs.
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
	/// <summary>
	/// Lets the user create a new reference database beside the project database or pick an existing
	/// one. The caller reads the result from RefDbPath and RefDbTemplatePath.
	/// </summary>
	public class ReferenceDatabaseDialog : Form {

		/// <summary>
		/// Chooses which group box is enabled, and whether ChooseReferenceDatabase shows a save or
		/// an open dialog and checks the chosen file.
		/// </summary>
		private enum DialogMode {
			CreateNewRefDb,
			UseExistingRefDb
		}

		private readonly ResourceManager resourceManager;
		private readonly string projectDbPath;
		/// <summary>
		/// Fixed in the constructor. It sets the default file extension, the file dialog filter and
		/// the choice of template.
		/// </summary>
		private readonly BaseLibrary.Database.DatabaseFormat dbFormat;

		/// <summary>
		/// Follows the checked radio button and is trimmed. It is an empty string when neither
		/// button is checked.
		/// </summary>
		public string RefDbPath {
			get {
				if (radioButtonNewRefDb.Checked) {
					return vtbNewRefDbPath.Text.Trim();
				}
				if (radioButtonExistingRefDb.Checked) {
					return vtbExistingRefDbPath.Text.Trim();
				}
				return "";
			}
		}
		/// <summary>
		/// Assigned once in the constructor. Nothing else in this class changes it.
		/// </summary>
		public string RefDbTemplatePath { get; private set; }

		public ReferenceDatabaseDialog(string projectDbPath) {
			InitializeComponent();
			this.resourceManager = new ResourceManager("BaseLibrary.DialogResources.ReferenceDatabaseDialog", typeof(ReferenceDatabaseDialog).Assembly);
			vtbNewRefDbPath.ValidationAction = IsNewRefDbPathValid;
			vtbNewRefDbPath.ErrorMessage = resourceManager.GetString("VTB_REFDB_ERROR_MESSAGE");
			vtbExistingRefDbPath.ValidationAction = IsExistingRefDbPathValid;
			vtbExistingRefDbPath.ErrorMessage = resourceManager.GetString("VTB_REFDB_ERROR_MESSAGE");
			this.projectDbPath = projectDbPath;
			// An existing project file is inspected for its format, while a not-yet-created one
			// only has its file name to go by.
			if (File.Exists(this.projectDbPath)) {
				this.dbFormat = DatabaseFormatTools.DetermineDatabaseFormat(this.projectDbPath);
			} else {
				this.dbFormat = DatabaseFormatTools.GuessDatabaseFormatFromFileName(this.projectDbPath);
			}
			this.RefDbTemplatePath = GetDefaultRefDbTemplatePath();
			// Must stay last, because checking the button fires
			// radioButtonNewRefDb_CheckedChanged, which builds the default path from projectDbPath
			// and dbFormat and validates with the actions set above.
			radioButtonNewRefDb.Checked = true;
		}

		/// <summary>
		/// The chained constructor has already selected "new" with the default path. This only
		/// switches to the existing database or replaces that default when refDbPath is given.
		/// </summary>
		public ReferenceDatabaseDialog(string projectDbPath, string refDbPath) : this(projectDbPath) {
			if (System.IO.File.Exists(projectDbPath)) { // there's already a project db in place
														// => user wants to use an existing
				if (!string.IsNullOrWhiteSpace(refDbPath)) { // refDb already present
					// The text is set after the button is checked. When the mode switched, OK was
					// judged on the still-empty box, and empty text is invalid. The TextChanged
					// from this assignment is what can enable OK.
					radioButtonExistingRefDb.Checked = true;
					vtbExistingRefDbPath.Text = refDbPath;
				}
			} else {
				// With no project file yet, a given path only replaces the default in the "new"
				// box, and the existing-database box stays unused.
				if (!string.IsNullOrWhiteSpace(refDbPath)) { // user wants to overwrite old refDb path
					vtbNewRefDbPath.Text = refDbPath;
				}
			}
		}

		private void radioButtonNewRefDb_CheckedChanged(object sender, EventArgs e) {
			this.SetDialogMode(DialogMode.CreateNewRefDb);
			// The handler also runs on uncheck, hence the Checked test. The default goes only into
			// an empty box, so a path already set is kept.
			if (radioButtonNewRefDb.Checked && String.IsNullOrEmpty(vtbNewRefDbPath.Text.Trim())) {
				vtbNewRefDbPath.Text = GetDefaultNewRefDbPath();
			}
			// Recomputed here because switching mode changes which box IsDialogDataValid reads.
			this.buttonOK.Enabled = IsDialogDataValid();
		}
		
		private void radioButtonExistingRefDb_CheckedChanged(object sender, EventArgs e) {
			this.SetDialogMode(DialogMode.UseExistingRefDb);
			// No default is filled for the existing box, so OK stays off until a valid file path
			// is in it.
			this.buttonOK.Enabled = IsDialogDataValid();
		}

		private void buttonChooseNewRefDb_Click(object sender, EventArgs e) {
			string newRefDbPath = this.ChooseReferenceDatabase(DialogMode.CreateNewRefDb);
			// Null or blank means the user cancelled or an error was already shown, so the current
			// text is kept.
			if (string.IsNullOrWhiteSpace(newRefDbPath)) { return; }
			vtbNewRefDbPath.Text = newRefDbPath;
		}

		private void buttonChooseExistingRefDb_Click(object sender, EventArgs e) {
			string existingRefDbPath = this.ChooseReferenceDatabase(DialogMode.UseExistingRefDb);
			if (string.IsNullOrWhiteSpace(existingRefDbPath)) { return; }
			vtbExistingRefDbPath.Text = existingRefDbPath;
		}

		private void vtbRefDbPath_TextChanged(object sender, EventArgs e) {
			// Wired to both text boxes. Only the box of the checked mode decides the result.
			this.buttonOK.Enabled = IsDialogDataValid();
		}

		/// <summary>
		/// Returns null on cancel or on any failure after showing the error, so callers leave the
		/// text box unchanged.
		/// </summary>
		private string ChooseReferenceDatabase(DialogMode dialogMode) {
			try {
				FileDialog fileDialog = null;
				if (dialogMode == DialogMode.CreateNewRefDb) {
					fileDialog = new SaveFileDialog();
				} else if (dialogMode == DialogMode.UseExistingRefDb) {
					fileDialog = new OpenFileDialog();
				}
				// Any format other than Access or SQLite leaves the filter empty.
				string filter = "";
				if (dbFormat == DatabaseFormat.ACCESS) {
					filter = this.resourceManager.GetString("FILTER_ACCESS_REFDB_FILES");
				} else if (dbFormat == DatabaseFormat.SQLITEV3) {
					filter = resourceManager.GetString("FILTER_SQLITE_REFDB_FILES");
				}
				fileDialog.Title = this.resourceManager.GetString("CHOOSE_SOURCE_REFDB");
				fileDialog.Filter = filter;
				// The dialog starts in the project database's folder when a project path is known.
				if (!string.IsNullOrEmpty(projectDbPath)) {
					fileDialog.InitialDirectory = Path.GetDirectoryName(projectDbPath);
				}

				if (fileDialog.ShowDialog() == DialogResult.Cancel) { return null; }
				string newRefDbPath = fileDialog.FileName;

				// Address databases are refused in both modes, whatever the case of the name.
				if (newRefDbPath.EndsWith("Adr.mdb", StringComparison.CurrentCultureIgnoreCase) || newRefDbPath.EndsWith("Adr.mdbs", StringComparison.CurrentCultureIgnoreCase)) {
					// Throwing sends control to the catch below, which shows the resource message
					// and returns null.
					throw new Exception(this.resourceManager.GetString("ADDRESS_DB_DETECTED"));
				}
				// Only an existing file is checked for its location and opened to confirm it is an
				// reference database.
				if (dialogMode == DialogMode.UseExistingRefDb) {
					string error = "";
					// A path under the program files location is refused with the message that the
					// check returns.
					if (Project.IsProgramFilesPath(newRefDbPath, out error)) { throw new Exception(error); }
					// The using block closes this test connection before the path is returned, so
					// the file is not left open.
					using (DatabaseConnection connection = DatabaseConnectionFactory.Create(newRefDbPath)) {
						connection.Open();
						if (!Project.IsReferenceDatabase(connection, out error)) {
							throw new Exception(error);
						}
					}
				}
				return newRefDbPath;
			} catch (Exception exception) {
				MessageBox.Show(exception.Message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return null;
		}

		/// <summary>
		/// False when neither button is checked, which keeps OK disabled.
		/// </summary>
		private bool IsDialogDataValid() {
			if (radioButtonNewRefDb.Checked) {
				return vtbNewRefDbPath.IsContentValid();
			} else if (radioButtonExistingRefDb.Checked) {
				return vtbExistingRefDbPath.IsContentValid();
			}
			return false;
		}

		private bool IsNewRefDbPathValid(string str) {
			// The new file need not exist, only its folder. For example, C:\Proj\XRef.mdb passes
			// if C:\Proj exists, XRef.mdb fails as not rooted, and a bare root such as C:\ fails
			// because its directory name is null.
			if (string.IsNullOrEmpty(str) || !Path.IsPathRooted(str)) { return false; }
			return Directory.Exists(Path.GetDirectoryName(str));
		}

		private bool IsExistingRefDbPathValid(string str) {
			// A relative path fails even if a file by that name exists in the working directory.
			if (string.IsNullOrEmpty(str) || !Path.IsPathRooted(str)) { return false; }
			return File.Exists(str);
		}

		private void SetDialogMode(DialogMode dialogMode) {
			// Exactly one group box is enabled at a time.
			groupBoxNewRefDb.Enabled = (dialogMode == DialogMode.CreateNewRefDb);
			groupBoxExistingRefDb.Enabled = (dialogMode == DialogMode.UseExistingRefDb);
		}

		/// <summary>
		/// For example, C:\Proj\Site.mdb gives C:\Proj\SiteRef.mdb, or SiteRef.mdbs for SQLite. Any
		/// other format gives an empty string.
		/// </summary>
		private string GetDefaultNewRefDbPath() {
			string path = Path.GetDirectoryName(projectDbPath);
			string fileName = Path.GetFileNameWithoutExtension(projectDbPath);
			if (dbFormat == BaseLibrary.Database.DatabaseFormat.ACCESS) {
				return Path.Combine(path, string.Format("{0}Ref.mdb", fileName));
			} else if (dbFormat == BaseLibrary.Database.DatabaseFormat.SQLITEV3) {
				return Path.Combine(path, string.Format("{0}Ref.mdbs", fileName));
			}
			return "";
		}

		/// <summary>
		/// The SQLite template is used only if it exists. Otherwise the Access template is
		/// returned, even for a SQLite project.
		/// </summary>
		private string GetDefaultRefDbTemplatePath() {
			// Both templates are resolved under ProgramBasePath, in its system folder.
			string defaultAccessRefDbTemplatePath = Path.Combine("system", "LisyRefL.mdb");
			string defaultSQLiteRefDbTemplatePath = Path.Combine("system", "LisyRefL.mdbs");
			var mdbsPath = Path.Combine(Paths.ProgramBasePath, defaultSQLiteRefDbTemplatePath);
			var mdbPath = Path.Combine(Paths.ProgramBasePath, defaultAccessRefDbTemplatePath);

			// An Access project always gets the .mdb path, and that file is not checked for
			// existence.
			if (dbFormat == DatabaseFormat.SQLITEV3 && File.Exists(mdbsPath)) {
				return mdbsPath;
			}

			return mdbPath;
		}

		/// <summary>
		/// Class style that disables the title-bar close button and the window menu's Close.
		/// </summary>
		const int CP_NOCLOSE_BUTTON = 0x200;
		protected override CreateParams CreateParams {
			get {
				// The class style is ORed in, so the base form's other style bits are kept. The
				// user leaves through OK or Cancel, which both set DialogResult.
				CreateParams myCp = base.CreateParams;
				myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
				return myCp;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			// The base Form disposal also disposes the child controls.
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label3;
		private ValidatingTextBox vtbExistingRefDbPath;
		private System.Windows.Forms.Button buttonChooseExistingRefDb;
		private ValidatingTextBox vtbNewRefDbPath;
		private System.Windows.Forms.Button buttonChooseNewRefDb;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioButtonExistingRefDb;
		private System.Windows.Forms.RadioButton radioButtonNewRefDb;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.GroupBox groupBoxExistingRefDb;
		private System.Windows.Forms.GroupBox groupBoxNewRefDb;

		/// <summary>
		/// Wires the event handlers the constructor relies on, so it must run before any path or
		/// radio state is set. The OK and Cancel buttons close the modal dialog through their
		/// DialogResult values.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReferenceDatabaseDialog));
			this.label3 = new System.Windows.Forms.Label();
			this.vtbExistingRefDbPath = new BaseLibrary.Controls.ValidatingTextBox();
			this.buttonChooseExistingRefDb = new System.Windows.Forms.Button();
			this.vtbNewRefDbPath = new BaseLibrary.Controls.ValidatingTextBox();
			this.buttonChooseNewRefDb = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.radioButtonExistingRefDb = new System.Windows.Forms.RadioButton();
			this.radioButtonNewRefDb = new System.Windows.Forms.RadioButton();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBoxExistingRefDb = new System.Windows.Forms.GroupBox();
			this.groupBoxNewRefDb = new System.Windows.Forms.GroupBox();
			this.groupBoxExistingRefDb.SuspendLayout();
			this.groupBoxNewRefDb.SuspendLayout();
			this.SuspendLayout();
			
			// label3
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";

			// vtbExistingRefDbPath
			this.vtbExistingRefDbPath.BackColor = System.Drawing.SystemColors.Control;
			this.vtbExistingRefDbPath.DefaultText = null;
			this.vtbExistingRefDbPath.ErrorMessage = null;
			resources.ApplyResources(this.vtbExistingRefDbPath, "vtbExistingRefDbPath");
			this.vtbExistingRefDbPath.Name = "vtbExistingRefDbPath";
			this.vtbExistingRefDbPath.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
			this.vtbExistingRefDbPath.ReadOnly = true;
			this.vtbExistingRefDbPath.SelectAllUponEnter = false;
			this.vtbExistingRefDbPath.SetDefaultTextOnLeave = false;
			this.vtbExistingRefDbPath.ValidateUponInput = true;
			this.vtbExistingRefDbPath.TextChanged += new EventHandler(this.vtbRefDbPath_TextChanged);

			// buttonChooseExistingRefDb
			resources.ApplyResources(this.buttonChooseExistingRefDb, "buttonChooseExistingRefDb");
			this.buttonChooseExistingRefDb.Name = "buttonChooseExistingRefDb";
			this.buttonChooseExistingRefDb.UseVisualStyleBackColor = true;
			this.buttonChooseExistingRefDb.Click += new EventHandler(this.buttonChooseExistingRefDb_Click);

			// vtbNewRefDbPath
			this.vtbNewRefDbPath.BackColor = System.Drawing.SystemColors.Control;
			this.vtbNewRefDbPath.DefaultText = null;
			this.vtbNewRefDbPath.ErrorMessage = null;
			resources.ApplyResources(this.vtbNewRefDbPath, "vtbNewRefDbPath");
			this.vtbNewRefDbPath.Name = "vtbNewRefDbPath";
			this.vtbNewRefDbPath.OnErrorAction = BaseLibrary.Controls.ErrorAction.Colorize;
			this.vtbNewRefDbPath.ReadOnly = true;
			this.vtbNewRefDbPath.SelectAllUponEnter = false;
			this.vtbNewRefDbPath.SetDefaultTextOnLeave = false;
			this.vtbNewRefDbPath.ValidateUponInput = true;
			this.vtbNewRefDbPath.TextChanged += new EventHandler(this.vtbRefDbPath_TextChanged);

			// buttonChooseNewRefDb
			resources.ApplyResources(this.buttonChooseNewRefDb, "buttonChooseNewRefDb");
			this.buttonChooseNewRefDb.Name = "buttonChooseNewRefDb";
			this.buttonChooseNewRefDb.UseVisualStyleBackColor = true;
			this.buttonChooseNewRefDb.Click += new EventHandler(this.buttonChooseNewRefDb_Click);

			// label2
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";

			// radioButtonExistingRefDb
			resources.ApplyResources(this.radioButtonExistingRefDb, "radioButtonExistingRefDb");
			this.radioButtonExistingRefDb.Name = "radioButtonExistingRefDb";
			this.radioButtonExistingRefDb.TabStop = true;
			this.radioButtonExistingRefDb.UseVisualStyleBackColor = true;
			this.radioButtonExistingRefDb.CheckedChanged += new EventHandler(this.radioButtonExistingRefDb_CheckedChanged);

			// radioButtonNewRefDb
			resources.ApplyResources(this.radioButtonNewRefDb, "radioButtonNewRefDb");
			this.radioButtonNewRefDb.Name = "radioButtonNewRefDb";
			this.radioButtonNewRefDb.TabStop = true;
			this.radioButtonNewRefDb.UseVisualStyleBackColor = true;
			this.radioButtonNewRefDb.CheckedChanged += new EventHandler(this.radioButtonNewRefDb_CheckedChanged);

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

			// groupBoxExistingRefDb
			this.groupBoxExistingRefDb.Controls.Add(this.label3);
			this.groupBoxExistingRefDb.Controls.Add(this.vtbExistingRefDbPath);
			this.groupBoxExistingRefDb.Controls.Add(this.buttonChooseExistingRefDb);
			resources.ApplyResources(this.groupBoxExistingRefDb, "groupBoxExistingRefDb");
			this.groupBoxExistingRefDb.Name = "groupBoxExistingRefDb";
			this.groupBoxExistingRefDb.TabStop = false;

			// groupBoxNewRefDb
			this.groupBoxNewRefDb.Controls.Add(this.vtbNewRefDbPath);
			this.groupBoxNewRefDb.Controls.Add(this.buttonChooseNewRefDb);
			this.groupBoxNewRefDb.Controls.Add(this.label2);
			resources.ApplyResources(this.groupBoxNewRefDb, "groupBoxNewRefDb");
			this.groupBoxNewRefDb.Name = "groupBoxNewRefDb";
			this.groupBoxNewRefDb.TabStop = false;

			// ReferenceDatabaseDialog
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxExistingRefDb);
			this.Controls.Add(this.groupBoxNewRefDb);
			this.Controls.Add(this.radioButtonExistingRefDb);
			this.Controls.Add(this.radioButtonNewRefDb);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReferenceDatabaseDialog";
			this.groupBoxExistingRefDb.ResumeLayout(false);
			this.groupBoxExistingRefDb.PerformLayout();
			this.groupBoxNewRefDb.ResumeLayout(false);
			this.groupBoxNewRefDb.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
