namespace FenveNix.Controls {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Web.Services;
    using System.Security.Authentication;
	using FenveNix.Forms;

	using FenveNix.Components;
	using System.Xml;
	using System.DirectoryServices;
    using System.Diagnostics;

	using ElektroPost.Win32.Metabase;
	using ElektroPost.Win32;
	using System.IO;
    
	public class Finish : WizardControlBase, IStep {
		#region Declarations
        private System.ComponentModel.Container components = null;

        private InstallProgress Progress;
        private System.Windows.Forms.TextBox ResultsTextBox;
		#endregion

		///<summary>
		///Simple empty constructor.
		///</summary>
		public Finish() : this(null) {
		}

        /// <summary>
        /// These seed Progress.PackageCount before the installer reports real counts.
        /// _incrementsPerPreinstallStep is added to the base step count on each AdvanceProgressStep
        /// call.
        /// </summary>
        readonly int _approximateNumberOfInstallPackages = 1500;
        readonly int _approximateNumberOfUpgradePackages = 650;
        readonly int _incrementsPerPreinstallStep = 100;

		///<summary>
		///Main constructor.
		///</summary>
		public Finish(FenveNix.Forms.InstallWizardFormBase wizardForm) : base(wizardForm) {
			InitializeComponent();
		}

		///<summary>
		///The name listed in the steps bar.
		///@returns the name as a string.
		///</summary>
		public string Title {
			get {
                if (CurrentSetupConfig.Action == SetupType.UpgradeLeeLoo)
                    return "Upgrading...";
                else
				    return "Installing...";
			}
		}
        
        ///<summary>
        ///The descriptive text shown in the start of the step.
        ///@returns the description as a string.
        ///</summary>
        public string Description {
            get {
                string _description;

                // Example: an online upgrade reads Upgrading "Site" from the master version to the
                // selected version, while an offline one names the package path instead.
                if (CurrentSetupConfig.Action == SetupType.UpgradeLeeLoo)
                {
                    _description = "Upgrading \"" + CurrentSetupConfig.SiteName + "\" ";

                    if (CurrentSetupConfig.IsOfflineInstallation)
                        _description += "using offline package " + CurrentSetupConfig.OfflineInstallPath;
                    else
                        _description += "from " + CurrentSetupConfig.MasterProduct.ProductVersion + " to " + CurrentSetupConfig.SelectedProduct.ProductVersion;
                }
                else
                {
                    _description = "Installing \"" + CurrentSetupConfig.SiteName + "\", an EPiServer ";

                    if (CurrentSetupConfig.IsOfflineInstallation)
                        _description += CurrentSetupConfig.OfflineInstallVersion;
                    else
                        _description += CurrentSetupConfig.SelectedProduct.ProductVersion;

                    _description += " site";
                }

                return _description;
            }
        }

        ///<summary>
        ///This method is called when the step is entered.
        ///@returns true if the step does have something to display.
        ///</summary> 
        public bool OnEnterStep() {
			// Next stays disabled from here until InstallationComplete; after a failure, only Exit
			// and Previous come back.
			IsExitButtonEnabled = false;
			IsPreviousButtonEnabled = false;
			IsNextButtonEnabled = false;

			NextButtonText = "Install";

            ResultsTextBox.Text = string.Empty;

			return true;
		}

		/// <summary>
		/// Step progress in install and downloads by an approximate number.
		/// </summary>
		private void AdvanceProgressStep(string text)
		{
			// If not downlaoding advance install progress by an aproximate amount as database creation is about 3%
			if (CurrentSetupConfig.IsOfflineInstallation)
			{
				// Offline runs have nothing to download, so the download bar is hidden and
				// pre-install steps count toward install progress instead.
				Progress.DownloadProgressVisible = false;
				Progress.BaseInstallSteps += _incrementsPerPreinstallStep;
				Progress.AdvanceInstallStep(text);
			}
			else
			{
				Progress.BaseDownloadSteps += _incrementsPerPreinstallStep;
				Progress.AdvanceDownloadStep(text);
			}
		}
        
		///<summary>
		///This method is called when a step is signaled as complete.
		///</summary> 
		public bool OnNextStep() {
			return true;
		}		
		
		protected override void Dispose( bool disposing ) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void SetWaitCursor() {
			Cursor = Cursors.WaitCursor;
		}

		private void SetupEditAdminData() 
		{
			// Each call loads and saves web.config on its own, edit before admin. The IIS ports
			// are set only after both paths are written.
			this.SetLocationPathInWebConfig(CurrentSetupConfig.DestinationDir + "\\web.config", CurrentSetupConfig.EditPath, "edit");
			this.SetLocationPathInWebConfig(CurrentSetupConfig.DestinationDir + "\\web.config", CurrentSetupConfig.AdminPath, "admin");

			this.SetPortsInIisMetabase(CurrentSetupConfig);
		}

		///<summary>
		///This method is called when we start performing the actual actions of 
		///this step. 
		///</summary>
		public void OnPostEnterStep() {
			Progress.Reset();

            // Initialize progress with an aproximate number before progress information is recived from 3rd party
            if (CurrentSetupConfig.Action == SetupType.InstallLeeLoo)
                Progress.PackageCount = _approximateNumberOfInstallPackages;
            else
                Progress.PackageCount = _approximateNumberOfUpgradePackages;

			SetWaitCursor();

			try {
				if (CurrentSetupConfig.Action == SetupType.InstallLeeLoo)
				{
					// DirectoryInfo.Create does nothing if the folder already exists, so reusing a
					// destination folder is allowed.
					DirectoryInfo d = new DirectoryInfo(CurrentSetupConfig.DestinationDir);
					d.Create();
					d = null;

					// The database is created only when requested and absent. The connection test
					// below still runs for an existing database whenever CreateNewDatabase is set.
					if (CurrentSetupConfig.CreateNewDatabase && !DbUtil.DatabaseExists(CurrentSetupConfig)) {
						AdvanceProgressStep("Creating database...");
                        FenveNix.Components.DbUtil.CreateDatabase(CurrentSetupConfig);                                
						SetWaitCursor();
					}

					if (!CurrentSetupConfig.NoDb) {
						AdvanceProgressStep("Configuring database...");
                        FenveNix.Components.DbUtil.SetupDatabaseUser(CurrentSetupConfig);    
						SetWaitCursor();
					}

					if (CurrentSetupConfig.CreateNewDatabase) {
						AdvanceProgressStep("Testing connections...");
                        FenveNix.Components.DbUtil.TestConnection(CurrentSetupConfig);   
						SetWaitCursor();
					}

					// The progress message is shown even when WebSiteExists finds a site and
					// creation is skipped.
					AdvanceProgressStep("Creating site...");
					if (!WebSiteExists()) {
						CreateSite();
						SetWaitCursor();
					}

					// A virtual directory of null, empty or "/" means the site root, so none is
					// created.
					if(CurrentSetupConfig.VirtualDirectory != null && CurrentSetupConfig.VirtualDirectory.Length > 0 && CurrentSetupConfig.VirtualDirectory != "/") {
						CreateVirtualDir();
						SetWaitCursor();
					}
				}

				// Upgrades join the install path here, using the site already recorded in
				// CurrentSetupConfig.
				AdvanceProgressStep("Testing site...");
				TestWeb();
				SetWaitCursor();

				AdvanceProgressStep("Preparing installation...");
                WizardForm.Install(Progress);

				// If it is an offline installation
				if (CurrentSetupConfig.IsOfflineInstallation)
				{
					// If new scheme introduced in 4.6.1
					if (new System.Version(CurrentSetupConfig.OfflineInstallVersion) >= new System.Version(4,61,0,0) )
					{
						if (CurrentSetupConfig.Action == SetupType.InstallLeeLoo)
						{
							this.SetupEditAdminData();
						}
					}
				}
				else // online installation. i.e get packages from product feed
				{
					if (new System.Version(CurrentSetupConfig.SelectedProduct.ProductVersion) >= new System.Version(4, 61, 0, 0))
					{
						if (CurrentSetupConfig.Action == SetupType.InstallLeeLoo)
						{
							this.SetupEditAdminData();
						}
					}
				}

				// Force recalculation of data as packages could be put in local feed folder during install
				ApplicationInfo.Refresh();

				// Launch site
				if (CurrentSetupConfig.SiteUrl != string.Empty && !CurrentSetupConfig.NoDb) 
				{
					string redirectUrl = CurrentSetupConfig.SiteUrl;

					if (CurrentSetupConfig.AdminPort != 80 && CurrentSetupConfig.AdminPort != 443 && CurrentSetupConfig.AdminPort != 0)
					{
						if (CurrentSetupConfig.IsAdminPortSecure)
							redirectUrl += ":" + CurrentSetupConfig.AdminPort;
						else
							redirectUrl += ":" + CurrentSetupConfig.AdminPort;
					}

					// If admin port is set to be secure change http:// to https://
					if (CurrentSetupConfig.IsAdminPortSecure && redirectUrl.StartsWith("http://"))
						redirectUrl = "https://" + redirectUrl.Substring("http://".Length);

					if (CurrentSetupConfig.VirtualDirectory != string.Empty && CurrentSetupConfig.VirtualDirectory != null)
					{
						if (!redirectUrl.EndsWith("/") && !CurrentSetupConfig.VirtualDirectory.StartsWith("/"))
							redirectUrl = redirectUrl + "/" + CurrentSetupConfig.VirtualDirectory;
						else
							redirectUrl += redirectUrl.EndsWith("/") ? CurrentSetupConfig.VirtualDirectory.TrimStart('/') : CurrentSetupConfig.VirtualDirectory;
					}

					try 
					{
						// A failure to open the browser only warns; the install still completes
						// below.
						Process.Start(redirectUrl);
					} 
					catch (Exception e) 
					{
						ApplicationInfo.ShowWarning("Unable to start the the installed site. " + e.Message);
					}
				}

				InstallationComplete();				
			}
			catch (Exception x) {				
				if (x.InnerException != null) {
					ResultsTextBox.Text = x.Message + " [" + x.InnerException.Message + "]";
				} else {
					ResultsTextBox.Text = x.Message;
				}
		
 				// Exit and Previous come back so the user can leave or go back, but Next stays
 				// disabled. UpdateButtons is needed for the changed flags to show.
 				this.IsExitButtonEnabled = true;
				this.IsPreviousButtonEnabled = true;
				this.WizardForm.UpdateButtons();
			}

			// Reached after both success and failure, undoing the wait cursor set throughout the
			// run.
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Only the success path gets here: Next is re-enabled and relabelled "Finish", and the
		/// installer's result text replaces the results box.
		/// </summary>
		private void InstallationComplete() {
			Progress.InstallComplete();
            ResultsTextBox.Text = WizardForm.InstallResult;
            IsNextButtonEnabled = true;
			NextButtonText = "Finish";
			WizardForm.UpdateButtons();
		}

        /// <summary>
        /// Tests the web config and web sites
        /// </summary>
		public void TestWeb() {
			// Opens the site by SiteInstance, then narrows to the virtual directory with its
			// slashes trimmed ("/cms/" becomes "cms"). A missing directory throws, which aborts
			// the install.
			IIsWebServer web = new IIsWebServer(CurrentSetupConfig.SiteInstance);
			IIsWebVirtualDir virtualDir = web.CreateRoot();
            
			// found request for virtual dir
			if (CurrentSetupConfig.VirtualDirectory != null && !CurrentSetupConfig.VirtualDirectory.Equals("") && !CurrentSetupConfig.VirtualDirectory.Equals("/")) {
					
				string tmp = CurrentSetupConfig.VirtualDirectory;

				tmp = tmp.TrimStart('/');
				tmp = tmp.TrimEnd('/');

				virtualDir = virtualDir.FindVirtualDirectory(tmp);
				if (virtualDir == null)
					throw new Exception("The virtual directory \"" + tmp + "\" does not exist");
			} 
			
			// test default doc, force it to be something usefull
			string docAux = virtualDir["DefaultDoc"] as string;
			// Makes sure default.aspx is among the default documents: empty becomes
			// "default.aspx", "index.htm" becomes "index.htm,default.aspx", and any value already
			// containing it in any letter case is left unchanged.
			if (docAux == null || docAux == string.Empty) {
				virtualDir["DefaultDoc"] = "default.aspx";
				virtualDir.Save();
			}
			else {
				if (docAux.ToLower().IndexOf("default.aspx") < 0) {
					virtualDir["DefaultDoc"] = docAux + ",default.aspx";
					virtualDir.Save();
				}
			}
			
			//must re-register the aspnet_client scripts
			try {
				// Any failure here is rethrown with its own message, so OnPostEnterStep shows it
				// in the results box.
				FrameworkInterop.RegIIs("-c");
			} 
			catch (Exception e) {
				throw new Exception("Failed to register ASP.NET client scripts on this site [" + e.Message + "]");
			}

			// test smtp configuration
			Smtp.SmtpConfiguration smtp = new Smtp.SmtpConfiguration();
			smtp.SetupSmtp();
		}

        /// <summary>
        /// Gets if the site exists
        /// </summary>
		private bool WebSiteExists() {
			// Instance 0 means no existing site was chosen, so the caller creates one. Otherwise
			// the site counts as existing when its root opens.
			if (CurrentSetupConfig.SiteInstance == 0)
				return false;
			else {
			    IIsWebServer web = new IIsWebServer(CurrentSetupConfig.SiteInstance);
				IIsWebVirtualDir virtualDir = web.CreateRoot();
				if (virtualDir != null)
					return true;
			}
			return false;
		}

        /// <summary>
        /// Creates an virtual dir using the CurrentSetupConfig
        /// </summary>
		private void CreateVirtualDir() {
			IIsWebServer web = new IIsWebServer(CurrentSetupConfig.SiteInstance);
			
			IIsWebVirtualDir virtualDir = web.CreateRoot();
			// An existing virtual directory is reused as found, without resetting its Path. Only a
			// newly created one is pointed at DestinationDir.
			IIsWebVirtualDir newVirtualDir = virtualDir.FindVirtualDirectory(CurrentSetupConfig.VirtualDirectory.TrimStart('/').TrimEnd('/'));
			
			if (newVirtualDir == null  && CurrentSetupConfig.VirtualDirectory.Length > 0) {
				// create under the root
				newVirtualDir = virtualDir.CreateVirtualDirectory(CurrentSetupConfig.VirtualDirectory.TrimStart('/').TrimEnd('/'));
				newVirtualDir["Path"] = CurrentSetupConfig.DestinationDir;
				newVirtualDir.Save();
			} 
			
			// store virtual dir
			CurrentSetupConfig.VirtualDir = newVirtualDir;
			Parent.Cursor = Cursors.Default;
		}
		

        /// <summary>
        /// Performs the actual site creation
        /// </summary>
		private void CreateSite() {
            // Create site folder if it doesn't exist
            DirectoryInfo d = new DirectoryInfo(CurrentSetupConfig.DestinationDir);
            d.Create();
            d = null;

			// create the web
			IIsWebServer website = IIsWebServer.Create(CurrentSetupConfig.SiteName, CurrentSetupConfig.SiteUrl);
			IIsWebVirtualDir virtualDir = website.CreateRoot();
            
			// set properties
			virtualDir["Path"] = CurrentSetupConfig.DestinationDir;
			virtualDir["DefaultDoc"] = "default.aspx";
			virtualDir.Save();

			// Recording the new instance lets TestWeb and CreateVirtualDir address this site
			// afterwards.
			CurrentSetupConfig.WebServer = website;
			CurrentSetupConfig.SiteInstance = website.Instance;
			Parent.Cursor = Cursors.Default;
		}

		private void SetLocationPathInWebConfig(string webConfigPath, string newPath, string replaceLocation)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, DTDs or external entities referenced by web.config are not fetched
			// while loading.
			doc.XmlResolver = null;

			doc.Load(webConfigPath);

			// Finds the location element whose path is literally "edit" or "admin". If none
			// exists, locationNode is null, the next call throws, and OnPostEnterStep reports the
			// error.
			XmlNode locationNode = doc.SelectSingleNode("/configuration/location[@path=\"" + replaceLocation + "\"]" );
			locationNode.Attributes.RemoveNamedItem("path");

			// The path attribute is replaced rather than edited, so it ends up last on the
			// element. One trailing slash is dropped, e.g. "secret/edit/" becomes "secret/edit".
			XmlAttribute pathAttribute = doc.CreateAttribute("path");
			if (newPath.EndsWith("/"))
				pathAttribute.Value = newPath.Substring(0, newPath.Length - 1);
			else
				pathAttribute.Value = newPath;
			locationNode.Attributes.Append(pathAttribute);

			doc.Save(webConfigPath);
		}

		private void SetPortsInIisMetabase(SetupConfiguration setupConfig)
		{
			SecureEditAdminTool editAdminTool = new SecureEditAdminTool(setupConfig);

			editAdminTool.SavePortBindingInIIS();
		}
		
		#region "Control Declarations"

        /// <summary>
        /// The design-time text of ResultsTextBox is cleared by OnEnterStep.
        /// </summary>
        private void InitializeComponent() {
            this.Progress = new InstallProgress();
            this.ResultsTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();

            // 
            // Progress
            // 
            this.Progress.DownloadProgressVisible = true;
            this.Progress.Location = new System.Drawing.Point(68, 80);
            this.Progress.Name = "Progress";
            this.Progress.PackageCount = 0;
            this.Progress.Size = new System.Drawing.Size(488, 101);
            this.Progress.TabIndex = 0;
            // 
            // ResultsTextBox
            // 
            this.ResultsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultsTextBox.Location = new System.Drawing.Point(68, 188);
            this.ResultsTextBox.Multiline = true;
            this.ResultsTextBox.Name = "ResultsTextBox";
            this.ResultsTextBox.ReadOnly = true;
            this.ResultsTextBox.Size = new System.Drawing.Size(488, 92);
            this.ResultsTextBox.TabIndex = 1;
            this.ResultsTextBox.Text = "sdfsdf";
            this.ResultsTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Finish
            // 
            this.Controls.Add(this.ResultsTextBox);
            this.Controls.Add(this.Progress);
            this.Name = "Finish";
            this.ResumeLayout(false);

        }	
		#endregion
	}
}
