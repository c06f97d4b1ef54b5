/*
 * Builds an upgrade wizard whose pages depend on the setup action in the supplied configuration.
 * For an Upgrade action, the constructor first picks a product by a fixed version string and
 * throws if none is selected, so the wizard is never built without one. Pages are then appended in
 * order: welcome, at most one action-specific page, summary and finish.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using FenveNix.Components;

namespace FenveNix.Forms
{
	public class UpgradeWizardForm : InstallWizardFormBase
	{
		/// <summary>
		/// Passes a null configuration to the base and adds no pages.
		/// </summary>
		public UpgradeWizardForm() : base(null)
        {
            InitializeComponent();
        }

		private System.ComponentModel.Container components = null;

        public UpgradeWizardForm(SetupConfiguration installConfiguration)
			: base(installConfiguration)
		{
			InitializeComponent();

            // Runs before any page is added, so a failed lookup stops the constructor early; other
            // actions leave the configuration unchanged.
            SetGatlingUpgrade(installConfiguration);

			AddControlToWizard(new FenveNix.Controls.Welcome(this));

            // Only one of these two checks can match, and any other action gets neither page.
            if (installConfiguration.Action == SetupType.UpgradeLeeLoo)
                AddControlToWizard(new FenveNix.Controls.General(this));

            if (installConfiguration.Action == SetupType.Upgrade)
                AddControlToWizard(new FenveNix.Controls.AdminLogin(this));

            AddControlToWizard(new FenveNix.Controls.InstallSummary(this));
            AddControlToWizard(new FenveNix.Controls.Finish(this));
            
            // Set after InitializeComponent so it replaces the title assigned there.
            this.Text = "Upgrade installation wizard";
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

        private void SetGatlingUpgrade(SetupConfiguration installConfiguration)
        {
            if (installConfiguration.Action == SetupType.Upgrade)
            {
                for (int i = 0; i < installConfiguration.Products.Length; i++)
                {
                    string s = installConfiguration.Products[i].ProductVersion;
                    // Products without a version are skipped; the first exact match wins and ends
                    // the loop.
                    if (s != null && s.Equals("4.0.0.18"))
                    {
                        installConfiguration.SelectedProduct = installConfiguration.Products[i];
                        break;
                    }
                }
                // Checks SelectedProduct rather than whether the loop matched, so a product
                // already selected before this call also passes.
                if (installConfiguration.SelectedProduct == null)
                    throw new Exception("Cannot upgrade site -- unable to get required EPiServer product information for upgrade." +
                       "\nTo upgrade this site, EPiServer Manager needs to call web services on the setup server" +
                       "\nat setupserver.example. Please check your network and firewall settings.");
            }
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
			this.Name = "UpgradeWizardForm";
			this.Text = "EPiServer Manager";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
