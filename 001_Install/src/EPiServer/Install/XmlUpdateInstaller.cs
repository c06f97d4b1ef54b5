/*
 * Merges selected sections of an XML update file into an existing XML file as one step of a
 * System.Configuration.Install installation. The constructor derives the target path from the
 * update file's name. Install loads the target twice, merging into one copy and leaving the other
 * untouched, and saves only if some section was merged. Rollback writes the untouched copy back
 * when Changed is set.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Xml;

namespace EPiServer.Install
{
	public class XmlUpdateInstaller : Installer
	{
		internal string SourceFile;
		internal string TargetFile;
		internal bool	Changed = false;
		internal XmlDocument TargetDocument = new XmlDocument();

		public XmlUpdateInstaller(string sourceFile, string destinationFile)
		{
			SourceFile = sourceFile;
			// Strips the last eight characters, so the destination name is expected to end in
			// ".updated"; for example, "web.config.updated" gives "web.config".
			TargetFile = destinationFile.Substring(0, destinationFile.Length - ".updated".Length);
		}


		public override void Install(IDictionary savedState)
		{
			base.Install (savedState);

			if (!File.Exists(TargetFile))
			{
				Context.LogMessage(string.Format("Failed to update '{0}' file, does not exist", TargetFile));
				return;
			}

			XmlDocument destination = new XmlDocument();
			destination.Load(TargetFile);
			
			// This unmodified copy is what Rollback saves back over the target.
			TargetDocument.Load(TargetFile);
			
			XmlDocument source = new XmlDocument();
			source.Load(SourceFile);
            
			MergeDocuments(destination, source);
            
			if (Changed)
			{
				Context.LogMessage(string.Format("File '{0}' has been updated.", TargetFile));
				destination.Save(TargetFile);
			}
			else
			{
				Context.LogMessage(string.Format("File '{0}' was already up to date.", TargetFile));
			}

			destination = null;
		}

		internal void MergeDocuments(XmlDocument destination, XmlDocument source)
		{
			XmlMerge merger = new XmlMerge();
			merger.IdentityAttributes.Add("key");
			merger.IdentityAttributes.Add("name");
			merger.IdentityAttributes.Add("path");			
			
			// Only direct children of the update file's root that have children of their own are
			// used. Each must be named create-missing or min-diff; other names are ignored.
			foreach (XmlNode node in source.DocumentElement.ChildNodes)
			{
				if (!node.HasChildNodes)
					continue;
				if (node.Attributes["framework-version"] != null)
				{
					System.Version mineVersion = new System.Version(node.Attributes["framework-version"].Value);
                    System.Version frameworkVersion = null;
                    try
                    {
                        frameworkVersion = ElektroPost.Win32.FrameworkInterop.GetLatestFrameworkVersion();
                    }
                    catch (Exception ex)
                    {
                        Context.LogMessage(string.Format("Failed to get framework version using the ElektroPost lib (ElektroPost.Win32.FrameworkInterop), '{0}'. An alternate option is used if available.", ex.Message));
                        frameworkVersion = ElektroPost.Win32.FrameworkInterop.FrameworkVersion;
                    }
                    
					// A section whose framework-version is newer than the installed framework is
					// skipped; for example, 2.0 is skipped when 1.1 is installed.
					if (mineVersion > frameworkVersion)
						continue;
				}

				if (node.LocalName == "create-missing")
				{
					// create-missing merges with SkipExisting on, and min-diff merges with it off.
					// Changed is set once any section is merged, whether or not the file content
					// actually differs.
					merger.SkipExisting = true;
					merger.MergeNodesRecursive(node.ChildNodes, destination.DocumentElement, "");
					Changed = true;
				}
				else if (node.LocalName == "min-diff")
				{
					merger.SkipExisting = false;
					merger.MergeNodesRecursive(node.ChildNodes, destination.DocumentElement, "");
					Changed = true;
				}

			}
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit (savedState);
		}

		public override void Rollback(IDictionary savedState)
		{
			base.Rollback (savedState);
			
			if (Changed)
				TargetDocument.Save(TargetFile);
		}
	}
}
