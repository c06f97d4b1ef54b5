// Stand-in for the maker's Win32 helper library: IIS web servers and directories, over the
// IIS metabase stand-in (stubs/IIs).
using System;
using System.Collections;
using System.DirectoryServices;

namespace ElektroPost.Win32.Metabase
{
	/// <summary>
	/// A web directory: its metabase properties, and the directories below it.
	/// </summary>
	public class IIsWebDirectory
	{
		private readonly DirectoryEntry _entry;

		internal IIsWebDirectory(DirectoryEntry entry)
		{
			_entry = entry;
		}

		public DirectoryEntry InternalEntry
		{
			get { return _entry; }
		}

		public string Name
		{
			get { return _entry.Name; }
		}

		/// <summary>
		/// The physical folder of the directory.
		/// </summary>
		public string Path
		{
			get { return this["Path"] as string; }
		}

		/// <summary>
		/// A property's single value, or null.
		/// </summary>
		public object this[string name]
		{
			get
			{
				object value = _entry.Properties[name].Value;
				return value is object[] ? ((object[])value)[0] : value;
			}
			set { _entry.Properties[name].Value = value; }
		}

		/// <summary>
		/// The properties, all values of each.
		/// </summary>
		public PropertyCollection Property
		{
			get { return _entry.Properties; }
		}

		public void Save()
		{
			_entry.CommitChanges();
		}

		public IIsWebDirectory CreateDirectory(string name)
		{
			return CreateDirectory(name, false);
		}

		/// <summary>
		/// Returns the directory of that name below this one, made when missing; with
		/// <paramref name="inheritProperties"/> a new one starts with this one's properties.
		/// </summary>
		public IIsWebDirectory CreateDirectory(string name, bool inheritProperties)
		{
			return new IIsWebDirectory(Create(name.Trim('/'), "IIsWebDirectory", inheritProperties));
		}

		internal DirectoryEntry Create(string name, string schemaClassName, bool inheritProperties)
		{
			try
			{
				DirectoryEntry existing = _entry.Children.Find(name);
				if (existing.SchemaClassName != null)
					return existing;
			}
			catch (DirectoryServicesCOMException)
			{
			}
			DirectoryEntry child = _entry.Children.Add(name, schemaClassName);
			if (inheritProperties)
				foreach (string property in _entry.Properties.PropertyNames)
					child.Properties[property].Value = _entry.Properties[property].Value;
			child.CommitChanges();
			return child;
		}
	}

	/// <summary>
	/// A virtual directory: a web directory with its own physical path and applications below.
	/// </summary>
	public class IIsWebVirtualDir : IIsWebDirectory
	{
		internal IIsWebVirtualDir(DirectoryEntry entry)
			: base(entry)
		{
		}

		/// <summary>
		/// The virtual directory at a path below this one, or null.
		/// </summary>
		public IIsWebVirtualDir FindVirtualDirectory(string path)
		{
			DirectoryEntry entry = InternalEntry;
			foreach (string name in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				try
				{
					entry = entry.Children.Find(name, "IIsWebVirtualDir");
				}
				catch (DirectoryServicesCOMException)
				{
					return null;
				}
			}
			return entry == InternalEntry ? null : new IIsWebVirtualDir(entry);
		}

		public IIsWebVirtualDir CreateVirtualDirectory(string name)
		{
			return new IIsWebVirtualDir(Create(name, "IIsWebVirtualDir", false));
		}
	}

	/// <summary>
	/// A web site: the node W3SVC/instance of the metabase.
	/// </summary>
	public class IIsWebServer
	{
		private readonly DirectoryEntry _entry;

		public IIsWebServer(int instance)
		{
			Instance = instance;
			_entry = new DirectoryEntry("IIS://localhost/W3SVC/" + instance);
		}

		public int Instance { get; private set; }

		public DirectoryEntry InternalEntry
		{
			get { return _entry; }
		}

		public string ServerComment
		{
			get { return _entry.Properties["ServerComment"].Value as string; }
		}

		/// <summary>
		/// The bindings, "ip:port:host" each, separated by commas.
		/// </summary>
		public string ServerBindings
		{
			get
			{
				ArrayList bindings = new ArrayList(_entry.Properties["ServerBindings"]);
				return string.Join(",", (string[])bindings.ToArray(typeof(string)));
			}
		}

		/// <summary>
		/// The physical folder of the site's root, or null.
		/// </summary>
		public string RootPath
		{
			get
			{
				IIsWebVirtualDir root = Root;
				return root == null ? null : root.Path;
			}
		}

		public string IUsrAccount
		{
			get { return Inherited("AnonymousUserName", "IUSR_" + Environment.MachineName); }
		}

		public string IWamAccount
		{
			get { return Inherited("WAMUserName", "IWAM_" + Environment.MachineName); }
		}

		/// <summary>
		/// The site's root directory, made when missing; null when the site does not exist.
		/// </summary>
		public IIsWebVirtualDir CreateRoot()
		{
			if (!Exists)
				return null;
			return Root ?? new IIsWebVirtualDir(new IIsWebDirectory(_entry).Create("ROOT", "IIsWebVirtualDir", false));
		}

		/// <summary>
		/// The virtual directories below the site's root, at any depth.
		/// </summary>
		public IIsWebVirtualDir[] ListVirtualDirectories()
		{
			IIsWebVirtualDir root = Root;
			if (root == null)
				return null;
			ArrayList list = new ArrayList();
			AddVirtualDirectories(root.InternalEntry, list);
			return (IIsWebVirtualDir[])list.ToArray(typeof(IIsWebVirtualDir));
		}

		/// <summary>
		/// The web sites of the metabase.
		/// </summary>
		public static IIsWebServer[] List()
		{
			ArrayList list = new ArrayList();
			int instance;
			foreach (DirectoryEntry child in new DirectoryEntry("IIS://localhost/W3SVC").Children)
				if (child.SchemaClassName == "IIsWebServer" && int.TryParse(child.Name, out instance))
					list.Add(new IIsWebServer(instance));
			return (IIsWebServer[])list.ToArray(typeof(IIsWebServer));
		}

		/// <summary>
		/// Makes a site under the next free instance number, bound to the port and host of the url.
		/// </summary>
		public static IIsWebServer Create(string name, string url)
		{
			int instance = 1;
			foreach (IIsWebServer server in List())
				instance = Math.Max(instance, server.Instance + 1);
			Uri uri = new Uri(url);
			DirectoryEntry entry = new DirectoryEntry("IIS://localhost/W3SVC").Children.Add(instance.ToString(), "IIsWebServer");
			entry.Properties["ServerComment"].Value = name;
			entry.Properties["ServerBindings"].Value = ":" + uri.Port + ":" + (uri.IsLoopback ? string.Empty : uri.Host);
			entry.CommitChanges();
			return new IIsWebServer(instance);
		}

		private bool Exists
		{
			get
			{
				try
				{
					return _entry.SchemaClassName == "IIsWebServer";
				}
				catch (DirectoryServicesCOMException)
				{
					return false;
				}
			}
		}

		private IIsWebVirtualDir Root
		{
			get
			{
				try
				{
					return new IIsWebVirtualDir(_entry.Children.Find("ROOT", "IIsWebVirtualDir"));
				}
				catch (DirectoryServicesCOMException)
				{
					return null;
				}
			}
		}

		private string Inherited(string property, string defaultValue)
		{
			for (DirectoryEntry entry = _entry; entry != null; entry = entry.Parent)
			{
				string value = entry.Properties[property].Value as string;
				if (value != null)
					return value;
			}
			return defaultValue;
		}

		private static void AddVirtualDirectories(DirectoryEntry parent, ArrayList list)
		{
			foreach (DirectoryEntry child in parent.Children)
			{
				if (child.SchemaClassName == "IIsWebVirtualDir")
					list.Add(new IIsWebVirtualDir(child));
				AddVirtualDirectories(child, list);
			}
		}
	}
}
