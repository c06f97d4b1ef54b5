/*
 * Adds a bindingRedirect for an assembly to a .NET application configuration file and undoes it on
 * rollback. Install reads the assembly name from the file when none was given, skips unsigned
 * assemblies, then finds or builds the dependentAssembly entry keyed by public key token and name.
 * It replaces that entry's redirects with one covering the assembly's major version. The entry's
 * prior contents are kept in memory, and a flag set after saving tells Rollback whether to restore
 * them or remove the entry.
 */
using System;
using System.Xml;
using System.Reflection;

namespace EPiServer.Install
{
	internal class AssemblyRedirectInstaller : System.Configuration.Install.Installer
	{
		private string _sourceFile;
		private string _runtimeConfig;
		/// <summary>
		/// Prior inner XML of a matching dependentAssembly; stays empty when Install built the
		/// element, which tells Rollback to remove it.
		/// </summary>
		private string _oldXml;
		/// <summary>
		/// Set only after the changed config has been saved, so Rollback leaves the file alone when
		/// Install failed earlier or changed nothing.
		/// </summary>
		private bool _xmlSaved;
		private AssemblyName _sourceAss;

		/// <summary>
		/// Installer for installing old2new mappings in .net assemblies
		/// </summary>
		/// <param name="runtimeConfig">Path to the .config file of currently running .net executable</param>
		/// <param name="sourceFile">Original/Source assemblyfile</param>
		public AssemblyRedirectInstaller(string runtimeConfig, string sourceFile)
		{
			_sourceFile = sourceFile;
			_sourceAss = null;
			_runtimeConfig = runtimeConfig;
			_oldXml = string.Empty;
			_xmlSaved = false;
		}

		/// <summary>
		/// Installer for installing old2new mappings in .net assemblies
		/// </summary>
		/// <param name="runtimeConfig">Path to the .config file of currently running .net executable</param>
		/// <param name="sourceAss">Original/Source assemblypath</param>
		/// <param name="destinationAss">Destination assemblypath</param>
		public AssemblyRedirectInstaller(string runtimeConfig, AssemblyName sourceAss, AssemblyName destinationAss)
		{
			_sourceFile = string.Empty;
			_sourceAss = sourceAss;
			_runtimeConfig = runtimeConfig;
			_oldXml = string.Empty;
			_xmlSaved = false;
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			base.Install(savedState);

			if (_sourceAss == null)
				_sourceAss = AssemblyName.GetAssemblyName(_sourceFile);

			// Without a config path only the base install runs; an assembly without a public key
			// token is just logged, since the lookup is keyed by that token.
			if (_runtimeConfig != null && _runtimeConfig != string.Empty)
				if (_sourceAss.GetPublicKeyToken() == null || _sourceAss.GetPublicKeyToken().Length == 0)
					this.Context.LogMessage(string.Format("Skipping assembly redirect for {0} since it has no strong name", _sourceAss.Name));
				else
				{
					this.Context.LogMessage(string.Format("Performing assembly redirect for {0}", _sourceAss.Name));
					InstallConfigDependencyRedirect();
				}
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit(savedState);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback(savedState);

			if (_xmlSaved)
			{
				this.Context.LogMessage(string.Format("Performing rollback of assembly redirect for {0}", _sourceAss.Name));
				PerformConfigDependencyRollback();
			}
		}

		private string ByteArrayToString(byte[] bytes)
		{
			// Renders each byte as two lowercase hex digits, e.g. { 0x0A, 0xFF } gives "0aff"; an
			// empty array gives an empty string.
			string ret = string.Empty;

			foreach (byte b in bytes)
				ret += string.Format("{0:x2}", b);

			return ret;
		}

		private void PerformConfigDependencyRollback()
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(_runtimeConfig);

			XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
			ns.AddNamespace("ms", "urn:schemas-microsoft-com:asm.v1");

			XmlNode id = GetIdNode(ns, xml);

			// An empty saved copy means Install created the dependentAssembly (the identity's
			// parent), so that element is removed; otherwise its children are replaced by the
			// saved XML, which drops the new redirect.
			if (_oldXml == string.Empty)
				id.ParentNode.ParentNode.RemoveChild(id.ParentNode);
			else
				id.ParentNode.InnerXml = _oldXml;

			xml.Save(_runtimeConfig);
			xml = null;
		}

		private void InstallConfigDependencyRedirect()
		{
			XmlNode parent;
			XmlDocument xml = new XmlDocument();
			xml.Load(_runtimeConfig);

			XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
			ns.AddNamespace("ms", "urn:schemas-microsoft-com:asm.v1");

			XmlNode id = GetIdNode(ns, xml);

			// Do we not have a redirect already?
			if (id == null)
				// Then build a new one
				id = BuildDependentAssembly(_sourceAss, xml, ns);
			else
				// Preserve the old XML
				_oldXml = id.ParentNode.InnerXml;

			RedirectVersion(_sourceAss.Version, id.ParentNode, xml, ns);

			xml.Save(_runtimeConfig);

			// Flag that we have saved the config (so we can rollback if something later fails)
			_xmlSaved = true;

			xml = null;
		}

		private void RedirectVersion(Version newVer, XmlNode node, XmlDocument xml, XmlNamespaceManager nsmgr)
		{
			XmlNode newBind = xml.CreateNode(XmlNodeType.Element, "bindingRedirect", "urn:schemas-microsoft-com:asm.v1");
			XmlAttribute oldVersion = xml.CreateAttribute("oldVersion");
			XmlAttribute newVersion = xml.CreateAttribute("newVersion");

			newVersion.Value = newVer.ToString();
			oldVersion.Value = string.Format("{0}.0.0.0-{0}.65535.65535.65535", newVer.Major);

			newBind.Attributes.Append(oldVersion);
			newBind.Attributes.Append(newVersion);

			XmlNodeList list = node.SelectNodes("ms:bindingRedirect", nsmgr);
			// Every existing bindingRedirect in the entry is removed, walking backwards, before
			// the new one is appended, so the entry ends with exactly one redirect.
			for (int i = list.Count - 1; i >= 0; i--)
				list[i].ParentNode.RemoveChild(list[i]);

			node.AppendChild(newBind);
		}

		private XmlNode BuildDependentAssembly(AssemblyName ass, XmlDocument xml, XmlNamespaceManager nsmgr)
		{
			XmlNode assid, da, ab, conf, runtime;

			// Missing configuration, runtime and assemblyBinding elements are created in turn,
			// each under the previous one.
			if ((conf = xml.SelectSingleNode("/configuration")) == null)
				xml.AppendChild(conf = xml.CreateNode(XmlNodeType.Element, "configuration", null));

			if ((runtime = xml.SelectSingleNode("/configuration/runtime")) == null)
				conf.AppendChild(runtime = xml.CreateNode(XmlNodeType.Element, "runtime", null));

			// Build dependent assembly
			if ((ab = xml.SelectSingleNode("/configuration/runtime/ms:assemblyBinding", nsmgr)) == null)
				runtime.AppendChild(ab = xml.CreateNode(XmlNodeType.Element, "assemblyBinding", "urn:schemas-microsoft-com:asm.v1"));

			ab.AppendChild(da = xml.CreateNode(XmlNodeType.Element, "dependentAssembly", "urn:schemas-microsoft-com:asm.v1"));

			assid = xml.CreateNode(XmlNodeType.Element, "assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");
			XmlAttribute name = xml.CreateAttribute("name");
			XmlAttribute pubkey = xml.CreateAttribute("publicKeyToken");
			XmlAttribute culture = xml.CreateAttribute("culture");

			name.Value = ass.Name;
			pubkey.Value = ByteArrayToString(ass.GetPublicKeyToken());
			// Neutral or invariant cultures are written as "neutral"; any other culture by its
			// name.
			if (ass.CultureInfo.IsNeutralCulture || ass.CultureInfo.Name == string.Empty)
				culture.Value = "neutral";
			else
				culture.Value = ass.CultureInfo.Name;

			assid.Attributes.Append(name);
			assid.Attributes.Append(pubkey);
			assid.Attributes.Append(culture);

			da.AppendChild(assid);
			// Returns the identity rather than the dependentAssembly so the caller treats built
			// and found entries alike through ParentNode.
			return assid;
		}

		private XmlNode GetIdNode(XmlNamespaceManager nsmgr, XmlDocument xml)
		{
			// Matches the lowercase hex token and the exact name; XPath comparison is
			// case-sensitive, so an entry written with an uppercase token is not found. Needs
			// _sourceAss, which Install sets first.
			return xml.SelectSingleNode(string.Format("/configuration/runtime/ms:assemblyBinding/ms:dependentAssembly/ms:assemblyIdentity[@publicKeyToken=\"{0}\" and @name=\"{1}\"]", ByteArrayToString(_sourceAss.GetPublicKeyToken()), _sourceAss.Name), nsmgr);
		}
	}
}
