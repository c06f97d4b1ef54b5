/*
 * Tests the main form's site tree and the per-site configuration reader against a temporary
 * metabase. IntranetWithShop builds one site that holds the product, with one virtual directory
 * that holds it too; Find locates controls by name. One test checks how the form lists the site
 * and its children, and the other checks how app settings round-trip through web.config with
 * encryption switched on.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElektroPost.Win32.Metabase;
using FenveNix.Components;
using FenveNix.Forms;
using Xunit;

namespace FenveNix.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// A metabase with the site "Intranet" (instance 1) holding the product, and its virtual
		/// directory "shop".
		/// </summary>
		public static string IntranetWithShop(TempMetabase metabase)
		{
			string intranet = metabase.SiteFolder("intranet", true, "<add key=\"EPsSiteName\" value=\"Intranet\" /><add key=\"EPsConnection\" value=\"\" />");
			metabase.Site(1, "Intranet", intranet);
			IIsWebVirtualDir shop = new IIsWebServer(1).CreateRoot().CreateVirtualDirectory("shop");
			shop["Path"] = metabase.SiteFolder("shop", true);
			shop.Save();
			return intranet;
		}

		/// <summary>
		/// Controls.Find searches every descendant, and Single throws unless exactly one control
		/// has the name, so a missing or duplicated name fails the test.
		/// </summary>
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		[Fact]
		public void MainForm_ListsTheSitesOfTheMetabase_WithTheirEntities_AndACommandPerAccessKey()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				IntranetWithShop(metabase);
				// The form is built with the metabase folder as working folder, which is where
				// settings.xml must appear; the old folder is restored as soon as construction
				// ends.
				string workingFolder = Environment.CurrentDirectory;
				Environment.CurrentDirectory = metabase.Folder.Path;

				using (MainForm form = new MainForm())
				{
					Environment.CurrentDirectory = workingFolder;
					TreeNode site = Assert.Single(Find<TreeView>(form, "SiteTree").Nodes.Cast<TreeNode>());
					Assert.Equal("Intranet", site.Text);
					Assert.IsType<WebSite>(site.Tag);
					// Children come in a fixed order: the web.config entity, the Services node,
					// then each virtual directory.
					Assert.Equal(new[] { "web.config", "Services", "shop" }, site.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
					Assert.IsType<WebConfigEntity>(site.Nodes[0].Tag);
					Assert.IsType<VirtualDirectory>(site.Nodes[2].Tag);
					Assert.True(File.Exists(metabase.Folder.File("settings.xml")));
					// For each command, takes the character after '&', upper-cased: "&Start" gives
					// 'S'. Text without '&' gives IndexOf -1, so its first character is used.
					// Comparing with Distinct fails if two commands share a key.
					char[] accessKeys = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems.OfType<ToolStripMenuItem>().Select(c => char.ToUpper(c.Text[c.Text.IndexOf('&') + 1])).ToArray();
					Assert.Equal(accessKeys.Distinct(), accessKeys);
				}
			}
		}

		[Fact]
		public void SiteConfiguration_ReadsAppSettings_AndPersistsChangesEncrypted()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				string folder = IntranetWithShop(metabase);
				WebSite site = new WebSite(new IIsWebServer(1));
				SiteConfiguration config = SiteConfiguration.Load(site);
				Assert.Equal("Intranet", config["EPsSiteName"]);

				// With encryption on, the stored value must start with "~%~" and hide the plain
				// text, yet loading again must return "Server=db".
				config.IsSensitiveInformationEncrypted = true;
				config["EPsConnection"] = "Server=db";
				config.Persist();

				XmlDocument file = new XmlDocument();
				file.Load(Path.Combine(folder, "web.config"));
				string stored = file.SelectSingleNode("/configuration/appSettings/add[@key='EPsConnection']/@value").Value;
				Assert.StartsWith("~%~", stored);
				Assert.DoesNotContain("Server=db", stored);
				Assert.Equal("Server=db", SiteConfiguration.Load(site)["EPsConnection"]);
			}
		}
	}
}
