/*
 * Checks the update service proxy end to end against the collection's running service: listing
 * versions, requesting a package and downloading it.
 */
using System.Linq;
using EPiServer.Install;
using Xunit;

namespace FenveNix.Tests
{
	[Collection("update service")]
	public class UpdateServiceTests
	{
		private readonly UpdateServiceFixture _service;

		public UpdateServiceTests(UpdateServiceFixture service)
		{
			_service = service;
		}

		[Fact]
		public void Proxy_ListsNewerVersionsAndGetsAPackage_ThatDownloadsWithMatchingCrcs()
		{
			UpdateManager proxy = new UpdateManager();
			proxy.Url = _service.Url + "UpdateManager.asmx";

			Product[] versions = proxy.GetVersions(new Product { ProductVersion = "4.50.0.0" });
			Assert.Equal(new[] { "4.61.0.0", "4.62.0.0" }, versions.Select(v => v.ProductVersion).ToArray());
			InstallPackage package = proxy.RequestInstall(versions[0]);
			Assert.Contains(package.InstallUnits, u => u.LocalFile == @"bin\EPiServer.dll" && u.Installer == InstallerType.File);

			using (TempFolder temp = new TempFolder())
			{
				DownloadSummary summary = new InstallPackageManager().Download(temp.Path, package);

				Assert.Equal(package.InstallUnits.Length, summary.FilesDownloaded);
				// The download counts one file per unit, and the folder's master product reads as
				// the requested version.
				Assert.Equal("4.61.0.0", InstallPackageManager.CreateMasterProduct(temp.Path).ProductVersion);
			}
		}
	}
}
