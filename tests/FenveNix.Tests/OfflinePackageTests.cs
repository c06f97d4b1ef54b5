/*
 * Drives the offline-install wizards against the update-service fixture shared through the "update
 * service" collection. The tests write offline packages, install a new site from one while no
 * service answers, and check that a folder holding no package is refused. The wizards are driven
 * by typing into and clicking controls found by name through the helpers imported from Wizards, so
 * the tests depend on those control names. xUnit gives every test in the collection the same
 * fixture instance and does not run them in parallel with each other.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;
using FenveNix.Pages;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	[Collection("update service")]
	public class OfflinePackageTests
	{
		/// <summary>
		/// An address where no update service answers.
		/// </summary>
		private const string StoppedService = "http://127.0.0.1:9/";

		private readonly UpdateServiceFixture _service;

		/// <summary>
		/// xUnit injects the collection's single fixture here.
		/// </summary>
		public OfflinePackageTests(UpdateServiceFixture service)
		{
			_service = service;
		}

		[Fact]
		public void OfflinePackageWizard_WritesTheUnitsAndDefinitionOfEachChosenVersion()
		{
			using (TempFolder packages = new TempFolder())
			using (OfflineInstallWizardForm wizard = new OfflineInstallWizardForm(new InstallConfiguration(null, true, SetupType.InstallLeeLoo, _service.Url + "UpdateManager.asmx", new ProgramOptions())))
			{
				wizard.Show();
				Type(wizard, "FolderTextBox", packages.Path);
				Click(wizard, "NextButton");
				Find<ComboBox>(wizard, "FromComboBox").SelectedIndex = 1;

				Click(wizard, "NextButton");

				Assert.IsType<FinishOffline>(wizard.CurrentPage);
				Assert.True(Find<Button>(wizard, "NextButton").Enabled);
				foreach (string version in new[] { "4.61.0.0", "4.62.0.0" })
				{
					// Each version gets its own folder, holding the package definition file and
					// the downloaded unit files; the definition's product version and the DLL's
					// file version must both equal the folder name.
					InstallPackage package = BinarySerializer.DeserializePackage(packages.File(version + "/" + FinishOffline.PackageFileName));
					Assert.Equal(version, package.InstallProduct.ProductVersion);
					Assert.Equal(version, FileVersionInfo.GetVersionInfo(packages.File(version + "/bin/EPiServer.dll")).FileVersion);
				}
				Assert.False(Directory.Exists(packages.File("4.0.0.18")));

				// The file below is valid binary-formatter output of another type, so
				// DeserializePackage must check what it read and throw SerializationException, not
				// merely fail on a broken stream.
				using (FileStream other = File.Create(packages.File("other.dat")))
					new BinaryFormatter().Serialize(other, new ArrayList());
				Assert.Throws<SerializationException>(() => BinarySerializer.DeserializePackage(packages.File("other.dat")));
			}
		}

		[Fact]
		public void NewSiteWizard_InstallsFromAnOfflinePackage_WithTheServiceStopped()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (TempFolder packages = new TempFolder())
			{
				UpdateManager proxy = new UpdateManager();
				proxy.Url = _service.Url + "UpdateManager.asmx";
				InstallPackage package = proxy.RequestInstall(new Product { ProductVersion = "4.61.0.0" });
				new InstallPackageManager().Download(packages.Path, package);
				new BinarySerializer().SerializePackage(package, packages.File(FinishOffline.PackageFileName));
				// The setup points at StoppedService, so the install can only succeed by reading
				// the offline folder.
				InstallConfiguration setup = LicensedSetup(StoppedService, null, SetupType.InstallLeeLoo, null);
				setup.IsOfflineInstallation = true;
				setup.OfflineInstallPath = packages.Path;
				setup.OfflineInstallVersion = "4.61.0.0";
				setup.SiteName = "Offline";
				setup.SiteUrl = "http://localhost/";
				setup.DestinationDir = metabase.Folder.File("offline");
				setup.VirtualDirectory = "/";
				setup.EditPath = "edit";
				setup.AdminPath = "admin";

				// With only the summary and finish pages, one Next click runs the whole install.
				using (WizardFrom wizard = new WizardFrom(setup, w => new InstallSummary(w), w => new Finish(w)))
				{
					wizard.Show();
					Click(wizard, "NextButton");

					Assert.Equal("Finish", Find<Button>(wizard, "NextButton").Text);
					// The version read back from the destination folder proves the package really
					// landed there.
					Assert.Equal("4.61.0.0", InstallPackageManager.CreateMasterProduct(setup.DestinationDir).ProductVersion);
				}
			}
		}

		[Fact]
		public void NewSiteWizard_RefusesAnOfflineFolderWithoutAPackage()
		{
			using (TempFolder empty = new TempFolder())
			using (InstallWizardForm wizard = new InstallWizardForm(new InstallConfiguration(null, false, SetupType.InstallLeeLoo, StoppedService + "UpdateManager.asmx", new ProgramOptions())))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("OK"))
			{
				wizard.Show();
				Click(wizard, "NextButton");
				Type(wizard, "CompanyTextBox", "Company");
				Type(wizard, "LicensedToTextBox", "Someone");
				Type(wizard, "LicenseKeyTextBox", "KEY");
				Type(wizard, "OfflineFolderTextBox", empty.Path);

				Click(wizard, "NextButton");

				// Refusal means three things: the wizard stays on the General page, three message
				// boxes are shown, and no offline path is stored.
				Assert.IsType<General>(wizard.CurrentPage);
				Assert.Equal(3, boxes.Captions.Count);
				Assert.Null(wizard.SetupConfiguration.OfflineInstallPath);
			}
		}
	}
}
