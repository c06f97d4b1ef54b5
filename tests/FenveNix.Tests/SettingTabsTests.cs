/*
 * Drives the main window's settings tabs end to end. SiteWindow installs a catalogue site into a
 * temporary metabase, splices the given provider markup into its web.config, opens MainForm and
 * selects the first site in the tree. Tests reach an input by tab title and key, set its
 * InputValue and fire the save menu item. They then reload web.config from disk with XPath to
 * check what was written. Dispose releases the form, the working folder and the metabase in the
 * reverse of the order the constructor created them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FenveNix.Components;
using FenveNix.Controls.InputControls;
using FenveNix.Controls.Tabs;
using FenveNix.Forms;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	/// <summary>
	/// The main window on site 1, installed from the catalogue's 4.61 version of stubs/Site, with
	/// the given virtual path providers in its web.config.
	/// </summary>
	public sealed class SiteWindow : IDisposable
	{
		/// <summary>
		/// Working folder created on the metabase folder's path for the window's lifetime; disposed
		/// after the form.
		/// </summary>
		private readonly WorkingFolder _working;

		public SiteWindow(string providers = "")
		{
			Metabase = new TempMetabase();
			Folder = WizardTests.InstallCatalogueSite(Metabase, "4.61.0.0");
			string config = Path.Combine(Folder, "web.config");
			// A plain text replace of the literal "<providers />", so a catalogue web.config that
			// writes the element any other way gets no providers inserted; with the default empty
			// string the element becomes an empty "<providers></providers>".
			File.WriteAllText(config, File.ReadAllText(config).Replace("<providers />", "<providers>" + providers + "</providers>"));
			_working = new WorkingFolder(Metabase.Folder.Path);
			Form = new MainForm();
			Form.Show();
			TreeView tree = Find<TreeView>(Form, "SiteTree");
			// Makes the first site in the tree the selected one before any test reads the tabs.
			tree.SelectedNode = tree.Nodes[0];
		}

		public TempMetabase Metabase { get; private set; }

		public string Folder { get; private set; }

		public MainForm Form { get; private set; }

		public Control Tab(string title)
		{
			// TabPages[title] looks the page up by key and gives null when no page matches, so a
			// wrong title fails here with a NullReferenceException; the page's first child control
			// is returned.
			return Find<TabControl>(Form, "SiteTabs").TabPages[title].Controls[0];
		}

		public ConfigInputControlBase Input(string tab, string key)
		{
			return Find<ConfigInputControlBase>(Tab(tab), key);
		}

		public void Save()
		{
			// Single() requires exactly one top-level menu item; the save item is then found by
			// control name among its drop-down items.
			Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems["SaveMenuItem"].PerformClick();
		}

		public XmlNode Node(string xpath)
		{
			// Loads web.config from disk on every call, so it sees what Save wrote rather than
			// anything the form holds.
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(Folder, "web.config"));
			XmlNamespaceManager ns = new XmlNamespaceManager(config.NameTable);
			// XPath 1.0 has no default namespace, so elements in the configuration section's
			// namespace must be matched with the epi prefix, as in /configuration/epi:episerver.
			ns.AddNamespace("epi", "http://EPiServer.Configuration.EPiServerSection");
			return config.SelectSingleNode(xpath, ns);
		}

		public string Config(string xpath)
		{
			// Meant for attribute paths; a path that matches nothing makes Node return null and
			// this throws.
			return Node(xpath).Value;
		}

		public void Dispose()
		{
			Form.Dispose();
			_working.Dispose();
			Metabase.Dispose();
		}
	}

	public class SettingTabsTests
	{
		[Fact]
		public void AppSettingsTab_ShowsTheKeysItLists_AndSavesAnEditedValue()
		{
			using (SiteWindow window = new SiteWindow())
			{
				// Keys are taken in control order, so the assertion below fixes both which
				// settings the Security tab shows and their order.
				string[] keys = window.Tab("Security").Controls.OfType<ConfigInputControlBase>().Select(c => c.Key).ToArray();
				Assert.Equal(new[] { "EPsRootDir", "EPsAdminDir", "EPsEditDir", "EPsUploadDir", "EPnAdminHttpPort", "EPnEditHttpPort", "EPfEncryptSensitiveInformation", "EPfValidateFormFields", "EPsSafeHtmlTags" }, keys);

				window.Input("Security", "EPsUploadDir").InputValue = "files";
				window.Save();

				Assert.Equal("files", window.Config("/configuration/appSettings/add[@key='EPsUploadDir']/@value"));
			}
		}

		[Fact]
		public void ConfigurationSectionTab_ShowsItsTabsSettings_AndSavesOne_KeepingTheRestOfTheFile()
		{
			// A provider entry that no tab edits, added so the test can check that saving leaves
			// it in the file.
			using (SiteWindow window = new SiteWindow("<add name=\"Documents\" virtualPath=\"~/Documents/\" type=\"EPiServer.Web.Hosting.VirtualPathVersioningProvider,EPiServer\" />"))
			{
				Assert.Equal(new[] { "SiteUrl", "UIUrl", "SiteDisplayName" }, window.Tab("Site").Controls.OfType<ConfigInputControlBase>().Select(c => c.Key).ToArray());
				Assert.Equal("12:00:00", window.Input("Cache", "PageCacheSlidingExpiration").InputValue);

				window.Input("Cache", "PageCacheSlidingExpiration").InputValue = "01:30:00";
				window.Save();

				// The edited value is written as the pageCacheSlidingExpiration attribute of
				// siteSettings inside the namespaced section.
				Assert.Equal("01:30:00", window.Config("/configuration/epi:episerver/epi:sites/epi:site/epi:siteSettings/@pageCacheSlidingExpiration"));
				Assert.Equal("Site", window.Config("/configuration/appSettings/add[@key='EPsSiteName']/@value"));
				Assert.Equal("~/Documents/", window.Config("/configuration/epi:episerver/epi:virtualPath/epi:providers/epi:add[@name='Documents']/@virtualPath"));
				Assert.Contains("Database=EPiServer", window.Config("/configuration/connectionStrings/add[@name='EPiServerDB']/@connectionString"));

				// A site bound with no host header serves every host its settings name.
				string config = Path.Combine(window.Folder, "web.config");
				// Swaps the wildcard name for one host, then clears the IIS host header below, so
				// ":80:" binds port 80 for any host.
				File.WriteAllText(config, File.ReadAllText(config).Replace("<add name=\"*\" />", "<add name=\"www.example.com\" />"));
				System.DirectoryServices.DirectoryEntry server = new System.DirectoryServices.DirectoryEntry("IIS://localhost/W3SVC/1");
				server.Properties["ServerBindings"].Value = ":80:";
				server.CommitChanges();
				// A new WebSite built from instance 1 must still find the site's settings after
				// the binding change.
				WebSite site = new WebSite(new ElektroPost.Win32.Metabase.IIsWebServer(1));
				site.LoadConfiguration();
				Assert.NotNull(site.Config.Settings);
			}
		}

		[Fact]
		public void ConnectionStringsTab_SavesAConnectionString()
		{
			using (SiteWindow window = new SiteWindow())
			{
				window.Input("Connection strings", "EPiServerDB").InputValue = "Data Source=db;Database=Site;";
				window.Save();

				Assert.Equal("Data Source=db;Database=Site;", window.Config("/configuration/connectionStrings/add[@name='EPiServerDB']/@connectionString"));
			}
		}

		[Fact]
		public void Inputs_RefuseValuesTheyCannotConvert_AndNothingIsWritten()
		{
			using (SiteWindow window = new SiteWindow())
			{
				// Three inputs paired by index with a value each must reject: a colour name, a
				// relative URL and a string that is not a time.
				ConfigInputControlBase[] inputs = { window.Input("Editor", "UIHighlightColor"), window.Input("Site", "UIUrl"), window.Input("Cache", "PageCacheSlidingExpiration") };
				string[] values = { "NoSuchColour", "ui/", "soon" };

				for (int i = 0; i < inputs.Length; i++)
				{
					inputs[i].InputValue = values[i];
					// Each rejection appears in the control's error tooltip, which quotes the
					// refused value.
					Assert.Contains(values[i], inputs[i].LoadSaveErrorTooltipText);
				}
				window.Save();

				// local-name() matches siteSettings without a namespace manager.
				XmlNode settings = window.Node("//*[local-name()='siteSettings']");
				// After saving with refused inputs, siteSettings still has exactly its three
				// original attributes, in order, and the UI URL keeps its absolute value.
				Assert.Equal(new[] { "siteUrl", "uiUrl", "siteDisplayName" }, settings.Attributes.Cast<XmlAttribute>().Select(a => a.Name).ToArray());
				Assert.Equal("http://localhost/ui/", settings.Attributes["uiUrl"].Value);
			}
		}
	}
}
