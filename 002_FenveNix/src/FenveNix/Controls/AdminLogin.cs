using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using FenveNix.Components;

namespace FenveNix.Controls
{
	/// <summary>
	/// Summary description for AdminLogin.
	/// </summary>
	public class AdminLogin : WizardControlBase, IStep
	{
		private System.Windows.Forms.TextBox txtAdminPassword;
		private System.Windows.Forms.TextBox txtAdminUsername;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtConfirmAdminPassword;
		private System.Windows.Forms.Label noteLabel;
		private System.Windows.Forms.Label noticeLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AdminLogin() : this(null)
		{
		}

		public AdminLogin(FenveNix.Forms.InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public string Title
		{
			get { return "Create administration account"; }
		}

		public string Description
		{
			get { return "Enter a name and password to create a administration account for this installation. You will need this information when you login to EPiServer the first time."; }
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			IsNextButtonEnabled = true;
			bool show = (CurrentSetupConfig.IsOfflineInstallation)
				? new Version(CurrentSetupConfig.OfflineInstallVersion) >= new Version(4, 61, 0, 0)
				: new Version(CurrentSetupConfig.SelectedProduct.ProductVersion) >= new Version(4, 61, 0, 0);
			noteLabel.Visible = show;
			noticeLabel.Visible = show;
			// The returned flag is true only when the setup action is InstallLeeLoo.
			return CurrentSetupConfig.Action == SetupType.InstallLeeLoo;
		}

		public void OnPostEnterStep()
		{
		}

		public bool OnNextStep()
		{			
			// The config is written before validation, so rejected values remain in it;
			// TestAdminLogin reads the lengths from the config, so this order is required.
			CurrentSetupConfig.AdminUsername = txtAdminUsername.Text;
			CurrentSetupConfig.AdminPassword = txtAdminPassword.Text;
			return TestAdminLogin();
		}

		public bool TestAdminLogin()
		{			
			// Checks run in order and stop at the first failure with a warning, e.g. user "ab"
			// with password "12345" passes the name check but fails the six-character password
			// check.
			if (txtAdminPassword.Text != txtConfirmAdminPassword.Text)
			{
				ApplicationInfo.ShowWarning("Password and password confirmation do not match");
				return false;
			}
			if (CurrentSetupConfig.AdminUsername.Length < 2)
			{
				ApplicationInfo.ShowWarning("Administrator username must be at least 2 characters long");
				return false;
			}
			if (CurrentSetupConfig.AdminPassword.Length < 6)
			{
				ApplicationInfo.ShowWarning("Administrator password must be at least 6 characters long");
				return false;
			}
			return true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			this.txtAdminPassword = new System.Windows.Forms.TextBox();
			this.txtAdminUsername = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.txtConfirmAdminPassword = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.noticeLabel = new System.Windows.Forms.Label();
			this.noteLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtAdminPassword
			// 
			this.txtAdminPassword.Location = new System.Drawing.Point(196, 92);
			this.txtAdminPassword.Name = "txtAdminPassword";
			this.txtAdminPassword.PasswordChar = '*';
			this.txtAdminPassword.Size = new System.Drawing.Size(232, 20);
			this.txtAdminPassword.TabIndex = 5;
			this.txtAdminPassword.Text = "";
			// 
			// txtAdminUsername
			// 
			this.txtAdminUsername.Location = new System.Drawing.Point(196, 60);
			this.txtAdminUsername.Name = "txtAdminUsername";
			this.txtAdminUsername.Size = new System.Drawing.Size(232, 20);
			this.txtAdminUsername.TabIndex = 4;
			this.txtAdminUsername.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(76, 92);
			this.label8.Name = "label8";
			this.label8.TabIndex = 0;
			this.label8.Text = "Password:";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(76, 60);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(120, 16);
			this.label9.TabIndex = 0;
			this.label9.Text = "User name:";
			// 
			// txtConfirmAdminPassword
			// 
			this.txtConfirmAdminPassword.Location = new System.Drawing.Point(196, 124);
			this.txtConfirmAdminPassword.Name = "txtConfirmAdminPassword";
			this.txtConfirmAdminPassword.PasswordChar = '*';
			this.txtConfirmAdminPassword.Size = new System.Drawing.Size(232, 20);
			this.txtConfirmAdminPassword.TabIndex = 6;
			this.txtConfirmAdminPassword.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(76, 124);
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Confirm password:";
			// 
			// noticeLabel
			// 
			this.noticeLabel.Location = new System.Drawing.Point(236, 148);
			this.noticeLabel.Name = "noticeLabel";
			this.noticeLabel.Size = new System.Drawing.Size(184, 76);
			this.noticeLabel.TabIndex = 7;
			this.noticeLabel.Text = "Make sure that you remember your password since it will be hashed in the database" +
				".";
			// 
			// noteLabel
			// 
			this.noteLabel.Location = new System.Drawing.Point(196, 148);
			this.noteLabel.Name = "noteLabel";
			this.noteLabel.Size = new System.Drawing.Size(40, 76);
			this.noteLabel.TabIndex = 8;
			this.noteLabel.Text = "NOTE:";
			// 
			// AdminLogin
			// 
			this.Controls.Add(this.noteLabel);
			this.Controls.Add(this.noticeLabel);
			this.Controls.Add(this.txtConfirmAdminPassword);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtAdminPassword);
			this.Controls.Add(this.txtAdminUsername);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label9);
			this.Name = "AdminLogin";
			this.Load += new System.EventHandler(this.AdminLogin_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AdminLogin_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Selecting the whole existing text lets typing replace it when the step is shown again.
		/// </summary>
		public override void Activated()
		{
			txtAdminUsername.Select();
			txtAdminUsername.Select(0, txtAdminUsername.Text.Length);
		}
	}
}
