/*
 * Provides a wizard step where the user enters a site name, an optional virtual directory, a
 * destination directory and a site URL for an installation on the local IIS. OnEnterStep prefills
 * fields from the chosen site instance and locks the ones it filled. The virtual directory
 * handlers filter keystrokes and build the directory path from the site's root path. OnNextStep
 * validates the fields, copies them into CurrentSetupConfig and ends with TestDirectory, which
 * asks for confirmation before reusing an existing virtual directory or a non-empty folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Web;
using System.IO;
using System.DirectoryServices;
using System.Web.Services.Protocols;
using System.Windows.Forms;

using FenveNix;
using FenveNix.Components;
using FenveNix.Forms;
using ElektroPost.Win32;
using ElektroPost.Win32.Metabase;
namespace FenveNix.Controls
{
	public class Web : WizardControlBase, IStep
	{
		/// <summary>
		/// Stops a stored SiteUrl from overwriting the URL box on later entries; cleared once
		/// OnNextStep passes field validation.
		/// </summary>
		private bool _isItTheFirstEntry = true;
		/// <summary>
		/// Root path of the site instance, looked up once by VirtualDirTextBox_TextChanged and
		/// cached afterwards.
		/// </summary>
		private string _sitePath;
		private System.Windows.Forms.TextBox UrlTextBox;
		private System.Windows.Forms.Label UrlLabel;
		private System.Windows.Forms.TextBox DirTextBox;
		private System.Windows.Forms.Label DirLabel;
		private System.Windows.Forms.TextBox VirtualDirTextBox;
		private System.Windows.Forms.TextBox NameTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label webLabel;		

		public Web() : this(null)
		{}

		public Web(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		// Clean up any resources being used.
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

		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.webLabel = new System.Windows.Forms.Label();
			this.VirtualDirTextBox = new System.Windows.Forms.TextBox();
			this.UrlLabel = new System.Windows.Forms.Label();
			this.UrlTextBox = new System.Windows.Forms.TextBox();
			this.DirTextBox = new System.Windows.Forms.TextBox();
			this.DirLabel = new System.Windows.Forms.Label();
			this.NameTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// webLabel
			// 
			this.webLabel.Location = new System.Drawing.Point(68, 84);
			this.webLabel.Name = "webLabel";
			this.webLabel.Size = new System.Drawing.Size(136, 24);
			this.webLabel.TabIndex = 0;
			this.webLabel.Text = "Virtual directory (optional):";
			// 
			// VirtualDirTextBox
			// 
			this.VirtualDirTextBox.Location = new System.Drawing.Point(212, 80);
			this.VirtualDirTextBox.Name = "VirtualDirTextBox";
			this.VirtualDirTextBox.Size = new System.Drawing.Size(216, 20);
			this.VirtualDirTextBox.TabIndex = 5;
			this.VirtualDirTextBox.Text = "";
			this.VirtualDirTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.VirtualDirTextBox_KeyPress);
			this.VirtualDirTextBox.TextChanged += new System.EventHandler(this.VirtualDirTextBox_TextChanged);
			// 
			// UrlLabel
			// 
			this.UrlLabel.Location = new System.Drawing.Point(68, 144);
			this.UrlLabel.Name = "UrlLabel";
			this.UrlLabel.TabIndex = 0;
			this.UrlLabel.Text = "Site URL:";
			// 
			// UrlTextBox
			// 
			this.UrlTextBox.Location = new System.Drawing.Point(212, 144);
			this.UrlTextBox.Name = "UrlTextBox";
			this.UrlTextBox.Size = new System.Drawing.Size(316, 20);
			this.UrlTextBox.TabIndex = 7;
			this.UrlTextBox.Text = "http://localhost";
			// 
			// DirTextBox
			// 
			this.DirTextBox.Location = new System.Drawing.Point(212, 112);
			this.DirTextBox.Name = "DirTextBox";
			this.DirTextBox.Size = new System.Drawing.Size(316, 20);
			this.DirTextBox.TabIndex = 6;
			this.DirTextBox.Text = @"C:\Inetpub\MyEPiServer";
			// 
			// DirLabel
			// 
			this.DirLabel.Location = new System.Drawing.Point(68, 112);
			this.DirLabel.Name = "DirLabel";
			this.DirLabel.Size = new System.Drawing.Size(60, 23);
			this.DirLabel.TabIndex = 0;
			this.DirLabel.Text = "Directory:";
			// 
			// NameTextBox
			// 
			this.NameTextBox.Location = new System.Drawing.Point(212, 48);
			this.NameTextBox.Name = "NameTextBox";
			this.NameTextBox.Size = new System.Drawing.Size(216, 20);
			this.NameTextBox.TabIndex = 4;
			this.NameTextBox.Text = "My EPiServer";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(68, 52);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 24);
			this.label1.TabIndex = 4;
			this.label1.Text = "Site name:";
			// 
			// Web
			// 
			this.Controls.Add(this.NameTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.DirLabel);
			this.Controls.Add(this.DirTextBox);
			this.Controls.Add(this.UrlTextBox);
			this.Controls.Add(this.UrlLabel);
			this.Controls.Add(this.VirtualDirTextBox);
			this.Controls.Add(this.webLabel);
			this.Name = "Web";
			this.Load += new System.EventHandler(this.Control_Load);
			this.ResumeLayout(false);

		}

		#endregion

		private void Control_Load(object sender, System.EventArgs e)
		{
			NameTextBox.Select();
		}

		private bool IsVirtualDir(DirectoryEntry entry)
		{
			try
			{
				// Any exception, such as binding to a path that is not in the metabase, counts as
				// not a virtual directory.
				return (entry != null && entry.SchemaClassName.Equals("IIsWebVirtualDir"));
			}
			catch
			{
				return false;
			}
		}

		public bool TestDirectory()
		{			
			if (CurrentSetupConfig.SiteInstance > 0)
			{
				using (DirectoryEntry entry = new DirectoryEntry(string.Format("IIS://LOCALHOST/W3SVC/{0}/Root/{1}", CurrentSetupConfig.SiteInstance, CurrentSetupConfig.SiteName)))
					if (IsVirtualDir(entry))
						return (ApplicationInfo.ShowYesNoQuestion("A site with the name \"" + CurrentSetupConfig.SiteName + "\" already exists. Continue anyway?", false) == DialogResult.Yes);
			}

			DirectoryInfo di = new DirectoryInfo(CurrentSetupConfig.DestinationDir);

			// Directory might not yet exist
			if (!di.Exists)
				return true;

			// An existing but empty folder needs no confirmation.
			if (di.GetFiles().Length == 0 && di.GetDirectories().Length == 0)
				return true;

			return (ApplicationInfo.ShowYesNoQuestion("The directory is not empty. Are you sure you want to install\nEPiServer at the following location:\n\n" + CurrentSetupConfig.DestinationDir) == DialogResult.Yes);
		}        


		#region IStep Members
        
		public string Title
		{
			get { return "Setup web site"; }
		}

		public string Description
		{
			get { return "EPiServer will be installed on the local Internet Information Server (IIS).";}
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			IsNextButtonEnabled = true;

			// Values read from an existing site replace the text boxes and disable them, so its
			// root path and name cannot be edited here.
			if (CurrentSetupConfig.SiteInstance != 0)
			{
				IIsWebServer webServer = new IIsWebServer(CurrentSetupConfig.SiteInstance);
				CurrentSetupConfig.WebServer = webServer;
				if (CurrentSetupConfig.WebServer.RootPath != null)
				{
					DirTextBox.Text = CurrentSetupConfig.WebServer.RootPath;
					DirTextBox.Enabled = false;
				}
				if (CurrentSetupConfig.WebServer.ServerComment != null)
				{
					NameTextBox.Text = CurrentSetupConfig.WebServer.ServerComment;
					NameTextBox.Enabled = false;
				}
			}

			if (CurrentSetupConfig.SiteUrl != null && _isItTheFirstEntry) UrlTextBox.Text = CurrentSetupConfig.SiteUrl;
			// Without a site instance there is no root to hold a virtual directory, so the box
			// stays disabled.
			if (CurrentSetupConfig.SiteInstance == 0) VirtualDirTextBox.Enabled = false;
			
			return (CurrentSetupConfig.Action == SetupType.InstallLeeLoo);
		}

		public void OnPostEnterStep()
		{
			
		}

		public bool OnNextStep()
		{
			if (NameTextBox.Text.Length <= 0)
			{
				ApplicationInfo.ShowMsg("Please supply a name before proceeding");
				return false;
			}
			if (UrlTextBox.Text.Length <= 0 || !UrlTextBox.Text.StartsWith("http://"))
			{
				ApplicationInfo.ShowMsg("Please supply a URL that starts with \"http://\" before proceeding");
				return false;
			}
			if (DirTextBox.Text.Length <= 0)
			{
				ApplicationInfo.ShowMsg("Please supply a valid destination directory before proceeding");
				return false;
			}
			if (!FenveNix.Components.Common.IsValidName(VirtualDirTextBox.Text))
			{
				ApplicationInfo.ShowMsg("Virtual Directory name can only contain alphanumeric characters");
				return false;
			}

			// An empty virtual directory name is stored as "/".
			CurrentSetupConfig.VirtualDirectory = VirtualDirTextBox.Text.Length==0 ? "/" : VirtualDirTextBox.Text;
			CurrentSetupConfig.SiteName = NameTextBox.Text;
			CurrentSetupConfig.DestinationDir = DirTextBox.Text;
			CurrentSetupConfig.SiteUrl = UrlTextBox.Text;

			_isItTheFirstEntry = false;

			if (CurrentSetupConfig.SiteUrl == "http://" || CurrentSetupConfig.SiteUrl == null)
				CurrentSetupConfig.SiteUrl = "http://" + System.Environment.MachineName;
			// Fields are saved before this call, so answering No keeps the user on this step with
			// the new values already in CurrentSetupConfig.
			return TestDirectory();
		}
		public override void Activated()
		{
			// Selecting all of the name lets typing replace it at once.
			NameTextBox.Select();
			NameTextBox.Select( 0, NameTextBox.Text.Length);
        }

		#endregion

		private void VirtualDirTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (CurrentSetupConfig.SiteInstance <= 0) return;

			// Name and directory are editable only while a virtual directory name is typed;
			// clearing it disables them again.
			DirTextBox.Enabled = VirtualDirTextBox.Text.Length>0;
			NameTextBox.Enabled = VirtualDirTextBox.Text.Length>0;

			if (_sitePath == null)
			{
				IIsWebServer webServer = new IIsWebServer(CurrentSetupConfig.SiteInstance);
				IIsWebVirtualDir root = webServer.CreateRoot();
				_sitePath = root["Path"] as string;
			}

			if (_sitePath != null)
			{
				// Joins root and name, e.g. "C:\Sites\Root" and "app" give "C:\Sites\Root\app"; an
				// exception from invalid characters leaves the text unchanged.
				try { DirTextBox.Text = System.IO.Path.Combine(_sitePath, VirtualDirTextBox.Text); } catch{}
			}
		}

		private void VirtualDirTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Always allow control chars
			if (e.KeyChar < (char) 32) return;

			// Rejected characters are marked handled so they never reach the box; pasted text is
			// not filtered here and is checked again in OnNextStep.
			if (!FenveNix.Components.Common.IsValidName(e.KeyChar.ToString())) e.Handled = true;
		}
	}
}
