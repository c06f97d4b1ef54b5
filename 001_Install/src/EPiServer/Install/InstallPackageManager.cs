namespace EPiServer.Install
{
    using System;
    using System.Configuration.Install;
    using System.Collections;
    using System.Collections.Specialized;
    using System.DirectoryServices;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Principal;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.ServiceProcess;
    using System.Runtime.InteropServices;

    using ElektroPost.Win32;
    using System.Web.Services;

    /// <summary>
    /// The <see cref="InstallPackageManager"/> class peforms all tasks regaring download and installation of <see cref="InstallPackage"/>'s and its dependencys.
    /// </summary>
    public class InstallPackageManager : MarshalByRefObject
    {
        internal Hashtable InstallerPaths;
        internal int RegisteredInstallers = 0;
        internal StringDictionary Parameters;
        internal Installer RootInstaller = null;
        internal string AppRootDir;
        internal ResolveEventHandler AssemblyResolver;
        internal StringDictionary SecureParameters;
        internal TransactedInstaller Transaction;

        internal EventHandler UnitDownloadHandler;
        internal EventHandler UnitRetryHandler;

        internal MessageEventHandler InstallingItemHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPackageManager"/> class.
        /// </summary>
        public InstallPackageManager()
            : base()
        {
            InstallerPaths = new Hashtable();
            Parameters = new StringDictionary();
            RootInstaller = new Installer();
            AssemblyResolver = new ResolveEventHandler(ResolveAssembly);
            SecureParameters = new StringDictionary();
            Transaction = new TransactedInstaller();
        }

        /// <summary>
        /// Occurs when the manager downloads a unit of an <see cref="InstallPackage"/>.
        /// </summary>
        public event EventHandler UnitDownload
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { UnitDownloadHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { UnitDownloadHandler -= value; }
        }

        /// <summary>
        /// Occurs when a download failed and gets performed again.
        /// </summary>
        public event EventHandler UnitRetry
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { UnitRetryHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { UnitRetryHandler -= value; }
        }

        /// <summary>
        /// Occurs when the manager is about to install a unit of an <see cref="InstallPackage"/>.
        /// </summary>
        public event MessageEventHandler InstallingItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { InstallingItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { InstallingItemHandler -= value; }
        }

        /// <summary>
        /// Adds a string parameter to the collection of parameters passed to the Installer class.
        /// </summary>
        /// <param name="key">The parameters key. This is a key that can be accessed by your installation classes</param>
        /// <param name="value">The parameters value as a string</param>
        public void AddParameter(string key, string value)
        {
            Parameters.Add(key, value);
        }


        /// <summary>
        /// Adds a custom <see cref="System.Configuration.Install.Installer"/> that will executed after the
        ///	install process.
        /// </summary>
        /// <param name="_installer">The custom installer</param>
        public void AddSetupInstaller(Installer _installer)
        {
            RootInstaller.Installers.Add(_installer);
        }


        /// <summary>
        /// Adds a <see cref="GatlingInstaller"/> to the collection of Installers when
        ///	upgrading a Gatling installation
        /// </summary>
        /// <param name="destinationDir">The directory where the Gatling.dll file is located</param>
        /// <param name="siteInstance">siteInstance</param>
        public void AddGatlingInstaller(string destinationDir, int siteInstance)
        {
            RootInstaller.Installers.Add(new GatlingInstaller(destinationDir, siteInstance));
        }

        /// <summary>
        /// Adds a <see cref="ServiceControlInstaller"/> to the collection of Installers.
        /// </summary>
        /// <param name="fileName">The name of the service to manage</param>
        public void AddServiceStatusInstaller(string fileName)
        {
            RootInstaller.Installers.Add(new ServiceControlInstaller(fileName));
        }

        /// <summary>
        /// Initializes the Type resolver to resolve assemblies in the bin directory of the application root.
        /// </summary>
        public void InitTypeResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver;
        }

        /// <summary>
        /// Releases the Type resolver.
        /// </summary>
        public void ReleaseTypeResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver;
        }

        /// <summary>
        /// Performs the installation of a <see cref="InstallPackage"/>.
        /// </summary>
        /// <param name="instanceID">The ID of the instance to perform the installation on.</param>
        /// <param name="connectionString">The connection string to the database to be used in the installation.</param>
        /// <param name="appRootDir">The root dirctory of the application.</param>
        /// <param name="adminDir">The admin directory of the application.</param>
        /// <param name="editDir">The edit directory of the application.</param>
        /// <param name="appTempDir">The temporary installation directory to use.</param>
        /// <param name="package">The package of installation files to install</param>
        /// <param name="isUpgrade">A bool saying if the installation is an upgrade</param>
        public void Install(int instanceID, string connectionString, string appRootDir, string adminDir, string editDir, string appTempDir, InstallPackage package, bool isUpgrade)
        {
            try
            {
                InstallPackageUnits(instanceID, connectionString, appRootDir, adminDir, editDir, appTempDir, package, isUpgrade);
            }
            catch (Exception error)
            {
                if (error.InnerException != null)
                    throw new EPiServerInstallException(error.Message + " " + error.InnerException.Message + ".");
                else
                    throw new EPiServerInstallException(error.Message);
            }

        }

        /// <summary>
        /// Performs the installation of a <see cref="InstallPackage"/>.
        /// </summary>
        /// <param name="instanceID">The ID of the instance to perform the installation on.</param>
        /// <param name="connectionString">The connection string to the database to be used in the installation.</param>
        /// <param name="appRootDir">The root dirctory of the application.</param>
        /// <param name="adminDir">The admin directory of the application.</param>
        /// <param name="editDir">The edit directory of the application.</param>
        /// <param name="appTempDir">The temporary installation directory to use.</param>
        /// <param name="package">The package of installation files to install</param>
        /// <param name="isUpgrade">A bool saying if the installation is an upgrade</param>
        internal void InstallPackageUnits(Int32 instanceID, String connectionString, String appRootDir, String adminDir, String editDir, String appTempDir, InstallPackage package, bool isUpgrade)
        {
            #region Init Installers

            SqlTransactionInstaller sqlInstaller = null;
            Installer fileInstaller = new Installer();
            Installer gacInstaller = new Installer();
            Installer backupInstaller = new Installer();
            Installer configInstaller = new Installer();
            Installer serviceInstaller = new Installer();

            //Hashtable to keep track of installers which have been backed up  
            Hashtable savedState = new Hashtable();

            //Set up the context with path information			
            InstallContext _ctx = new InstallContext(appTempDir + @"\InstallHistoryLog.xml", null);

            AppRootDir = appRootDir;

            if (instanceID <= 0)
                throw new ArgumentException("An Instance ID must be specified!");

            foreach (DictionaryEntry de in Parameters)
            {
                if (string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓜᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓞᓜᓎᓛᓗᓊᓖᓎ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓍᓒᓛ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓜᓎᓍᓒᓝᓍᓒᓛ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓗᓎᓍᓖᓒᓗᓑᓝᓝᓙᓙᓘᓛᓝ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓗᓎᓍᓒᓝᓑᓝᓝᓙᓙᓘᓛᓝ"), true) == 0 || string.Compare(de.Key.ToString(), StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓙᓊᓜᓜᓠᓘᓛᓍ"), true) == 0)
                {
                    SecureParameters.Add(de.Key.ToString(), (de.Value == null) ? string.Empty : de.Value.ToString());
                    _ctx.Parameters.Add(de.Key.ToString(), (de.Value == null) ? string.Empty : de.Value.ToString());
                }
                else
                    _ctx.Parameters.Add(de.Key.ToString(), (de.Value == null) ? string.Empty : de.Value.ToString());
            }
            Transaction.Context = _ctx;
            Transaction.Context.LogMessage("");
            Transaction.Context.LogMessage(String.Format("[" + DateTime.Now + "] EPiServer Management Service {0} installation started. ", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
            Transaction.Context.LogMessage("#####################################################################");

            #endregion
            string currentFile = null;
            try
            {
                foreach (InstallUnit item in package.InstallUnits)
                {
                    currentFile = null;
                    EnsureRelativePath(item.LocalFile);
                    //Handle differences between the installers
                    switch (item.Installer)
                    {
                        case InstallerType.Service:

                            currentFile = "Backup and restore of Service files <" + item.LocalFile + ">";

                            #region ServiceStatusInstaller

                            ServiceControlInstaller serviceStatus = new ServiceControlInstaller(BuildPath(false, appRootDir, item.LocalFile));

                            serviceInstaller.Installers.Add(serviceStatus);

                            RegisterInstaller(serviceStatus, currentFile);
                            #endregion

                            goto case InstallerType.Assembly;

                        case InstallerType.Assembly:
                            currentFile = "Backup and restore of Module files <" + item.LocalFile + ">";

                            #region FileInstaller

                            FileDeployInstaller assemblyFileinstaller = new FileDeployInstaller(BuildPath(false, appTempDir, item.LocalFile), BuildPath(true, appRootDir, item.LocalFile));
                            fileInstaller.Installers.Add(assemblyFileinstaller);

                            RegisterInstaller(assemblyFileinstaller, currentFile);
                            #endregion

                            #region BindingRedirectInstaller
                            currentFile = StringDecoder.DecodeString("ᒻᓎᓍᓒᓛᓎᓌᓝᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓏᓘᓛᒉ") + item.LocalFile;

                            BindingRedirectInstaller redirectInstaller = new BindingRedirectInstaller(BuildPath(false, appRootDir, StringDecoder.DecodeString("ᓠᓎᓋᒗᓌᓘᓗᓏᓒᓐ")), BuildPath(false, appTempDir, item.LocalFile));
                            fileInstaller.Installers.Add(redirectInstaller);

                            RegisterInstaller(redirectInstaller, currentFile);
                            #endregion

                            #region GacAssemblyInstaller
                            currentFile = StringDecoder.DecodeString("ᒻᓞᓗᓗᓒᓗᓐᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓒᓗᓜᓝᓊᓕᓕᓎᓛᒉᓏᓘᓛᒉ") + item.LocalFile;

                            GacAssemblyInstaller gacAssemblyInstaller = new GacAssemblyInstaller(BuildPath(true, appRootDir, item.LocalFile), StringDecoder.DecodeString("ᒮᒹᓒᒼᓎᓛᓟᓎᓛᒝ"));
                            gacInstaller.Installers.Add(gacAssemblyInstaller);

                            RegisterInstaller(gacAssemblyInstaller, currentFile);
                            #endregion
                            break;
                        case InstallerType.Database:
                            currentFile = "Installation of Databasescript <" + item.LocalFile + ">";

                            #region DatabaseInstaller
                            if (sqlInstaller == null)
                                sqlInstaller = new SqlTransactionInstaller(connectionString);

                            bool newInstall = new Version(package.InstallProduct.ProductVersion) >= new Version(4, 61, 0, 0) && !isUpgrade;

                            global::DatabaseInstaller installer = new global::DatabaseInstaller(appTempDir + item.LocalFile,
																				Parameters[StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓞᓜᓎᓛᓗᓊᓖᓎ")],
																				Parameters[StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓙᓊᓜᓜᓠᓘᓛᓍ")],
																				newInstall);
                            sqlInstaller.Installers.Add(installer);

                            RegisterInstaller(installer, currentFile);
                            #endregion
                            break;
                        case InstallerType.File:
                            currentFile = "Copy of File <" + item.LocalFile + ">";
                            
							#region FileInstaller

                            if (item.LocalFile.StartsWith(@"%SystemRoot%"))
                            {
                                string editFileInfo = item.LocalFile.Replace(@"%SystemRoot%", @"\" + editDir + @"\");
                                FileDeployInstaller systemRootFileInstaller = new FileDeployInstaller(BuildPath(false, appTempDir, item.LocalFile), BuildPath(true, appRootDir, editFileInfo));
                                backupInstaller.Installers.Add(systemRootFileInstaller);
                                RegisterInstaller(systemRootFileInstaller, currentFile);
                            }
                            else if (item.LocalFile.StartsWith(@"%ProgramFiles%"))
                            {
                                string adminFileInfo = item.LocalFile.Replace(@"%ProgramFiles%", @"\" + adminDir + @"\");
                                FileDeployInstaller systemRootFileInstaller = new FileDeployInstaller(BuildPath(false, appTempDir, item.LocalFile), BuildPath(true, appRootDir, adminFileInfo));
                                backupInstaller.Installers.Add(systemRootFileInstaller);
                                RegisterInstaller(systemRootFileInstaller, currentFile);
                            }
                            else
                            {
                                FileDeployInstaller systemRootFileInstaller = new FileDeployInstaller(BuildPath(false, appTempDir, item.LocalFile), BuildPath(true, appRootDir, item.LocalFile));
                                backupInstaller.Installers.Add(systemRootFileInstaller);
                                RegisterInstaller(systemRootFileInstaller, currentFile);
                            }
                            #endregion
                            break;
                        case InstallerType.WebConfig:
                            currentFile = "Update of WebConfig file <" + item.LocalFile + ">";
                            
							#region FileInstaller
                            FileDeployInstaller webConfigFileinstaller = new FileDeployInstaller(BuildPath(false, appTempDir, item.LocalFile), BuildPath(true, appRootDir, item.LocalFile));
                            backupInstaller.Installers.Add(webConfigFileinstaller);
							
							#endregion
							
							#region WebConfigInstaller
                            ParameterConfigInstaller wbConfigInstaller = new ParameterConfigInstaller(BuildPath(true, appRootDir, item.LocalFile));
                            configInstaller.Installers.Add(wbConfigInstaller);
                            RegisterInstaller(wbConfigInstaller, currentFile);
							
							#endregion
                            break;
                        case InstallerType.XmlUpdate:
                            currentFile = "Update or Create XML file <" + item.LocalFile + ">";

							#region FileInstaller
                            XmlUpdateInstaller xmlinstaller = new XmlUpdateInstaller(
                                BuildPath(false, appTempDir, item.LocalFile),
                                BuildPath(true, appRootDir, item.LocalFile)
                                );
                            configInstaller.Installers.Add(xmlinstaller);
                            RegisterInstaller(xmlinstaller, currentFile);

							#endregion
                            break;
                        case InstallerType.SystemSetup:
                            currentFile = "SystemSetup <" + item.LocalFile + ">";

                            #region SystemSetupInstaller
                            Win32SystemSetup.SystemSetupInstaller setupInstaller = new Win32SystemSetup.SystemSetupInstaller(
                                BuildPath(false, appTempDir, item.LocalFile),
                                BuildPath(true, appRootDir),
                                instanceID,
                                Parameters["DatabaseServer"]);
                            configInstaller.Installers.Add(setupInstaller);
                            RegisterInstaller(setupInstaller, currentFile);

                            #endregion
                            break;
                        default:
                            break;
                    }
                }
            }
			catch (Exception ex)
			{
                if(currentFile == null) currentFile = string.Empty;

                throw new Exception("Failed to initilize installation of item: " + currentFile + ". " + ex.Message);
			}

            foreach (Installer item in backupInstaller.Installers)
            {
                FileDeployInstaller fi = item as FileDeployInstaller;

                if (fi != null && fi.IsDestinationReadOnly())
                    throw new UnauthorizedAccessException(String.Format("Installation of {0} is not allowed due to the file being currently executing!", fi.GetDestinationPath()));
            }


            //Add the installers to the collection
            if (RootInstaller != null)
                Transaction.Installers.Add(RootInstaller);

            if (sqlInstaller != null && sqlInstaller.Installers.Count > 0)
                Transaction.Installers.Add(sqlInstaller);

            if (serviceInstaller.Installers.Count > 0)
                Transaction.Installers.Add(serviceInstaller);

            if (backupInstaller.Installers.Count > 0)
                Transaction.Installers.Add(backupInstaller);

            if (configInstaller.Installers.Count > 0)
                Transaction.Installers.Add(configInstaller);

            if (fileInstaller.Installers.Count > 0)
                Transaction.Installers.Add(fileInstaller);

            if (gacInstaller.Installers.Count > 0)
                Transaction.Installers.Add(gacInstaller);

            if (Transaction.Installers.Count > 0)
            {
                //Perform install tasks
                Transaction.Install(savedState);

                //Manually dispose each Installer for performance
                foreach (Installer i in Transaction.Installers)
                    i.Dispose();

                Transaction.Dispose();
            }

        }

        internal void RegisterInstaller(Installer installer, string backupDirectory)
        {
            RegisteredInstallers++;
            InstallerPaths.Add(installer, backupDirectory);
            installer.BeforeInstall += new InstallEventHandler(OnBeforeInstall);
        }


        /// <summary>
        /// Resolves assemblies from the bin directory of the application root.
        /// </summary>
        internal Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            string strTempAssmbPath = "";
            string[] parts = args.Name.Split(new char[] { ',' });
            string file = parts[0];
            strTempAssmbPath = AppRootDir + "\\" + "bin" + "\\" + file + ".dll";
            if (!File.Exists(strTempAssmbPath))
                return null;
            return System.Reflection.Assembly.LoadFile(strTempAssmbPath);
        }

        /// <summary>
        /// Call back function to maintain specified installion properties between installationsteps.
        /// </summary>
        internal void OnBeforeInstall(object sender, InstallEventArgs e)
        {
            if (InstallerPaths.ContainsKey(sender))
            {
                //Add install parameters to installers
                if (sender is ParameterConfigInstaller || sender is global::DatabaseInstaller)
                {
                    foreach (DictionaryEntry d in SecureParameters)
                        if (!Transaction.Context.Parameters.ContainsKey(d.Key.ToString()))
                            Transaction.Context.Parameters.Add(d.Key.ToString(), d.Value.ToString());
                }
                else
                {
                    foreach (DictionaryEntry d in SecureParameters)
                        if (Transaction.Context.Parameters.ContainsKey(d.Key.ToString()))
                            Transaction.Context.Parameters.Remove(d.Key.ToString());
                }

                //Raise event to status change of installer
                if (InstallingItemHandler != null)
                    InstallingItemHandler(null, new MessageEventArgs(InstallerPaths[sender].ToString(), RegisteredInstallers));
            }
        }

        /// <summary>
        /// Creates a collection of missing requisites in the given installation directory.
        /// </summary>
        /// <param name="product">The product with the dependencys to investigate.</param>
        /// <param name="rootPath">The installation directory.</param>
        /// <returns></returns>
        public static Product[] NotInstalledDependencys(Product product, String rootPath)
        {
            ArrayList productList = new ArrayList();
            Product[] deps = product.ProductDependency;
            if (deps != null)
            {
                foreach (Product t in deps)
                {
                    Version v = InstalledVersionOfProduct(t, rootPath);

                    if (v == null || v < new Version(t.ProductVersion))
                        productList.Add(t);
                }
            }

            return productList.ToArray(typeof(Product)) as Product[];
        }

        /// <summary>
        /// Creates a <see cref="DownloadSummary"/> from a given <see cref="InstallPackage"/>.
        /// </summary>
        /// <param name="tempPath">The temporary installation directory to download the <see cref="InstallPackage"/> to.</param>
        /// <param name="package">The <see cref="InstallPackage"/> to download.</param>
        /// <returns>Returns the created <see cref="DownloadSummary"/>.</returns>
        /// <exception cref="System.SystemException">System.SystemException is thrown if a file in the <see cref="InstallPackage"/> fails the checksum check.</exception>
        public DownloadSummary Download(string tempPath, InstallPackage package)
        {
            DownloadSummary ds = new DownloadSummary();
            long size = 0;

            foreach (InstallUnit item in package.InstallUnits)
            {
                #region Download File

                if (UnitDownloadHandler != null) UnitDownloadHandler(item, EventArgs.Empty);

                ds.FilesTotal++;

                EnsureRelativePath(item.LocalFile);
                string fileName = BuildPath(true, tempPath, item.LocalFile);

                if (File.Exists(fileName))
                {
                    long d = Crc32.Compute(new FileInfo(fileName));
                    if (d == item.DownloadCrc32)
                        continue;
                }

                //If at this point the file has not been skipped, then update download summary and download the file
                ds.FilesDownloaded++;
                size += item.Size;
                DownloadFile(item, fileName);
                #endregion

                #region Checksum
                long crc = Crc32.Compute(new FileInfo(fileName));
                if (crc != item.DownloadCrc32)
                    throw new SystemException(String.Format("The downloaded file {0} was corrupt or did not download succesfully! Aborting installation.", fileName));
                #endregion
            }
            ds.ComputeAverage(size);
            return ds;
        }

        internal int ComputeTimeout(long size)
        {
            int s = (int)(size / 12000);//12kb/s
            s = (s < 10) ? 10 : s;
            s = (s > 100) ? 100 : s;
            return s * 1000;
        }

        /// <summary>
        /// Downloads a specified <see cref="InstallUnit"/> to a file.
        /// </summary>
        /// <param name="unit">The <see cref="InstallUnit"/> that is to be downloaded.</param>
        /// <param name="fileName">The destination where the file is to be saved to.</param>
        public void DownloadFile(InstallUnit unit, string fileName)
        {
            WebException ex = null;
            FaultTolerantWebClient wc = new FaultTolerantWebClient();
            wc.Timeout = ComputeTimeout(unit.Size);

            for (int i = 0; i < 5; i++)
            {
                try
                {
                    ex = null;
                    wc.DownloadFile(unit.DownloadUrl, fileName);
                }
                catch (WebException we)
                {
                    if (UnitRetryHandler != null) UnitRetryHandler(unit, new RetryEventArgs(i + 1, we));
                    ex = we;
                    continue;
                }
                break;
            }
            if (ex != null)
                throw ex;
        }


        /// <summary>
        /// Creates a HTML formatted status report for an <see cref="InstallPackage"/>.
        /// </summary>
        /// <param name="rootPath">The local temporary path where the packages is installed</param>
        /// <param name="package">The <see cref="InstallPackage"/> to create the report from.</param>
        /// <returns>Returns a <see cref="string"/> containing HTML.</returns>
        public static string CreateHtmlReport(string rootPath, InstallPackage package)
        {
            long NoUpgradedFiles = 0;
            TextWriter textWriter = new StringWriter();

            HtmlTextWriter _writer = new HtmlTextWriter(textWriter);

            _writer.RenderBeginTag(HtmlTextWriterTag.Table);

            string[] names = Enum.GetNames(typeof(InstallerType));

            foreach (string _name in names)
            {
                NoUpgradedFiles = 0;
                _writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                _writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");
                _writer.RenderBeginTag(HtmlTextWriterTag.Td);

                _writer.Write("*" + _name + "*");
                _writer.RenderEndTag();
                _writer.RenderEndTag();

                for (int n = 0; n < package.InstallUnits.Length; n++)
                {
                    InstallUnit _unit = package.InstallUnits[n];

                    if (Enum.GetName(typeof(InstallerType), _unit.Installer) != _name) continue;

                    _writer.RenderBeginTag(HtmlTextWriterTag.Tr);

                    _writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    _writer.Write(_unit.LocalFile);
                    _writer.RenderEndTag();

                    _writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if ((_unit.Size / 1024) < 1)
                        _writer.Write(String.Format("{0} Bytes", _unit.Size));
                    else
                        _writer.Write(String.Format("{0} K", (_unit.Size / 1024)));
                    _writer.RenderEndTag();

                    _writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    if (_unit.Installer != InstallerType.Database)
                    {
                        string filePath = BuildPath(false, rootPath, _unit.LocalFile);
                        if (File.Exists(filePath))
                        {
                            long crc = ElektroPost.Win32.Crc32.Compute(new FileInfo(filePath));
                            if (crc == _unit.DownloadCrc32)
                                _writer.WriteLine("File in use with correct version.");
                            else if (crc != _unit.LocalCrc32)
                                _writer.WriteLine("File [<i>" + _unit.LocalCrc32 + "</i>] was changed. New file [<i>" + crc + "</i>]");
                            else
                                _writer.WriteLine("File was not changed.");
                        }
                        else
                            _writer.WriteLine("Missing");
                    }
                    _writer.RenderEndTag();

                    _writer.RenderEndTag();
                    NoUpgradedFiles++;
                }

                //No files upgradable
                if (NoUpgradedFiles == 0)
                {
                    _writer.RenderBeginTag(HtmlTextWriterTag.Tr);
                    _writer.AddAttribute(HtmlTextWriterAttribute.Colspan, "4");

                    _writer.RenderBeginTag(HtmlTextWriterTag.Td);
                    _writer.Write("Not Used.");
                    _writer.RenderEndTag();
                    _writer.RenderEndTag();
                }
            }

            _writer.RenderEndTag();

            return textWriter.ToString();
        }

        #region static utility members

        /// <summary>
        /// Ensures that a package file name does not refer to a parent directory.
        /// </summary>
        /// <param name="localFile">The package file name relative to the installation directory.</param>
        private static void EnsureRelativePath(string localFile)
        {
            if (localFile == null)
                return;

            foreach (string segment in localFile.Split('\\', '/'))
            {
                if (segment.IndexOf("..") >= 0 && segment.Trim().TrimEnd('.', ' ').Length == 0)
                    throw new ArgumentException(String.Format("The package file name {0} refers to a location outside the installation directory.", localFile));
            }
        }

        /// <summary>
        /// Creates a valid <see cref="Path"/> from a collection of strings.
        /// </summary>
        /// <param name="createNonExistingDir">A <see cref="bool"/> value that tells if the path should be created if it does not already exist.</param>
        /// <param name="pathParts">The collection of <see cref="string"/>'s to use to create the valid <see cref="Path"/>.</param>
        /// <returns>Returns a <see cref="string"/> representing the valid path.</returns>
        public static string BuildPath(bool createNonExistingDir, params string[] pathParts)
        {
            StringBuilder path = new StringBuilder();
            string fileName = string.Empty;

            for (int i = 0; i < pathParts.Length; i++)
            {
                string currPart = pathParts[i].Replace(@"/", @"\").Replace(@"\\", @"\").Replace(@"\\", @"\");
                if (i != 0)
                    while (currPart.StartsWith(@"\"))
                        currPart = currPart.Substring(1, currPart.Length - 1);

                if (i == pathParts.Length - 1 && Path.HasExtension(currPart))
                    if (currPart.IndexOf(@"\") >= 0)
                    {
                        fileName = Path.GetFileName(currPart);
                        currPart = Path.GetDirectoryName(currPart);
                    }
                    else
                    {
                        fileName = currPart;
                        currPart = string.Empty;
                    }

                if (!currPart.EndsWith(@"\"))
                    currPart += @"\";

                if (currPart.Length > 0)
                    path.Append(currPart);
            }

            if (createNonExistingDir && !Directory.Exists(path.ToString()))
                Directory.CreateDirectory(path.ToString());

            path.Append(fileName);

            return path.ToString();
        }

        /// <summary>
        /// Returns the local <see cref="Product"/> information needed for the Product ID.
        /// </summary>
        /// <param name="derivedProduct">The <see cref="Product"/> to search for the file version on the local machine.</param>
        /// <param name="rootPath">The root path to look for the file on.</param>
        /// <param name="masterFile">The file to look for to determine the version.</param>
        /// <returns>Returns a newly created local <see cref="Product"/>.</returns>
        public static Product CreateLocalProduct(Product derivedProduct, string rootPath, string masterFile)
        {
            Product p = new Product();

            if (derivedProduct != null)
            {
                p.ProductID = derivedProduct.ProductID;
                p.LicensedCompany = derivedProduct.LicensedCompany;
                p.LicensedTo = derivedProduct.LicensedTo;
                p.LicenseKey = derivedProduct.LicenseKey;
            }
            else
            {
                p.ProductID = Guid.Empty;
                p.LicensedCompany = string.Empty;
                p.LicensedTo = string.Empty;
                p.LicenseKey = string.Empty;
            }

            if (rootPath != null)
            {

                FileVersionInfo fi = null;
                try
                {
                    fi = FileVersionInfo.GetVersionInfo(BuildPath(false, rootPath, masterFile));
                }
                catch (FileNotFoundException)
                {
                    // try sub bin-dir
                    try
                    {
                        fi = FileVersionInfo.GetVersionInfo(BuildPath(false, rootPath, @"bin", masterFile));
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }



                if (fi != null)
                {
                    p.ProductVersion = new Version(fi.FileMajorPart, fi.FileMinorPart, fi.FileBuildPart, fi.FilePrivatePart).ToString();
                    p.ProductName = fi.ProductName;
                }
                else
                {
                    p.ProductVersion = String.Empty;
                    if (p.ProductName == null)
                        p.ProductName = String.Empty;
                }

                p.ProductHomePage = GetSiteUrl();
            }

            return p;
        }

        /// <summary>
        /// Returns the local <see cref="Product"/> installed in a folder, versioned by its master file.
        /// </summary>
        /// <param name="rootPath">The folder, or its bin sub folder, holding the master file.</param>
        /// <returns>Returns a newly created local <see cref="Product"/>.</returns>
        public static Product CreateMasterProduct(string rootPath)
        {
            return CreateLocalProduct(null, rootPath, "EPiServer.dll");
        }

        /// <summary>
        /// <para>Returns the host url for the local machine.</para>
        /// <para><see cref="string.Empty"/> is returned if there is no HttpContext working.</para>
        /// </summary>
        /// <returns></returns>
        internal static string GetSiteUrl()
        {
            if (HttpContext.Current != null)
            {
                HttpRequest r = HttpContext.Current.Request;

                return (r.IsSecureConnection ? "https://" : "http://") + r.Url.Host + (r.Url.Port == (r.IsSecureConnection ? 443 : 80) ? "" : ":" + r.Url.Port.ToString());
            }
            else return string.Empty;
        }

        /// <summary>
        /// Returns the installed version for a specified product.
        /// </summary>
        /// <param name="prod"></param>
        /// <param name="rootPath"></param>
        /// <returns>Null is returned if the file is not found</returns>
        public static Version InstalledVersionOfProduct(Product prod, string rootPath)
        {
            FileVersionInfo fi = null;

            //First check whether versioned file is located in root
            if (File.Exists(BuildPath(false, rootPath, prod.ProductVersionedFile)))
                fi = FileVersionInfo.GetVersionInfo(BuildPath(false, rootPath, prod.ProductVersionedFile));

            //Then in bin sub folder
            if (File.Exists(BuildPath(false, rootPath, @"bin", prod.ProductVersionedFile)))
                fi = FileVersionInfo.GetVersionInfo(BuildPath(false, rootPath, @"bin", prod.ProductVersionedFile));

            if (fi == null)
                return null;
            else
                return new Version(fi.FileMajorPart, fi.FileMinorPart, fi.FileBuildPart, fi.FilePrivatePart);
        }
        #endregion

        /// <summary>
        /// Gives this object an infinite remoting lifetime.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
