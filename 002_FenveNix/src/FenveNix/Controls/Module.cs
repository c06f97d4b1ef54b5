/*
 * A wizard step that chooses the package to install: either the bundled example-templates package
 * in the download directory or a .zip file the user picks. The "Install example templates"
 * checkbox disables the file inputs while it is checked. When the host form is an
 * InstallModuleWizardForm the checkbox is hidden and unchecked, and a file path is required.
 * OnNextStep checks the choice and writes the package file, overwrite flag, template flag and
 * setup action into the shared setup config, which the install step later reads.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using FenveNix.Components;
using FenveNix.Forms;

namespace FenveNix.Controls
{
	public class Module : WizardControlBase, IStep
	{
		#region Constructors

		public Module() : this(null)
		{
		}

		public Module(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
	
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.installExampleTemplatesBox = new System.Windows.Forms.CheckBox();
			this.packageLabel = new System.Windows.Forms.Label();
			this.packageTextBox = new System.Windows.Forms.TextBox();
			this.packageBrowseButton = new System.Windows.Forms.Button();
			this.packageFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.overwriteFilesBox = new System.Windows.Forms.CheckBox();
			this.moduleDownloadLinkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// installExampleTemplatesBox
			// 
			this.installExampleTemplatesBox.Checked = true;
			this.installExampleTemplatesBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.installExampleTemplatesBox.Location = new System.Drawing.Point(68, 24);
			this.installExampleTemplatesBox.Name = "installExampleTemplatesBox";
			this.installExampleTemplatesBox.Size = new System.Drawing.Size(200, 20);
			this.installExampleTemplatesBox.TabIndex = 0;
			this.installExampleTemplatesBox.Text = "Install example templates";
			this.installExampleTemplatesBox.CheckedChanged += new System.EventHandler(this.installExampleTemplatesBox_CheckedChanged);
			// 
			// packageLabel
			// 
			this.packageLabel.Location = new System.Drawing.Point(68, 68);
			this.packageLabel.Name = "packageLabel";
			this.packageLabel.AutoSize = true;
			this.packageLabel.Text = "Select package to install:";
			// 
			// packageTextBox
			// 
			this.packageTextBox.Location = new System.Drawing.Point(200, 68);
			this.packageTextBox.Name = "packageTextBox";
			this.packageTextBox.Size = new System.Drawing.Size(256, 24);
			this.packageTextBox.TabIndex = 1;
			this.packageTextBox.Text = "";
			this.packageTextBox.TextChanged += new System.EventHandler(this.packageTextBox_TextChanged);
			// 
			// packageBrowseButton
			// 
			this.packageBrowseButton.Location = new System.Drawing.Point(464, 68);
			this.packageBrowseButton.Name = "browsePackageFile";
			this.packageBrowseButton.TabIndex = 2;
			this.packageBrowseButton.Text = "Browse...";
			this.packageBrowseButton.Click += new System.EventHandler(this.packageBrowseButton_Click);
			// 
			// packageFileDialog
			// 
			this.packageFileDialog.Filter = "Module packages (*.zip)|*.zip";
			this.packageFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.packageFileDialog_FileOk);
			// 
			// overwriteFilesBox
			// 
			this.overwriteFilesBox.Checked = true;
			this.overwriteFilesBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.overwriteFilesBox.Location = new System.Drawing.Point(68, 112);
			this.overwriteFilesBox.Name = "overwriteFilesBox";
			this.overwriteFilesBox.Size = new System.Drawing.Size(200, 20);
			this.overwriteFilesBox.TabIndex = 3;
			this.overwriteFilesBox.Text = "Overwrite existing files";
			// 
			// moduleDownloadLinkLabel
			// 
			this.moduleDownloadLinkLabel.Location = new System.Drawing.Point(68, 204);
			this.moduleDownloadLinkLabel.Name = "linkLabel1";
			this.moduleDownloadLinkLabel.Size = new System.Drawing.Size(400, 23);
			this.moduleDownloadLinkLabel.TabIndex = 7;
			this.moduleDownloadLinkLabel.TabStop = true;
			this.moduleDownloadLinkLabel.Text = "Download module packages";
			this.moduleDownloadLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.moduleDownloadLinkLabel_LinkClicked);
			// 
			// Module
			// 
			this.Controls.Add(this.installExampleTemplatesBox);
			this.Controls.Add(this.packageLabel);
			this.Controls.Add(this.packageTextBox);
			this.Controls.Add(this.packageBrowseButton);
			this.Controls.Add(this.overwriteFilesBox);
			this.Controls.Add(this.moduleDownloadLinkLabel);
			this.Name = "Module";
			this.Load += new System.EventHandler(this.Module_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void moduleDownloadLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.modules.example/DownloadModules");
		}

		/// <summary>
		/// Checking the box enables Next at once; unchecking it enables Next only if a path is
		/// already typed, e.g. an empty box leaves Next off.
		/// </summary>
		private void installExampleTemplatesBox_CheckedChanged(object sender, System.EventArgs e)
		{
			packageLabel.Enabled = !installExampleTemplatesBox.Checked;
			packageTextBox.Enabled = !installExampleTemplatesBox.Checked;
			packageBrowseButton.Enabled = !installExampleTemplatesBox.Checked;
			overwriteFilesBox.Enabled = !installExampleTemplatesBox.Checked;
			IsNextButtonEnabled = installExampleTemplatesBox.Checked || packageTextBox.Text.Length > 0;
		}

		private void packageBrowseButton_Click(object sender, System.EventArgs e)
		{
			// The path reaches the text box only through the FileOk handler, so cancelling the
			// dialog changes nothing.
			packageFileDialog.ShowDialog();
		}

		private void packageFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			packageTextBox.Text = packageFileDialog.FileName;
		}

		#region IStep Members

		public string Title
		{
			get { return "Install module"; }
		}

		public string Description
		{
			get { return "Choose the package you wish to install."; }
		}

		public bool OnNextStep()
		{
			string packageFile;

			// The Visible test stops a hidden, still-checked box from choosing the templates
			// package.
			if(installExampleTemplatesBox.Checked && installExampleTemplatesBox.Visible)
			{
				packageFile = Path.Combine(WizardForm.DownloadDir, "publicPackage.zip");
				CurrentSetupConfig.InstallExampleTemplates = true;
			}
			else if(packageTextBox.Text.Length != 0)
			{
				packageFile = packageTextBox.Text;
				CurrentSetupConfig.InstallExampleTemplates = false;
			}
			else
			{
				ApplicationInfo.ShowMsg("Pleas select a file.");
				return false;
			}
						
			// The check ignores case, so "PKG.ZIP" is accepted.
			if(!packageFile.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
			{
				ApplicationInfo.ShowMsg("Invalid filetype, only .zip files allowed.");
				packageTextBox.Focus();
				return false;
			}
			
			FileInfo moduleFile;
			try
			{
				// new FileInfo does not require the file to exist; it fails on access rights or
				// malformed paths such as invalid characters, and each failure returns focus to
				// the path box.
				moduleFile = new FileInfo(packageFile);
			}
			catch(UnauthorizedAccessException)
			{
				ApplicationInfo.ShowMsg(string.Format("Access to file {0} was denied.", packageFile));
				packageTextBox.Focus();
				return false;
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowMsg(string.Format("Unexpected error when creating FileInfo object from file [{0}]: [{1}]",packageFile, ex.Message));
				packageTextBox.Focus();
				return false;
			}

			// Setup config is written only after every check has passed, so a rejected choice
			// leaves the previous values in place.
			CurrentSetupConfig.ModuleFile = moduleFile;
			CurrentSetupConfig.OverwriteExistingFile = overwriteFilesBox.Checked;
			CurrentSetupConfig.Action = SetupType.AddOrRemoveModule;
			IsNextButtonEnabled = true;
			IsPreviousButtonEnabled = true;
			IsExitButtonEnabled = true;
			return true;
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			if(WizardForm is InstallModuleWizardForm)
			{
				// Disabling Next before unchecking the box matters: if unchecking changes the
				// state, CheckedChanged re-enables Next when a path is already present.
				IsNextButtonEnabled = false;
				installExampleTemplatesBox.Checked = false;
				installExampleTemplatesBox.Visible = false;
				packageLabel.Enabled = true;
				packageTextBox.Enabled = true;
				packageBrowseButton.Enabled = true;
				overwriteFilesBox.Enabled = true;
			}
			else
			{
				// Outside the module wizard the example templates are the default choice, so Next
				// is allowed without a file.
				IsNextButtonEnabled = true;
				packageLabel.Enabled = false;
				packageTextBox.Enabled = false;
				packageBrowseButton.Enabled = false;
				overwriteFilesBox.Enabled = false;
			}
			
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		#endregion

		#region private Members

		private System.Windows.Forms.CheckBox installExampleTemplatesBox;
		private System.Windows.Forms.Label packageLabel;
		private System.Windows.Forms.TextBox packageTextBox;
		private System.Windows.Forms.Button packageBrowseButton;
		private System.Windows.Forms.CheckBox overwriteFilesBox;
		private System.Windows.Forms.OpenFileDialog packageFileDialog;
		private System.Windows.Forms.LinkLabel moduleDownloadLinkLabel;
		#endregion

		private void Module_Load(object sender, System.EventArgs e)
		{
			// Applies the same module-wizard layout as OnEnterStep when the control loads, then
			// puts focus in the path box.
			if(WizardForm is InstallModuleWizardForm)
			{
				installExampleTemplatesBox.Checked = false;
				installExampleTemplatesBox.Visible = false;
				packageLabel.Enabled = true;
				packageTextBox.Enabled = true;
				packageBrowseButton.Enabled = true;
				overwriteFilesBox.Enabled = true;
			}

			packageTextBox.Focus();
		}

		private void packageTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Any non-empty text enables Next, and the form is told at once so its button state
			// matches.
			IsNextButtonEnabled = packageTextBox.Text.Length > 0;
			WizardForm.UpdateButtons();
		}
	}
}
