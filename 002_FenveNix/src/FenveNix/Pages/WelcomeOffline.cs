/*
 * The first page of the offline wizard asks for the package folder. It stores that folder as a
 * full path in CurrentSetupConfig.OfflinePackageDir, which the later pages use as the root for
 * every version's folder.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;

namespace FenveNix.Pages
{
	/// <summary>
	/// The first page of the create-offline-package wizard: the folder the packages are written to.
	/// </summary>
	public class WelcomeOffline : WizardControlBase, IStep
	{
		private Label InfoLabel;
		private Label FolderLabel;
		private TextBox FolderTextBox;

		public WelcomeOffline() : this(null)
		{
		}

		public WelcomeOffline(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			get { return "Create offline package"; }
		}

		public string Description
		{
			get { return "Packages for installing EPiServer where the update server cannot be reached."; }
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = false;
			IsNextButtonEnabled = true;
			// A folder already chosen, for example before going back to this page, is shown again.
			if (CurrentSetupConfig.OfflinePackageDir != null)
				FolderTextBox.Text = CurrentSetupConfig.OfflinePackageDir;
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		public bool OnNextStep()
		{
			if (FolderTextBox.Text.Length == 0)
			{
				ApplicationInfo.ShowMsg("Please choose the folder to write the packages to.");
				return false;
			}
			// A relative entry is resolved against the process's current directory, so "pkgs"
			// becomes that directory followed by \pkgs.
			CurrentSetupConfig.OfflinePackageDir = Path.GetFullPath(FolderTextBox.Text);
			return true;
		}

		#endregion

		private void InitializeComponent()
		{
			this.InfoLabel = new Label();
			this.FolderLabel = new Label();
			this.FolderTextBox = new TextBox();
			this.SuspendLayout();
			this.InfoLabel.Location = new Point(68, 24);
			this.InfoLabel.Size = new Size(488, 60);
			this.InfoLabel.Text = "This wizard downloads the EPiServer versions you choose into a folder, one folder for each version. Take the folder to the server and install from it.";
			this.FolderLabel.Location = new Point(68, 100);
			this.FolderLabel.Size = new Size(140, 20);
			this.FolderLabel.Text = "Package folder";
			this.FolderTextBox.Location = new Point(212, 98);
			this.FolderTextBox.Size = new Size(340, 20);
			this.FolderTextBox.Name = "FolderTextBox";
			this.Controls.Add(this.InfoLabel);
			this.Controls.Add(this.FolderLabel);
			this.Controls.Add(this.FolderTextBox);
			this.Name = "WelcomeOffline";
			this.ResumeLayout(false);
		}
	}
}
