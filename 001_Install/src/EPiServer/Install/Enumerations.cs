using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using ElektroPost.Win32;
using ElektroPost.Win32.Metabase;
using Microsoft.Win32;

namespace EPiServer.Install
{
	/// <summary>
	/// Use this class to reads configuration settings from common places found on an EPiServer server as a NameValueCollection object
	/// </summary>
	public class Enumerations
	{
		private Enumerations()
		{}

		/// <summary>
		/// Reads all found installed EPiServer instances from the Metabase
		/// </summary>
		/// <returns>A NameValueCollection for each found&amp;registered EPiServer installation</returns>
		public static NameValueCollection[] ReadAllLeeLoo()
		{
			string s = string.Empty;
			return ReadAllLeeLoo(ref s);
		}

		/// <summary>
		/// Reads all found installed EPiServer instances from the Metabase
		/// </summary>
		/// <param name="encryptionErrorSites">A string that will contain directories with problematic decryption problems</param>
		/// <returns>A NameValueCollection for each found&amp;registered EPiServer installation</returns>
		public static NameValueCollection[] ReadAllLeeLoo(ref string encryptionErrorSites)
		{
			// Lists every web server and its virtual directories, and reads each site
			// configuration once per distinct physical path.
			ArrayList list = new ArrayList();
			IIsWebServer[] servers = IIsWebServer.List();
			StringCollection paths = new StringCollection();
			
			encryptionErrorSites = string.Empty;
			foreach (IIsWebServer webServer in servers)
			{
				// for performance reasons, we must eliminate duplicates
				string path = webServer.RootPath;
				if (path == null)
					continue;
				// Trailing backslashes are stripped so that "C:\site\" and "C:\site" count as the
				// same path in the duplicate check.
				while(path.EndsWith(@"\"))
					path = path.Substring(0, path.Length-1);
				bool isRead = paths.Contains(path);
				paths.Add(path);
				
				try 
				{
					// A site whose settings cannot be decrypted is not fatal. Its path is
					// appended, space-separated, to encryptionErrorSites.
					if (!isRead)
						AddSiteConfiguration(webServer.Instance, "LM/w3svc", webServer.RootPath, list);
				}
				catch (System.Security.Cryptography.CryptographicException)
				{
					encryptionErrorSites += " " + webServer.RootPath;
				}
				
				IIsWebVirtualDir[] virtualDirs = webServer.ListVirtualDirectories();
				if (virtualDirs == null)
					continue;
				foreach (IIsWebVirtualDir webDir in virtualDirs)
				{						
					string dirPath = webDir.Path;
					if (dirPath == null)
						continue;
					while(dirPath.EndsWith(@"\"))
						dirPath = dirPath.Substring(0, dirPath.Length-1);

					if (paths.Contains(dirPath))
						continue;
					paths.Add(dirPath);

					try 
					{
						AddSiteConfiguration(webServer.Instance, "LM/w3svc/" + webDir.Name, webDir.Path, list);
					}
					catch (System.Security.Cryptography.CryptographicException)
					{
						encryptionErrorSites += " " + webDir.Path;
					}

				}
			} // for next in servers

			return (NameValueCollection[])list.ToArray(typeof(NameValueCollection));
		}
        /// <summary>
        /// A site is added only when its folder exists, it has a product version, its web.config
        /// parses, and the config contains /baseDirectory.
        /// </summary>
        internal static void AddSiteConfiguration(int sid, string path, string sitefolder, IList list)
        {
            if (sitefolder == null || !Directory.Exists(sitefolder)) return;
			Product pkg = InstallPackageManager.CreateMasterProduct(sitefolder);
			if (pkg.ProductVersion == null || pkg.ProductVersion == String.Empty) return;
			NameValueCollection config = Enumerations.ReadXmlConfiguration(sitefolder + @"\web.config", pkg.ProductVersion);
			if (config == null) return;
			if (config["/baseDirectory"] == null) return;		// not an EPiServer site
			
			// embed some internal information
			config["/baseMetabasePath"] = sid.ToString();
			config["serverName"] = "IIS://localhost/"+sid.ToString()+"/"+path;
			config["/baseDirectory"] = sitefolder;
			list.Add(config);
        }


		/// <summary>
		/// Reads all found installed EPiServer instances from the registry (be carreful, environment dependent)
		/// </summary>
		/// <returns>A NameValueCollection for each found&amp;registered EPiServer installation</returns>
		public static NameValueCollection[] ReadAllGatling()
		{
			// Returns null, not an empty array, when the CMS registry key is missing.
			RegistryKey key;

			key = OpenKey("SOFTWARE", "EPiServer", "CMS");
			
			if (key == null)
				return null;

			ArrayList list = new ArrayList();

			string [] subKeys = key.GetSubKeyNames();
			key.Close();
			foreach (string subKey in subKeys)
			{
				int id = 0;
				
				try 
				{
					// Only numeric subkey names are treated as instance IDs. Anything else is
					// skipped.
					id = int.Parse(subKey);
				}
				catch 
				{
					continue;
				}
			
				NameValueCollection n = ReadRegistryConfiguration(id);
				n["/baseMetabasePath"] = id.ToString();
				string siteDir = n["/baseDirectory"];
				if (siteDir == null || !Directory.Exists(siteDir))
				{
					continue;
				}
				Product pkg = InstallPackageManager.CreateMasterProduct(siteDir);
				// Instances that have a product version are left out here because ReadAllLeeLoo
				// already reports them, which prevents duplicates between the two lists.
				if (pkg.ProductVersion != null && pkg.ProductVersion != String.Empty)
				{
					// IIS registered, we will read this one from Metabase
					continue;
				}

				
				list.Add(n);
			}
			return (NameValueCollection[])list.ToArray(typeof(NameValueCollection));
		}

				
		/// <summary>
		/// Reads an Xml file and returns the resulting configuration object as a NameValueCollection
		/// </summary>
		/// <param name="path">the full path to the file holding the configuration. This file must conform to the xml config file standard</param>
		public static NameValueCollection ReadXmlConfiguration(string path)
		{
			return ReadXmlConfiguration(path, null);
		}

		/// <summary>
		/// Reads an Xml file and returns the resulting configuration object as a NameValueCollection. If an encryption error is triggerd it will try with the specified version
		/// </summary>
		/// <param name="path">the full path to the file holding the configuration. This file must conform to the xml config file standard</param>
		public static NameValueCollection ReadXmlConfiguration(string path, string version)
		{
			XmlDocument xml = new XmlDocument();
			try
			{
				xml.Load(path);
			}
			catch
			{
				return null;
			}
			
			
			// The key path is built from the lowercased directory of the file. For example,
			// "C:\Site\web.config" becomes "/c:/site/.__EPiServer__Core__Configuration__SiteInfo".
			string keypath = path.Replace('\\', '/').ToLower();
			keypath = keypath.Substring(0, keypath.LastIndexOf('/'));
			while(keypath.EndsWith("/"))
				keypath = keypath.Substring(0, keypath.Length-1);
			keypath = "/" + keypath + @"/.__EPiServer__Core__Configuration__SiteInfo";

			// simple encryption key for reading connection string decryption
			
			NameValueCollection settings;
			try 
			{
				settings = ReadDecryptedSettings(xml, keypath);
			}
			catch (System.Security.Cryptography.CryptographicException cex)
			{
				// If decryption fails, the key is retried using the codebase of the versioned core
				// assembly, but only if that assembly loads from the GAC. Otherwise the original
				// error is rethrown.
				Assembly entryAssembly = Assembly.LoadWithPartialName("EPiServer.Core." + version);
				if (entryAssembly == null || !entryAssembly.GlobalAssemblyCache)
					throw cex;
				settings = ReadDecryptedSettings(xml, entryAssembly.CodeBase.ToLower());
			}
			
			return settings;
		}

		internal static NameValueCollection ReadDecryptedSettings(XmlDocument xml, string keypath)
		{

			// The decryption key depends on the machine name, so the values can only be read back
			// on the same machine.
			SimpleEncryption ee = new SimpleEncryption(Environment.MachineName + keypath);

			NameValueCollection settings = new NameValueCollection();

			XmlNodeList nodeList = xml.SelectNodes(@"/configuration/appSettings/add");
			foreach (XmlNode node in nodeList)
			{
				string key = node.Attributes["key"].Value;
				string value = node.Attributes["value"].Value;
				settings.Add(key, ee.ClearText(key, value));
			}

			return settings;
		}
		/// <summary>
		/// Reads a known EPiServer instance setting from the registry
		/// </summary>
		/// <param name="instanceID">the instance ID to read from the registry</param>
		/// <returns>A NameValueCollection with the configuration</returns>
		/// <remarks>The full path to the configuration node looks like 'HKEY_LOCAL_MACHINE\SOFTWARE\EPiServer\CMS\[ID]'</remarks>
		public static NameValueCollection ReadRegistryConfiguration(int instanceID)
		{
			NameValueCollection configValues = new NameValueCollection();

			RegistryKey key = OpenKey("SOFTWARE", "EPiServer", "CMS", instanceID.ToString());
			try
			{
				// If the instance key is missing, key is null and this line throws. The finally
				// block still runs safely.
				string[] names = key.GetValueNames(); 
				foreach (string valueName in names)
				{
					configValues[valueName] = key.GetValue(valueName).ToString();
				}
			}
			finally
			{
				if (key != null)
					key.Close();
			}

			return configValues;
		}

		/// <summary>
		/// Opens the branched specified by values
		/// </summary>
		/// <param name="values">a array of strings where the first position start the tree branch of the registry.</param>
		/// <remarks>The registry key HKEY_LOCAL_MACHINE\SOFTWARE\EPiServer\CMS equals OpenKey("SOFTWARE", "EPiServer", "CMS")</remarks>
		public static RegistryKey OpenKey(params string[] values)
		{
			// Each subkey is opened read-only. The walk stops with null as soon as a level is
			// missing.
			RegistryKey r = Registry.LocalMachine;

			foreach (string value in values)
			{
				if (r == null)
					break;
				RegistryKey parent = r;
				r = r.OpenSubKey(value);
				if (parent != Registry.LocalMachine)
					parent.Close();
			}
			return r;
		}

		/// <summary>
		/// Opens the last leaf in the 'tree' specified by the values parameter for writing
		/// </summary>
		/// <param name="values">a array of strings where the first position start the tree branch of the registry.</param>
		/// <remarks>The registry key HKEY_LOCAL_MACHINE\SOFTWARE\EPiServer\CMS equals OpenKeyForWriting("SOFTWARE", "EPiServer", "CMS")</remarks>
		public static RegistryKey OpenKeyForWriting(params string[] values)
		{
			RegistryKey r = Registry.LocalMachine;

			for(int i =0; i < values.Length;i++)
			{
				string value = values[i];
				if (r == null)
					break;
				// Only the last key in the path is opened writable. Intermediate keys stay
				// read-only.
				RegistryKey parent = r;
				if (i == values.Length -1)
                    r = r.OpenSubKey(value, true);
				else
				    r = r.OpenSubKey(value);
				if (parent != Registry.LocalMachine)
					parent.Close();
			}
			return r;
		}


	}
}
