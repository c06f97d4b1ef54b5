/*
 * Summary page that rebuilds its text from CurrentSetupConfig each time it is entered, so going
 * back and returning shows the current choices. Its Next is always accepted.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FenveNix.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// The choices of the setup, shown before its Finish page starts.
	/// </summary>
	public class InstallSummary : WizardControlBase, IStep
	{
		private TextBox SummaryTextBox;

		public InstallSummary() : this(null)
		{
		}

		public InstallSummary(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			get { return "Summary"; }
		}

		public string Description
		{
			get { return "Check your choices. Press Next to start."; }
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			IsNextButtonEnabled = true;
			SetupConfiguration setup = CurrentSetupConfig;
			StringBuilder summary = new StringBuilder();
			summary.AppendFormat("Site: {0}\r\n", setup.SiteName);
			summary.AppendFormat("Address: {0}\r\n", setup.SiteUrl);
			summary.AppendFormat("Folder: {0}\r\n", setup.DestinationDir);
			// Both a null directory and the root "/" leave this line out.
			if (setup.VirtualDirectory != null && setup.VirtualDirectory != "/")
				summary.AppendFormat("Virtual directory: {0}\r\n", setup.VirtualDirectory);
			// On the offline route the version is the one General read from the package. Otherwise
			// it is the SelectedProduct, which General's Next requires to be set.
			if (setup.Action == SetupType.InstallLeeLoo)
				summary.AppendFormat("Version: {0}\r\n", setup.IsOfflineInstallation ? setup.OfflineInstallVersion : setup.SelectedProduct.ProductVersion);
			else
				summary.AppendFormat("Upgrade from {0} to {1}\r\n", setup.DisplayVersion, setup.IsOfflineInstallation ? setup.OfflineInstallVersion : setup.SelectedProduct.ProductVersion);
			// NoDb replaces both the database name and the server with "not installed".
			summary.AppendFormat("Database: {0}\r\n", setup.NoDb ? "not installed" : setup.ConnectionDatabase + " on " + setup.ConnectionServer);
			// The admin path is shown only together with the edit path, when EditPath is set.
			if (setup.EditPath != null)
				summary.AppendFormat("Edit and admin paths: {0}, {1}\r\n", setup.EditPath, setup.AdminPath);
			if (setup.VPPFolderPath != null)
				summary.AppendFormat("Virtual path provider folder: {0}\r\n", setup.VPPFolderPath);
			SummaryTextBox.Text = summary.ToString();
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		/// <summary>
		/// There is nothing to check on this page, so Next is always accepted.
		/// </summary>
		public bool OnNextStep()
		{
			return true;
		}

		#endregion

		private void InitializeComponent()
		{
			this.SummaryTextBox = new TextBox();
			this.SuspendLayout();
			this.SummaryTextBox.Location = new Point(68, 16);
			this.SummaryTextBox.Size = new Size(488, 260);
			this.SummaryTextBox.Multiline = true;
			this.SummaryTextBox.ReadOnly = true;
			this.SummaryTextBox.Name = "SummaryTextBox";
			this.Controls.Add(this.SummaryTextBox);
			this.Name = "InstallSummary";
			this.ResumeLayout(false);
		}
	}
}
