// Stand-in for System.DirectoryServices over the IIS metabase file (see Metabase.cs): the
// members this project calls, for IIS:// paths on any host name.
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace System.DirectoryServices
{
	/// <summary>
	/// A node of the metabase. Properties are read on first use and written by CommitChanges;
	/// a path that does not exist throws on first use.
	/// </summary>
	public class DirectoryEntry : IDisposable
	{
		private readonly string[] _names;
		private string _schemaClassName;
		private PropertyCollection _properties;
		private bool _isNew;

		public DirectoryEntry(string path)
		{
			if (path == null || !path.StartsWith("IIS://", StringComparison.OrdinalIgnoreCase))
				throw new NotSupportedException("Only IIS:// paths are supported: " + path);
			string[] parts = path.Substring(6).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			Host = parts.Length > 0 ? parts[0] : "localhost";
			_names = new string[Math.Max(parts.Length - 1, 0)];
			Array.Copy(parts, 1, _names, 0, _names.Length);
		}

		internal DirectoryEntry(string host, string[] names, string schemaClassName, bool isNew)
		{
			Host = host;
			_names = names;
			_schemaClassName = schemaClassName;
			_isNew = isNew;
		}

		internal string Host { get; private set; }

		internal string[] Names
		{
			get { return _names; }
		}

		public string Path
		{
			get { return "IIS://" + Host + (_names.Length > 0 ? "/" + string.Join("/", _names) : string.Empty); }
		}

		public string Name
		{
			get { return _names.Length > 0 ? _names[_names.Length - 1] : Host; }
		}

		public string SchemaClassName
		{
			get
			{
				if (_schemaClassName == null)
					_schemaClassName = ReadNode().GetAttribute("class");
				return _schemaClassName;
			}
		}

		public DirectoryEntry Parent
		{
			get
			{
				if (_names.Length == 0)
					return null;
				string[] names = new string[_names.Length - 1];
				Array.Copy(_names, names, names.Length);
				return new DirectoryEntry(Host, names, null, false);
			}
		}

		public DirectoryEntries Children
		{
			get { return new DirectoryEntries(this); }
		}

		public PropertyCollection Properties
		{
			get
			{
				if (_properties == null)
					RefreshCache();
				return _properties;
			}
		}

		/// <summary>
		/// Reads the properties again from the metabase.
		/// </summary>
		public void RefreshCache()
		{
			PropertyCollection properties = new PropertyCollection();
			if (!_isNew)
			{
				XmlElement node = ReadNode();
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlElement property = child as XmlElement;
					if (property == null || property.Name != "property")
						continue;
					PropertyValueCollection values = properties[property.GetAttribute("name")];
					foreach (XmlNode value in property.ChildNodes)
						if (value is XmlElement)
							values.Add(value.InnerText);
				}
			}
			_properties = properties;
		}

		/// <summary>
		/// Calls an ADSI method: "Get" returns a property's value, "Put" sets one.
		/// </summary>
		public object Invoke(string methodName, params object[] args)
		{
			if (string.Equals(methodName, "Get", StringComparison.OrdinalIgnoreCase))
				return Properties[(string)args[0]].Value;
			if (string.Equals(methodName, "Put", StringComparison.OrdinalIgnoreCase))
			{
				Properties[(string)args[0]].Value = args[1];
				return null;
			}
			throw new NotSupportedException("The method " + methodName + " is not supported.");
		}

		/// <summary>
		/// Writes the node and its properties to the metabase.
		/// </summary>
		public void CommitChanges()
		{
			lock (Metabase.Lock)
			{
				XmlDocument doc = Metabase.Load();
				XmlElement node = Metabase.Find(doc, _names);
				if (node == null)
				{
					XmlElement parent = Metabase.Find(doc, Parent.Names);
					if (parent == null)
						throw new DirectoryServicesCOMException("The path " + Parent.Path + " does not exist.");
					node = doc.CreateElement("node");
					node.SetAttribute("name", Name);
					node.SetAttribute("class", _schemaClassName);
					parent.AppendChild(node);
				}
				if (_properties != null)
				{
					foreach (XmlNode old in node.SelectNodes("property"))
						node.RemoveChild(old);
					foreach (KeyValuePair<string, PropertyValueCollection> property in _properties.Items)
					{
						if (property.Value.Count == 0)
							continue;
						XmlElement element = doc.CreateElement("property");
						element.SetAttribute("name", property.Key);
						foreach (object value in property.Value)
							element.AppendChild(doc.CreateElement("value")).InnerText = Convert.ToString(value);
						node.AppendChild(element);
					}
				}
				Metabase.Save(doc);
				_isNew = false;
			}
		}

		/// <summary>
		/// Close does nothing in this stub, since no native object is held. In
		/// System.DirectoryServices, Close releases the underlying ADSI object.
		/// </summary>
		public void Close()
		{
		}

		/// <summary>
		/// Dispose is likewise empty here, so a using block around an entry frees nothing.
		/// </summary>
		public void Dispose()
		{
		}

		internal XmlElement ReadNode()
		{
			lock (Metabase.Lock)
			{
				XmlElement node = Metabase.Find(Metabase.Load(), _names);
				if (node == null)
					throw new DirectoryServicesCOMException("The system cannot find the path specified: " + Path);
				return node;
			}
		}
	}

	/// <summary>
	/// The children of a metabase node.
	/// </summary>
	public class DirectoryEntries : IEnumerable
	{
		private readonly DirectoryEntry _parent;

		internal DirectoryEntries(DirectoryEntry parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// Makes a child; it is written to the metabase by its CommitChanges.
		/// </summary>
		public DirectoryEntry Add(string name, string schemaClassName)
		{
			return new DirectoryEntry(_parent.Host, Child(name), schemaClassName, true);
		}

		public DirectoryEntry Find(string name)
		{
			return Find(name, null);
		}

		public DirectoryEntry Find(string name, string schemaClassName)
		{
			// Without a class name, Find returns an entry whether or not the child exists, and a
			// missing child throws only when its class or properties are first read.
			// System.DirectoryServices throws from Find itself when the child is absent.
			DirectoryEntry entry = new DirectoryEntry(_parent.Host, Child(name), null, false);
			if (schemaClassName != null && !string.Equals(entry.SchemaClassName, schemaClassName, StringComparison.OrdinalIgnoreCase))
				throw new DirectoryServicesCOMException("The path " + entry.Path + " is no " + schemaClassName + ".");
			return entry;
		}

		/// <summary>
		/// Removes a child and everything below it from the metabase.
		/// </summary>
		public void Remove(DirectoryEntry entry)
		{
			lock (Metabase.Lock)
			{
				XmlDocument doc = Metabase.Load();
				XmlElement node = Metabase.Find(doc, entry.Names);
				if (node == null)
					throw new DirectoryServicesCOMException("The system cannot find the path specified: " + entry.Path);
				node.ParentNode.RemoveChild(node);
				Metabase.Save(doc);
			}
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList children = new ArrayList();
			foreach (XmlNode child in _parent.ReadNode().ChildNodes)
			{
				XmlElement e = child as XmlElement;
				if (e != null && e.Name == "node")
					children.Add(new DirectoryEntry(_parent.Host, Child(e.GetAttribute("name")), e.GetAttribute("class"), false));
			}
			return children.GetEnumerator();
		}

		private string[] Child(string name)
		{
			string[] names = new string[_parent.Names.Length + 1];
			_parent.Names.CopyTo(names, 0);
			names[names.Length - 1] = name;
			return names;
		}
	}

	/// <summary>
	/// The properties of a metabase node, by name without case.
	/// </summary>
	public class PropertyCollection : IEnumerable
	{
		private readonly Dictionary<string, PropertyValueCollection> _items = new Dictionary<string, PropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

		internal Dictionary<string, PropertyValueCollection> Items
		{
			get { return _items; }
		}

		public PropertyValueCollection this[string propertyName]
		{
			get
			{
				PropertyValueCollection values;
				if (!_items.TryGetValue(propertyName, out values))
				{
					values = new PropertyValueCollection();
					_items[propertyName] = values;
				}
				return values;
			}
		}

		public ICollection PropertyNames
		{
			get { return new List<string>(_items.Keys); }
		}

		public bool Contains(string propertyName)
		{
			PropertyValueCollection values;
			return _items.TryGetValue(propertyName, out values) && values.Count > 0;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.Values.GetEnumerator();
		}
	}

	/// <summary>
	/// The values of one property.
	/// </summary>
	public class PropertyValueCollection : CollectionBase
	{
		/// <summary>
		/// Null when there is no value, the value when there is one, an array otherwise.
		/// Setting an array sets each of its items.
		/// </summary>
		public object Value
		{
			get
			{
				if (Count == 0)
					return null;
				if (Count == 1)
					return List[0];
				object[] values = new object[Count];
				List.CopyTo(values, 0);
				return values;
			}
			set
			{
				List.Clear();
				if (value == null)
					return;
				if (value is Array && !(value is byte[]))
					foreach (object item in (Array)value)
						List.Add(item);
				else
					List.Add(value);
			}
		}

		public object this[int index]
		{
			get { return List[index]; }
			set { List[index] = value; }
		}

		public int Add(object value)
		{
			return List.Add(value);
		}

		public void Remove(object value)
		{
			List.Remove(value);
		}

		public bool Contains(object value)
		{
			return List.Contains(value);
		}
	}

	public class DirectoryServicesCOMException : Runtime.InteropServices.COMException
	{
		/// <summary>
		/// Every failure in this stub carries the same fixed HRESULT, whatever its cause. The real
		/// exception carries the error code of the actual failure.
		/// </summary>
		public DirectoryServicesCOMException(string message) : base(message, unchecked((int)0x80070003))
		{
		}
	}
}
