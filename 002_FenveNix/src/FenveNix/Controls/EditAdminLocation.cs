using System;

namespace FenveNix.Controls
{
	public class EditAdminLocation : WizardControlBase, IStep
	{
		/// <summary>
		/// The default constructor.
		/// </summary>
		public EditAdminLocation() : this(null)
		{
		}
		/// <summary>
		/// The main constructor.
		/// </summary>
		public EditAdminLocation(FenveNix.Forms.InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		///<summary>
		///The name listed in the steps bar.
		///@returns the name as a string.
		///</summary>
		public string Title 
		{
			get { return "Create edit and admin paths"; }
		}

		///<summary>
		///The descriptive text shown in the start of the step.
		///@returns the description as a string.
		///</summary>
		public string Description 
		{
			get { return "Enter arbitrary paths relative to the root of the site. For example:  secret/path/to/edit"; }
		}

		/// <summary>
		/// Sets the edit and admin path to default values.
		/// </summary>
		private void SetDefaultEditAdminPaths()
		{
			// Fills the config when the step is skipped. These values go in directly and never
			// pass through TestEditAdminLocation, which would refuse both paths. Ports of 0 match
			// what OnNextStep stores for "(default)".
			CurrentSetupConfig.EditPath = "edit/";
			CurrentSetupConfig.EditPort = 0;
			CurrentSetupConfig.AdminPath = "admin/";
			CurrentSetupConfig.AdminPort = 0;
			CurrentSetupConfig.IsAdminPortSecure = false;
			CurrentSetupConfig.IsEditPortSecure = false;
		}
        
		
		///<summary>
		///This method is called when the step is entered.
		///@returns true if the step does have something to display.
		///</summary> 
		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			IsNextButtonEnabled = true;
			if(CurrentSetupConfig.IsOfflineInstallation)
			{
				// System.Version compares major then minor numerically, so 4.70 passes and 4.9
				// does not (9 < 61). The constructor throws if the stored string is not a parsable
				// version.
				if (new System.Version(CurrentSetupConfig.OfflineInstallVersion) >= new System.Version(4,61,0,0) ) 
				{
					return true;
				}
				else	// Offline install version is < 4.6.1
				{
					SetDefaultEditAdminPaths();
					return false;
				}
			}
			else // Not offline install
			{
				// Same gate as the offline branch, applied to the selected product's version.
				// Finish.OnPostEnterStep repeats this test to decide whether the paths are written
				// to web.config.
				if (new System.Version(CurrentSetupConfig.SelectedProduct.ProductVersion) >= new System.Version(4,61,0,0) ) 
				{
					return true;
				}
				else // Selected product < 4.6.1
				{
					SetDefaultEditAdminPaths();
					return false;
				}
			}
		}

		///<summary>
		///This method is called when a step is signaled as complete.
		///</summary> 
		public void OnPostEnterStep()
		{
		}
		
		///<summary>
		///This method is called when next button is hit.
		///@returns true if the step is complete.
		///</summary> 
		public bool OnNextStep()
		{
			// The paths are stored before TestEditAdminLocation appends a trailing slash to the
			// text boxes, so the config keeps the typed form. SetLocationPathInWebConfig strips at
			// most one trailing slash either way. Config values stay set even when a later check
			// returns false.
			CurrentSetupConfig.EditPath = EditPathInput.Text.TrimStart('/');
			CurrentSetupConfig.AdminPath = AdminPathInput.Text.TrimStart('/');
			
			// A case-insensitive match on "(default)", or an empty box, means the default port and
			// is stored as 0 without calling ParseToInt.
			if (String.Compare(EditPortInput.Text, DEFAULT_PORT, true) == 0 || EditPortInput.Text.Length == 0)
				CurrentSetupConfig.EditPort = 0;
			else
			{
				CurrentSetupConfig.EditPort = this.ParseToInt(EditPortInput.Text);
				// ParseToInt signals bad input with -1 after it has already warned the user, so
				// returning false reports the step as not complete.
				if (CurrentSetupConfig.EditPort == -1)
					return false;
			}

			if (String.Compare(AdminPortInput.Text, DEFAULT_PORT, true) == 0 || AdminPortInput.Text.Length == 0)
				CurrentSetupConfig.AdminPort = 0;
			else
			{
				CurrentSetupConfig.AdminPort = this.ParseToInt(AdminPortInput.Text);
				if (CurrentSetupConfig.AdminPort == -1)
					return false;
			}
			
			CurrentSetupConfig.IsAdminPortSecure = useAdminHttps.Checked;
			CurrentSetupConfig.IsEditPortSecure = useEditHttps.Checked;
			// The checks run on the text boxes without their leading slashes, as the paths are
			// stored; "/edit/" is refused like "edit/".
			return this.TestEditAdminLocation();
		}

		///<summary>
		///This method will test that the edit and admin paths are different
		///and not default 'edit' and 'admin'. 
		///@returns true if the paths are acceptable.
		///</summary> 		
		private bool TestEditAdminLocation()
		{
			// Appends a trailing slash to the boxes themselves, so an entry such as "edit" is
			// shown back as "edit/" and compared in that form.
			if (!AdminPathInput.Text.EndsWith("/"))
				AdminPathInput.Text += "/";
			if (!EditPathInput.Text.EndsWith("/"))
				EditPathInput.Text += "/";
			string adminPath = AdminPathInput.Text.TrimStart('/');
			string editPath = EditPathInput.Text.TrimStart('/');

			// Refuses the untouched placeholder text from InitializeComponent and the plain
			// defaults. Only the first failing check warns, so admin problems are reported before
			// edit ones.
			if (adminPath.Equals("your/relative/path/to/admin/") || adminPath.Equals("admin/")) 
			{
				FenveNix.Components.ApplicationInfo.ShowWarning("This admin path is not allowed due to security reasons");
				return false;
			}
			else if (editPath.Equals("your/relative/path/to/edit/") || editPath.Equals("edit/")) 
			{
				FenveNix.Components.ApplicationInfo.ShowWarning("This edit path is not allowed due to security reasons");
				return false;
			}
			// The sameness test ignores case, so "Secret/" and "secret/" are refused as the same
			// path.
			if (String.Compare(editPath, adminPath, true) == 0) 
			{
				FenveNix.Components.ApplicationInfo.ShowWarning("The edit path can not be the same as the admin path");
				return false;
			}

			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region "Control Variables"

		private System.Windows.Forms.TextBox EditPortInput;
		private System.Windows.Forms.TextBox EditPathInput;
		private System.Windows.Forms.Label EditPortLabel;
		private System.Windows.Forms.Label EditPathLabel;
		private System.Windows.Forms.TextBox AdminPortInput;
		private System.Windows.Forms.TextBox AdminPathInput;
		private System.Windows.Forms.Label AdminPortLabel;
		private System.Windows.Forms.Label AdminPathLabel;
		private System.Windows.Forms.CheckBox useEditHttps;
		private System.Windows.Forms.CheckBox useAdminHttps;
		private const string DEFAULT_PORT = "(default)";

		#endregion
		#region CONTROL DECLARATION
        private System.ComponentModel.Container components = null;
		#endregion

		private void InitializeComponent()
		{
            this.EditPortInput = new System.Windows.Forms.TextBox();
            this.EditPathInput = new System.Windows.Forms.TextBox();
            this.EditPortLabel = new System.Windows.Forms.Label();
            this.EditPathLabel = new System.Windows.Forms.Label();
            this.AdminPortInput = new System.Windows.Forms.TextBox();
            this.AdminPathInput = new System.Windows.Forms.TextBox();
            this.AdminPortLabel = new System.Windows.Forms.Label();
            this.AdminPathLabel = new System.Windows.Forms.Label();
            this.useEditHttps = new System.Windows.Forms.CheckBox();
            this.useAdminHttps = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // EditPortInput
            // 
            this.EditPortInput.Location = new System.Drawing.Point(144, 92);
            this.EditPortInput.Name = "EditPortInput";
            this.EditPortInput.Size = new System.Drawing.Size(232, 20);
            this.EditPortInput.TabIndex = 2;
            this.EditPortInput.Text = "(default)";
            // 
            // EditPathInput
            // 
            this.EditPathInput.Location = new System.Drawing.Point(144, 60);
            this.EditPathInput.Name = "EditPathInput";
            this.EditPathInput.Size = new System.Drawing.Size(232, 20);
            this.EditPathInput.TabIndex = 1;
            this.EditPathInput.Text = "your/relative/path/to/edit/";
            // 
            // EditPortLabel
            // 
            this.EditPortLabel.Location = new System.Drawing.Point(64, 96);
            this.EditPortLabel.Name = "EditPortLabel";
            this.EditPortLabel.Size = new System.Drawing.Size(62, 20);
            this.EditPortLabel.TabIndex = 0;
            this.EditPortLabel.Text = "Edit port:";
            // 
            // EditPathLabel
            // 
            this.EditPathLabel.Location = new System.Drawing.Point(64, 64);
            this.EditPathLabel.Name = "EditPathLabel";
            this.EditPathLabel.Size = new System.Drawing.Size(62, 16);
            this.EditPathLabel.TabIndex = 0;
            this.EditPathLabel.Text = "Edit path:";
            // 
            // AdminPortInput
            // 
            this.AdminPortInput.Location = new System.Drawing.Point(144, 160);
            this.AdminPortInput.Name = "AdminPortInput";
            this.AdminPortInput.Size = new System.Drawing.Size(232, 20);
            this.AdminPortInput.TabIndex = 5;
            this.AdminPortInput.Text = "(default)";
            // 
            // AdminPathInput
            // 
            this.AdminPathInput.Location = new System.Drawing.Point(144, 128);
            this.AdminPathInput.Name = "AdminPathInput";
            this.AdminPathInput.Size = new System.Drawing.Size(232, 20);
            this.AdminPathInput.TabIndex = 4;
            this.AdminPathInput.Text = "your/relative/path/to/admin/";
            // 
            // AdminPortLabel
            // 
            this.AdminPortLabel.Location = new System.Drawing.Point(64, 164);
            this.AdminPortLabel.Name = "AdminPortLabel";
            this.AdminPortLabel.Size = new System.Drawing.Size(72, 23);
            this.AdminPortLabel.TabIndex = 6;
            this.AdminPortLabel.Text = "Admin port:";
            // 
            // AdminPathLabel
            // 
            this.AdminPathLabel.Location = new System.Drawing.Point(64, 130);
            this.AdminPathLabel.Name = "AdminPathLabel";
            this.AdminPathLabel.Size = new System.Drawing.Size(80, 16);
            this.AdminPathLabel.TabIndex = 7;
            this.AdminPathLabel.Text = "Admin path:";
            // 
            // useEditHttps
            // 
            this.useEditHttps.Location = new System.Drawing.Point(392, 92);
            this.useEditHttps.Name = "useEditHttps";
            this.useEditHttps.TabIndex = 3;
            this.useEditHttps.Text = "HTTPS";
            this.useEditHttps.CheckedChanged += new System.EventHandler(this.useEditHttps_CheckedChanged);
            // 
            // useAdminHttps
            // 
            this.useAdminHttps.Location = new System.Drawing.Point(392, 160);
            this.useAdminHttps.Name = "useAdminHttps";
            this.useAdminHttps.TabIndex = 6;
            this.useAdminHttps.Text = "HTTPS";
            this.useAdminHttps.CheckedChanged += new System.EventHandler(this.useAdminHttps_CheckedChanged);
            // 
            // EditAdminLocation
            // 
            this.Controls.Add(this.useAdminHttps);
            this.Controls.Add(this.useEditHttps);
            this.Controls.Add(this.AdminPortInput);
            this.Controls.Add(this.AdminPathInput);
            this.Controls.Add(this.AdminPortLabel);
            this.Controls.Add(this.AdminPathLabel);
            this.Controls.Add(this.EditPortInput);
            this.Controls.Add(this.EditPathInput);
            this.Controls.Add(this.EditPortLabel);
            this.Controls.Add(this.EditPathLabel);
            this.Name = "EditAdminLocation";
            this.Load += new System.EventHandler(this.EditAdminLocation_Load);
            this.ResumeLayout(false);

		}

		#region Event Handlers
		private void EditAdminLocation_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Turns port text into a number in 1..65535, returns 0 for null or empty text, and
		/// otherwise warns and returns -1. Example: "8080" gives 8080, while "70000" throws
		/// ArgumentException and "abc" throws FormatException from Int32.Parse; both are caught and
		/// turned into -1.
		/// </summary>
		protected int ParseToInt(String stringValue)
		{
			try
			{
				if (stringValue != null && stringValue.Length > 0)
				{
					int port = Int32.Parse(stringValue);
					if (port < 1 || port > 65535)
						throw new ArgumentException();

					return port;
				}
				else
					return 0;
			}
			catch (Exception e)
			{
				FenveNix.Components.ApplicationInfo.ShowWarning("Port has to be a value between 1 and 65535 or set to (deafult): " + e.Message);
				return -1;
			}
		}

		/// <summary>
		/// If https is checked change default port to 443 if 80 is instered.
		/// If https is unchecked change default port to 80 if 443 is instered.
		/// </summary>
		private void useAdminHttps_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only the exact texts "80" and "443" are swapped; "(default)" or "8080" stay as
			// typed.
			if (this.useAdminHttps.Checked && this.AdminPortInput.Text.Equals("80"))
				this.AdminPortInput.Text = "443";
			if (!this.useAdminHttps.Checked && this.AdminPortInput.Text.Equals("443"))
				this.AdminPortInput.Text = "80";
		}

		/// <summary>
		/// If https is checked change default port to 443 if 80 is instered.
		/// If https is unchecked change default port to 80 if 443 is instered.
		/// </summary>
		private void useEditHttps_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.useEditHttps.Checked && this.EditPortInput.Text.Equals("80"))
				this.EditPortInput.Text = "443";
			if (!this.useEditHttps.Checked && this.EditPortInput.Text.Equals("443"))
				this.EditPortInput.Text = "80";
		}
		#endregion
	}
}
