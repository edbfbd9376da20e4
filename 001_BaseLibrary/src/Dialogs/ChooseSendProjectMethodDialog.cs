/*
 * Shows a modal chooser for how to send a zipped project: by e-mail, through a file transfer tool,
 * or by placing it on the desktop. The constructor shows the archive size, disables each option
 * whose tool is not installed and marks and focuses the recommended option when it is usable. Each
 * choice button stores its method and closes the dialog with OK, while Cancel leaves the selection
 * null, so callers read GetSelectedProjectSendMethod after ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using BaseLibrary.DialogResources;
using BaseLibrary.Support;
using BaseLibrary.OfficeTools;

namespace BaseLibrary.Dialogs {
	internal class ChooseSendProjectMethodDialog : Form {

		/// <summary>
		/// Stays null until a choice button is clicked, which is how a cancelled dialog is told
		/// apart.
		/// </summary>
		private ProjectSendMethod? selectedProjectSendMethod = null;

		public ChooseSendProjectMethodDialog(double zipSizeMB, ProjectSendMethod recommendedSendMethod) {
			this.InitializeComponent();
			// The description text is formatted with the archive size in megabytes.
			labelDescription.Text = string.Format(BaseLibrary.DialogResources.ChooseSendProjectMethodDialog.DESCRIPTION_LABEL, zipSizeMB);
			bool outlookInstalled = Office.IsOfficeAppPresent(OfficePrograms.Outlook);
			if (!outlookInstalled) {
				this.buttonEMail.Enabled = false;
				this.buttonEMail.Text += string.Format(" ({0})", BaseLibrary.DialogResources.ChooseSendProjectMethodDialog.OUTLOOK_NOT_INSTALLED_SUFFIX);
			}
			bool ftmInstalled = new FileTransferManagerClient().IsSupportToolInstalled();
			if (!ftmInstalled) {
				this.buttonFTM.Enabled = false;
				this.buttonFTM.Text += string.Format(" ({0})", BaseLibrary.DialogResources.ChooseSendProjectMethodDialog.FTM_NOT_INSTALLED_SUFFIX);
			}
			// A mail recommendation falls back to the file transfer tool when Outlook is missing;
			// a file transfer recommendation has no fallback, and any other recommended value
			// marks no button.
			if (recommendedSendMethod == ProjectSendMethod.Mail) {
				if (outlookInstalled) {
					this.SetRecommendedButton(buttonEMail);
				} else if (ftmInstalled) {
					this.SetRecommendedButton(buttonFTM);
				}
			} else if (recommendedSendMethod == ProjectSendMethod.FiletransferManager) {
				if (ftmInstalled) {
					this.SetRecommendedButton(buttonFTM);
				}
			}
		}

		private void buttonEMail_Click(object sender, EventArgs e) {
			this.selectedProjectSendMethod = ProjectSendMethod.Mail;
			// Assigning DialogResult closes the modal form and makes ShowDialog return OK.
			this.DialogResult = DialogResult.OK;
		}

		private void buttonFTM_Click(object sender, EventArgs e) {
			this.selectedProjectSendMethod = ProjectSendMethod.FiletransferManager;
			this.DialogResult = DialogResult.OK;
		}

		private void buttonDesktop_Click(object sender, EventArgs e) {
			this.selectedProjectSendMethod = ProjectSendMethod.PutOnDesktop;
			this.DialogResult = DialogResult.OK;
		}

		public ProjectSendMethod? GetSelectedProjectSendMethod() {
			return this.selectedProjectSendMethod;
		}

		/// <summary>
		/// Appends the recommended suffix to the button text and gives the button focus.
		/// </summary>
		private void SetRecommendedButton(Button recommendedButton) {
			recommendedButton.Text += string.Format(" ({0})", BaseLibrary.DialogResources.ChooseSendProjectMethodDialog.RECOMMENDED_SUFFIX);
			recommendedButton.Select();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonFTM;
		private System.Windows.Forms.Button buttonEMail;
		private System.Windows.Forms.Button buttonDesktop;
		private System.Windows.Forms.Label labelDescription;

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseSendProjectMethodDialog));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonFTM = new System.Windows.Forms.Button();
			this.buttonEMail = new System.Windows.Forms.Button();
			this.buttonDesktop = new System.Windows.Forms.Button();
			this.labelDescription = new System.Windows.Forms.Label();
			this.SuspendLayout();

			// buttonCancel
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;

			// buttonFTM
			resources.ApplyResources(this.buttonFTM, "buttonFTM");
			this.buttonFTM.Name = "buttonFTM";
			this.buttonFTM.UseVisualStyleBackColor = true;
			this.buttonFTM.Click += new EventHandler(this.buttonFTM_Click);

			// buttonEMail
			resources.ApplyResources(this.buttonEMail, "buttonEMail");
			this.buttonEMail.Name = "buttonEMail";
			this.buttonEMail.UseVisualStyleBackColor = true;
			this.buttonEMail.Click += new EventHandler(this.buttonEMail_Click);

			// buttonDesktop
			resources.ApplyResources(this.buttonDesktop, "buttonDesktop");
			this.buttonDesktop.Name = "buttonDesktop";
			this.buttonDesktop.UseVisualStyleBackColor = true;
			this.buttonDesktop.Click += new EventHandler(this.buttonDesktop_Click);

			// labelDescription
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";

			// ChooseSendProjectMethodDialog
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.buttonDesktop);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonFTM);
			this.Controls.Add(this.buttonEMail);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseSendProjectMethodDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
		}
	}
}
