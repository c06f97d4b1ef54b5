/*
 * The wizard's first page: it shows a text saying whether a new site is installed or an existing
 * one upgraded, and it never holds the user back, since entering and leaving it both return true.
 */
using System.Drawing;
using System.Windows.Forms;
using FenveNix.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// The first page of the install and upgrade wizards: what the wizard is about to do.
	/// </summary>
	public class Welcome : WizardControlBase, IStep
	{
		private Label WelcomeLabel;

		public Welcome() : this(null)
		{
		}

		public Welcome(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			// When the setup gives no installer header, the fixed default title is used instead.
			get { return CurrentSetupConfig.InstallerHeader ?? "EPiServer Installer"; }
		}

		public string Description
		{
			get { return "Welcome to the EPiServer installation wizard."; }
		}

		public bool OnEnterStep()
		{
			// Previous stays off on the first page, and Next is always on because there is nothing
			// to fill in here.
			IsPreviousButtonEnabled = false;
			IsNextButtonEnabled = true;
			// Any action other than a new install gets the upgrade text. The site name is added to
			// the install text only when it is non-empty: a site "Intra" gives 'installs a new ...
			// site in "Intra".'
			if (CurrentSetupConfig.Action == SetupType.InstallLeeLoo)
				WelcomeLabel.Text = "This wizard installs a new EPiServer site" + (CurrentSetupConfig.SiteName != null && CurrentSetupConfig.SiteName.Length > 0 ? " in \"" + CurrentSetupConfig.SiteName + "\"" : string.Empty) + ".\r\n\r\nPress Next to continue.";
			else
				WelcomeLabel.Text = "This wizard upgrades the EPiServer site \"" + CurrentSetupConfig.SiteName + "\".\r\n\r\nPress Next to continue.";
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		public bool OnNextStep()
		{
			return true;
		}

		#endregion

		private void InitializeComponent()
		{
			this.WelcomeLabel = new Label();
			this.SuspendLayout();
			this.WelcomeLabel.Location = new Point(68, 24);
			this.WelcomeLabel.Size = new Size(488, 200);
			this.WelcomeLabel.Name = "WelcomeLabel";
			this.Controls.Add(this.WelcomeLabel);
			this.Name = "Welcome";
			this.ResumeLayout(false);
		}
	}
}
