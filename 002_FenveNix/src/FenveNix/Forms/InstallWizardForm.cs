/*
 * Builds the new-site wizard from nine pages. The base wizard shows pages in the order they are
 * added, so Welcome comes first, then the settings pages, with InstallSummary and then Finish at
 * the end.
 */
using FenveNix.Controls;

namespace FenveNix.Forms
{
	/// <summary>
	/// The new-site wizard.
	/// </summary>
	public class InstallWizardForm : InstallWizardFormBase
	{
		public InstallWizardForm(SetupConfiguration installConfiguration)
			: base(installConfiguration)
		{
			AddControlToWizard(new Welcome(this));
			AddControlToWizard(new General(this));
			AddControlToWizard(new Web(this));
			AddControlToWizard(new Database(this));
			AddControlToWizard(new AdminLogin(this));
			AddControlToWizard(new EditAdminLocation(this));
			AddControlToWizard(new VPPFoldersLocation(this));
			AddControlToWizard(new InstallSummary(this));
			AddControlToWizard(new Finish(this));
			this.Text = "Installation wizard";
		}
	}
}
