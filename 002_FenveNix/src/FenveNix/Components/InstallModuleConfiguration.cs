/*
 * Fills a setup configuration from an already installed site so an upgrade can reuse that site's
 * settings. ImportConfigData loads the site's configuration if needed, then reads the site URL, UI
 * URL, display name, path and connection string. It splits the URLs into host, virtual directory,
 * UI port and UI path, and sets NoDb from whether the connection string names a database.
 */
using System;
using EPiServer.Install;

namespace FenveNix.Components
{
    public class InstallModuleConfiguration : SetupConfiguration
    {
        public InstallModuleConfiguration(SiteBase siteBase, bool noDb, SetupType setupType, string remoteServer, ProgramOptions options)
            : base(siteBase, noDb, setupType, remoteServer, options)
        { }

        protected override void ImportConfigData(SiteBase siteBase)
        {
            InstallerHeader = "EPiServer Upgrade";

            // Configuration is loaded on demand so the Config lookups below have data to read.
            if (!siteBase.IsValidConfiguration)
                siteBase.LoadConfiguration();

            Uri siteUri = new Uri(siteBase.Config["SiteUrl"]);
            Uri uiUri = new Uri(siteBase.Config["UIUrl"]);

            SiteName = siteBase.Config["SiteDisplayName"];
            DestinationDir = siteBase.Path;
            SiteUrl = siteUri.Scheme + "://" + siteUri.Host;
            VirtualDirectory = siteUri.AbsolutePath;
            UIPort = uiUri.Port;

            if (siteBase is WebSite)
            {
                UIPath = uiUri.AbsolutePath;
                SiteInstance = (siteBase as WebSite).IIsInstance;
            }
            else
            {
                // For a virtual directory the UI path is made relative to it: UI path /site/ui/
                // with VirtualDirectory /site/ becomes /ui/.
                UIPath = uiUri.AbsolutePath.Replace(VirtualDirectory, "/");
                SiteInstance = (siteBase as VirtualDirectory).ParentWebSite.IIsInstance;
            }

            ConnectionDatabase = DbUtil.GetDatabasePart(siteBase.Config.ConnectionString, "Database");
            ConnectionUserId = DbUtil.GetDatabasePart(siteBase.Config.ConnectionString, "User Id");
            ConnectionPassword = DbUtil.GetDatabasePart(siteBase.Config.ConnectionString, "Password");
            ConnectionServer = DbUtil.GetDatabasePart(siteBase.Config.ConnectionString, "Data Source");
            // An empty Database part in the connection string marks the install as having no
            // database.
            NoDb = ConnectionDatabase.Length == 0;
        }
    }
}
