// Stand-in for the maker's Win32 helper library: Windows access rights of folders, kept in an
// ACL file (acl.xml) beside the IIS metabase stand-in's file.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace ElektroPost.Win32.Security
{
	public enum AccessType
	{
		INVALID_PARAM,
		READ_ONLY,
		READ_WRITE,
		READ_UPDATE_WRITE,
		FULL_ACCESS
	}

	[Flags]
	public enum AceFlags
	{
		None = 0,
		ObjectInherit = 1,
		ContainerInherit = 2
	}

	public enum SE_OBJECT_TYPE
	{
		FILE = 1
	}

	[Flags]
	public enum SECURITY_INFORMATION
	{
		DACL_SECURITY_INFORMATION = 4,
		PROTECTED_DACL_SECURITY_INFORMATION = 0x20000000
	}

	/// <summary>
	/// An account or group, by its canonical name. A name that is no well-known group, web
	/// server account or local user does not resolve.
	/// </summary>
	public class Sid
	{
		public Sid(string name)
		{
			if (name == null || !Resolves(name))
				throw new ArgumentException("The account " + name + " could not be resolved.");
			CanonicalName = name;
		}

		public string CanonicalName { get; private set; }

		private static bool Resolves(string name)
		{
			foreach (Sid known in new Sid[] { Sids.Admins, Sids.World, Sids.Users })
				if (string.Equals(known.CanonicalName, name, StringComparison.OrdinalIgnoreCase))
					return true;
			string user = name.Substring(name.LastIndexOf('\\') + 1);
			if (user.StartsWith("IUSR_", StringComparison.OrdinalIgnoreCase) || user.StartsWith("IWAM_", StringComparison.OrdinalIgnoreCase))
				return true;
			if (File.Exists("/etc/passwd"))
				foreach (string line in File.ReadAllLines("/etc/passwd"))
					if (line.StartsWith(user + ":"))
						return true;
			return false;
		}

		internal Sid(string name, bool wellKnown)
		{
			CanonicalName = name;
		}

		public static bool operator ==(Sid a, Sid b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return ReferenceEquals(a, b);
			return string.Equals(a.CanonicalName, b.CanonicalName, StringComparison.OrdinalIgnoreCase);
		}

		public static bool operator !=(Sid a, Sid b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj as Sid;
		}

		public override int GetHashCode()
		{
			return CanonicalName.ToLowerInvariant().GetHashCode();
		}
	}

	/// <summary>
	/// The well-known groups.
	/// </summary>
	public static class Sids
	{
		public static readonly Sid Admins = new Sid(@"BUILTIN\Administrators", true);
		public static readonly Sid World = new Sid("Everyone", true);
		public static readonly Sid Users = new Sid(@"BUILTIN\Users", true);
	}

	public class Ace
	{
		public Ace(Sid sid, AccessType accessType, AceFlags flags)
		{
			Sid = sid;
			AccessType = accessType;
			Flags = flags;
		}

		public Sid Sid { get; private set; }

		public AccessType AccessType { get; private set; }

		public AceFlags Flags { get; private set; }
	}

	public class AceAccessAllowed : Ace
	{
		public AceAccessAllowed(Sid sid, AccessType accessType, AceFlags flags)
			: base(sid, accessType, flags)
		{
		}
	}

	/// <summary>
	/// The access rights of a folder.
	/// </summary>
	public class Dacl
	{
		private readonly ArrayList _aces = new ArrayList();

		public int AceCount
		{
			get { return _aces.Count; }
		}

		public Ace GetAce(int index)
		{
			return (Ace)_aces[index];
		}

		public void AddAce(Ace ace)
		{
			_aces.Add(ace);
		}

		public void RemoveAces(Sid sid)
		{
			for (int i = _aces.Count - 1; i >= 0; i--)
				if (GetAce(i).Sid == sid)
					_aces.RemoveAt(i);
		}
	}

	/// <summary>
	/// The security of a folder, read from and written to the ACL file.
	/// </summary>
	public class SecurityDescriptor : IDisposable
	{
		private Dacl _dacl = new Dacl();

		public Dacl Dacl
		{
			get { return _dacl; }
		}

		public static string AclFile
		{
			get
			{
				string metabase = Environment.GetEnvironmentVariable("IIS_METABASE");
				string dir = string.IsNullOrEmpty(metabase) ? Directory.GetCurrentDirectory() : Path.GetDirectoryName(Path.GetFullPath(metabase));
				return Path.Combine(dir, "acl.xml");
			}
		}

		public static SecurityDescriptor GetFileSecurity(string path)
		{
			if (!Directory.Exists(path) && !File.Exists(path))
				throw new FileNotFoundException("The file or folder " + path + " does not exist.", path);
			SecurityDescriptor descriptor = new SecurityDescriptor();
			// A path that has no entry in the ACL file gets an empty DACL here, whereas a Windows
			// folder read through the security API normally carries the entries it inherits from
			// its parent.
			XmlElement node = Find(Load(), path);
			if (node != null)
			{
				foreach (XmlElement ace in node.SelectNodes("ace"))
					descriptor._dacl.AddAce(new AceAccessAllowed(new Sid(ace.GetAttribute("sid"), true),
						(AccessType)Enum.Parse(typeof(AccessType), ace.GetAttribute("access")),
						(AceFlags)Enum.Parse(typeof(AceFlags), ace.GetAttribute("flags"))));
			}
			return descriptor;
		}

		public void SetDacl(Dacl dacl)
		{
			_dacl = dacl;
		}

		public void SetNamedSecurityInfo(string path, SE_OBJECT_TYPE type, SECURITY_INFORMATION information)
		{
			XmlDocument doc = Load();
			XmlElement node = Find(doc, path);
			if (node == null)
			{
				node = doc.CreateElement("path");
				node.SetAttribute("name", Normalize(path));
				doc.DocumentElement.AppendChild(node);
			}
			if ((information & SECURITY_INFORMATION.PROTECTED_DACL_SECURITY_INFORMATION) != 0)
				node.SetAttribute("protected", "true");
			if ((information & SECURITY_INFORMATION.DACL_SECURITY_INFORMATION) != 0)
			{
				node.RemoveAll();
				node.SetAttribute("name", Normalize(path));
				node.SetAttribute("protected", (information & SECURITY_INFORMATION.PROTECTED_DACL_SECURITY_INFORMATION) != 0 ? "true" : "false");
				for (int i = 0; i < _dacl.AceCount; i++)
				{
					XmlElement ace = (XmlElement)node.AppendChild(doc.CreateElement("ace"));
					ace.SetAttribute("sid", _dacl.GetAce(i).Sid.CanonicalName);
					ace.SetAttribute("access", _dacl.GetAce(i).AccessType.ToString());
					ace.SetAttribute("flags", _dacl.GetAce(i).Flags.ToString());
				}
			}
			// Only the ACL file changes, and the folder's access on disk stays as it was, whereas
			// Windows' SetNamedSecurityInfo applies the DACL to the object itself.
			doc.Save(AclFile);
		}

		public void Dispose()
		{
		}

		private static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(AclFile))
				doc.Load(AclFile);
			else
				doc.LoadXml("<acl />");
			return doc;
		}

		private static XmlElement Find(XmlDocument doc, string path)
		{
			string name = Normalize(path);
			foreach (XmlElement node in doc.DocumentElement.SelectNodes("path"))
				if (node.GetAttribute("name") == name)
					return node;
			return null;
		}

		private static string Normalize(string path)
		{
			return Path.GetFullPath(path.Replace('\\', '/')).TrimEnd('/');
		}
	}
}
