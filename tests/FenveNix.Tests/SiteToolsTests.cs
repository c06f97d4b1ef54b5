/*
 * Exercises three site menu commands against a temporary IIS metabase: validation of the 404
 * redirect, the security check across several sites, and uninstall. Command clicks a drop-down
 * item of the single top-level menu by name. MessageBoxAnswerer is given the button names to
 * answer with, and tests count the captions it recorded. EditConfig rewrites one web.config value
 * in place, so catalogue sites installed from the same files can differ before a command runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElektroPost.Win32.Metabase;
using FenveNix.Components;
using FenveNix.Components.SecurityChecking.SecurityChecks;
using FenveNix.Forms;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	public class SiteToolsTests
	{
		private static void Command(MainForm form, string item)
		{
			form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems[item].PerformClick();
		}

		private static void EditConfig(string folder, string xpath, string value)
		{
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(folder, "web.config"));
			// SelectSingleNode gives null for a path that does not match, so a wrong xpath throws
			// here; these paths use no namespaces.
			config.SelectSingleNode(xpath).Value = value;
			config.Save(Path.Combine(folder, "web.config"));
		}

		[Fact]
		public void Validation_ReportsAWrong404Redirect_AndRepairsItInTheMetabase()
		{
			using (SiteWindow window = new SiteWindow())
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("Yes", "OK"))
			{
				IIsWebVirtualDir root = new IIsWebServer(1).CreateRoot();
				// Sets the root's custom errors so 404 is served from a static file, which
				// validation must report.
				root.Property["HttpErrors"].Value = new object[] { "403,*,FILE,/errors/403.htm", "404,*,FILE,/errors/404.htm" };
				root.Save();

				// Validation is run directly first to check its report, without the window and
				// before anything is repaired.
				ArrayList analysis = new SiteValidation(new WebSite(new IIsWebServer(1))).Validate(false, true);
				Assert.Equal("Incorrect HTTP Error 404 redirect in IIS (currently FILE: /errors/404.htm)", Assert.Single(analysis));
				// The direct run leaves the metabase unchanged; only the menu command below
				// repairs it.
				Assert.Contains("404,*,FILE,/errors/404.htm", new IIsWebServer(1).CreateRoot().Property["HttpErrors"].Cast<object>());

				Command(window.Form, "ValidateMenuItem");

				// The command must raise exactly two message boxes, matching the two answers
				// supplied.
				Assert.Equal(2, boxes.Captions.Count);
				// The 403 entry is kept as it was and only the 404 entry is rewritten as a URL
				// redirect.
				Assert.Equal(new object[] { "403,*,FILE,/errors/403.htm", "404,*,URL,/Util/NotFound.aspx" }, new IIsWebServer(1).CreateRoot().Property["HttpErrors"].Cast<object>().ToArray());
			}
		}

		[Fact]
		public void SecurityCheck_FlagsDefaultPathsAndDebugging_AndPassesASiteSetRight()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				// Three sites on instances 1 to 3: one at the catalogue defaults, one with
				// compilation debugging on, and one with admin and edit moved to other folders and
				// ports.
				WizardTests.InstallCatalogueSite(metabase, "4.61.0.0", 1, "Defaults");
				string debugging = WizardTests.InstallCatalogueSite(metabase, "4.61.0.0", 2, "Debugging");
				EditConfig(debugging, "/configuration/system.web/compilation/@debug", "true");
				string secured = WizardTests.InstallCatalogueSite(metabase, "4.61.0.0", 3, "Secured");
				EditConfig(secured, "//appSettings/add[@key='EPsAdminDir']/@value", "secret/admin/");
				EditConfig(secured, "//appSettings/add[@key='EPsEditDir']/@value", "secret/edit/");
				EditConfig(secured, "//appSettings/add[@key='EPnAdminHttpPort']/@value", "8081");
				EditConfig(secured, "//appSettings/add[@key='EPnEditHttpPort']/@value", "8082");
				string working = Environment.CurrentDirectory;
				// The current directory is pointed at the test assembly's folder for the check and
				// restored in finally, even when an assertion fails.
				Environment.CurrentDirectory = Path.GetDirectoryName(typeof(SiteToolsTests).Assembly.Location);
				try
				{
					using (MainForm form = new MainForm())
					{
						Command(form, "SecurityCheckMenuItem");

						string results = Find<TextBox>(form, "SecurityResults").Text;
						// Of the three sites only the relocated one passes, and the summary line
						// must open the results.
						Assert.StartsWith("Security check of 3 site(s): 1 passed, 2 failed.", results);
						Assert.Contains("Defaults: Admin mode is accessible through default virtual directory \"admin/\"", results);
						Assert.Contains("Debugging: Debugging is enabled", results);
						Assert.DoesNotContain("Secured: Debugging is enabled", results);
						Assert.Contains("Secured: Edit directory has been relocated to \"secret/edit/\"", results);
					}

					WebSite site = new WebSite(new IIsWebServer(3));
					site.LoadConfiguration();
					// Marks admin as relocated directly on a freshly loaded site, so the check
					// below fails only on the default admin folder that still exists.
					site.IsAdminRelocated = true;
					SecurityCheckCustomEditAdmin check = new SecurityCheckCustomEditAdmin { LogPassed = false };
					Assert.False(check.Execute(site));
					Assert.Equal(new[] { "Admin directory has been relocated, but the default admin directory still exists (it should be deleted)." }, check.FailedDetails.Cast<string>());
				}
				finally
				{
					Environment.CurrentDirectory = working;
				}
			}
		}

		[Fact]
		public void Uninstall_RemovesTheSitesFolderAndItsMetabaseEntry()
		{
			using (SiteWindow window = new SiteWindow())
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("Yes"))
			{
				// One confirmation answered Yes must remove the site folder, its IIS entry and its
				// node in the tree.
				Command(window.Form, "UninstallMenuItem");

				Assert.Single(boxes.Captions);
				Assert.False(Directory.Exists(window.Folder));
				Assert.Empty(IIsWebServer.List());
				Assert.Empty(Find<TreeView>(window.Form, "SiteTree").Nodes);
			}
		}
	}
}
