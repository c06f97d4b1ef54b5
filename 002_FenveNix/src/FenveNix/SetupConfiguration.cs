/*
 * Holds the state an installer run gathers, such as site, destination, license, database, IIS and
 * port settings, mostly as public fields that callers fill in and read. The constructor stores the
 * options and setup type and creates an online update manager for the given server. When a site is
 * supplied, it then lets the subclass's ImportConfigData copy settings before storing that site's
 * config and version. Each time a product is read, the license fields are copied onto it, and
 * LoadVersions asks the update manager for versions of the master product. Static helpers build
 * SQL Server connection strings from server, port, database and credentials.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ElektroPost.Win32.Metabase;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Data;
using ElektroPost.Licensing;

namespace FenveNix
{
    public abstract class SetupConfiguration
    {
        #region Members

        /// <summary>
        /// Kept private so the SelectedProduct getter can copy the current license fields onto it
        /// on every read.
        /// </summary>
        private Product _selectedProduct = null;

        public Product UpgradeFromProduct;
        public bool IsOfflineInstallation = false;
        public bool IsOnlineAvailable = false;
        public string SiteUrl;
        public string SiteName;
        public string DestinationDir;
        public int SiteInstance;
        public SiteConfiguration SiteConfig = null;
        public SetupType Action;
        public string OfflineInstallPath;
        public string OfflineInstallVersion;
        public string OfflinePackageDir;
        public string RemoteServer;

        //packages
        public NamedNameValueCollection SelectedLeeLoo = null;
        public NamedNameValueCollection SelectedGatling = null;

        //admin user
        public string AdminUsername;
        public string AdminPassword;

        //license
        public string LicenseKey;
        /// <summary>
        /// These license values are copied onto the product that SelectedProduct and MasterProduct
        /// return, so changes made here show up on the next read.
        /// </summary>
        public string LicensedCompany;
        public string LicensedTo;
        public int LicenseNumber = 0;
        public int LicenseRevision = 0;
        public string LicenseFilePath;

        //data elements
        public string VirtualDirectory;
        public bool NoDb;
        // Fields used for SQL Server
        public bool CreateNewDatabase = false;
        public bool CreateNewUser = false;
        public string ConnectionUserId;
        public string ConnectionDatabase;
        public string ConnectionPassword;
        public string ConnectionServer;
        public int ConnectionServerPort;

        //website
        public IIsWebServer WebServer = null;    //references the IIS Web server where this site is installed        
        public IIsWebVirtualDir VirtualDir = null;

        //any changed configuration settings on the site
        public string AdminPath;
        public int AdminPort;
        public string EditPath;
        public int EditPort;
        public bool IsEditPortSecure;
        public bool IsAdminPortSecure;

        public bool LicenseValidatedAndValid;
        public IUpdateManager UpdateManager;
        public Product[] Products;
        public string InstallerHeader;

        public bool OverwriteExistingFile = false;

        //module
        public FileInfo ModuleFile;
        public bool InstallExampleTemplates;
        public string OfflineDownloadDir;
        public int UIPort;
        public string UIPath;
        public bool IsUIPortSecure;

        //virtual path provider folders
        public string VPPFolderPath;

        /// <summary>
        /// Version text taken from the site at construction. DisplayVersion falls back to it when
        /// the master product has no version.
        /// </summary>
        private string _parsedVersion;
        private ProgramOptions _options;

        #endregion

        #region Constructors

        /// <summary>
        /// ImportConfigData is a virtual call made from the base constructor, so it runs before the
        /// body of the subclass constructor. SiteConfig is assigned after the import and replaces
        /// any value the import set. The RemoteServer parameter only reaches OnlineUpdateManager,
        /// because the RemoteServer field of the same name is not assigned here.
        /// </summary>
        public SetupConfiguration(SiteBase siteBase, bool noDb, SetupType setupType, string RemoteServer, ProgramOptions options)
        {
            NoDb = noDb;
            Action = setupType;
            UpdateManager = new OnlineUpdateManager(RemoteServer);
            _options = options;

            if (siteBase != null)
            {
                this.ImportConfigData(siteBase);
                this.SiteConfig = siteBase.Config;
                this._parsedVersion = siteBase.Version;
            }
        }
        #endregion

        #region Properties
        public string DisplayVersion
        {
            get
            {              
                // MasterProduct builds a new product on each access, so this line creates two of
                // them. An empty version is already turned into null there, so it falls through to
                // the parsed version, and then to string.Empty.
                if (MasterProduct != null && MasterProduct.ProductVersion != null)
                    return MasterProduct.ProductVersion.ToString();
                else
                    return _parsedVersion == null ? string.Empty : _parsedVersion;
            }
        }

        public ProgramOptions Options
        {
            get { return _options; }
        }

        public string Connection
        {
            get
            {
                // Built again on each read from the five connection fields, so it reflects their
                // current values.
                return CreateConnectionString(ConnectionServer, ConnectionServerPort, ConnectionDatabase, ConnectionUserId, ConnectionPassword);
            }
        }

        public Product SelectedProduct
        {
            set { _selectedProduct = value; }
            get
            {
                if (_selectedProduct == null)
                    return null;
                
                // The getter changes the stored product itself, so any code holding that instance
                // also sees the updated license values.
                _selectedProduct.LicenseKey = LicenseKey;
                _selectedProduct.LicensedCompany = LicensedCompany;
                _selectedProduct.LicensedTo = LicensedTo;
                _selectedProduct.LicenseNumber = LicenseNumber;
                _selectedProduct.LicenseRevision = LicenseRevision;
                return _selectedProduct;
            }
        }

        #endregion        

        #region Methods
        
        public Product MasterProduct
        {
            get
            {
                // A new instance is made from DestinationDir on each access, so changes to the
                // returned object are lost on the next read.
                Product master = InstallPackageManager.CreateMasterProduct(DestinationDir);                
                master.LicensedCompany = this.LicensedCompany;
                master.LicensedTo = this.LicensedTo;
                master.LicenseKey = this.LicenseKey;
                master.ProductHomePage = this.SiteUrl;
                master.LicenseNumber = this.LicenseNumber;
                master.LicenseRevision = this.LicenseRevision;
                if (master.ProductVersion == string.Empty)
                    master.ProductVersion = null;
                return master;
            }
        }

        protected abstract void ImportConfigData(SiteBase siteBase);

        /// <summary>
        /// Returns true only if GetVersions returns without throwing. On any exception it shows a
        /// warning and returns false, leaving Products as it was.
        /// </summary>
        public bool LoadVersions()
        {
            try
            {
                Products = UpdateManager.GetVersions(this.MasterProduct);
            }
            catch (Exception ex)
            {
                string errorMsg = "Unable to establish network connection with update server";
                WebException webEx = (ex as System.Net.WebException);

                // Connection and name-resolution failures show only the short message. Every other
                // error has its own message, and any inner exception message, appended on new
                // lines.
                if (webEx != null && (webEx.Status == WebExceptionStatus.ConnectFailure || webEx.Status == WebExceptionStatus.NameResolutionFailure))
                {
                    ApplicationInfo.ShowWarning(errorMsg);
                    return false;
                }
                else
                {
                    errorMsg += "\n" + ex.Message;

                    if (ex.InnerException != null)
                        errorMsg += "\n" + ex.InnerException.Message;

                    ApplicationInfo.ShowWarning(errorMsg);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes every VersionRestriction entry and then drops each restriction group that is
        /// left empty. After each RemoveAt the index is decremented so the element that moved into
        /// that slot is checked. For example, entries [V, X, V] become [X]: j=0 removes V and steps
        /// back, X at 0 is kept, and j=1 removes the last V.
        /// </summary>
        private static void CleanVersionRestrictions(LicenseData lic)
        {
            for( int i = 0; i < lic.Restrictions.Count ; i++ )
            {                
                for( int j = 0; j < lic.Restrictions[i].Entries.Count ; j++ )
                {
                    if (lic.Restrictions[i].Entries[j] is ElektroPost.Licensing.RestrictionTypes.VersionRestriction)
                    {
                        lic.Restrictions[i].Entries.RemoveAt(j);
                        j--;
                    }
                }

                if (lic.Restrictions[i].Entries.Count == 0)
                {
                    lic.Restrictions.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// serverName must not be null. A "host,port" value overrides serverPort with its second
        /// part; if that part does not parse, the port passed in stays, and any further parts are
        /// ignored.
        /// </summary>
        private static string InternalCreateConnectionString(string serverName, int serverPort, string databaseName, string userName, string password, string protocol)
        {
            if (serverName.IndexOf(",") >= 0)
            {
                string[] s_p = serverName.Split(',');
                serverName = s_p[0];
                try
                {
                    serverPort = Convert.ToInt32(s_p[1]);
                }
                catch { }
            }

            // The port is written into Data Source only when it is not the default. "(local)" is
            // swapped for the machine name first, so "(local),1500" becomes MACHINE,1500 when 1500
            // is not the default port.
            if (!DbUtil.IsDefaultSQLServerPort(serverPort))
            {
                if (serverName.ToLower().Equals("(local)"))
                    serverName = Environment.MachineName;
                serverName = serverName + "," + serverPort.ToString();
            }

            // The protocol fragment gets a trailing semicolon, giving for example
            // "...;Password=p;Network Library=DBMSSOCN;".
            return string.Format("Data Source={0};Database={1};User Id={2};Password={3};{4};", serverName, databaseName, userName, password, protocol);
        }

        public static string CreateConnectionString(string serverName, int serverPort, string databaseName, string userName, string password)
        {
            // DBMSSOCN selects the TCP/IP network library.
            return InternalCreateConnectionString(serverName, serverPort, databaseName, userName, password, "Network Library=DBMSSOCN");
        }

        public static string CreateConnectionString(string serverName, string databaseName, string userName, string password)
        {
            return CreateConnectionString(serverName, DbUtil.DefaultSQLServerPort, databaseName, userName, password);
        }

        public static string CreateTrustedConnectionString(string serverName, string databaseName, string userName, string password)
        {
            // Passes port 0 through the same default-port check as the other overloads. User Id
            // and Password are still written next to Trusted_Connection=Yes.
            return InternalCreateConnectionString(serverName, 0, databaseName, userName, password, "Trusted_Connection=Yes");
        }


        #endregion
    }
}
