/*
 * Applies installer parameters to an ASP.NET config file. A parameter whose name matches an
 * appSettings key, ignoring case, replaces that key's value, and the old value goes into _backup.
 * "impersonate" sets the identity element's impersonate attribute, and "authenticate" set to
 * Windows switches authentication to Windows mode and removes forms. The file is saved only if
 * something changed. Rollback writes back only the appSettings values saved in _backup.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Specialized;

namespace EPiServer.Install
{
	internal class WebConfigInstaller : System.Configuration.Install.Installer
	{
		private string _configFile;
		/// <summary>
		/// Key as written in the file, mapped to its value from before Install.
		/// </summary>
		private NameValueCollection _backup;

		public WebConfigInstaller(string configFile)
		{
			_configFile = configFile;
			_backup = new NameValueCollection();
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			bool appliedChanges = false;

			base.Install (savedState);

			if (!File.Exists(_configFile))
				throw new Exception(_configFile + " does not exist.");

			XmlDocument xml = new XmlDocument();
			xml.Load(_configFile);

			foreach (DictionaryEntry entry in Context.Parameters)
			{
				// An exception, such as a missing element or attribute, ends work on this
				// parameter. Changes already made to the document stay, and the loop goes on to
				// the next parameter.
				try
				{
					XmlNode node;
					if ((node = FindSettingInXml(xml,entry.Key.ToString())) != null)
					{
						_backup.Add(node.Attributes["key"].Value,node.Attributes["value"].Value);
						node.Attributes["value"].Value = entry.Value.ToString();
						appliedChanges = true;
					}

					if (string.Compare(entry.Key.ToString(),"impersonate",true) == 0)
					{
						Context.LogMessage("Activating impersonation");
						XmlNode web = xml.SelectSingleNode("/configuration/system.web");
						XmlNode identity;
						XmlAttribute impersonate;
						if ((identity = xml.SelectSingleNode("/configuration/system.web/identity")) == null)
						{
							identity = xml.CreateNode(XmlNodeType.Element,"identity",null);
							web.AppendChild(identity);
						}

						if ((impersonate = identity.Attributes["impersonate"]) == null)
						{
							impersonate = xml.CreateAttribute("impersonate");
							identity.Attributes.Append(impersonate);
						}

						// The value is lowercased, so "True" is written as "true".
						impersonate.Value = entry.Value.ToString().ToLower();
						appliedChanges = true;
					}

					// Any other authenticate value leaves the authentication section unchanged.
					if (string.Compare(entry.Key.ToString(),"authenticate",true) == 0 && string.Compare(entry.Value.ToString(),"Windows",true) == 0)
					{
						Context.LogMessage("Activating windows authentication");
						XmlNode auth = xml.SelectSingleNode("/configuration/system.web/authentication");

						// Remove eventual forms authentication key
						XmlNode forms;
						if ((forms = xml.SelectSingleNode("/configuration/system.web/authentication/forms")) != null)
							auth.RemoveChild(forms);

						// Set mode to user authenticated
						XmlAttribute mode = auth.Attributes["mode"];
						mode.Value = "Windows";

						appliedChanges = true;
					}

				}
				catch
				{
				}
			}

			if (appliedChanges)
			{
				xml.Save(_configFile);
                Context.LogMessage(string.Format("New settings were applied to \"{0}\"", _configFile));
			}
			else
                Context.LogMessage(string.Format("No changes made to \"{0}\"", _configFile));
		}

		private XmlNode FindSettingInXml(XmlDocument xml, string name)
		{
			// Returns the first add element whose key matches, ignoring case. An add element with
			// no key attribute throws, and the caller's catch handles it.
			XmlNodeList key = xml.SelectNodes("/configuration/appSettings/add");
			foreach (XmlNode node in key)
				if (string.Compare(node.Attributes["key"].Value, name, true) == 0)
					return node;
			
			return null;
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			bool foundchanged = false;
			base.Rollback (savedState);

			if (!File.Exists(_configFile))
			{
                Context.LogMessage(string.Format("Skipping rollback of \"{0}\", file deleted", _configFile));
				return;
			}

			XmlDocument xml = new XmlDocument();
			xml.Load(_configFile);

			// Restore newly changed values in config file with original values
			foreach (string name in _backup)
				try
				{
					DictionaryEntry entry = new DictionaryEntry(name,_backup[name]);
					// The key came from the file itself, so this exact-case lookup finds the same
					// element Install changed.
					XmlNode node = xml.SelectSingleNode("/configuration/appSettings/add[@key=\"" + entry.Key + "\"]");
					if (node != null)
					{
						node.Attributes["value"].Value = entry.Value.ToString();
						foundchanged = true;
					}
				}
				catch
				{
				}

			// The file is saved only if at least one backed-up value was found and restored.
			if (foundchanged)
			{ 
				xml.Save(_configFile);
                Context.LogMessage(string.Format("Changes made to \"{0}\" where restored", _configFile));
			}
			else
                Context.LogMessage(string.Format("No changes in \"{0}\" to restore", _configFile));
		}
	}
}
