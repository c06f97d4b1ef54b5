/*
 * Checks, against a temporary metabase and real registry keys, how the program finds installations
 * of its product and how the package installer handles a unit of service type. Each fixture is
 * created in a using block so that it is disposed at the end. Registry keys a test creates are
 * deleted in a finally block, so they go even when an assertion fails. The first two tests read
 * from different sources: one reads sites and virtual directories from the metabase, the other
 * reads numbered instance keys from the registry.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using ElektroPost.Win32.Metabase;
using EPiServer.Install;
using Microsoft.Win32;
using Xunit;

namespace FenveNix.Tests
{
	public class MetabaseJobsTests
	{
		[Fact]
		public void ReadAllLeeLoo_FindsSitesAndVirtualDirectoriesHoldingTheProduct()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				// The boolean decides whether the folder counts as holding the product; the
				// "plain" site, built with false, must be missing from the result.
				string intranet = metabase.SiteFolder("intranet", true, "<add key=\"/baseDirectory\" value=\"x\" /><add key=\"EPsSiteName\" value=\"Intranet\" />");
				metabase.Site(1, "intranet", intranet);
				string shop = metabase.SiteFolder("shop", true, "<add key=\"/baseDirectory\" value=\"x\" />");
				// The virtual directory hangs under site 1's root, so its entry reports "1" as
				// /baseMetabasePath while its /baseDirectory is the shop folder.
				IIsWebVirtualDir vdir = new IIsWebServer(1).CreateRoot().CreateVirtualDirectory("shop");
				vdir["Path"] = shop;
				vdir.Save();
				metabase.Site(2, "plain", metabase.SiteFolder("plain", false));

				NameValueCollection[] sites = Enumerations.ReadAllLeeLoo();

				// The order is checked too: the site comes before its virtual directory, so
				// sites[0] is the intranet and sites[1] the shop.
				Assert.Equal(new[] { intranet, shop }, sites.Select(s => s["/baseDirectory"]).ToArray());
				Assert.Equal("Intranet", sites[0]["EPsSiteName"]);
				Assert.Equal("1", sites[1]["/baseMetabasePath"]);
			}
		}

		[Fact]
		public void ReadAllGatling_ReadsRegistryInstancesWithoutTheProduct()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				RegistryKey cms = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\EPiServer\CMS");
				try
				{
					// Of these four keys only "7" may come back: "8" points at a folder holding
					// the product, "9" at a path that was never created, and "notes" has a name
					// that is not a number.
					cms.CreateSubKey("7").SetValue("/baseDirectory", metabase.SiteFolder("old", false));
					cms.CreateSubKey("8").SetValue("/baseDirectory", metabase.SiteFolder("new", true));
					cms.CreateSubKey("9").SetValue("/baseDirectory", metabase.Folder.File("gone"));
					cms.CreateSubKey("notes").SetValue("/baseDirectory", metabase.SiteFolder("notes", false));

					NameValueCollection[] instances = Enumerations.ReadAllGatling();

					Assert.Equal("7", Assert.Single(instances)["/baseMetabasePath"]);
				}
				finally
				{
					// Deleting the parent tree removes every instance key made above in one call.
					Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\EPiServer");
				}
			}
		}

		[Fact]
		public void ServiceUnit_StopsTheServiceBeforeItsFileChanges_AndStartsItAgain()
		{
			using (TempMetabase metabase = new TempMetabase())
			using (TempFolder temp = new TempFolder())
			{
				string site = metabase.SiteFolder("site", true);
				RegistryKey service = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\IndexService");
				try
				{
					service.SetValue("Status", "Running");
					Directory.CreateDirectory(temp.File("bin"));
					File.Copy(typeof(MetabaseJobsTests).Assembly.Location, temp.File("bin/IndexService.exe"));
					InstallPackageManager manager = new InstallPackageManager();
					string statusWhenCopied = null;
					// The handler records the service state at the installer's module-file backup
					// step, which this test treats as the moment of the copy; "Stopped" there
					// shows that the stop came before the copy.
					manager.InstallingItem += (sender, e) =>
					{
						if (e.Message.StartsWith("Backup and restore of Module files"))
							statusWhenCopied = new ServiceController("IndexService").Status.ToString();
					};

					// The file has no strong name, so it gets no binding redirect.
					manager.Install(1, null, site, "admin", "edit", temp.Path, Packages.Package(Packages.Unit(temp.Path, @"bin\IndexService.exe", InstallerType.Service)), false);

					Assert.Equal("Stopped", statusWhenCopied);
					// After the install the service must be running again and the file must sit in
					// the site's bin folder.
					Assert.Equal(ServiceControllerStatus.Running, new ServiceController("IndexService").Status);
					Assert.True(File.Exists(Path.Combine(site, "bin/IndexService.exe")));
				}
				finally
				{
					Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\IndexService");
				}
			}
		}
	}
}
