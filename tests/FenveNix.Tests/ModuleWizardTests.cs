/*
 * Drives the install-module wizard through its pages on a site installed from the catalogue. The
 * first fact installs a zip twice, once keeping and once overwriting files that already exist.
 * Template files should land in the site, while the Imports folder stays in the wizard's download
 * folder. The second fact checks that Next stays disabled without a path and that a file that is
 * not a zip keeps the wizard on the Module page.
 */
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using ElektroPost.Win32.Metabase;
using FenveNix.Components;
using FenveNix.Controls;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	public class ModuleWizardTests
	{
		/// <summary>
		/// The install-module wizard on site 1, installed from the catalogue's 4.61 version with no
		/// database, so that no setup page is opened for the content of the module's Imports.
		/// </summary>
		private static InstallModuleWizardForm ModuleWizard(TempMetabase metabase)
		{
			string folder = WizardTests.InstallCatalogueSite(metabase, "4.61.0.0");
			XmlDocument config = new XmlDocument();
			config.Load(Path.Combine(folder, "web.config"));
			// Only the first connection string is rewritten; SelectSingleNode returns the first
			// match.
			config.SelectSingleNode("//connectionStrings/add/@connectionString").Value = "Data Source=(local);";
			config.Save(Path.Combine(folder, "web.config"));
			WebSite site = new WebSite(new IIsWebServer(1));
			// The site's configuration must be loaded before the wizard's configuration is built
			// from it.
			site.LoadConfiguration();
			InstallModuleWizardForm wizard = new InstallModuleWizardForm(new InstallModuleConfiguration(site, false, SetupType.AddOrRemoveModule, null, new ProgramOptions()));
			wizard.Show();
			// One Next leaves the first page; the second fact expects the Module page here.
			Click(wizard, "NextButton");
			return wizard;
		}

		private static string ModuleZip(TempFolder folder)
		{
			folder.Write("module/Templates/News.aspx", "news");
			folder.Write("module/default.aspx", "module start page");
			folder.Write("module/Imports/news.episerverdata", "content");
			// The zip holds the folder's contents at its root, so its paths map straight onto the
			// site, and default.aspx clashes with the site's own page.
			ZipFile.CreateFromDirectory(folder.File("module"), folder.File("module.zip"));
			return folder.File("module.zip");
		}

		[Fact]
		public void ModuleWizard_InstallsTheZipsFiles_KeepingOrOverwritingExistingOnesAsTheBoxSays()
		{
			// Each pass gets a fresh metabase, site and package folder, so the first pass's
			// install cannot affect the second.
			foreach (bool overwrite in new[] { false, true })
				using (TempMetabase metabase = new TempMetabase())
				using (TempFolder packages = new TempFolder())
				using (InstallModuleWizardForm wizard = ModuleWizard(metabase))
				{
					// Read before the install so that, when files are kept, the site's start page
					// can be shown untouched.
					string start = File.ReadAllText(metabase.Folder.File("site/default.aspx"));
					Type(wizard, "packageTextBox", ModuleZip(packages));
					Find<CheckBox>(wizard, "overwriteFilesBox").Checked = overwrite;

					Click(wizard, "NextButton");

					Assert.IsType<FinishModule>(wizard.CurrentPage);
					Assert.Equal("news", File.ReadAllText(metabase.Folder.File("site/Templates/News.aspx")));
					Assert.Equal(overwrite ? "module start page" : start, File.ReadAllText(metabase.Folder.File("site/default.aspx")));
					// Imports content is not copied into the site; it is kept in the wizard's
					// download folder instead.
					Assert.False(Directory.Exists(metabase.Folder.File("site/Imports")));
					Assert.True(File.Exists(Path.Combine(wizard.DownloadDir, "Imports/news.episerverdata")));
				}
		}

		[Fact]
		public void ModulePage_RefusesAFileThatIsNoZip_AndKeepsNextOffWithoutAPath()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (InstallModuleWizardForm wizard = ModuleWizard(metabase))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("OK"))
			{
				Assert.IsType<Module>(wizard.CurrentPage);
				Assert.False(Find<Button>(wizard, "NextButton").Enabled);

				// Any path enables Next, even one that is not a zip; pressing Next then shows a
				// single message box and leaves the wizard on the Module page.
				Type(wizard, "packageTextBox", metabase.Folder.File("site/web.config"));
				Assert.True(Find<Button>(wizard, "NextButton").Enabled);
				Click(wizard, "NextButton");

				Assert.IsType<Module>(wizard.CurrentPage);
				Assert.Single(boxes.Captions);
			}
		}
	}
}
