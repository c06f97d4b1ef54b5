/*
 * Drives the install and upgrade wizards page by page against a temporary metabase and an update
 * service shared through the "update service" test collection. Tests build a wizard from page
 * factories, type into named controls, and click Next or Previous. They then assert which page is
 * current, which message boxes appeared, and what reached the disk and IIS. InstallCatalogueSite
 * copies a catalogue version's core files into a site folder and registers it, so other test
 * classes can start from an installed site without running the wizard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ElektroPost.Win32.Metabase;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	[Collection("update service")]
	public class WizardTests
	{
		/// <summary>
		/// Shared fixture giving the update service's base URL; the web service address is that URL
		/// with UpdateManager.asmx appended.
		/// </summary>
		private readonly UpdateServiceFixture _service;

		public WizardTests(UpdateServiceFixture service)
		{
			_service = service;
		}

		[Fact]
		public void NewSiteWizard_StopsAtTheLicenceRefusal()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (InstallWizardForm wizard = new InstallWizardForm(new InstallConfiguration(null, false, SetupType.InstallLeeLoo, _service.Url + "UpdateManager.asmx", new ProgramOptions())))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("OK"))
			{
				wizard.Show();
				Assert.IsType<Welcome>(wizard.CurrentPage);
				Click(wizard, "NextButton");
				Assert.IsType<General>(wizard.CurrentPage);
				Assert.Equal("4.62.0.0", Find<ComboBox>(wizard, "VersionComboBox").Text);
				Type(wizard, "CompanyTextBox", "Company");
				Type(wizard, "LicensedToTextBox", "Someone");
				Type(wizard, "LicenseKeyTextBox", "KEY");

				// The licence key is not accepted, so Next keeps the wizard on General with one
				// error box and the licence not marked valid.
				Click(wizard, "NextButton");

				Assert.IsType<General>(wizard.CurrentPage);
				Assert.Equal(new[] { ApplicationInfo.Title + " error" }, boxes.Captions);
				Assert.False(wizard.SetupConfiguration.LicenseValidatedAndValid);
			}
		}

		private static WizardFrom NewSiteFromWeb(InstallConfiguration setup)
		{
			// Page factories in wizard order from Web to Finish, each given the wizard; starting
			// at Web skips the welcome and licence pages, so callers pass an already licensed
			// setup.
			return new WizardFrom(setup, w => new Web(w), w => new Database(w), w => new AdminLogin(w), w => new EditAdminLocation(w),
				w => new VPPFoldersLocation(w), w => new InstallSummary(w), w => new Finish(w));
		}

		[Fact]
		public void NewSiteWizard_InstallsASiteWithoutDatabase_WithItsEditAndAdminPaths()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (WorkingFolder working = new WorkingFolder(metabase.Folder.Path))
			using (WizardFrom wizard = NewSiteFromWeb(LicensedSetup(_service.Url, null, SetupType.InstallLeeLoo, "4.61.0.0")))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("OK", "No"))
			{
				string folder = metabase.Folder.File("intranet");
				wizard.Show();
				Type(wizard, "NameTextBox", "Intranet");
				Type(wizard, "UrlTextBox", "http://localhost:8081/");
				Type(wizard, "DirTextBox", folder);
				Click(wizard, "NextButton");
				// The Database page opens with the no-database option checked, so Next moves on
				// without database details.
				Assert.True(Find<CheckBox>(wizard, "NoDbCheckBox").Checked);
				Click(wizard, "NextButton");
				Type(wizard, "txtAdminUsername", "admin");
				Type(wizard, "txtAdminPassword", "secret1");
				Type(wizard, "txtConfirmAdminPassword", "secret1");
				Click(wizard, "NextButton");
				Type(wizard, "EditPathInput", "/edit/");
				Type(wizard, "AdminPathInput", "/secret/admin/");
				// This pair of paths is refused and the page stays; changing only the edit path to
				// /secret/edit/ lets it go on.
				Click(wizard, "NextButton");
				Assert.IsType<EditAdminLocation>(wizard.CurrentPage);
				Type(wizard, "EditPathInput", "/secret/edit/");
				Click(wizard, "NextButton");
				Type(wizard, "VPPFolderInput", folder);
				// Using the site folder itself for VPP is refused too, so two boxes have been
				// answered OK by now.
				Click(wizard, "NextButton");
				Assert.IsType<VPPFoldersLocation>(wizard.CurrentPage);
				Assert.Equal(new[] { "OK", "OK" }, boxes.Buttons);
				// The VPP folder is created beforehand, and this location is accepted.
				Directory.CreateDirectory(metabase.Folder.File("vpp"));
				Type(wizard, "VPPFolderInput", metabase.Folder.File("vpp"));
				Click(wizard, "NextButton");
				Assert.IsType<InstallSummary>(wizard.CurrentPage);

				// Next on the summary page runs the install.
				Click(wizard, "NextButton");

				Assert.IsType<Finish>(wizard.CurrentPage);
				Assert.Equal("Finish", Find<Button>(wizard, "NextButton").Text);
				IIsWebServer site = Assert.Single(IIsWebServer.List());
				Assert.Equal("Intranet", site.ServerComment);
				Assert.Equal(folder, site.RootPath);
				Assert.Equal("4.61.0.0", FileVersionInfo.GetVersionInfo(Path.Combine(folder, "bin/EPiServer.dll")).FileVersion);
				XmlDocument config = new XmlDocument();
				config.Load(Path.Combine(folder, "web.config"));
				// Location paths drop the slashes typed: /secret/edit/ becomes secret/edit and
				// /secret/admin/ becomes secret/admin.
				Assert.NotNull(config.SelectSingleNode("/configuration/location[@path='secret/edit']"));
				Assert.NotNull(config.SelectSingleNode("/configuration/location[@path='secret/admin']"));
				// Next, now labelled Finish, closes the wizard with OK.
				Click(wizard, "NextButton");
				Assert.Equal(DialogResult.OK, wizard.DialogResult);
			}
		}

		[Fact]
		public void UpgradeWizard_UpgradesAnInstalledSiteToALaterVersion()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				string folder = InstallCatalogueSite(metabase, "4.61.0.0");
				WebSite site = new WebSite(new IIsWebServer(1));
				site.LoadConfiguration();
				// An upgrade wizard with only the summary and finish pages, for the site loaded
				// from instance 1.
				using (WizardFrom wizard = new WizardFrom(LicensedSetup(_service.Url, site, SetupType.UpgradeLeeLoo, "4.62.0.0"), w => new InstallSummary(w), w => new Finish(w)))
				{
					wizard.Show();
					Click(wizard, "NextButton");

					Assert.Equal("Finish", Find<Button>(wizard, "NextButton").Text);
					// The upgrade succeeded when the installed product reports the later version
					// and web.config has gained EPnPageCacheSeconds while keeping EPsSiteName.
					Assert.Equal("4.62.0.0", InstallPackageManager.CreateMasterProduct(folder).ProductVersion);
					XmlDocument config = new XmlDocument();
					config.Load(Path.Combine(folder, "web.config"));
					Assert.NotNull(config.SelectSingleNode("/configuration/appSettings/add[@key='EPnPageCacheSeconds']"));
					Assert.NotNull(config.SelectSingleNode("/configuration/appSettings/add[@key='EPsSiteName']"));
				}
			}
		}

		/// <summary>
		/// A site with the files of a catalogue version in its folder: site 1, "Site", unless told.
		/// </summary>
		public static string InstallCatalogueSite(TempMetabase metabase, string version, int instance = 1, string name = "Site")
		{
			// Instance 1 always uses a folder named site whatever its name; other instances use
			// their name as the folder.
			string folder = metabase.Folder.File(instance == 1 ? "site" : name);
			// UPDATE_SERVICE_ROOT must be set: when it is missing, Path.Combine receives null and
			// throws.
			string catalogue = Path.Combine(Environment.GetEnvironmentVariable("UPDATE_SERVICE_ROOT"), "catalogue", version);
			Directory.CreateDirectory(Path.Combine(folder, "bin"));
			// Only these three files are copied, and File.Copy throws if one already exists, so
			// each instance needs a folder of its own.
			foreach (string file in new[] { "bin/EPiServer.dll", "web.config", "default.aspx" })
				File.Copy(Path.Combine(catalogue, file), Path.Combine(folder, file));
			metabase.Site(instance, name, folder);
			return folder;
		}

		[Fact]
		public void Wizard_KeepsAPageThatRefusesNext_AndSkipsPagesThatDoNotApply()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (WorkingFolder working = new WorkingFolder(metabase.Folder.Path))
			using (WizardFrom wizard = NewSiteFromWeb(LicensedSetup(_service.Url, null, SetupType.InstallLeeLoo, "4.0.0.18")))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("OK"))
			{
				wizard.Show();
				// An empty site name is refused with one message box and the wizard stays on Web.
				Type(wizard, "NameTextBox", "");
				Click(wizard, "NextButton");
				Assert.IsType<Web>(wizard.CurrentPage);
				Assert.Single(boxes.Captions);

				Type(wizard, "NameTextBox", "Intranet");
				Type(wizard, "UrlTextBox", "http://localhost/");
				Type(wizard, "DirTextBox", metabase.Folder.File("intranet"));
				Click(wizard, "NextButton");
				// The port box does not take "14x" as typed.
				Type(wizard, "ServerPortTextBox", "14x");
				Assert.NotEqual("14x", Find<TextBox>(wizard, "ServerPortTextBox").Text);
				Click(wizard, "NextButton");
				Type(wizard, "txtAdminUsername", "admin");
				Type(wizard, "txtAdminPassword", "secret1");
				Type(wizard, "txtConfirmAdminPassword", "secret1");
				Click(wizard, "NextButton");

				Assert.IsType<VPPFoldersLocation>(wizard.CurrentPage);
				Click(wizard, "PreviousButton");
				Assert.IsType<AdminLogin>(wizard.CurrentPage);
			}
		}

		[Fact]
		public void Finish_WhenTheInstallFails_EnablesExitAndPrevious()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (WizardFrom wizard = new WizardFrom(LicensedSetup(_service.Url, null, SetupType.InstallLeeLoo, "9.9.9.9"), w => new InstallSummary(w), w => new Finish(w)))
			{
				// Fills the setup directly because this wizard starts at the summary, with no
				// earlier pages to collect it.
				InstallConfiguration setup = (InstallConfiguration)wizard.SetupConfiguration;
				setup.SiteName = "Intranet";
				setup.SiteUrl = "http://localhost/";
				setup.DestinationDir = metabase.Folder.File("intranet");
				setup.VirtualDirectory = "/";
				wizard.Show();

				// The install fails with this version; Finish must keep Exit and Previous enabled,
				// disable Next, and name the version in the results text.
				Click(wizard, "NextButton");

				Assert.IsType<Finish>(wizard.CurrentPage);
				Assert.True(Find<Button>(wizard, "ExitButton").Enabled);
				Assert.True(Find<Button>(wizard, "PreviousButton").Enabled);
				Assert.False(Find<Button>(wizard, "NextButton").Enabled);
				Assert.Contains("9.9.9.9", Find<TextBox>(wizard, "ResultsTextBox").Text);
			}
		}
	}
}
