/*
 * Looks in an RSS feed for a newer release of the running program and offers to open its download
 * page. The feed address comes from the ProgramUpdateFeedUrl app setting or a built-in default.
 * Each item whose title starts with "EPiServer Manager" is parsed for a version, and the highest
 * one above the assembly's own version wins. The startup flag only silences the "already latest"
 * message.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace FenveNix.Components
{
	/// <summary>
	/// Check if EPiServer Manager is updated
	/// </summary>
	public class ProgramUpdate
	{
		public ProgramUpdate()
		{}
		
		
		public static void CheckForUpdate()
		{
			CheckForUpdate(false);
		}
		
		public static void CheckForUpdate(bool isStartupCheck)
		{
			// Check for updated version of installer
			Version thisVersion = Assembly.GetExecutingAssembly().GetName().Version;
			
			XmlNode latestItemNode = null;
			bool newVersion = false;
			string policyUrl = null;
			
			WebClient wc = null;
			Stream resultStream = null;
			try
			{
				wc = new WebClient();
				resultStream = wc.OpenRead(System.Configuration.ConfigurationManager.AppSettings["ProgramUpdateFeedUrl"] ?? "http://updates.example/LatestVersionsRSS");
				
				XmlDocument xml = new XmlDocument();
				xml.Load(resultStream);
				// The trailing "/.." selects the item element that owns each matching title, so
				// link and title can be read from it.
				XmlNodeList itemNodeList = xml.SelectNodes(@"/rss/channel/item/title[starts-with(text(),'EPiServer Manager')]/..");
				
				foreach (XmlNode itemNode in itemNodeList)
				{
					Version itemVersion = GetVersion(itemNode);
					// thisVersion acts as a running maximum. Running 1.2 against items 1.5 and
					// 1.3, in any order, ends at 1.5 with that item's link.
					if (thisVersion == null || thisVersion < itemVersion)
					{
						thisVersion = itemVersion;
						latestItemNode = itemNode;
						policyUrl = itemNode.SelectSingleNode("link").InnerText;
						newVersion = true;
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure to fetch or parse the feed is reported, even on a startup check, and
				// ends the method.
				ApplicationInfo.ShowError("Cannot check for update: " + ex.Message);
				return;
			}
			finally
			{
				if (resultStream != null)
					resultStream.Close();
			}
			
			if (newVersion)
			{
				if (ApplicationInfo.ShowOkCancel(string.Format("New version of EPiServer Manager available (v{0}).\n\nClick Ok to go to the download page", ApplicationInfo.FormatVersion(thisVersion))) == DialogResult.OK)
				{
					// Only web addresses are opened
					Uri policyUri;
					// Only absolute http or https links are started.
					if (Uri.TryCreate(policyUrl, UriKind.Absolute, out policyUri) &&
						(policyUri.Scheme == Uri.UriSchemeHttp || policyUri.Scheme == Uri.UriSchemeHttps))
					{
						// Click ok now - open ie to the policy/page url
						ProcessStartInfo processStartInfo = new ProcessStartInfo(policyUri.AbsoluteUri);
						processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
						Process.Start(processStartInfo);
					}
				}
			}
			else if (! isStartupCheck)
			{
				ApplicationInfo.ShowMsg(string.Format("No new update available - you are running the latest version of EPiServer Manager (v{0}).", ApplicationInfo.FormatVersion(thisVersion)));
			}
		}
		
		private static Version GetVersion(XmlNode itemNode)
		{
			try
			{
				XmlNode titleNode = itemNode.SelectSingleNode("title");
				// The first run of digits and dots in the title becomes the version, e.g.
				// "EPiServer Manager 2.1.3" gives 2.1.3. If there is no such run or it cannot be
				// parsed, the result is 0.0, which never counts as newer.
				return new Version(Regex.Match(titleNode.InnerText, "[0-9.]+").Value);
			}
			catch {}
			return new Version();
		}
	}
}
