using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenveNix.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// Opening page of the module install wizard. It shows two fixed explanatory labels and
	/// validates nothing, and OnNextStep always returns true. Entering the page sets the shared
	/// setup action to AddOrRemoveModule and allows Next but not Previous.
	/// </summary>
	public class WelcomeModule : WizardControlBase, IStep
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public WelcomeModule(InstallWizardFormBase wizardForm): base(wizardForm)
		{
			InitializeComponent();
		}
	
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(88, 100);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(376, 48);
			this.label2.TabIndex = 3;
			this.label2.Text = "After choosing a module package to install the installation will proceed in two separate steps: First all non import files will be copied to the site\'s folder, then you will be forwarded to the site\'s admin mode to installdatabase content.";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(88, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 40);
			this.label1.TabIndex = 2;
			this.label1.Text = "This wizard will let you install a module package on the selected site.";
			// 
			// WelcomeOffline
			// 
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "WelcomeOffline";
			this.Size = new System.Drawing.Size(708, 436);
			this.Load += new System.EventHandler(this.WelcomeOffline_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void WelcomeOffline_Load(object sender, System.EventArgs e)
		{
        }

		#region IStep Members

		public string Title
		{
			get { return "Module installation"; }
		}

		public string Description
		{
			get { return "Install a module package containing files and/or content"; }
		}

		public bool OnNextStep()
		{
			return true;
		}

		public bool OnEnterStep()
		{
			// The action is set here as well as in the package step, so it is already in place
			// before any package is chosen.
			CurrentSetupConfig.Action = SetupType.AddOrRemoveModule;
			// Previous is off because this is the first step that InstallModuleWizardForm adds.
			IsPreviousButtonEnabled = false;
            IsNextButtonEnabled = true;

			return true;
		}

		public void OnPostEnterStep()
		{
		}

		#endregion
	}
}
