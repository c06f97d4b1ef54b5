/*
 * Builds the wizard for creating an offline package: the constructor runs the designer setup, then
 * registers the welcome, version range and finish pages through the base class, and finally sets
 * the window title.
 */
using System.Drawing;
using System.ComponentModel;
using FenveNix.Forms;
using FenveNix.Components;
using FenveNix.Pages;
using FenveNix.Controls;

namespace FenveNix.Controls
{
	public class OfflineInstallWizardForm : InstallWizardFormBase
	{
		private System.ComponentModel.Container components = null;

		public OfflineInstallWizardForm(InstallConfiguration installConfiguration)
			: base((SetupConfiguration)installConfiguration)
		{
			InitializeComponent();
            AddControlToWizard(new WelcomeOffline(this));
            AddControlToWizard(new VersionRange(this));
            AddControlToWizard(new FinishOffline(this));
            // Runs after InitializeComponent, so this title replaces the one set there.
            this.Text = "Create offline package wizard";
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(616, 446);
			this.Name = "OfflineInstallWizardForm";
			this.Text = "EPiServer Manager";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
