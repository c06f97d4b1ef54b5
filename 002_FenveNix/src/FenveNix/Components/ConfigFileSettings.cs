using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web.Configuration;
using System.Xml;
using System.Xml.XPath;
using EPiServer.Install;

namespace FenveNix.Components
{
	public class ConfigFileSettings
	{
		private string        _configFilePath;
		private XmlDocument   _configDom;
		private bool          _isDirty;
		private DateTime      _lastReadFromDisk;

		public ConfigFileSettings(string configPath)
		{
			_configFilePath = configPath;
			_isDirty = false;

			// read and parse file
			_configDom = new XmlDocument();
			_configDom.Load(_configFilePath);
			_lastReadFromDisk = DateTime.Now;
		}

		/// <summary>
		/// Delivers the value of the key in the AppSettings section
		/// </summary>
		/// <param name="instance">Enterprise instance - check with EPiServer support</param>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetAppSetting(int instance, string name)
		{
			XmlNode appSettingNode = GetAppSettingNode(instance, name);
			if(appSettingNode == null) return string.Empty;
			return appSettingNode.Attributes["value"].Value;
		}

		public bool IsValid
		{
			get
			{
				bool valid = false;

				try
				{
					FileInfo info = new FileInfo(_configFilePath);
					valid = _lastReadFromDisk >= info.LastWriteTime;
				}
				catch
				{
				}

				return valid;
			}
		}

		public AuthenticationMode AuthenticationMode
		{
			get
			{
				XmlNode node = this.ConfigXmlDocument.SelectSingleNode("/configuration/system.web/authentication");
				// Without an authentication element or mode, ASP.NET uses Windows authentication.
				if (node == null || node.Attributes["mode"] == null)
					return AuthenticationMode.Windows;
				string modeStr = node.Attributes["mode"].Value;
				return (AuthenticationMode) Enum.Parse(typeof(AuthenticationMode), modeStr, true);
			}
		}

		public int MaxRequestLength
		{
			get
			{
				object value = GetNETConfigValue("system.web/httpRuntime", "MaxRequestLength");
				return Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Retrieves configuration values indirectly using reflection. This hack is 
		/// neccessary because .NET (in all it's infintite wisdom ;) marks the 
		/// internal properties in the configuration in all of these key sections
		/// as internal without accessors. 
		/// </summary>
		/// <param name="configSection">Configuration section e.g. system.web/httpRuntime</param>
		/// <param name="configKey">e.g. maxRequestLength</param>
		/// <returns>String value of key or null if invalid name combos were sent</returns>
		public string GetNETConfigValue(string configSection, string configKey)
		{
			try
			{
				ExeConfigurationFileMap map = new ExeConfigurationFileMap();
				map.ExeConfigFilename = _configFilePath;
				object confObject = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection(configSection);
				Type type = confObject.GetType();
				BindingFlags bFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
					BindingFlags.GetField | BindingFlags.GetProperty;

				object retValue = type.InvokeMember(configKey, bFlags, null,
					confObject,	new object[0] );

				return retValue.ToString();
			}
			catch(Exception ex)
			{
				throw new Exception(string.Format("Cannot access key \"{0}\" in configuration section {1}", configKey, configSection), ex);
			}
		}

		/// <summary>
		/// The path of the login file for forms authentication config
		/// </summary>
		public string LoginFile
		{
			get
			{
				XmlNode formsNode = GetFormsNode();
				if(formsNode == null) return null;
				return formsNode.Attributes["loginUrl"].Value;
			}
		}

		/// <summary>
		/// Session timeout value
		/// </summary>
		public int LogoffTimeout
		{
			get
			{
				XmlNode formsNode = GetFormsNode();
				if(formsNode == null || formsNode.Attributes["timeout"] == null) return 120;
				return int.Parse(formsNode.Attributes["timeout"].Value);
			}
		}

		/// <summary>
		/// Retrieves user roles for the specified location in the web site
		/// </summary>
		/// <param name="path">Location path - e.g. the Basic Users role for the \myfolder folder would be located in the loocation node /myfolder</param>
		/// <returns></returns>
		public string[] GetRoles(string path)
		{
			if ( path.StartsWith( "/" ) )
				path = path.Substring( 1 ) ;
			if ( path.EndsWith( "/" ) )
				path = path.Substring( 0, path.Length - 1) ;

			XmlNode authNode = GetRolesNode(path);
			if(authNode == null || authNode.Attributes["roles"] == null) 
				return new string[0];
			string rolesList = authNode.Attributes["roles"].Value;
			String[] roles = rolesList.Split(',');
			if(roles == null) return new string[0];

			// trim any whitespace from roles
			for(int i=0; i < roles.Length; i++)
				roles[i] = roles[i].Trim();

			return roles;
		}

		/// <summary>
		/// Returns a collection of all AppSetting keys for the config file settings.
		/// </summary>
		public NameValueCollection AllAppSettings
		{
			get
			{
				NameValueCollection settings = new NameValueCollection();

				XmlNodeList nodeList = 
					this.ConfigXmlDocument.SelectNodes("/configuration/appSettings/add");
				foreach(XmlNode node in nodeList)
					settings[node.Attributes["key"].Value] = node.Attributes["value"].Value;

				return settings;
			}
		}

		/// <summary>
		/// Returns a explanatory comment from above the XML element 
		/// which is created from remarks in the install package config section.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetComment(int instance, string name)
		{
			XmlNode node = GetAppSettingNode(instance, name);
			if( node == null ) return string.Empty;
			XPathNavigator xNav = node.CreateNavigator();
			if( !xNav.MoveToPrevious() ) return string.Empty;
			if( xNav.NodeType != XPathNodeType.Comment ) return string.Empty;
			return xNav.Value.Trim();
		}

		/// <summary>
		/// Sets the value of an AppSetting key in this config file.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="val"></param>
		public void SetAppSetting(int instance, string name, string val)
		{
			XmlNode node = GetAppSettingNode(instance, name);

			if(node == null) 
			{
				node = AppendAppSettingNode(instance);
				node.Attributes["key"].Value = name;
				_isDirty = true;
			}
			
			if(node.Attributes["value"].Value != val)
			{
				node.Attributes["value"].Value = val;
				_isDirty = true;
			}
		}

		/// <summary>
		/// Sets an attribute of the element that the XPath selects in this config file.
		/// </summary>
		public void SetAttribute(string xpath, string name, string val)
		{
			XmlElement element = (XmlElement)ConfigXmlDocument.SelectSingleNode(xpath);

			if(element.GetAttribute(name) != val)
			{
				element.SetAttribute(name, val);
				_isDirty = true;
			}
		}

		public void DeleteSetting(int instance, string name)
		{
			XmlNode node = GetAppSettingNode(instance, name);

			if(node != null) 
			{
				node.ParentNode.RemoveChild(node);
				_isDirty = true;
			}
		}

		public void Persist()
		{
			Persist(false);
		}

		public void Persist(bool forceSave)
		{
			if(!forceSave)
				if(_configDom == null || !_isDirty) return;

			_configDom.Save(_configFilePath);
			_isDirty = false;
			_lastReadFromDisk = DateTime.Now;
		}

		public XmlDocument ConfigXmlDocument
		{
			get { return _configDom; }
		}

		private XmlNode GetFormsNode()
		{
			return ConfigXmlDocument.SelectSingleNode("/configuration/system.web/authentication/forms");
		}

		private XmlNode GetRolesNode(string location)
		{
			if(location == string.Empty || location == null || location == "/")
				return ConfigXmlDocument.SelectSingleNode("/configuration/system.web/authorization/allow");
			else
			{
				return ConfigXmlDocument.SelectSingleNode(
					"/configuration/location[@path=\"" + location + "\"]/system.web/authorization/allow");
			}
		}

		private XmlNode GetAppSettingSection(int instance)
		{
			if(instance > 0)
			{
				XmlNode node = ConfigXmlDocument.SelectSingleNode(
					"/configuration/episerver/Enterprise/appSettings[@instance=\"" + instance + "\"]");

				if(node == null)
					// instance does not exist
					node = CreateEnterpriseSection(instance);

				return node;
			}
			else
			{
				return this.ConfigXmlDocument.SelectSingleNode("/configuration/appSettings");
			}
		}

		public XmlNode GetAppSettingNode(int instance, string name)
		{
			return GetAppSettingSection(instance).SelectSingleNode("add[@key=\"" + name + "\"]");
		}

		/// <summary>
		/// Creates a Episerver Enterprise application setting section for the
		/// specified instance. This section does not exist by default in the 
		/// configuration file and will be created if missing.
		/// </summary>
		/// <param name="instance"></param>
		/// <returns></returns>
		private XmlNode CreateEnterpriseSection(int instance)
		{
			XmlNode appSettingsElem = 
				ConfigXmlDocument.SelectSingleNode("/configuration/episerver/Enterprise")
				.AppendChild(ConfigXmlDocument.CreateElement("appSettings"));

			// create instance attrib
			XmlAttribute instanceAttrib = ConfigXmlDocument.CreateAttribute("instance");
			instanceAttrib.Value = instance.ToString();
			appSettingsElem.Attributes.Append(instanceAttrib);

			return appSettingsElem;
		}

		/// <summary>
		/// Appends an empty node to the app setting section
		/// </summary>
		private XmlNode AppendAppSettingNode(int instance)
		{
			XmlNode node = ConfigXmlDocument.CreateNode(XmlNodeType.Element, "add", "");
			node.Attributes.Append(ConfigXmlDocument.CreateAttribute("key"));
			node.Attributes.Append(ConfigXmlDocument.CreateAttribute("value"));
			GetAppSettingSection(instance).AppendChild(node);

			return node;
		}
	}
}
