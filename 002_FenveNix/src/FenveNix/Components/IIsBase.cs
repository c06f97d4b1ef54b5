using System;
using System.Collections;
using System.DirectoryServices;
using EPiServer.Install;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace FenveNix.Components
{
	/// <summary>
	/// Description for IIsBase.
	/// </summary>
	public class IIsBase
	{
		private DirectoryEntry _rootDirectoryEntry;
		private DirectoryEntry _siteDirectoryEntry;
		private SiteBase _siteBase;

		public IIsBase(SiteBase siteBase)
		{
			if (siteBase is VirtualDirectory)
				this._siteDirectoryEntry = new DirectoryEntry(siteBase.IIsPath);
			else
				this._siteDirectoryEntry = new DirectoryEntry(siteBase.IIsPath + "/ROOT");

			this._rootDirectoryEntry = null;
			this._siteBase = siteBase;
		}

		/// <summary>
		/// The website 'root', this is normally the same as the ROOT website on a "normal" website,
		/// but on virtual directories it is the virtual directories parent website
		/// </summary>
		protected DirectoryEntry RootDirectoryEntry
		{
			get 
			{
				// Only get it once
				if (this._rootDirectoryEntry == null)
				{
					this._rootDirectoryEntry = _siteDirectoryEntry;
					while ((string)_rootDirectoryEntry.SchemaClassName != "IIsWebServer")
						this._rootDirectoryEntry = _rootDirectoryEntry.Parent;
				}
				return this._rootDirectoryEntry;
			}
		}

		/// <summary>
		/// The IIS website this instance works with (normally the ROOT website)
		/// </summary>
		protected DirectoryEntry SiteDirectoryEntry
		{
			get { return this._siteDirectoryEntry; }
		}

		/// <summary>
		/// The SiteBase class which holds properties for the site that this instance works with
		/// (Normally this is the same as used for initializing this class)
		/// </summary>
		protected SiteBase CurrentSiteBase
		{
			get { return this._siteBase; }
		}


		/// <summary>
		/// Format a port for the ServerBindings format, will default to a preceeding 
		/// colon if there is no hostheader
		/// </summary>
		/// <param name="port"></param>
		/// <returns></returns>
		public static string FormatForBinding(int port)
		{
			return ":" + port.ToString() + ":";
		}

		/// <summary>
		/// Format a port and hostheader for the ServerBindings format
		/// (removes http:// and https:// from uri-format hostheaders)
		/// </summary>
		/// <param name="port"></param>
		/// <param name="hostheader"></param>
		/// <returns></returns>
		public static string FormatForBinding(int port, string hostheader)
		{
			string http = "http://";
			string https = "https://";
			string cleanedHostHeader = hostheader;

			// Remove protocol from host header if necessary
			if (hostheader.StartsWith(http))
			{
				cleanedHostHeader = hostheader.Remove(0, http.Length);
			}
			if (hostheader.StartsWith(https))
			{
				cleanedHostHeader =  hostheader.Remove(0, https.Length);
			}
			if (cleanedHostHeader.Equals("localhost"))
				return ":" + port.ToString() + ":";
			return ":" + port.ToString() + ":" + cleanedHostHeader;
		}

		/// <summary>
		/// Get the bindings for the specified IIS server instance property
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		private ArrayList InternalGetBindings(DirectoryEntry entry, string propertyName)
		{
			try
			{
				ArrayList propertyBindings = new ArrayList();
				foreach (object binding in (CollectionBase)entry.Properties[propertyName])
					propertyBindings.Add(binding.ToString());
				return propertyBindings;
			}
			catch 
			{
				// error, return empty ArrayList
				return new ArrayList(); 
			}

		}

		/// <summary>
		/// Save bindings to the specified IIS server instance
		/// </summary>
		/// <param name="entry"></param>
		/// <param name="propertyName"></param>
		/// <param name="bindings"></param>
		public static void InternalSetBindings(DirectoryEntry entry, string propertyName, ArrayList bindings)
		{
			bindings.Sort();

			object[] bindingsArray = (object[])(bindings.ToArray(typeof(object)));
			try
			{
				entry.Invoke("Put", new object[]{propertyName, bindingsArray});
				entry.CommitChanges();
			}
			catch (Exception ex)
			{
				throw new Exception("Cannot save " + propertyName + " in IIS metabase, reason: " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns the root bindings for the specified property name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected ArrayList GetRootBindings(string propertyName)
		{
			return InternalGetBindings(RootDirectoryEntry, propertyName);
		}

		/// <summary>
		/// Returns the website (or virtual directory) bindings for the specified property name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected ArrayList GetSiteBindings(string propertyName)
		{
			return InternalGetBindings(SiteDirectoryEntry, propertyName);
		}

		/// <summary>
		/// Save new root (website) bindings for the specified property name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="bindings"></param>
		protected void SetRootBindings(string propertyName, ArrayList bindings)
		{
			InternalSetBindings(RootDirectoryEntry, propertyName, bindings);
		}

		/// <summary>
		/// Save new website (or virtual directory) bindings for the specified property name
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="bindings"></param>
		protected void SetSiteBindings(string propertyName, ArrayList bindings)
		{
			InternalSetBindings(SiteDirectoryEntry, propertyName, bindings);
		}

		/// <summary>
		/// Remove the specified binding from a set of bindings (does not save the changes to the IIS instance)
		/// </summary>
		/// <param name="bindings"></param>
		/// <param name="port"></param>
		/// <returns></returns>
		protected ArrayList RemoveBinding(ArrayList bindings, int port)
		{
			string bindingToRemove = ":" + port + ":";
			for (int i = 0; i < bindings.Count; i++)
			{
				string binding = bindings[i].ToString();
				if (binding.IndexOf(bindingToRemove) != -1)
				{
					bindings.RemoveAt(i);
					break;
				}
			}
			return bindings;
		}

		/// <summary>
		/// Remove the specified binding from a set of bindings (does not save the changes to the IIS instance)
		/// </summary>
		/// <param name="bindings"></param>
		/// <param name="regex"></param>
		/// <returns></returns>
		protected ArrayList RemoveBinding(ArrayList bindings, Regex regex)
		{
			// Remove specific URL match
			for (int i = 0; i < bindings.Count; i++)
			{
				if (regex.IsMatch(bindings[i].ToString()))
				{
					bindings.RemoveAt(i);
					break;
				}
			}
			return bindings;
		}

		public static bool ExistsInBindings(ArrayList bindings, int port)
		{
			string bindingToRemove = ":" + port + ":";
			foreach(string binding in bindings)
				if (binding.IndexOf(bindingToRemove) != -1)
					return true;
			return false;
		}

		protected bool ExistsInBindings(ArrayList bindings, Regex regex)
		{
			foreach(string binding in bindings)
				if (regex.IsMatch(binding))
					return true;
			return false;
		}
		
		protected bool ExistsInBindings(ArrayList bindings)
		{
			foreach(string binding in bindings)
				if(binding.StartsWith("404,*,URL,") && binding.EndsWith(".aspx"))
					return true;
			return false;
		}
		
		protected string GetBinding(ArrayList bindings, Regex regex)
		{
			foreach(string binding in bindings)
				if(regex.IsMatch(binding))
					return binding;
			return string.Empty;
		}

	}
}
