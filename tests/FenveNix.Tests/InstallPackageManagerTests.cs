/*
 * Checks InstallPackageManager on temporary folders. It downloads a package's units from a local
 * file server, installs them into a site folder with parameters and XML updates, and rolls the
 * site back when a unit fails. It also reports how each site file compares with a package and
 * reads the installed version from the master file. The remaining facts check SimpleEncryption
 * round trips, the salted SHA-1 password hash and how XmlMerge treats nodes that already exist.
 * The facts share no files: each builds its own folders and packages.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ElektroPost.Win32;
using EPiServer.Install;
using Xunit;

namespace FenveNix.Tests
{
	public class InstallPackageManagerTests
	{
		[Fact]
		public void Download_FetchesUnits_SkipsPresentFiles_AndStopsOnCorruptFile()
		{
			using (TempFolder source = new TempFolder())
			using (TempFolder temp = new TempFolder())
			using (FileServer server = new FileServer())
			{
				// The server holds only a.txt, so c.txt cannot be fetched; because temp already
				// has b/c.txt with the same content, Download must count it as present and skip
				// it, giving two units in total and one downloaded.
				source.Write("a.txt", "first file");
				source.Write("b/c.txt", "second file");
				server.Files["a.txt"] = File.ReadAllBytes(source.File("a.txt"));
				InstallUnit a = Packages.Unit(source.Path, "a.txt", InstallerType.File);
				InstallUnit c = Packages.Unit(source.Path, @"b\c.txt", InstallerType.File);
				a.DownloadUrl = server.Url + "a.txt";
				c.DownloadUrl = server.Url + "c.txt";
				temp.Write("b/c.txt", "second file");

				DownloadSummary summary = new InstallPackageManager().Download(temp.Path, Packages.Package(a, c));

				Assert.Equal("first file", temp.Read("a.txt"));
				Assert.Equal(2, summary.FilesTotal);
				Assert.Equal(1, summary.FilesDownloaded);

				// Raising the expected CRC by one means neither the a.txt already in temp nor the
				// served bytes match it any more, so Download is expected to throw a
				// SystemException whose message says the file is corrupt.
				a.DownloadCrc32++;
				SystemException error = Assert.Throws<SystemException>(() => new InstallPackageManager().Download(temp.Path, Packages.Package(a)));
				Assert.Contains("corrupt", error.Message);
			}
		}

		/// <summary>
		/// Writes three files into temp and packs them as a plain file, the web.config (installer
		/// type WebConfig) and an XmlUpdate unit whose content the caller chooses; the web.config's
		/// EPsSiteName starts empty so that filling it from a manager parameter can be seen.
		/// </summary>
		private static InstallPackage SitePackage(TempFolder temp, string xmlUpdate)
		{
			temp.Write("default.aspx", "<%@ Page %>");
			temp.Write("web.config", "<configuration><appSettings><add key=\"EPsSiteName\" value=\"\" /></appSettings></configuration>");
			temp.Write("web.config.updated", xmlUpdate);
			return Packages.Package(
				Packages.Unit(temp.Path, "default.aspx", InstallerType.File),
				Packages.Unit(temp.Path, "web.config", InstallerType.WebConfig),
				Packages.Unit(temp.Path, "web.config.updated", InstallerType.XmlUpdate));
		}

		[Fact]
		public void Install_PutsFilesIntoTheSite_WithParametersAndXmlUpdates()
		{
			using (TempFolder temp = new TempFolder())
			using (TempFolder site = new TempFolder())
			{
				// The min-diff update adds an EPsNew key that the shipped web.config lacks.
				InstallPackage package = SitePackage(temp, "<update><min-diff><configuration><appSettings><add key=\"EPsNew\" value=\"1\" /></appSettings></configuration></min-diff></update>");
				InstallPackageManager manager = new InstallPackageManager();
				manager.AddParameter("EPsSiteName", "Intranet");

				manager.Install(1, null, site.Path, "admin", "edit", temp.Path, package, false);

				Assert.Equal("<%@ Page %>", site.Read("default.aspx"));
				XmlDocument config = new XmlDocument();
				config.Load(site.File("web.config"));
				Assert.Equal("Intranet", config.SelectSingleNode("/configuration/appSettings/add[@key='EPsSiteName']/@value").Value);
				Assert.Equal("1", config.SelectSingleNode("/configuration/appSettings/add[@key='EPsNew']/@value").Value);
				// Exactly one appSettings element means the update was merged into the existing
				// element rather than appended as a second one.
				Assert.Equal(1, config.SelectNodes("/configuration/appSettings").Count);
			}
		}

		[Fact]
		public void Install_WhenAUnitFails_PutsTheSiteFolderBack()
		{
			using (TempFolder temp = new TempFolder())
			using (TempFolder site = new TempFolder())
			{
				site.Write("web.config", "<configuration><appSettings><add key=\"EPsSiteName\" value=\"Old\" /></appSettings></configuration>");
				string before = site.Read("web.config");
				// The third unit's update is not well-formed XML, so the install fails after the
				// page and web.config units have gone into the site.
				InstallPackage package = SitePackage(temp, "<update><min-diff>");
				InstallPackageManager manager = new InstallPackageManager();
				manager.AddParameter("EPsSiteName", "Intranet");

				Assert.Throws<EPiServerInstallException>(() => manager.Install(1, null, site.Path, "admin", "edit", temp.Path, package, false));

				// Only web.config remains: default.aspx, put in by the first unit, was removed
				// again, and web.config holds its old content, not the package's.
				Assert.Equal(new[] { "web.config" }, Directory.GetFiles(site.Path).Select(Path.GetFileName).ToArray());
				Assert.Equal(before, site.Read("web.config"));
			}
		}

		[Fact]
		public void CreateHtmlReport_TellsCurrentChangedUnchangedAndMissingFilesApart()
		{
			using (TempFolder site = new TempFolder())
			{
				site.Write("current.txt", "new version");
				site.Write("unchanged.txt", "old version");
				site.Write("edited.txt", "edited by hand");
				InstallUnit current = Packages.Unit(site.Path, "current.txt", InstallerType.File);
				InstallUnit unchanged = Packages.Unit(site.Path, "unchanged.txt", InstallerType.File);
				// The package's new version is current.txt's content; unchanged.txt still matches
				// its own LocalCrc32 and edited.txt matches neither CRC, so the report must call
				// them unchanged and changed by hand respectively, and missing.txt, never written,
				// Missing.
				unchanged.DownloadCrc32 = current.DownloadCrc32;
				InstallUnit edited = Packages.Unit(site.Path, "edited.txt", InstallerType.File);
				edited.LocalCrc32 = unchanged.LocalCrc32;
				edited.DownloadCrc32 = current.DownloadCrc32;
				InstallUnit missing = new InstallUnit { LocalFile = "missing.txt", Installer = InstallerType.File };

				string report = InstallPackageManager.CreateHtmlReport(site.Path, Packages.Package(current, unchanged, edited, missing));

				Assert.Contains("correct version", Row(report, "current.txt"));
				Assert.Contains("was not changed", Row(report, "unchanged.txt"));
				Assert.Contains("was changed", Row(report, "edited.txt"));
				Assert.Contains("Missing", Row(report, "missing.txt"));
			}
		}

		/// <summary>
		/// Takes the text from the file name to the next &lt;/tr&gt; lazily and across lines, so
		/// each assertion sees only that file's row of the report.
		/// </summary>
		private static string Row(string report, string file)
		{
			return Regex.Match(report, Regex.Escape(file) + ".*?</tr>", RegexOptions.Singleline).Value;
		}

		[Fact]
		public void VersionDetection_ReadsTheMasterFileAndFindsMissingDependencies()
		{
			using (TempFolder site = new TempFolder())
			{
				// A site with no bin/EPiServer.dll yields an empty version string rather than
				// failing.
				Assert.Equal(string.Empty, InstallPackageManager.CreateMasterProduct(site.Path).ProductVersion);
				Directory.CreateDirectory(site.File("bin"));
				// The test assembly, copied in as the master file, is expected to carry version
				// 4.61.0.5.
				File.Copy(typeof(InstallPackageManagerTests).Assembly.Location, site.File("bin/EPiServer.dll"));
				Product installed = new Product { ProductVersionedFile = "EPiServer.dll", ProductVersion = "4.61.0.5" };
				Product newer = new Product { ProductVersionedFile = "EPiServer.dll", ProductVersion = "5.0.0.0" };
				Product other = new Product { ProductVersionedFile = "Other.dll", ProductVersion = "1.0.0.0" };

				Assert.Equal("4.61.0.5", InstallPackageManager.CreateMasterProduct(site.Path).ProductVersion);
				Assert.Equal(new Version(4, 61, 0, 5), InstallPackageManager.InstalledVersionOfProduct(installed, site.Path));
				Product[] missing = InstallPackageManager.NotInstalledDependencys(new Product { ProductDependency = new[] { installed, newer, other } }, site.Path);
				Assert.Equal(new[] { newer, other }, missing);
			}
		}

		[Fact]
		public void SimpleEncryption_RoundTripsAndPassesClearValues()
		{
			// Fresh instances built with the same key decrypt each other's output; a value with
			// the ~#~ prefix, or one without any marker, comes back unchanged as clear text.
			string encrypted = new SimpleEncryption("machine/site").EncryptedText("EPsConnection", "secret");

			Assert.True(new SimpleEncryption("machine/site").IsEncrypted(encrypted));
			Assert.Equal("secret", new SimpleEncryption("machine/site").ClearText("EPsConnection", encrypted));
			Assert.Equal("plain", new SimpleEncryption("machine/site").ClearText("EPsConnection", "~#~plain"));
			Assert.Equal("plain", new SimpleEncryption("machine/site").ClearText("EPsConnection", "plain"));
		}

		[Fact]
		public void SaltedPasswordHash_IsTheHashOfTheWholeSaltAndThePassword()
		{
			SaltedPasswordHash hash = new SaltedPasswordHash();
			hash.GenerateSaltAndHash("password");
			// The expected hash is SHA-1 over the whole salt followed by the UTF-8 password bytes.
			byte[] salted = hash.Salt.Concat(Encoding.UTF8.GetBytes("password")).ToArray();

			Assert.Equal(SHA1.Create().ComputeHash(salted), hash.Hash);
		}

		[Fact]
		public void XmlMerge_AddsMissingNodes_AndUpdatesExistingOnesUnlessSkipped()
		{
			XmlDocument merge = new XmlDocument();
			merge.LoadXml("<configuration><appSettings><add key=\"a\" value=\"2\" /><add key=\"b\" value=\"3\" /></appSettings></configuration>");
			// The target already has key a with value 1 but lacks b: with SkipExisting a keeps 1,
			// without it a takes 2, and b is added in both runs.
			foreach (bool skipExisting in new[] { true, false })
			{
				XmlDocument target = new XmlDocument();
				target.LoadXml("<configuration><appSettings><add key=\"a\" value=\"1\" /></appSettings></configuration>");
				XmlMerge merger = new XmlMerge();
				// Matching add elements by their key attribute is what keeps the count at two
				// instead of appending a second a.
				merger.IdentityAttributes.Add("key");
				merger.SkipExisting = skipExisting;

				merger.MergeNodesRecursive(merge.ChildNodes, target.DocumentElement, "");

				Assert.Equal(skipExisting ? "1" : "2", target.SelectSingleNode("//add[@key='a']/@value").Value);
				Assert.Equal("3", target.SelectSingleNode("//add[@key='b']/@value").Value);
				Assert.Equal(2, target.SelectNodes("/configuration/appSettings/add").Count);
			}
		}
	}
}
