// Stand-in for IIS's metabase: one XML file named by the environment variable IIS_METABASE,
// read and written by DirectoryEntry. A node is <node name="..." class="..."> with
// <property name="..."><value>...</value></property> children; a new file holds the web
// service node W3SVC and no site.
using System.IO;
using System.Xml;

namespace System.DirectoryServices
{
	internal static class Metabase
	{
		internal static readonly object Lock = new object();

		internal static string FileName
		{
			get
			{
				string file = Environment.GetEnvironmentVariable("IIS_METABASE");
				return string.IsNullOrEmpty(file) ? System.IO.Path.GetFullPath("metabase.xml") : file;
			}
		}

		internal static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(FileName))
				doc.Load(FileName);
			else
				doc.LoadXml("<metabase><node name=\"W3SVC\" class=\"IIsWebService\" /></metabase>");
			return doc;
		}

		internal static void Save(XmlDocument doc)
		{
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FileName));
			Directory.CreateDirectory(dir);
			doc.Save(FileName);
		}

		/// <summary>
		/// Finds the node at the given names below the root, names compared without case.
		/// </summary>
		internal static XmlElement Find(XmlDocument doc, string[] names)
		{
			XmlElement node = doc.DocumentElement;
			foreach (string name in names)
			{
				XmlElement next = null;
				foreach (XmlNode child in node.ChildNodes)
				{
					XmlElement e = child as XmlElement;
					if (e != null && e.Name == "node" && string.Equals(e.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
					{
						next = e;
						break;
					}
				}
				if (next == null)
					return null;
				node = next;
			}
			return node;
		}
	}
}
