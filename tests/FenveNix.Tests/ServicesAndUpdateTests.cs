/*
 * Covers the services node of a site window and the program's own update check, using the shared
 * update-service fixture. The node's buttons start and restart a service registered by writing its
 * key under the services registry path, and switch indexing on and off for the site's versioning
 * providers. The key's name comes from an app setting, and each test deletes the key in finally.
 * MessageBoxAnswerer answers message boxes in turn and records their captions and buttons, which
 * the tests count and compare.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FenveNix.Components;
using Microsoft.Win32;
using Xunit;
using static FenveNix.Tests.Wizards;

namespace FenveNix.Tests
{
	[Collection("update service")]
	public class ServicesAndUpdateTests
	{
		private readonly UpdateServiceFixture _service;

		public ServicesAndUpdateTests(UpdateServiceFixture service)
		{
			_service = service;
		}

		/// <summary>
		/// Registers the indexing service under its configured name, its executable and configuration
		/// in a folder of the metabase's, and shows the services node of site 1.
		/// </summary>
		private static string IndexingService(SiteWindow window)
		{
			string name = ConfigurationManager.AppSettings["newServiceNameEPiServer.IndexingService"];
			window.Metabase.Folder.Write("indexing/EPiServer.IndexingService.exe.config", "<configuration><episerver.indexingService><indexes /></episerver.indexingService></configuration>");
			// ImagePath is quoted so that a path containing spaces stays one value, and the
			// executable lies in the same metabase folder as its configuration file.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
			{
				key.SetValue("ImagePath", "\"" + window.Metabase.Folder.File("indexing/EPiServer.IndexingService.exe") + "\"");
				key.SetValue("Status", "Stopped");
			}
			TreeView tree = Find<TreeView>(window.Form, "SiteTree");
			// Selecting the Services child of the first site node shows the service list, so this
			// has to run before ServiceList is looked up.
			tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Services");
			return name;
		}

		private static void RemoveService(string name)
		{
			Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\" + name);
		}

		[Fact]
		public void ServicesNode_FindsTheConfiguredService_AndStartsAndRestartsIt()
		{
			using (SiteWindow window = new SiteWindow())
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("Yes"))
			{
				string name = IndexingService(window);
				try
				{
					ListView services = Find<ListView>(window.Form, "ServiceList");
					// Items are keyed by service name, and SubItems[1] is the status column.
					Assert.Equal("Stopped", services.Items[name].SubItems[1].Text);

					services.Items[name].Selected = true;
					Click(window.Form, "StartButton");
					Assert.Equal("Running", Find<ListView>(window.Form, "ServiceList").Items[name].SubItems[1].Text);

					Find<ListView>(window.Form, "ServiceList").Items[name].Selected = true;
					Click(window.Form, "RestartButton");
					// A restart raises exactly one message box, which is answered Yes.
					Assert.Single(boxes.Captions);
					Assert.Equal("Running", Find<ListView>(window.Form, "ServiceList").Items[name].SubItems[1].Text);
				}
				finally
				{
					RemoveService(name);
				}
			}
		}

		[Fact]
		public void Indexing_AddsAnEntryPerVersioningProvider_AndDisablingRemovesThem()
		{
			// Of the three providers only the two of versioning type must get index entries, with
			// item roots /Documents and /Globals taken from their virtual paths; the native
			// provider "Pages" gets none.
			using (SiteWindow window = new SiteWindow("<add name=\"Documents\" virtualName=\"Documents\" virtualPath=\"~/Documents/\" physicalPath=\"C:\\VPP\\Documents\" type=\"EPiServer.Web.Hosting.VirtualPathVersioningProvider,EPiServer\" />"
				+ "<add name=\"Globals\" virtualName=\"Globals\" virtualPath=\"~/Globals/\" physicalPath=\"C:\\VPP\\Globals\" type=\"EPiServer.Web.Hosting.VirtualPathVersioningProvider,EPiServer\" />"
				+ "<add name=\"Pages\" virtualName=\"Pages\" virtualPath=\"~/Pages/\" physicalPath=\"C:\\VPP\\Pages\" type=\"EPiServer.Web.Hosting.VirtualPathNativeProvider,EPiServer\" />"))
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("No"))
			{
				string name = IndexingService(window);
				string indexing = window.Metabase.Folder.File("indexing/EPiServer.IndexingService.exe.config");
				try
				{
					Click(window.Form, "EnableIndexingButton");

					XmlDocument service = new XmlDocument();
					service.Load(indexing);
					XmlNodeList indexes = service.SelectNodes("//indexes/add");
					Assert.Equal(new[] { "/Documents", "/Globals" }, indexes.Cast<XmlElement>().Select(e => e.GetAttribute("itemRoot")).ToArray());
					// Every index entry must carry a connection string naming the expected
					// database.
					Assert.All(indexes.Cast<XmlElement>(), e => Assert.Contains("Database=EPiServer", e.GetAttribute("connectionString")));

					Click(window.Form, "DisableIndexingButton");

					service.Load(indexing);
					Assert.Empty(service.SelectNodes("//indexes/add"));
					// Enabling and disabling together raise two message boxes, each answered No.
					Assert.Equal(2, boxes.Captions.Count);
				}
				finally
				{
					RemoveService(name);
				}
			}
		}

		[Fact]
		public void UpdateCheck_ReportsANewerRelease_AndNoneWhenTheProgramIsNewest()
		{
			// The release catalogue under UPDATE_SERVICE_ROOT is read first, so the finally block
			// can restore it even if a check throws.
			string releases = Path.Combine(Environment.GetEnvironmentVariable("UPDATE_SERVICE_ROOT"), "releases.txt");
			string catalogue = File.ReadAllText(releases);
			using (MessageBoxAnswerer boxes = new MessageBoxAnswerer("Cancel", "OK"))
			{
				try
				{
					// With the original catalogue a newer release is found, and the box offers
					// Cancel and OK and is answered with the first reply, Cancel.
					ProgramUpdate.CheckForUpdate();
					// Once the catalogue lists only the program's own version, the second check
					// finds nothing newer and shows a box with OK alone.
					File.WriteAllText(releases, typeof(ProgramUpdate).Assembly.GetName().Version + "\n");
					ProgramUpdate.CheckForUpdate();
				}
				finally
				{
					File.WriteAllText(releases, catalogue);
				}

				// Each Buttons entry joins one box's buttons with commas, in the order the boxes
				// appeared.
				Assert.Equal(new[] { "Cancel,OK", "OK" }, boxes.Buttons);
			}
		}
	}
}
