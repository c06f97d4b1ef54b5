/*
 * Static helpers that read, start and restart Windows services, find which of a configured or
 * fallback service name is installed, and add or remove index entries in the indexing service's
 * XML configuration. Service names come from application settings, and a fixed older name is tried
 * when FrameworkInterop cannot resolve the configured one. EnableIndexing turns the versioning
 * providers listed in a site's web.config into index entries, and DisableIndexing removes entries
 * by connection string. Both locate the configuration file through
 * TryGetIndexingServiceConfiguration. Many failures are shown to the user through ApplicationInfo
 * dialogs and turned into a false result.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Xml;
using System.Configuration;
using System.Text;
using System.Text.RegularExpressions;
using ElektroPost.Win32;

namespace FenveNix.Components
{
    public class WindowsServiceUtil
    {
        public WindowsServiceUtil()
        { }

        /// <summary>
        /// Any failure, such as a name with no installed service, is reported as Stopped, so
        /// callers cannot tell a missing service from a stopped one.
        /// </summary>
        public static ServiceControllerStatus GetServiceStatus(string name)
        {
            try
            {
                using (ServiceController ctr = new ServiceController(name))
                    return ctr.Status;
            }
            catch
            { }

            return ServiceControllerStatus.Stopped;
        }

        public static bool StartService(string name)
        {
            try
            {
                using (ServiceController ctr = new ServiceController(name))
                {
                    ctr.Start();
                    // WaitForStatus throws if the service is not Running within 10 seconds, so a
                    // slow start also ends in the warning and false.
                    ctr.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                    return true;
                }
            }
            catch
            {
                ApplicationInfo.ShowWarning(string.Format("Failed to start {0}, please see the event log for more information", name));
                return false;
            }
        }
        public static void AskForServiceRestart(string name)
        {
            // Only a Yes answer restarts; errors from RestartService are shown with their message
            // and not rethrown.
            if (ApplicationInfo.ShowYesNoQuestion(string.Format("The {0} needs to be restarted for changes to take affect.\n\nDo you want to restart this service now?", name)) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    RestartService(name);
                }
                catch (Exception ex)
                {
                    ApplicationInfo.ShowWarning(string.Format("Failed to restart the {0}, please see the event log for more information [{1}]", name, ex.Message));
                }
            }
        }

        /// <summary>
        /// A running service is stopped and given up to 10 seconds to stop before Start; a service
        /// in any other state is started directly. Start is not awaited, and exceptions, including
        /// a stop timeout, reach the caller.
        /// </summary>
        public static void RestartService(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                if (service.Status == ServiceControllerStatus.Running)
                {
                    service.Stop();
                    service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                }

                service.Start();
            }
        }


        /// <summary>
        /// Returns true only when at least one index entry was added and the indexing configuration
        /// was saved. connectionString and databaseClient are copied into each entry;
        /// siteDirectoryPath locates web.config. Load errors on either XML file are not caught
        /// here.
        /// </summary>
        public static bool EnableIndexing(string connectionString, string databaseClient, string siteDirectoryPath)
        {
            string configFilePath = Path.Combine(siteDirectoryPath, "web.config");
            XmlDocument configDoc = new XmlDocument();
            configDoc.Load(configFilePath);
            // The provider elements live in the configuration section's XML namespace, so the
            // XPath needs the epi prefix bound to it.
            XmlNamespaceManager nsManager = new XmlNamespaceManager(configDoc.NameTable);
            nsManager.AddNamespace("epi", "http://EPiServer.Configuration.EPiServerSection");
            XmlNodeList providerNodes = configDoc.SelectNodes("//epi:virtualPath//epi:providers//epi:add[@type='EPiServer.Web.Hosting.VirtualPathVersioningProvider,EPiServer']", nsManager);

            // A site without versioning providers leaves the indexing configuration untouched.
            if (providerNodes.Count == 0)
            {
                ApplicationInfo.ShowMsg("This site has no versioned file systems, no information has been added to the EPiServer Indexing Service configuration");
                return false;
            }

            string indexingServiceConfigPath;
            if (!TryGetIndexingServiceConfiguration(out indexingServiceConfigPath))
            {
                ApplicationInfo.ShowWarning("Cannot find any configuration file for EPiServer Indexing Service");
                return false;
            }

            XmlDocument indexingServiceConfig = new XmlDocument();
            indexingServiceConfig.Load(indexingServiceConfigPath);
            XmlNode indexesNode = indexingServiceConfig.DocumentElement.SelectSingleNode("episerver.indexingService/indexes");
            // Problems with single providers are collected here and shown in one dialog at the
            // end, so one bad provider does not stop the others.
            StringBuilder errorParser = new StringBuilder("The following errors occured when registering IndexingService indexes:\r\n");
            // Accepts paths that start with a drive letter and colon, such as "D:\files", or with
            // the two backslashes of a UNC path; relative paths fail.
            Regex physicalPathRegEx = new Regex(@"(?:^[a-zA-Z]:)|(?:^\\\\)");
            bool errorsExisted = false;
            bool changesMade = false;

            foreach (XmlNode provider in providerNodes)
            {
                string pPath = provider.Attributes["physicalPath"].Value;
                string name = provider.Attributes["virtualName"].Value;
                if (!physicalPathRegEx.IsMatch(pPath))
                {
                    errorParser.AppendLine(string.Format(
                        @"The ""{0}"" VirtualPathVersioningProvider has an illegal physicalPath attribute: ""{1}"" is not an absolute path",
                        name, pPath));
                    errorsExisted = true;
                    continue;
                }
                try
                {
                    // The folder is created before registration so the index entry points at an
                    // existing directory; a creation failure skips this provider.
                    DirectoryInfo vPathFolder = new DirectoryInfo(pPath);
                    if (!vPathFolder.Exists)
                    {
                        vPathFolder.Create();
                    }
                }
                catch (Exception)
                {
                    errorParser.AppendLine(string.Format(@"Failed to create directory ""{0}"" as specified in the physicalPath attribute of the ""{1}"" VirtualPathVersioningProvider", pPath, name));
                    errorsExisted = true;
                    continue;
                }

                XmlNode node = indexingServiceConfig.CreateElement("add");
                XmlAttribute attr = indexingServiceConfig.CreateAttribute("connectionString");
                attr.Value = connectionString;
                node.Attributes.Append(attr);
                attr = indexingServiceConfig.CreateAttribute("databaseClient");
                // The System.Data.SqlClient provider maps to an empty value; every other client
                // name gets the fixed alternative value.
                attr.Value = databaseClient.Equals("System.Data.SqlClient") ? "" : "Oracle";
                node.Attributes.Append(attr);
                attr = indexingServiceConfig.CreateAttribute("filePath");
                attr.Value = pPath;
                if (attr.Value.StartsWith("/"))
                {
                    attr.Value = Path.Combine(siteDirectoryPath, attr.Value.Substring(1).Replace("/", @"\"));
                }
                node.Attributes.Append(attr);
                attr = indexingServiceConfig.CreateAttribute("itemRoot");
                // Example: a virtualPath of "~/Documents/" becomes the itemRoot "/Documents".
                attr.Value = provider.Attributes["virtualPath"].Value.TrimStart('~').TrimEnd('/');
                node.Attributes.Append(attr);
                indexesNode.AppendChild(node);
                changesMade = true;
            }

            // Errors are shown even when other providers were added, and the file is still saved
            // in that case.
            if (errorsExisted)
            {
                ApplicationInfo.ShowError(errorParser.ToString());
            }

            if (changesMade)
            {
                indexingServiceConfig.Save(indexingServiceConfigPath);
                return true;
            }

            return false;
        }

        public static bool DisableIndexing(string connectionString)
        {
            string indexingServiceConfigPath = null;
            if (!TryGetIndexingServiceConfiguration(out indexingServiceConfigPath))
            {
                ApplicationInfo.ShowWarning("Cannot find any configuration file for EPiServer Indexing Service");
                return false;
            }

            XmlDocument indexingServiceConfig = new XmlDocument();
            indexingServiceConfig.Load(indexingServiceConfigPath);

            // The XPath has no prefix, so it matches add elements that carry no namespace,
            // anywhere in the document.
            XmlNodeList indexEntries = indexingServiceConfig.SelectNodes("//add[@connectionString]");

            // Every entry whose connectionString equals the argument exactly, case included, is
            // removed from its parent.
            for (int i = 0; i < indexEntries.Count; i++)
                if (indexEntries[i].Attributes["connectionString"].Value == connectionString)
                    indexEntries[i].ParentNode.RemoveChild(indexEntries[i]);

            // The file is saved and true is returned even when no entry matched.
            indexingServiceConfig.Save(indexingServiceConfigPath);

            return true;
        }

        /// <summary>
        /// Tries the service name from the application settings, then the fixed older name; the
        /// configuration file is expected beside the service's assembly under a fixed file name.
        /// Returns false with a null path when neither service resolves or the file does not exist.
        /// </summary>
        public static bool TryGetIndexingServiceConfiguration(out string configFilePath)
        {
            string serviceName = ConfigurationManager.AppSettings["newServiceNameEPiServer.IndexingService"];
            string oldServiceName = "EPiServer.IndexingService5";

            string serviceConfigFilePath = null;
            string serviceAssemblyPath = null;

            if (FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
            {
                serviceConfigFilePath = Path.Combine(Path.GetDirectoryName(serviceAssemblyPath), "EPiServer.IndexingService.exe.config");
            }
            else if (FrameworkInterop.TryGetServiceAssemblyPath(oldServiceName, out serviceAssemblyPath))
            {
                serviceConfigFilePath = Path.Combine(Path.GetDirectoryName(serviceAssemblyPath), "EPiServer.IndexingService.exe.config");
            }

            if (String.IsNullOrEmpty(serviceConfigFilePath) || !File.Exists(serviceConfigFilePath))
            {
                configFilePath = null;
                return false;
            }
            configFilePath = serviceConfigFilePath;
            return true;
        }

        /// <summary>
        /// The name passed out is the one that resolved: first the configured name, then the fixed
        /// older name; when neither resolves it is null and the result is false.
        /// </summary>
        public static bool TryGetInstalledIndexServiceName(out string serviceName)
        {
            serviceName = ConfigurationManager.AppSettings["newServiceNameEPiServer.IndexingService"];
            string serviceAssemblyPath;
            if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
            {
                serviceName = "EPiServer.IndexingService5";
                if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
                {
                    serviceName = null;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same lookup as TryGetInstalledIndexServiceName, with the log service's configured and
        /// fallback names.
        /// </summary>
        public static bool TryGetInstalledLogServiceName(out string serviceName)
        {
            serviceName = ConfigurationManager.AppSettings["newServiceNameEPiServer.LogService"];
            string serviceAssemblyPath;
            if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
            {
                serviceName = "EPiServer.LogService5";
                if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
                {
                    serviceName = null;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same lookup again, with the scheduler service's configured and fallback names.
        /// </summary>
        public static bool TryGetInstalledSchedulerServiceName(out string serviceName)
        {
            serviceName = ConfigurationManager.AppSettings["newServiceNameEPiServer.SchedulerSvc"];
            string serviceAssemblyPath;
            if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
            {
                serviceName = "EPiServer.SchedulerSvc";
                if (!FrameworkInterop.TryGetServiceAssemblyPath(serviceName, out serviceAssemblyPath))
                {
                    serviceName = null;
                    return false;
                }
            }
            return true;
        }
    }
}
