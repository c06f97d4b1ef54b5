using System;
using Microsoft.Win32;
using EPiServer.Install;
using ElektroPost.Licensing;
using System.Security.Permissions;

namespace FenveNix.Components
{
	/// <summary>
	/// Used to initialize ConfigurationWizard.
	/// Passes the config for the selected site (or virtual directory) to the ConfigurationWizard.
	/// </summary>
	public class InstallConfiguration : SetupConfiguration
	{
		public InstallConfiguration(SiteBase siteBase, bool noDb, SetupType setupType, string remoteServer, ProgramOptions options) : 
			base(siteBase, noDb, setupType, remoteServer, options)
		{
		}


		/// <summary>
		/// Collect site specific data, like site url, destination folder and site config
		/// from either a site or a virtual directory.
		/// </summary>
		/// <param name="siteBase"></param>
		protected override void ImportConfigData(SiteBase siteBase)
		{
			try
			{
				// General settings!
				this.InstallerHeader = "EPiServer Installer";
				this.SiteName += siteBase.Name;
				this.VirtualDirectory = @"/";
				this.DestinationDir = siteBase.Path;
				this.SiteConfig = siteBase.Config;
       
				// Specific settings
				if (siteBase is WebSite)
				{
					WebSite site = siteBase as WebSite;
					this.SiteUrl = site.ServerUrl;
					this.SiteInstance = site.IIsInstance;
				}
				else
				{
					// Else it must be a virtual directory
					VirtualDirectory virtualDirectory = siteBase as VirtualDirectory;
					this.SiteUrl = virtualDirectory.ServerUrl;
					this.VirtualDirectory = "/" + virtualDirectory.Name + "/";
					this.SiteInstance = virtualDirectory.IIsInstance;
				}
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError("Import of sitedata failed: " + ex.Message);
			}
		}
	}
}
