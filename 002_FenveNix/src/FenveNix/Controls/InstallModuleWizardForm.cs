using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FenveNix.Components;
using FenveNix.Forms;

using EPiServer.Install;

namespace FenveNix.Controls
{
	/// <summary>
	/// Wizard for adding a module package to an existing site.
	/// </summary>
	public class InstallModuleWizardForm : InstallWizardFormBase
	{
		private System.ComponentModel.Container components = null;

		#region Constructors

		public InstallModuleWizardForm(InstallModuleConfiguration installConfiguration): base(installConfiguration)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Pages run in this order. Module hides the example-templates option when its form is
			// this type.
			AddControlToWizard(new WelcomeModule(this));
			AddControlToWizard(new Module(this));
			AddControlToWizard(new FinishModule(this));
			
			this.Text = "Install module wizard";
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainWizardPanel
			// 
			this.MainWizardPanel.Name = "MainWizardPanel";
			// 
			// NextButton
			// 
			this.NextButton.Name = "NextButton";
			// 
			// PreviousButton
			// 
			this.PreviousButton.Name = "PreviousButton";
			// 
			// ExitButton
			// 
			this.ExitButton.Name = "ExitButton";
			// 
			// groupBox1
			// 
			this.groupBox1.Name = "groupBox1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Name = "pictureBox1";
			// 
			// OfflineInstallWizardForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(616, 446);
			this.Name = "OfflineInstallWizardForm";
			this.Text = "EPiServer Manager";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
