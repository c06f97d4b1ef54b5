/*
 * Lists each IIS web site and virtual directory as a tree node tagged with its SiteBase, with
 * web.config and Services entity nodes below them, and shows the selected node's view in the right
 * panel. Selecting a site loads its configuration and builds fixed setting tabs, plus one tab for
 * each ManagerTab name found by reflection. A load error shows a LoadErrorControl in place of only
 * the part that failed. Menu commands act on SelectedSite and open the install, upgrade and module
 * wizards, validate, uninstall, or run the security checks. LoadSites rebuilds the tree on
 * Refresh, after a wizard returns OK and after an uninstall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ElektroPost.Win32.Metabase;
using FenveNix.Components;
using FenveNix.Components.SecurityChecking;
using FenveNix.Controls;
using FenveNix.Controls.Tabs;

namespace FenveNix.Forms
{
	/// <summary>
	/// The main window: the sites of the IIS metabase in a tree, and the selected site's settings.
	/// </summary>
	public class MainForm : Form
	{
		#region Designer fields
		private SplitContainer MainSplit;
		private TreeView SiteTree;
		private Panel SitePanel;
		private MenuStrip MainMenu;
		private ToolStripMenuItem SiteMenu;
		private ToolStripMenuItem RefreshMenuItem;
		private ToolStripMenuItem NewSiteMenuItem;
		private ToolStripMenuItem UpgradeMenuItem;
		private ToolStripMenuItem OfflinePackageMenuItem;
		private ToolStripMenuItem SaveMenuItem;
		private ToolStripMenuItem InstallModuleMenuItem;
		private ToolStripMenuItem ValidateMenuItem;
		private ToolStripMenuItem SecurityCheckMenuItem;
		private ToolStripMenuItem UninstallMenuItem;
		private ToolStripMenuItem CheckForUpdateMenuItem;
		#endregion

		private ProgramOptions _options;

		public MainForm()
		{
			InitializeComponent();
			// Defaults are used when Load returns null, and they are saved at once, before any
			// site is listed.
			_options = ProgramOptions.Load() ?? new ProgramOptions();
			_options.Save();
			LoadSites();
		}

		private void InitializeComponent()
		{
			this.MainSplit = new SplitContainer();
			this.SiteTree = new TreeView();
			this.SitePanel = new Panel();
			this.MainMenu = new MenuStrip();
			this.SiteMenu = new ToolStripMenuItem();
			this.RefreshMenuItem = new ToolStripMenuItem();
			this.NewSiteMenuItem = new ToolStripMenuItem();
			this.UpgradeMenuItem = new ToolStripMenuItem();
			this.OfflinePackageMenuItem = new ToolStripMenuItem();
			this.SaveMenuItem = new ToolStripMenuItem();
			this.InstallModuleMenuItem = new ToolStripMenuItem();
			this.ValidateMenuItem = new ToolStripMenuItem();
			this.SecurityCheckMenuItem = new ToolStripMenuItem();
			this.UninstallMenuItem = new ToolStripMenuItem();
			this.CheckForUpdateMenuItem = new ToolStripMenuItem();
			this.SuspendLayout();

			this.SiteTree.Name = "SiteTree";
			this.SiteTree.Dock = DockStyle.Fill;
			this.SiteTree.HideSelection = false;
			this.SiteTree.AfterSelect += new TreeViewEventHandler(SiteTree_AfterSelect);

			this.SitePanel.Name = "SitePanel";
			this.SitePanel.Dock = DockStyle.Fill;

			this.MainSplit.Name = "MainSplit";
			this.MainSplit.Dock = DockStyle.Fill;
			this.MainSplit.Panel1.Controls.Add(this.SiteTree);
			this.MainSplit.Panel2.Controls.Add(this.SitePanel);

			this.RefreshMenuItem.Name = "RefreshMenuItem";
			this.RefreshMenuItem.Text = "&Refresh";
			this.RefreshMenuItem.Click += new EventHandler(RefreshMenuItem_Click);
			this.SiteMenu.Name = "SiteMenu";
			this.SiteMenu.Text = "&Site";
			this.NewSiteMenuItem.Name = "NewSiteMenuItem";
			this.NewSiteMenuItem.Text = "&New site...";
			this.NewSiteMenuItem.Click += new EventHandler(NewSiteMenuItem_Click);
			this.UpgradeMenuItem.Name = "UpgradeMenuItem";
			this.UpgradeMenuItem.Text = "&Upgrade...";
			this.UpgradeMenuItem.Click += new EventHandler(UpgradeMenuItem_Click);
			this.SaveMenuItem.Name = "SaveMenuItem";
			this.SaveMenuItem.Text = "&Save settings";
			this.SaveMenuItem.ShortcutKeys = Keys.Control | Keys.S;
			this.SaveMenuItem.Click += new EventHandler(SaveMenuItem_Click);
			this.SiteMenu.DropDownItems.Add(this.RefreshMenuItem);
			this.SiteMenu.DropDownItems.Add(this.SaveMenuItem);
			this.SiteMenu.DropDownItems.Add(new ToolStripSeparator());
			this.SiteMenu.DropDownItems.Add(this.NewSiteMenuItem);
			this.OfflinePackageMenuItem.Name = "OfflinePackageMenuItem";
			this.OfflinePackageMenuItem.Text = "Create &offline package...";
			this.OfflinePackageMenuItem.Click += new EventHandler(OfflinePackageMenuItem_Click);
			this.SiteMenu.DropDownItems.Add(this.UpgradeMenuItem);
			this.InstallModuleMenuItem.Name = "InstallModuleMenuItem";
			this.InstallModuleMenuItem.Text = "Install &module...";
			this.InstallModuleMenuItem.Click += new EventHandler(InstallModuleMenuItem_Click);
			this.SiteMenu.DropDownItems.Add(this.OfflinePackageMenuItem);
			this.SiteMenu.DropDownItems.Add(this.InstallModuleMenuItem);
			this.ValidateMenuItem.Name = "ValidateMenuItem";
			this.ValidateMenuItem.Text = "&Validate site";
			this.ValidateMenuItem.Click += new EventHandler(ValidateMenuItem_Click);
			this.SecurityCheckMenuItem.Name = "SecurityCheckMenuItem";
			this.SecurityCheckMenuItem.Text = "Security &check";
			this.SecurityCheckMenuItem.Click += new EventHandler(SecurityCheckMenuItem_Click);
			this.UninstallMenuItem.Name = "UninstallMenuItem";
			this.UninstallMenuItem.Text = "Un&install site...";
			this.UninstallMenuItem.Click += new EventHandler(UninstallMenuItem_Click);
			this.SiteMenu.DropDownItems.Add(new ToolStripSeparator());
			this.SiteMenu.DropDownItems.Add(this.ValidateMenuItem);
			this.SiteMenu.DropDownItems.Add(this.SecurityCheckMenuItem);
			this.SiteMenu.DropDownItems.Add(this.UninstallMenuItem);
			this.CheckForUpdateMenuItem.Name = "CheckForUpdateMenuItem";
			this.CheckForUpdateMenuItem.Text = "Check &for update";
			this.CheckForUpdateMenuItem.Click += new EventHandler(CheckForUpdateMenuItem_Click);
			this.SiteMenu.DropDownItems.Add(new ToolStripSeparator());
			this.SiteMenu.DropDownItems.Add(this.CheckForUpdateMenuItem);
			this.MainMenu.Name = "MainMenu";
			this.MainMenu.Items.Add(this.SiteMenu);

			this.Controls.Add(this.MainSplit);
			this.Controls.Add(this.MainMenu);
			this.MainMenuStrip = this.MainMenu;
			this.ClientSize = new Size(900, 600);
			this.Name = "MainForm";
			this.Text = ApplicationInfo.Title + " " + ApplicationInfo.Version;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The program's options, saved in the working folder.
		/// </summary>
		public ProgramOptions Options
		{
			get { return _options; }
		}

		/// <summary>
		/// The site of the selected node, or of the site node above it.
		/// </summary>
		public SiteBase SelectedSite
		{
			get
			{
				// Walks up through parents, so a web.config or Services node yields the site above
				// it. A virtual directory node yields the virtual directory itself, not its web
				// site.
				for (TreeNode node = SiteTree.SelectedNode; node != null; node = node.Parent)
					if (node.Tag is SiteBase)
						return (SiteBase)node.Tag;
				return null;
			}
		}

		/// <summary>
		/// The selected site; when none is selected the user is told what to select, and null is
		/// returned.
		/// </summary>
		private SiteBase SelectedSiteOrTell(string message)
		{
			if (SelectedSite == null)
				ApplicationInfo.ShowMsg(message);
			return SelectedSite;
		}

		/// <summary>
		/// Fills the tree: a node for each web site and virtual directory of the metabase, with
		/// the nodes of the entities they hold below them.
		/// </summary>
		public void LoadSites()
		{
			SiteTree.BeginUpdate();
			// Clearing first makes a refresh replace the tree instead of appending a second copy
			// of every site.
			SiteTree.Nodes.Clear();
			foreach (IIsWebServer server in IIsWebServer.List())
			{
				WebSite site = new WebSite(server);
				TreeNode siteNode = AddSiteNode(SiteTree.Nodes, site);
				IIsWebVirtualDir[] virtualDirs = server.ListVirtualDirectories();
				// A server with no virtual directories may return null here, and then gets only
				// its own node.
				if (virtualDirs != null)
					foreach (IIsWebVirtualDir virtualDir in virtualDirs)
						AddSiteNode(siteNode.Nodes, new VirtualDirectory(site, virtualDir));
			}
			SiteTree.ExpandAll();
			SiteTree.EndUpdate();
			// The old nodes are gone, so the panel is emptied rather than left showing a site from
			// the previous tree.
			ShowSite(null);
		}

		private TreeNode AddSiteNode(TreeNodeCollection nodes, SiteBase site)
		{
			TreeNode node = nodes.Add(site.Name);
			node.Tag = site;
			if (WebConfigEntity.IsValidParent(node))
				AddEntityNode(node, new WebConfigEntity(site, "web.config"));
			if (SiteServicesEntity.IsValidParent(node))
				AddEntityNode(node, new SiteServicesEntity(site, "Services"));
			return node;
		}

		/// <summary>
		/// Each entity is recorded both in the site's Children and as a child node tagged with the
		/// entity, which SiteTree_AfterSelect later reads back.
		/// </summary>
		private static void AddEntityNode(TreeNode parent, ManagerEntityBase entity)
		{
			((SiteBase)parent.Tag).Children.Add(entity);
			parent.Nodes.Add(entity.Name).Tag = entity;
		}

		private void SiteTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// A Services node gets its view from its parent site and skips the configuration load
			// below.
			if (e.Node.Tag is SiteServicesEntity)
			{
				ShowControl(new SiteServicesView((SiteBase)((SiteServicesEntity)e.Node.Tag).Parent));
				return;
			}
			SiteBase site = e.Node.Tag as SiteBase;
			if (site != null)
			{
				try
				{
					// The configuration is loaded again on every selection of a site node, and the
					// result replaces the site's earlier Config object.
					site.Config = SiteConfiguration.Load(site);
				}
				catch (Exception ex)
				{
					// On failure, LoadConfiguration still runs for the site, but the panel shows
					// only the error, with no tabs.
					site.LoadConfiguration();
					ShowControl(LoadError(ex));
					return;
				}
			}
			// For entity nodes other than Services, such as web.config, site is null here, so the
			// panel is emptied.
			ShowSite(site);
		}

		/// <summary>
		/// Shows the setting tabs of a site, or nothing: its appSettings by subject, its connection
		/// strings, and one tab for each tab name its settings declare.
		/// </summary>
		private void ShowSite(SiteBase site)
		{
			// Sites whose configuration is not valid get an empty panel, with no error shown.
			if (site == null || !site.IsValidConfiguration)
			{
				ShowControl(null);
				return;
			}
			TabControl tabs = new TabControl();
			tabs.Name = "SiteTabs";
			tabs.Dock = DockStyle.Fill;
			// The tab control goes into the panel first. Each AddTab then fills one page, so one
			// failing tab does not hide the others.
			ShowControl(tabs);
			AddTab(tabs, "Site and database", new SiteInfoDatabaseTab(), site);
			AddTab(tabs, "Security", new SecurityTab(), site);
			AddTab(tabs, "LDAP", new LDapTab(), site);
			AddTab(tabs, "Extranet", new ExtranetSettingsTab(), site);
			AddTab(tabs, "Connection strings", new ConnectionStringsTab(), site);
			// A failure while reading tab names by reflection adds a single "Settings" error page
			// and keeps the fixed tabs above.
			try
			{
				foreach (string tabName in SettingsTabNames(site.Config.Settings))
					AddTab(tabs, tabName, new ConfigurationSectionTab(tabName), site);
			}
			catch (Exception ex)
			{
				TabPage page = new TabPage("Settings");
				page.Controls.Add(LoadError(ex));
				tabs.TabPages.Add(page);
			}
		}

		private static void AddTab(TabControl tabs, string title, TabControlBase tab, SiteBase site)
		{
			TabPage page = new TabPage(title);
			page.Name = title;
			// The page is added before LoadSite runs, so a failing tab keeps its title and shows
			// the error in its place.
			tabs.TabPages.Add(page);
			tab.Dock = DockStyle.Fill;
			page.Controls.Add(tab);
			try
			{
				tab.LoadSite(site);
			}
			catch (Exception ex)
			{
				page.Controls.Clear();
				page.Controls.Add(LoadError(ex));
			}
		}

		private static LoadErrorControl LoadError(Exception ex)
		{
			LoadErrorControl error = new LoadErrorControl();
			error.ExceptionMessage = ex;
			return error;
		}

		/// <summary>
		/// The tab names the ManagerTab attributes of the settings' properties give, in order.
		/// </summary>
		private static List<string> SettingsTabNames(object settings)
		{
			List<string> names = new List<string>();
			// A site with no Settings object gets no extra tabs.
			if (settings == null)
				return names;
			foreach (PropertyInfo property in settings.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				foreach (object attribute in property.GetCustomAttributes(false))
					if (attribute.GetType().Name == "ManagerTabAttribute")
					{
						string name = attribute.GetType().GetProperty("Tab").GetValue(attribute, null).ToString();
						// Repeated names are kept once, in first-seen order. For example,
						// properties tagged "Mail", "Search", "Mail" give ["Mail", "Search"].
						if (!names.Contains(name))
							names.Add(name);
					}
			return names;
		}

		/// <summary>
		/// Writes the selected site's changed settings to its web.config.
		/// </summary>
		private void SaveMenuItem_Click(object sender, EventArgs e)
		{
			SiteBase site = SelectedSite;
			// Nothing is selected, or the site's configuration never loaded: Save does nothing and
			// says nothing.
			if (site == null || site.Config == null)
				return;
			try
			{
				site.Config.Persist();
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError(ex.Message);
			}
		}

		private void ShowControl(Control control)
		{
			SitePanel.Controls.Clear();
			if (control != null)
				SitePanel.Controls.Add(control);
		}

		private void RefreshMenuItem_Click(object sender, EventArgs e)
		{
			LoadSites();
		}

		/// <summary>
		/// The address of the update service, from FenveNix.exe.config.
		/// </summary>
		private static string UpdateServiceUrl
		{
			// The AppSettings indexer gives null when the key is absent, and that null is passed
			// on to the install configurations.
			get { return ConfigurationManager.AppSettings["UpdateServiceUrl"]; }
		}

		/// <summary>
		/// Runs a wizard, and lists the sites again when it finished.
		/// </summary>
		private void RunWizard(InstallWizardFormBase wizard)
		{
			// The wizard is disposed however it closes. The tree is reloaded only when it returns
			// OK.
			using (wizard)
				if (wizard.ShowDialog(this) == DialogResult.OK)
					LoadSites();
		}

		/// <summary>
		/// Opens the new-site wizard, for the selected IIS site or for none.
		/// </summary>
		private void NewSiteMenuItem_Click(object sender, EventArgs e)
		{
			// No selection is required here: a null SelectedSite is passed straight to the
			// configuration.
			RunWizard(new InstallWizardForm(new InstallConfiguration(SelectedSite, false, SetupType.InstallLeeLoo, UpdateServiceUrl, _options)));
		}

		/// <summary>
		/// Opens the upgrade wizard on the selected site: a site of the earlier product (3.x) is
		/// upgraded to the version its upgrade needs, others to a version chosen in the wizard.
		/// </summary>
		private void UpgradeMenuItem_Click(object sender, EventArgs e)
		{
			SiteBase site = SelectedSiteOrTell("Select the site to upgrade.");
			if (site == null)
				return;
			if (!site.IsValidConfiguration)
				site.LoadConfiguration();
			SetupType action = site.IsEPiServer3Site ? SetupType.Upgrade : SetupType.UpgradeLeeLoo;
			// The setup is treated as having no database when the site has no Config or its
			// EPsConnection value is empty.
			bool noDb = site.Config == null || site.Config["EPsConnection"].Length == 0;
			InstallConfiguration setup = new InstallConfiguration(site, noDb, action, UpdateServiceUrl, _options);
			try
			{
				// For an Upgrade, LoadVersions returning false ends the command without a message
				// and without opening the wizard.
				if (action == SetupType.Upgrade && !setup.LoadVersions())
					return;
				RunWizard(new UpgradeWizardForm(setup));
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError(ex.Message);
			}
		}

		/// <summary>
		/// Opens the wizard that writes offline packages.
		/// </summary>
		private void OfflinePackageMenuItem_Click(object sender, EventArgs e)
		{
			RunWizard(new OfflineInstallWizardForm(new InstallConfiguration(null, true, SetupType.InstallLeeLoo, UpdateServiceUrl, _options)));
		}

		/// <summary>
		/// Opens the install-module wizard on the selected site.
		/// </summary>
		private void InstallModuleMenuItem_Click(object sender, EventArgs e)
		{
			SiteBase site = SelectedSiteOrTell("Select the site to install the module into.");
			if (site == null)
				return;
			try
			{
				RunWizard(new InstallModuleWizardForm(new InstallModuleConfiguration(site, false, SetupType.AddOrRemoveModule, UpdateServiceUrl, _options)));
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError("The site's settings do not tell how to install a module: " + ex.Message);
			}
		}

		/// <summary>
		/// Validates the selected site, repairing what the user agrees to, and tells what it found.
		/// </summary>
		private void ValidateMenuItem_Click(object sender, EventArgs e)
		{
			SiteBase site = SelectedSiteOrTell("Select the site to validate.");
			if (site == null)
				return;
			try
			{
				ArrayList messages = new SiteValidation(site).Validate(true, false);
				// An empty list gives the "No problems" message. Otherwise the messages are shown
				// one per line.
				ApplicationInfo.ShowMsg(messages.Count == 0 ? "No problems were found in site \"" + site.Name + "\"." : string.Join("\n", (string[])messages.ToArray(typeof(string))));
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError(ex.Message);
			}
		}

		/// <summary>
		/// Runs the security checks on the selected site, or on every site when none is selected,
		/// and shows their passed and failed details.
		/// </summary>
		private void SecurityCheckMenuItem_Click(object sender, EventArgs e)
		{
			SiteBaseCollection sites = new SiteBaseCollection();
			// With a site selected only that site is checked. Otherwise AddSites collects every
			// web site and virtual directory in the tree.
			if (SelectedSite != null)
				sites.Add(SelectedSite);
			else
				foreach (TreeNode node in SiteTree.Nodes)
					AddSites(node, sites);
			TextBox results = new TextBox();
			results.Name = "SecurityResults";
			results.Multiline = true;
			results.ReadOnly = true;
			results.ScrollBars = ScrollBars.Both;
			results.Dock = DockStyle.Fill;
			try
			{
				// CreatePredefinedChecks throws when the IIS version cannot be read. The
				// exception's message then becomes the text shown in the box.
				SecurityCheckResultsCollection checks = SecurityCheckCollection.CreatePredefinedChecks().RunChecks(sites);
				StringBuilder text = new StringBuilder();
				// Sites, PassedSites and FailedSites are cached on first read, and they are read
				// only after RunChecks has filled the results. For example, three sites where one
				// has a failing check read "3 site(s): 2 passed, 1 failed."
				text.AppendFormat("Security check of {0} site(s): {1} passed, {2} failed.\r\n\r\nFailed:\r\n", checks.Sites.Count, checks.PassedSites.Count, checks.FailedSites.Count);
				// When the results cover more than one site, each detail comes prefixed with its
				// site's name.
				foreach (string detail in checks.FailedDetails())
					text.Append(detail).Append("\r\n");
				text.Append("\r\nPassed:\r\n");
				foreach (string detail in checks.PassedDetails())
					text.Append(detail).Append("\r\n");
				results.Text = text.ToString();
			}
			catch (Exception ex)
			{
				results.Text = ex.Message;
			}
			ShowControl(results);
		}

		private static void AddSites(TreeNode node, SiteBaseCollection sites)
		{
			// Web site and virtual directory nodes hold a SiteBase and are added. Entity nodes are
			// only descended into.
			if (node.Tag is SiteBase)
				sites.Add((SiteBase)node.Tag);
			foreach (TreeNode child in node.Nodes)
				AddSites(child, sites);
		}

		/// <summary>
		/// Asks, then removes the selected site: its database, its folder and its IIS entry.
		/// </summary>
		private void UninstallMenuItem_Click(object sender, EventArgs e)
		{
			SiteBase site = SelectedSiteOrTell("Select the site to uninstall.");
			if (site == null)
				return;
			// Any answer other than Yes cancels before anything is loaded or deleted.
			if (ApplicationInfo.ShowYesNoWarning("Uninstall the site \"" + site.Name + "\"? Its database, its folder " + site.Path + " and its IIS entry are removed.") != DialogResult.Yes)
				return;
			if (!site.IsValidConfiguration)
				site.LoadConfiguration();
			SiteUninstaller uninstaller = new SiteUninstaller();
			try
			{
				// A database failure is only reported. The folder and IIS entry below are still
				// removed.
				uninstaller.DeleteDB(site);
			}
			catch (Exception ex)
			{
				ApplicationInfo.ShowError("Error when deleting the database of site \"" + site.Name + "\": " + ex.Message);
			}
			uninstaller.DeleteDir(site);
			uninstaller.DeleteWeb(site);
			LoadSites();
		}

		/// <summary>
		/// Tells whether a newer release of this program is out.
		/// </summary>
		private void CheckForUpdateMenuItem_Click(object sender, EventArgs e)
		{
			ProgramUpdate.CheckForUpdate();
		}

		protected override void OnClosed(EventArgs e)
		{
			// Options are saved on close as well as at start, so changes made while the program
			// runs are written back.
			_options.Save();
			base.OnClosed(e);
		}
	}
}
