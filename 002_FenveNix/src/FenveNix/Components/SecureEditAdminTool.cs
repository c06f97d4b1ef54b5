/*
 * Adds port bindings for the edit and admin ports to the IIS web server that hosts a site, working
 * on the IIS metabase through ADSI DirectoryEntry objects. The constructor finds the metabase
 * entry of the site root or virtual directory. RootDirectoryEntry later climbs from that entry to
 * the IIsWebServer node, which holds both binding lists. SavePortBindingInIIS handles each
 * configured port in turn: it reads the bindings, appends one when the port is absent, and writes
 * the sorted list back with a commit.
 */
using System;
using System.Collections;
using System.DirectoryServices;
using System.Windows.Forms;
using ElektroPost.Win32.Metabase;

namespace FenveNix.Components
{
	public class SecureEditAdminTool
	{
		SetupConfiguration _setupConfig;
		public SecureEditAdminTool( SetupConfiguration setupConfig )
		{
			_setupConfig = setupConfig;
			string parentVDirPath;
			// With no virtual directory, or the root one, the entry is the web server's ROOT node.
			// Otherwise it is the virtual directory's own metabase entry.
			if (_setupConfig.VirtualDir == null || _setupConfig.VirtualDirectory == "/")
			{
				parentVDirPath = _setupConfig.WebServer.InternalEntry.Path.Replace("IIS://LOCALHOST/", "IIS://" + Environment.MachineName + "/") + "/ROOT";
			}
			else
			{
				parentVDirPath = _setupConfig.VirtualDir.InternalEntry.Path.Replace("IIS://LOCALHOST/", "IIS://" + Environment.MachineName + "/");
			}

			_siteDirectoryEntry = new DirectoryEntry(parentVDirPath);	// start inherited content with this directory entry
			_rootDirectoryEntry = null;
		}

		static readonly string _serverBindingsPropertyName = "ServerBindings";
		static readonly string _secureBindingsPropertyName = "SecureBindings";
		DirectoryEntry _rootDirectoryEntry;
		DirectoryEntry _siteDirectoryEntry;

		protected DirectoryEntry RootDirectoryEntry
		{
			get
			{
				// Resolved once and cached. The walk follows Parent from the site entry until it
				// reaches the IIsWebServer node, so a virtual directory at any depth resolves to
				// its server.
				if (_rootDirectoryEntry == null)
				{
					_rootDirectoryEntry = _siteDirectoryEntry;
					while (_rootDirectoryEntry.SchemaClassName != "IIsWebServer")
						_rootDirectoryEntry = _rootDirectoryEntry.Parent;
				}
				return _rootDirectoryEntry;
			}
		}

		public void SavePortBindingInIIS()
		{
			// The edit port is saved first and then the admin port. Each call reads the bindings
			// afresh, so a binding the first call adds is seen by the second.
			SavePortSettingInIIS(_setupConfig.EditPort, _setupConfig.IsEditPortSecure, _setupConfig.SiteUrl);
			SavePortSettingInIIS(_setupConfig.AdminPort, _setupConfig.IsAdminPortSecure, _setupConfig.SiteUrl);
		}

		protected ArrayList GetRootBindings(string propertyName)
		{
			return InternalGetBindings(RootDirectoryEntry, propertyName);
		}

		private ArrayList InternalGetBindings(DirectoryEntry entry, string propertyName)
		{
			try {
				ArrayList list = new ArrayList();
				// A missing property gives an empty list. A read that fails throws, so no binding is
				// put in place of bindings that could not be read.
				foreach (object o in (CollectionBase)entry.Properties[propertyName])
					list.Add(o.ToString());
				return list;
			}
			catch (Exception e) {
				throw new Exception("Cannot read " + propertyName + " from IIS metabase, reason: " + e.Message, e);
			}
		}

		protected void SetRootBindings(string propertyName, ArrayList bindings)
		{
			InternalSetBindings(RootDirectoryEntry, propertyName, bindings);
		}

		protected void InternalSetBindings(DirectoryEntry entry, string propertyName, ArrayList bindings)
		{
			// The list is sorted in place, so the caller's list changes order too.
			bindings.Sort();
			object[] values = (object[])bindings.ToArray(typeof(object));
			try {
				// The metabase Put is called through ADSI with the whole array, which replaces
				// every existing value of the property.
				entry.Invoke("Put", new object[] { propertyName, values });
				entry.CommitChanges();
			}
			catch (Exception e) {
				throw new Exception("Cannot save " + propertyName + " in IIS metabase, reason: " + e.Message, e);
			}
		}

		private void SavePortSettingInIIS(int port, bool isSecurePort, string hostUrl)
		{
			// A port of 0 means the port is not configured, and nothing is read or written.
			if (port == 0)
			{
				// ignore
				return;
			}

			ArrayList normalBindings = GetRootBindings(_serverBindingsPropertyName);
			ArrayList secureBindings = GetRootBindings(_secureBindingsPropertyName);

			// The port's secure flag picks both the list and the property it is written back to,
			// SecureBindings or ServerBindings.
			ArrayList bindings = (isSecurePort ? secureBindings : normalBindings);
			string propertyName = (isSecurePort ? _secureBindingsPropertyName : _serverBindingsPropertyName);

			// The list is written only when no binding for this port exists yet, so repeated calls
			// add no duplicates.
			if (!IIsBase.ExistsInBindings(bindings, port))
			{
				bindings.Add(IIsBase.FormatForBinding(port, hostUrl));
				SetRootBindings(propertyName, bindings);
			}

			RootDirectoryEntry.CommitChanges();
		}
	}
}
