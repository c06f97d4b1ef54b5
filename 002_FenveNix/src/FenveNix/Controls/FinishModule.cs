/*
 * A wizard step that runs the module install and shows its result, then may open the installed
 * site's setup page. OnEnterStep returns false when no module file is chosen; otherwise it
 * disables every wizard button, sets the Next caption to "Finish" and clears the progress control
 * and results box. OnPostEnterStep then calls the wizard form's Install with the progress control.
 * After that it deletes the offline download folder if there is one and re-enables Next. When an
 * Imports folder exists under the download directory, ImportContent opens a browser on the setup
 * page with that folder's path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;

using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;

namespace FenveNix.Controls
{
    public class FinishModule : WizardControlBase, IStep
    {
        #region Constructors

        public FinishModule(InstallWizardFormBase wizardForm) : base(wizardForm)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The child components are released only on an explicit Dispose, not when called with
            // false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void VersionRange_Load(object sender, System.EventArgs e)
        {
        }

        public string Title
        {
            get { return "Installing module..."; }
        }

        public string Description
        {
            // Reads ModuleFile.Name, the same value OnEnterStep requires to be non-null.
            get { return "Installing package " + CurrentSetupConfig.ModuleFile.Name + " on site " + CurrentSetupConfig.SiteName; }
        }

        public bool OnNextStep()
        {
            return true;            
        }

        public bool OnEnterStep()
        {
            if(CurrentSetupConfig.ModuleFile == null)
                return false;

            // Every navigation button stays off while the install runs, so the user cannot leave
            // the step halfway.
            IsExitButtonEnabled = false;
            IsPreviousButtonEnabled = false;
            IsNextButtonEnabled = false;
            NextButtonText = "Finish";
            ResultsTextBox.Text = string.Empty;
            Progress.Reset();
            return true;
        }

        public void OnPostEnterStep()
        {
            // The download folder is removed and Next is re-enabled only after this call returns.
            WizardForm.Install(Progress);

            if (CurrentSetupConfig.IsOfflineInstallation)
            {
                //Remove the download folder when the reinstallation is complete.
                if (Directory.Exists(CurrentSetupConfig.OfflineDownloadDir))
                    Directory.Delete(CurrentSetupConfig.OfflineDownloadDir, true);
            }

            ModuleInstallationComplete();

            string importDir = Path.Combine(WizardForm.DownloadDir, "Imports");
            // The setup page is opened only if a site URL is known, a database is in use (NoDb
            // false) and the package supplied an Imports folder.
            if (CurrentSetupConfig.SiteUrl != string.Empty &&
                !CurrentSetupConfig.NoDb &&
                Directory.Exists(importDir))
            {
                ImportContent(importDir);
            }
        }

        private void ModuleInstallationComplete()
        {
            Progress.InstallComplete();
            // Shows the text the wizard form gathered during Install, then asks the form to redraw
            // its buttons with Next enabled.
            ResultsTextBox.Text = WizardForm.InstallResult;
            IsNextButtonEnabled = true;
            NextButtonText = "Finish";
            WizardForm.UpdateButtons();
        }

        private void ImportContent(string importsFolder)
        {
            //Start the system browser with url to the setup page in admin mode.
            UriBuilder uriBuilder;

			// The scheme follows IsUIPortSecure, so a secure UI port gives "https" and also a
			// default port of 443 below.
			string scheme;
			if (CurrentSetupConfig.IsUIPortSecure)
				scheme = "https";
			else
				scheme = "http";

			string host;
			int port = CurrentSetupConfig.UIPort;
            // Only the host is taken from SiteUrl; its scheme, port and path are replaced by the
            // UI settings.
            host = new Uri(CurrentSetupConfig.SiteUrl).Host;

			string uiPath = CurrentSetupConfig.UIPath;
            string path;
			string queryString;
            // Leading '~' and '/' are stripped so that Path.Combine does not treat the UI path as
            // rooted and drop the virtual directory in front of it.
            string setupPagePath = Path.Combine(uiPath.TrimStart('~', '/'), "admin/setup.aspx");
            if (CurrentSetupConfig.VirtualDirectory != string.Empty && CurrentSetupConfig.VirtualDirectory != null)
                path = Path.Combine(CurrentSetupConfig.VirtualDirectory, setupPagePath);
            else
                path = setupPagePath;

			// A UIPort of 0 means no port is set, and the scheme's default port is used instead.
			if(CurrentSetupConfig.UIPort == 0)
				port = CurrentSetupConfig.IsUIPortSecure ? 443 : 80;
			else
				port = CurrentSetupConfig.UIPort;


			// The folder path is URL-encoded twice, so a space becomes "+" and then "%2b" in the
			// final query string.
			queryString = "?InstallPackagesPath=" + HttpUtility.UrlEncode(HttpUtility.UrlEncode(importsFolder));


            uriBuilder = new UriBuilder(scheme, host, port, path, queryString);
            try
            {
                // Opens the URL with the system's default handler for it; a failure only shows a
                // warning, and the finished install is kept.
                Process.Start(uriBuilder.ToString());
            }
            catch (Exception ex)
            {
                ApplicationInfo.ShowWarning("Unable to start the the installed site. " + ex.Message);
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Component Designer generated method. 
        /// Do not change the code within this region.
        /// </summary>
        private void InitializeComponent()
        {
            this.Progress = new FenveNix.Controls.InstallProgress();
            this.ResultsTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Progress
            // 
            this.Progress.Location = new System.Drawing.Point(68, 80);
            this.Progress.Name = "Progress";
            this.Progress.Size = new System.Drawing.Size(488, 101);
            this.Progress.TabIndex = 3;
            this.Progress.DownloadProgressVisible = false;
            // 
            // ResultsTextBox
            // 
            this.ResultsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultsTextBox.Location = new System.Drawing.Point(68, 188);
            this.ResultsTextBox.Multiline = true;
            this.ResultsTextBox.Name = "ResultsTextBox";
            this.ResultsTextBox.ReadOnly = true;
            this.ResultsTextBox.Size = new System.Drawing.Size(488, 92);
            this.ResultsTextBox.TabIndex = 6;
            this.ResultsTextBox.Text = "";
            this.ResultsTextBox.TextAlign = HorizontalAlignment.Center;
            // 
            // FinishOffline
            // 
            this.Controls.Add(this.ResultsTextBox);
            this.Controls.Add(this.Progress);
            this.Name = "FinishOffline";
            Load += new System.EventHandler(this.VersionRange_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private InstallProgress Progress;
        private System.Windows.Forms.TextBox ResultsTextBox;

        private System.ComponentModel.Container components = null;
    }
}
