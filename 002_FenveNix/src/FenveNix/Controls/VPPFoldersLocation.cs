/*
 * A wizard step where the user picks the folder for virtual path provider files. On entering, the
 * text box is filled from the path already in the setup configuration, or from the user's default
 * folder plus the site name. On Next, the path must be valid and outside the installation
 * directory; a missing folder is created once the user confirms, and a non-empty one also needs
 * confirmation. Only a path that passes every check is written back to
 * CurrentSetupConfig.VPPFolderPath.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace FenveNix.Controls
{
    public class VPPFoldersLocation : WizardControlBase, IStep
    {
        public VPPFoldersLocation() : this(null)
        { }

        private System.ComponentModel.IContainer components = null;

        public VPPFoldersLocation(Forms.InstallWizardFormBase wizardForm)
            : base(wizardForm)
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return "Create a folder for the virtual path providers"; }
        }

        public string Description
        {
            get { return "Select a folder outside of the installation directory"; }
        }

        /// <summary>
        /// The field is refilled each time the step is entered, so text typed earlier but never
        /// accepted is replaced.
        /// </summary>
        public bool OnEnterStep()
        {
            IsPreviousButtonEnabled = true;
            IsNextButtonEnabled = true;
            SetupDefaultFolder();
            return true;
        }

        public void OnPostEnterStep()
        { }

        /// <summary>
        /// Returns false, leaving the stored path unchanged, when a check fails or the user
        /// declines a prompt.
        /// </summary>
        public bool OnNextStep()
        {
            return TestVPPFolder();
        }

        private bool TestVPPFolder()
        {
            DirectoryInfo folder;
            
            try
            {
                // The DirectoryInfo constructor throws for empty text or invalid path characters,
                // and that message is shown as an error.
                folder = new DirectoryInfo(VPPFolderInput.Text);
            }
            catch (Exception ex)
            {
                Components.ApplicationInfo.ShowError(string.Format("The specified path is not valid [{0}].", ex.Message));
                return false;
            }

            // A trailing backslash is added to both so that "C:\Site" does not reject a sibling such
            // as "C:\SiteFiles", but rejects "C:\Site" itself.
            string destinationDir = CurrentSetupConfig.DestinationDir.EndsWith(@"\") ? CurrentSetupConfig.DestinationDir : CurrentSetupConfig.DestinationDir + @"\";
            if ((folder.FullName + @"\").StartsWith(destinationDir, StringComparison.InvariantCultureIgnoreCase))
            {
                Components.ApplicationInfo.ShowError(string.Format("The vitual path provider folder cannot be located within the installation directory [{0}].", CurrentSetupConfig.DestinationDir));
                return false;
            }

            // Declining to create a missing folder, or to use a non-empty one, fails the step.
            if (!folder.Exists)
            {
                if (Components.ApplicationInfo.ShowYesNoWarning(string.Format("The folder {0} does not exist, do you want to create it?", folder.FullName)) == DialogResult.No)
                {
                    return false;
                }

                folder.Create();
            }
            else
            {
                if (folder.GetFileSystemInfos().Length > 0)
                {
                    if (Components.ApplicationInfo.ShowYesNoWarning(string.Format("The folder {0} is not empty, do you want to use this folder anyway?", folder.FullName)) == DialogResult.No)
                    {
                        return false;
                    }
                }
            }

            // The full path is stored without trailing separators, so "D:\VPP\" becomes "D:\VPP".
            CurrentSetupConfig.VPPFolderPath = folder.FullName.TrimEnd('\\', '/');

            return true;
        }

        private void InitializeComponent()
        {
            this.VPPFolderInput = new System.Windows.Forms.TextBox();
            this.VPPFolderLabel = new System.Windows.Forms.Label();
            this.VPPFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.BrowseVPPFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // VPPFolderInput
            // 
            this.VPPFolderInput.Location = new System.Drawing.Point(144, 128);
            this.VPPFolderInput.Name = "VPPFolderInput";
            this.VPPFolderInput.Size = new System.Drawing.Size(232, 20);
            this.VPPFolderInput.TabIndex = 4;
            // 
            // VPPFolderLabel
            // 
            this.VPPFolderLabel.Location = new System.Drawing.Point(64, 130);
            this.VPPFolderLabel.Name = "VPPFolderLabel";
            this.VPPFolderLabel.Size = new System.Drawing.Size(80, 16);
            this.VPPFolderLabel.TabIndex = 7;
            this.VPPFolderLabel.Text = "VPP folder:";
            // 
            // VPPFolderDialog
            // 
            this.VPPFolderDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            this.VPPFolderDialog.ShowNewFolderButton = true;
            // 
            // BrowseVPPFolder
            // 
            this.BrowseVPPFolder.Location = new System.Drawing.Point(420, 128);
            this.BrowseVPPFolder.Name = "BrowseVPPFolder";
            this.BrowseVPPFolder.TabIndex = 5;
            this.BrowseVPPFolder.Text = "Browse...";
            this.BrowseVPPFolder.Click += new System.EventHandler(this.BrowseVPPFolder_Click);
            // 
            // UILocation
            // 
            this.Controls.Add(this.VPPFolderInput);
            this.Controls.Add(this.VPPFolderLabel);
            this.Controls.Add(this.BrowseVPPFolder);
            this.Name = "UILocation";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Order of preference: the path already in the setup configuration, then the user's
        /// default VPP folder joined with the site name, then an empty field. Example: default
        /// "D:\VPP" and site "Intranet" give "D:\VPP\Intranet"; the browse dialog starts there if
        /// that folder exists, otherwise at "D:\VPP".
        /// </summary>
        private void SetupDefaultFolder()
        {
            if (!String.IsNullOrEmpty(CurrentSetupConfig.VPPFolderPath))
            {
                VPPFolderInput.Text = CurrentSetupConfig.VPPFolderPath;
                VPPFolderDialog.SelectedPath = CurrentSetupConfig.VPPFolderPath;
            }
            else
            {
                string defaultVppPath = Components.ProgramOptions.Load().CurrentUser.DefaultVppFolderPath;
                if (!String.IsNullOrEmpty(defaultVppPath))
                {
                    string fullVppFolderPath = Path.Combine(defaultVppPath, CurrentSetupConfig.SiteName);
                    VPPFolderInput.Text = fullVppFolderPath;

                    if (Directory.Exists(fullVppFolderPath))
                    {
                        VPPFolderDialog.SelectedPath = fullVppFolderPath;
                    }
                    else
                    {
                        VPPFolderDialog.SelectedPath = defaultVppPath;
                    }
                }
                else
                    VPPFolderInput.Text = String.Empty;
            }

        }

        /// <summary>
        /// Only an OK result replaces the typed text; the path is checked later, on Next.
        /// </summary>
        private void BrowseVPPFolder_Click(object sender, EventArgs e)
        {
            if (VPPFolderDialog.ShowDialog() == DialogResult.OK)
            {
                VPPFolderInput.Text = VPPFolderDialog.SelectedPath;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TextBox VPPFolderInput;
        private System.Windows.Forms.Label VPPFolderLabel;
        private System.Windows.Forms.FolderBrowserDialog VPPFolderDialog;
        private System.Windows.Forms.Button BrowseVPPFolder;

    }
}
