/*
 * Installer step that configures an IIS site from an XML description and then writes the results.
 * ConfigureWebSite loads the XML file and fills its placeholders with site, account and group
 * values. It then sends each application element's children through ProcessConfigNodes to three
 * handlers: metabase properties (ApplyDirectoryNode), folder DACLs under DestinationDir
 * (ApplyFileAccess) and an XML config file merge (MergeXmlConfig). Progress text goes through
 * LogMessage to both the InfoLogged event and the installer Context.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using ElektroPost.Win32.Metabase;
using ElektroPost.Win32.Security;

namespace EPiServer.Install.Win32SystemSetup
{
	public class SystemSetupInstaller : Installer
	{
		/// <summary>
		/// Paths set once by the constructor; RootDirectory is either null or a non-empty string,
		/// so later code only has to test for null.
		/// </summary>
		internal string SourceFileName,DestinationDir,RootDirectory;
		internal int SiteInstance;
		/// <summary>
		/// Backing delegate for InfoLogged; add and remove are Synchronized, so they lock on this
		/// instance.
		/// </summary>
		internal EventHandler infoLogged;
		public event EventHandler InfoLogged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{infoLogged+=value;}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{infoLogged-=value;}
		}
		public SystemSetupInstaller(string fileName,string destinationDir,int siteInstance,string rootDir)
		{
			SourceFileName=fileName;
			DestinationDir=destinationDir;
			SiteInstance=siteInstance;
			// A null or empty rootDir leaves RootDirectory at its default of null. Otherwise every
			// occurrence of one decoded string is replaced by another.
			if(rootDir!=null && rootDir!=string.Empty)
				RootDirectory=rootDir.Replace(StringDecoder.DecodeString("ᒘ"),StringDecoder.DecodeString(""));
			// The replacement can leave an empty string, which is turned back into null.
			if(RootDirectory==string.Empty)
				RootDirectory=null;
			// Substring drops exactly one trailing character, so only a single trailing occurrence
			// is removed.
			if(DestinationDir.EndsWith(StringDecoder.DecodeString("ᓅ")))
				DestinationDir=DestinationDir.Substring(0,DestinationDir.Length-1);
		}
		public void Install()
		{
			// Creates the site root, plus RootDirectory under it if set, before any XML-driven
			// changes. ApplyDirectoryNode later opens its own server and root objects for each
			// call.
			IIsWebServer server=new IIsWebServer(SiteInstance);
			IIsWebVirtualDir root=server.CreateRoot();
			if(RootDirectory!=null)
				root.CreateDirectory(RootDirectory);
			ConfigureWebSite(server,root);
		}
		public override void Install(IDictionary savedState)
		{
			// Base installer work runs first, then the site configuration.
			base.Install(savedState);
			Install();
		}
		internal void LogMessage(string format,params object[] args)
		{
			// The formatted text is passed as the event's sender with EventArgs.Empty. The message
			// is dropped if there are no handlers and no Context.
			if(infoLogged!=null)
				infoLogged(string.Format(format,args),EventArgs.Empty);
			if(Context!=null)
				Context.LogMessage(string.Format(format,args));
		}
		internal void ConfigureWebSite(IIsWebServer server,IIsWebDirectory siteBase)
		{
			XmlDocument doc=new XmlDocument();
			// With XmlResolver set to null, no external resources are resolved while loading.
			doc.XmlResolver=null;
			doc.Load(SourceFileName);
			// With no RootDirectory this is the decoded separator alone. Otherwise RootDirectory
			// is wrapped in that separator on both sides.
			string siteFolderPath=(RootDirectory==null) ? StringDecoder.DecodeString("ᒘ") : StringDecoder.DecodeString("ᒘ") + RootDirectory + StringDecoder.DecodeString("ᒘ");
			// All placeholders are substituted before any section is processed, so every later
			// handler sees the real values.
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒻᓘᓘᓝᒭᓒᓛᓦ"),siteFolderPath);
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒲᒾᒼᒻᓦ"),server.IUsrAccount);
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒲᓀᒪᒶᓦ"),server.IWamAccount);
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒪᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓘᓛᓜᓦ"),Sids.Admins.CanonicalName);
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒮᓟᓎᓛᓢᓘᓗᓎᓦ"),Sids.World.CanonicalName);
			ReplaceAttributeValues(doc,StringDecoder.DecodeString("ᓤᒾᓜᓎᓛᓜᓦ"),Sids.Users.CanonicalName);

			// The document must contain this node; otherwise metabaseNode is null and the foreach
			// throws NullReferenceException.
			XmlNode metabaseNode=doc.DocumentElement.SelectSingleNode(StringDecoder.DecodeString("ᓜᓎᓝᓞᓙ"));
			foreach(XmlNode appNode in metabaseNode.ChildNodes)
			{
				//ignore #whitespaces
				if(appNode.NodeType!=XmlNodeType.Element)
					continue;
				if(appNode.Name!=StringDecoder.DecodeString("ᓕᓘᓌᓊᓝᓒᓘᓗ"))
					continue;
				// A missing path attribute gives an empty appPath, which the handlers treat as the
				// site or root level.
				string appPath=(appNode.Attributes[StringDecoder.DecodeString("ᓙᓊᓝᓑ")]==null) ? string.Empty : appNode.Attributes[StringDecoder.DecodeString("ᓙᓊᓝᓑ")].Value;
				ProcessConfigNodes(appPath,appNode.ChildNodes);
			}
		}
		internal void ReplaceAttributeValues(XmlDocument doc,string placeHolder,string newValue)
		{
			// Both queries build their XPath around the placeholder text. Every attribute of a
			// matched node, not only the one that matched, has all occurrences of the placeholder
			// replaced.
			XmlNodeList xnlist=doc.SelectNodes(StringDecoder.DecodeString("ᒗᒘᒘᒓᓄᓌᓘᓗᓝᓊᓒᓗᓜᒑᒩᓟᓊᓕᓞᓎᒕᒉᒐ") + placeHolder + StringDecoder.DecodeString("ᒐᒒᓆ"));
			foreach(XmlNode node in xnlist)
				foreach(XmlAttribute attr in node.Attributes)
					attr.Value=attr.Value.Replace(placeHolder,newValue);
			
			XmlNodeList xnlist2=doc.SelectNodes(StringDecoder.DecodeString("ᒗᒘᒘᒓᓄᓌᓘᓗᓝᓊᓒᓗᓜᒑᒩᓗᓊᓖᓎᒕᒉᒐ") + placeHolder + StringDecoder.DecodeString("ᒐᒒᓆ"));
			foreach(XmlNode node in xnlist2)
				foreach(XmlAttribute attr in node.Attributes)
					attr.Value=attr.Value.Replace(placeHolder,newValue);
		}

		internal void ProcessConfigNodes(string appPath,XmlNodeList children)
		{
			// Only the log text depends on whether appPath is empty.
			if(appPath!=string.Empty)
				LogMessage(StringDecoder.DecodeString("ᒦᒦᒦᒉᒬᓘᓗᓏᓒᓐᓞᓛᓒᓗᓐᒉᓕᓘᓌᓊᓝᓒᓘᓗᒉᒋᓤᒙᓦᒋᒉᒦᒦᒦ"),appPath);
			else
				LogMessage(StringDecoder.DecodeString("ᒦᒦᒦᒉᒬᓘᓗᓏᓒᓐᓞᓛᓒᓗᓐᒉᓛᓘᓘᓝᒉᓕᓘᓌᓊᓝᓒᓘᓗᒉᒦᒦᒦ"),appPath);
			// Children run in document order. Each element goes to at most one handler, because
			// the three names differ, and unknown names are ignored.
			foreach(XmlNode node in children)
			{
				//ignore #whitespaces
				if(node.NodeType!=XmlNodeType.Element)
					continue;
				if(node.LocalName==StringDecoder.DecodeString("ᓖᓎᓝᓊᓋᓊᓜᓎ"))
					ApplyDirectoryNode(appPath,node);
				if(node.LocalName==StringDecoder.DecodeString("ᓊᓌᓕ"))
					ApplyFileAccess(node,appPath);
				if(node.LocalName==StringDecoder.DecodeString("ᓠᓎᓋᒗᓌᓘᓗᓏᓒᓐ"))
					MergeXmlConfig(appPath,node);
			}
		}

		internal void ApplyDirectoryNode(string appPath,XmlNode directoryNode)
		{
			IIsWebServer server=new IIsWebServer(SiteInstance);
			IIsWebDirectory root=server.CreateRoot();
			// RootDirectory is applied unless it equals the decoded separator constant.
			if(RootDirectory!=null && RootDirectory!=StringDecoder.DecodeString("ᒘ"))
				root=root.CreateDirectory(RootDirectory);
			if(appPath!=string.Empty && appPath!=StringDecoder.DecodeString("ᒘ"))
			{
				// The flag is false when the attribute is missing. Otherwise bool.Parse accepts
				// only true or false in any case and throws FormatException on anything else.
				root=root.CreateDirectory(appPath,(directoryNode.Attributes[StringDecoder.DecodeString("ᓒᓗᓑᓎᓛᓒᓝ")]!=null && bool.Parse(directoryNode.Attributes[StringDecoder.DecodeString("ᓒᓗᓑᓎᓛᓒᓝ")].Value)));
			}
			foreach(XmlNode node in directoryNode.ChildNodes)
			{
				//ignore #whitespaces
				if(node.NodeType!=XmlNodeType.Element)
					continue;
				if(node.LocalName==StringDecoder.DecodeString("ᓜᓎᓝ"))
				{
					LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒲᒲᒼᒉᓖᓎᓝᓊᓋᓊᓜᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒋᓤᒙᓦᒋᒉᓝᓘᒉᓟᓊᓕᓞᓎᒉᒋᓤᒚᓦᒋ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value,node.Attributes[StringDecoder.DecodeString("ᓟᓊᓕᓞᓎ")].Value);
					// A plain element assigns one named metabase property directly.
					root[node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value]=node.Attributes[StringDecoder.DecodeString("ᓟᓊᓕᓞᓎ")].Value;
				}
				if(node.LocalName==StringDecoder.DecodeString("ᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗ"))
				{
					foreach(XmlNode location in node.ChildNodes)
					{
						//ignore #whitespaces
						if(location.NodeType!=XmlNodeType.Element)
							continue;
						bool bSet=false;
						// The key comes from the collection element, and each child supplies an
						// entry prefix from its own name attribute.
						string key=node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value;
						string appl=location.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value;
						// Count is read again on each pass, which keeps the loop in bounds after a
						// removal.
						for(int i=0;i<root.Property[key].Count;i++)
						{
							// Entries match on the prefix plus a decoded separator, so one name
							// does not match a longer name that merely starts with it.
							if(root.Property[key][i].ToString().StartsWith(appl+StringDecoder.DecodeString("ᒕ")))
							{
								if(location.LocalName==StringDecoder.DecodeString("ᓜᓎᓝ"))
								{
									string value=appl+StringDecoder.DecodeString("ᒕ")+location.Attributes[StringDecoder.DecodeString("ᓟᓊᓕᓞᓎ")].Value;
									LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒲᒲᒼᒉᓖᓎᓝᓊᓋᓊᓜᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᒋᓤᒙᓦᒋᒉᓒᓗᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒉᒋᓤᒚᓦᒋᒉᓝᓘᒉᓟᓊᓕᓞᓎᒉᒋᓤᒛᓦᒋ"),appl,key,value);
									root.Property[key][i]=value;
								}
								if(location.LocalName==StringDecoder.DecodeString("ᓛᓎᓖᓘᓟᓎ"))
								{
									root.Property[key].Remove(root.Property[key][i]);
									// The next entry has moved into this index.
									i--;
									LogMessage(StringDecoder.DecodeString("ᒻᓎᓖᓘᓟᓒᓗᓐᒉᓟᓊᓕᓞᓎᒉᒋᓤᒙᓦᒋᒉᓏᓛᓘᓖᒉᒲᒲᒼᒉᓖᓎᓝᓊᓋᓊᓜᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒉᒋᓤᒚᓦᒋ"),appl,key);
								}
								// Any prefix match counts, even for element kinds that neither
								// rewrite nor remove, and stops the append below.
								bSet=true;
							}
						}
						// An unmatched entry is appended for every element kind except the
						// removing one.
						if(!bSet && location.LocalName!=StringDecoder.DecodeString("ᓛᓎᓖᓘᓟᓎ"))
						{
							string value=appl+StringDecoder.DecodeString("ᒕ")+location.Attributes[StringDecoder.DecodeString("ᓟᓊᓕᓞᓎ")].Value;
							LogMessage(StringDecoder.DecodeString("ᒪᓍᓍᓒᓗᓐᒉᓟᓊᓕᓞᓎᒉᒋᓤᒙᓦᒋᒉᓝᓘᒉᒲᒲᒼᒉᓖᓎᓝᓊᓋᓊᓜᓎᒉᓌᓘᓕᓕᓎᓌᓝᓒᓘᓗᒉᒋᓤᒚᓦᒋ"),value,key);
							root.Property[key].Add(value);
						}
					}
				}
			}
			// All property changes for this directory element are saved together here.
			root.Save();
		}

		internal void ApplyFileAccess(XmlNode mainNode,string folderPath)
		{
			// With an empty folderPath, Path.Combine yields DestinationDir itself. A rooted
			// folderPath replaces DestinationDir.
			folderPath=Path.Combine(DestinationDir,folderPath);
			SecurityDescriptor sec=SecurityDescriptor.GetFileSecurity(folderPath);
			// The finally block disposes the descriptor even when an unknown access value throws
			// partway through the children.
			try
			{
				Dacl dacl=sec.Dacl;
				foreach(XmlNode node in mainNode.ChildNodes)
				{
					//ignore #whitespaces
					if(node.NodeType!=XmlNodeType.Element)
						continue;

					Sid sid;
					try
					{
						sid=new Sid(node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
					}
					catch
					{
						// An unresolvable name is logged and skipped without touching the DACL.
						LogMessage(StringDecoder.DecodeString("ᒾᓜᓎᓛᒘᓐᓛᓘᓞᓙᒉᒋᓤᒙᓦᒋᒉᓠᓊᓜᒉᓗᓘᓝᒉᓏᓘᓞᓗᓍ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
						continue;
					}

					AccessType accessType=AccessType.INVALID_PARAM;
					bool bExists=false;
					for(int i=0;i<dacl.AceCount;i++)
					{
						// For every element kind except one, existing ACEs for the SID are removed
						// before any new grant, so the grant replaces earlier rights.
						if(dacl.GetAce(i).Sid==sid)
						{
							if(node.LocalName!=StringDecoder.DecodeString("ᓊᓍᓍ"))
								dacl.RemoveAces(sid);
							bExists=true;
							break;
						}
					}
					if(bExists)
					{
						// That one kind grants only when the SID has no ACE yet and leaves
						// existing rights as they are.
						if(node.LocalName==StringDecoder.DecodeString("ᓊᓍᓍ"))
							continue;
					}
					// Elements of other kinds only remove, since they add no ACE.
					if(node.LocalName==StringDecoder.DecodeString("ᓜᓎᓝ") || node.LocalName==StringDecoder.DecodeString("ᓊᓍᓍ"))
					{
						// The value is lowercased, so matching against the four levels ignores
						// case.
						string security=node.Attributes[StringDecoder.DecodeString("ᓟᓊᓕᓞᓎ")].Value.ToLower();
						if(security==StringDecoder.DecodeString("ᓛᓎᓊᓍ"))
						{
							accessType=AccessType.READ_ONLY;
							LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒷᒽᒯᒼᒉᓊᓌᓌᓎᓜᓜᒉᓛᓒᓐᓑᓝᓜᒉᒻᓎᓊᓍᒉᓏᓘᓛᒉᒋᓤᒙᓦᒋ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
						}
						else if(security==StringDecoder.DecodeString("ᓠᓛᓒᓝᓎ"))
						{
							accessType=AccessType.READ_WRITE;
							LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒷᒽᒯᒼᒉᓊᓌᓌᓎᓜᓜᒉᓛᓒᓐᓑᓝᓜᒉᓀᓛᓒᓝᓎᒉᓏᓘᓛᒉᒋᓤᒙᓦᒋ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
						}
						else if(security==StringDecoder.DecodeString("ᓌᓑᓊᓗᓐᓎ"))
						{
							accessType=AccessType.READ_UPDATE_WRITE;
							LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒷᒽᒯᒼᒉᓊᓌᓌᓎᓜᓜᒉᓛᓒᓐᓑᓝᓜᒉᒬᓑᓊᓗᓐᓎᒉᓏᓘᓛᒉᒋᓤᒙᓦᒋ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
						}
						else if(security==StringDecoder.DecodeString("ᓊᓕᓕ"))
						{
							accessType=AccessType.FULL_ACCESS;
							LogMessage(StringDecoder.DecodeString("ᒼᓎᓝᓝᓒᓗᓐᒉᒷᒽᒯᒼᒉᓊᓌᓌᓎᓜᓜᒉᓛᓒᓐᓑᓝᓜᒉᒪᓕᓕᒉᓏᓘᓛᒉᒋᓤᒙᓦᒋ"),node.Attributes[StringDecoder.DecodeString("ᓗᓊᓖᓎ")].Value);
						}
						else
							throw new Exception(StringDecoder.DecodeString("ᒾᓗᓔᓗᓘᓠᓗᒉᓊᓌᓌᓎᓜᓜᒉ")+node.Attributes[StringDecoder.DecodeString("ᓊᓌᓌᓎᓜᓜ")].Value);
						// Object and container inherit flags make the grant apply to files and
						// subfolders below the folder.
						AceAccessAllowed access=new AceAccessAllowed(sid,accessType,AceFlags.ObjectInherit | AceFlags.ContainerInherit);
						dacl.AddAce(access);
					}
					sec.SetDacl(dacl);
					// The DACL is written once per handled element and marked protected, so ACEs
					// from parent folders are not inherited. An exception on a later element
					// leaves the earlier writes in place.
					sec.SetNamedSecurityInfo(folderPath, SE_OBJECT_TYPE.FILE, SECURITY_INFORMATION.PROTECTED_DACL_SECURITY_INFORMATION | SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
				}
			}
			finally
			{
				sec.Dispose();
			}
		}
		/// <summary>
		/// filePath is the application path passed from ProcessConfigNodes. The config file is
		/// re-read and saved on every call, so several merge sections build on one another.
		/// </summary>
		internal void MergeXmlConfig(string filePath,XmlNode mainNode)
		{
			XmlMerge updater=new XmlMerge();
			XmlDocument doc=new XmlDocument();
			doc.XmlResolver=null;
			LogMessage(StringDecoder.DecodeString("ᒶᓎᓛᓐᓒᓗᓐᒉᓠᓎᓋᒗᓌᓘᓗᓏᓒᓐᒉᓜᓎᓝᓝᓒᓗᓐᓜ"));
			doc.Load(Path.Combine(DestinationDir,StringDecoder.DecodeString("ᓠᓎᓋᒗᓌᓘᓗᓏᓒᓐ")));
			if(filePath==null || filePath==string.Empty)
				updater.MergeNodesRecursive(mainNode.ChildNodes,doc.DocumentElement,StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"));
			else
			{
				// Finds the location element whose path attribute equals filePath.
				string pathMatch=StringDecoder.DecodeString("ᓕᓘᓌᓊᓝᓒᓘᓗᓄᒩᓙᓊᓝᓑᒦᒋ") +filePath +StringDecoder.DecodeString("ᒋᓆ");
				XmlNode settingsRoot=doc.DocumentElement.SelectSingleNode(pathMatch);
				// A missing location element is appended at the end of the document element, with
				// its path attribute set, before merging.
				if(settingsRoot==null)
				{
					//add new
					XmlAttribute nameAttr=null;
					XmlElement root=doc.DocumentElement;
					settingsRoot=root.AppendChild(doc.CreateElement(StringDecoder.DecodeString("ᓕᓘᓌᓊᓝᓒᓘᓗ")));
					nameAttr=settingsRoot.Attributes.Append(doc.CreateAttribute(StringDecoder.DecodeString("ᓙᓊᓝᓑ")));
					nameAttr.Value=filePath;
				}
				// The nested case passes the base path extended by pathMatch, whereas the root
				// case passes the base path alone.
				updater.MergeNodesRecursive(mainNode.ChildNodes,settingsRoot,StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘ")+pathMatch);
			}
			doc.Save(Path.Combine(DestinationDir,StringDecoder.DecodeString("ᓠᓎᓋᒗᓌᓘᓗᓏᓒᓐ")));
		}
	}
}
