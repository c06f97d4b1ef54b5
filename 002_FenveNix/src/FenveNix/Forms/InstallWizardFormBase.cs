/*
 * Runs a page-by-page wizard over one shared setup and carries out the install that setup
 * describes. Pages are added at construction. OnLoad shows the first page that agrees to be
 * entered, and Next and Previous walk the list, skipping any page whose OnEnterStep returns false.
 * Going past the last page closes the form with OK, and Exit closes it with Cancel. Install either
 * unpacks a module archive, or gets a package from an offline folder or the update service; it
 * then hands that package and its install parameters to the library's package manager and leaves a
 * summary in InstallResult.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Pages;

namespace FenveNix.Forms
{
	/// <summary>
	/// A wizard: it shows its pages one at a time, moves between them with Next and Previous as
	/// the pages allow, and runs the install that its Finish page starts.
	/// </summary>
	public class InstallWizardFormBase : Form
	{
		#region Designer fields
		protected Panel MainWizardPanel;
		protected Button NextButton;
		protected Button PreviousButton;
		protected Button ExitButton;
		protected GroupBox groupBox1;
		protected PictureBox pictureBox1;
		private Label TitleLabel;
		private Label DescriptionLabel;
		#endregion

		/// <summary>
		/// Every page reads and fills this same object through its CurrentSetupConfig property.
		/// </summary>
		private SetupConfiguration _setupConfiguration;
		/// <summary>
		/// Holds the pages in the order they were added. ShowStep casts each one both to
		/// WizardControlBase and to IStep, so every page added must be both.
		/// </summary>
		private ArrayList _pages = new ArrayList();
		/// <summary>
		/// This is -1 until a page has been entered, and CurrentPage returns null while it is.
		/// </summary>
		private int _current = -1;
		private string _downloadDir;
		private string _installResult = string.Empty;

		public InstallWizardFormBase() : this(null)
		{
		}

		public InstallWizardFormBase(SetupConfiguration setupConfiguration)
		{
			_setupConfiguration = setupConfiguration;
			InitializeComponent();
		}

		/// <summary>
		/// The setup the wizard's pages fill and its install runs.
		/// </summary>
		public SetupConfiguration SetupConfiguration
		{
			get { return _setupConfiguration; }
		}

		/// <summary>
		/// The folder the install's package is downloaded or unpacked into.
		/// </summary>
		public string DownloadDir
		{
			get
			{
				if (_downloadDir == null)
				{
					// A fresh GUID in "N" form (32 hex digits, no dashes) gives each wizard its
					// own temp folder. The folder is created on first use and reused for the rest
					// of the wizard's life.
					_downloadDir = Path.Combine(Path.GetTempPath(), "EPiServer Manager " + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(_downloadDir);
				}
				return _downloadDir;
			}
		}

		/// <summary>
		/// What the last install did.
		/// </summary>
		public string InstallResult
		{
			get { return _installResult; }
		}

		/// <summary>
		/// The page shown, or null.
		/// </summary>
		public WizardControlBase CurrentPage
		{
			get { return _current < 0 ? null : (WizardControlBase)_pages[_current]; }
		}

		protected void AddControlToWizard(WizardControlBase page)
		{
			// Fill docking lets the page take up the whole panel once ShowStep puts it there.
			page.Dock = DockStyle.Fill;
			_pages.Add(page);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (_current < 0)
				ShowStep(0, 1);
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (CurrentPage != null)
				CurrentPage.Activated();
		}

		/// <summary>
		/// Shows the first page from <paramref name="index"/> on, in <paramref name="direction"/>,
		/// that agrees to be entered; returns false when none does.
		/// </summary>
		private bool ShowStep(int index, int direction)
		{
			// Walks from index in steps of direction, +1 or -1, until some page's OnEnterStep
			// returns true. For example, going forward from 3 when page 3 refuses, page 4 is tried
			// next. An index outside the list, such as -1 from Previous on the first page, ends
			// the loop at once and returns false with nothing changed.
			for (; index >= 0 && index < _pages.Count; index += direction)
			{
				WizardControlBase page = (WizardControlBase)_pages[index];
				IStep step = (IStep)page;
				if (!step.OnEnterStep())
					continue;
				_current = index;
				// Only the entered page sits in the panel. The page it replaces stays in _pages,
				// so its fields are still there when the user goes back.
				MainWizardPanel.Controls.Clear();
				MainWizardPanel.Controls.Add(page);
				TitleLabel.Text = step.Title;
				DescriptionLabel.Text = step.Description;
				// Buttons are set from the flags that OnEnterStep has just set. Update() then
				// forces a repaint before OnPostEnterStep runs, so the new page is drawn before
				// any work it does there.
				UpdateButtons();
				page.Activated();
				Update();
				step.OnPostEnterStep();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the buttons as the page shown allows them.
		/// </summary>
		public void UpdateButtons()
		{
			WizardControlBase page = CurrentPage;
			if (page == null)
				return;
			NextButton.Enabled = page.IsNextButtonEnabled;
			NextButton.Text = page.NextButtonText;
			// Previous is off on index 0 even when the page allows it, because there is no earlier
			// page.
			PreviousButton.Enabled = page.IsPreviousButtonEnabled && _current > 0;
			ExitButton.Enabled = page.IsExitButtonEnabled;
		}

		private void NextButton_Click(object sender, EventArgs e)
		{
			// A page keeps the user where they are by returning false from OnNextStep.
			if (CurrentPage == null || !((IStep)CurrentPage).OnNextStep())
				return;
			// When no later page agrees to be entered, the wizard ends with OK, which makes the
			// main window list the sites again.
			if (!ShowStep(_current + 1, 1))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void PreviousButton_Click(object sender, EventArgs e)
		{
			ShowStep(_current - 1, -1);
		}

		private void ExitButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Runs the setup's install: gets its package, from the update service into DownloadDir or
		/// from the offline package folder, and installs it with the setup's values as install
		/// parameters, telling the progress control how far it has come. What it did is left in
		/// InstallResult; a failure throws.
		/// </summary>
		public void Install(InstallProgress progress)
		{
			SetupConfiguration setup = _setupConfiguration;
			// A module setup takes its own path: it unpacks a local archive and downloads no
			// package.
			if (setup.Action == SetupType.AddOrRemoveModule)
			{
				InstallModule(progress);
				return;
			}
			InstallPackage package;
			// Offline installs replace the temp folder with the offline folder, so both the
			// package file and its units are read from there.
			string packageDir = DownloadDir;
			if (setup.IsOfflineInstallation)
			{
				packageDir = setup.OfflineInstallPath;
				package = BinarySerializer.DeserializePackage(Path.Combine(packageDir, FinishOffline.PackageFileName));
			}
			else if (setup.Action == SetupType.InstallLeeLoo)
				package = setup.UpdateManager.RequestInstall(setup.SelectedProduct);
			else
				package = setup.UpdateManager.RequestUpgrade(setup.MasterProduct, setup.SelectedProduct);

			InstallPackageManager manager = new InstallPackageManager();
			// The step count is set from the package's unit count before any download starts, so
			// the progress control knows how many steps to expect.
			progress.PackageCount = package.InstallUnits.Length;
			// Both handlers are attached before Download and Install run, so each unit downloaded
			// and each item installed moves the progress on.
			manager.UnitDownload += delegate(object sender, EventArgs e) { progress.AdvanceDownloadStep("Downloading " + ((InstallUnit)sender).LocalFile); };
			manager.InstallingItem += delegate(object sender, MessageEventArgs e) { progress.AdvanceInstallStep(e.Message); };
			DownloadSummary summary = manager.Download(packageDir, package);

			// Every action other than a new install is treated as an upgrade.
			bool isUpgrade = setup.Action != SetupType.InstallLeeLoo;
			// With NoDb the connection is null. An upgrade reuses the site's EPsConnection
			// setting, and a new install uses the connection built in the wizard. A null
			// connection means the EPsConnection parameter is not added, and null is passed to
			// Install.
			string connection = setup.NoDb ? null : (isUpgrade ? setup.SiteConfig["EPsConnection"] : setup.Connection);
			manager.AddParameter(StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓞᓜᓎᓛᓗᓊᓖᓎ"), setup.AdminUsername);
			manager.AddParameter(StringDecoder.DecodeString("ᓎᓙᓜᓊᓍᓖᓒᓗᓙᓊᓜᓜᓠᓘᓛᓍ"), setup.AdminPassword);
			manager.AddParameter("DatabaseServer", setup.ConnectionServer);
			if (connection != null)
				manager.AddParameter("EPsConnection", connection);
			// Only a new install passes the root, edit and admin folders as parameters.
			if (setup.Action == SetupType.InstallLeeLoo)
			{
				manager.AddParameter("EPsRootDir", setup.VirtualDirectory);
				manager.AddParameter("EPsEditDir", setup.EditPath);
				manager.AddParameter("EPsAdminDir", setup.AdminPath);
			}
			manager.Install(setup.SiteInstance, connection, setup.DestinationDir, setup.AdminPath, setup.EditPath, packageDir, package, isUpgrade);

			// The summary is written only after Install returns. If anything before it throws,
			// InstallResult keeps its earlier value.
			_installResult = string.Format("{0} {1} was installed into {2}.\r\n{3}", package.InstallProduct.ProductName, package.InstallProduct.ProductVersion, setup.DestinationDir, summary);
		}

		/// <summary>
		/// Unpacks the module package into DownloadDir and installs its files into the site, as
		/// one transaction; a file the site has already is kept unless the setup overwrites
		/// existing files. The Imports folder stays in DownloadDir, for the site's setup page.
		/// </summary>
		private void InstallModule(InstallProgress progress)
		{
			SetupConfiguration setup = _setupConfiguration;
			using (ZipArchive archive = ZipFile.OpenRead(setup.ModuleFile.FullName))
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					// Entries with an empty Name are folder entries. They are skipped because each
					// file's folder is created from its own path below.
					if (entry.Name.Length == 0)
						continue;
					string target = Path.Combine(DownloadDir, entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					// Overwrite is allowed, so a file already in DownloadDir is replaced by the
					// archive's copy.
					entry.ExtractToFile(target, true);
				}

			ArrayList units = new ArrayList();
			int kept = 0;
			foreach (string file in Directory.GetFiles(DownloadDir, "*", SearchOption.AllDirectories))
			{
				// Makes the path relative to DownloadDir. For example, DownloadDir C:\Temp\X with
				// file C:\Temp\X\bin\a.dll gives "bin\a.dll".
				string relative = file.Substring(DownloadDir.Length).TrimStart(Path.DirectorySeparatorChar);
				// Anything under Imports is left out, whatever the case of the folder name.
				if (relative.StartsWith("Imports" + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
					continue;
				// A file that already exists in the site is counted as kept and skipped, unless
				// the setup allows overwriting.
				if (File.Exists(Path.Combine(setup.DestinationDir, relative)) && !setup.OverwriteExistingFile)
				{
					kept++;
					continue;
				}
				InstallUnit unit = new InstallUnit();
				// LocalFile always uses backslashes, whatever the separator of the relative path.
				unit.LocalFile = relative.Replace(Path.DirectorySeparatorChar, '\\');
				unit.Installer = InstallerType.File;
				unit.Size = new FileInfo(file).Length;
				// Size and CRC are taken from the extracted file, so they describe exactly what
				// gets installed.
				unit.DownloadCrc32 = ElektroPost.Win32.Crc32.Compute(new FileInfo(file));
				units.Add(unit);
			}
			InstallPackage package = new InstallPackage();
			package.InstallUnits = (InstallUnit[])units.ToArray(typeof(InstallUnit));
			package.InstallProduct = new Product();
			package.InstallProduct.ProductName = setup.ModuleFile.Name;

			InstallPackageManager manager = new InstallPackageManager();
			// There is no download step for a module, so only install progress is shown.
			progress.DownloadProgressVisible = false;
			progress.PackageCount = units.Count;
			manager.InstallingItem += delegate(object sender, MessageEventArgs e) { progress.AdvanceInstallStep(e.Message); };
			// With no units the manager is never called, but the summary is still written,
			// reporting 0 files.
			if (units.Count > 0)
				manager.Install(setup.SiteInstance, null, setup.DestinationDir, setup.AdminPath, setup.EditPath, DownloadDir, package, true);

			_installResult = string.Format("{0} files of {1} were installed into {2}; {3} files the site had were kept.", units.Count, setup.ModuleFile.Name, setup.DestinationDir, kept);
		}

		private void InitializeComponent()
		{
			this.pictureBox1 = new PictureBox();
			this.TitleLabel = new Label();
			this.DescriptionLabel = new Label();
			this.MainWizardPanel = new Panel();
			this.groupBox1 = new GroupBox();
			this.PreviousButton = new Button();
			this.NextButton = new Button();
			this.ExitButton = new Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();

			this.pictureBox1.Location = new Point(8, 8);
			this.pictureBox1.Size = new Size(48, 48);
			this.pictureBox1.Name = "pictureBox1";

			this.TitleLabel.Location = new Point(64, 8);
			this.TitleLabel.Size = new Size(540, 20);
			this.TitleLabel.Font = new Font(this.Font, FontStyle.Bold);
			this.TitleLabel.Name = "TitleLabel";

			this.DescriptionLabel.Location = new Point(64, 30);
			this.DescriptionLabel.Size = new Size(540, 32);
			this.DescriptionLabel.Name = "DescriptionLabel";

			this.MainWizardPanel.Location = new Point(0, 64);
			this.MainWizardPanel.Size = new Size(616, 320);
			this.MainWizardPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.MainWizardPanel.Name = "MainWizardPanel";

			this.groupBox1.Location = new Point(0, 384);
			this.groupBox1.Size = new Size(616, 62);
			this.groupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Controls.Add(this.PreviousButton);
			this.groupBox1.Controls.Add(this.NextButton);
			this.groupBox1.Controls.Add(this.ExitButton);

			this.PreviousButton.Location = new Point(340, 22);
			this.PreviousButton.Size = new Size(84, 26);
			this.PreviousButton.Text = "< Previous";
			this.PreviousButton.Name = "PreviousButton";
			this.PreviousButton.Click += new EventHandler(PreviousButton_Click);

			this.NextButton.Location = new Point(428, 22);
			this.NextButton.Size = new Size(84, 26);
			this.NextButton.Text = "Next >";
			this.NextButton.Name = "NextButton";
			this.NextButton.Click += new EventHandler(NextButton_Click);

			this.ExitButton.Location = new Point(524, 22);
			this.ExitButton.Size = new Size(84, 26);
			this.ExitButton.Text = "Exit";
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.Click += new EventHandler(ExitButton_Click);

			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.TitleLabel);
			this.Controls.Add(this.DescriptionLabel);
			this.Controls.Add(this.MainWizardPanel);
			this.Controls.Add(this.groupBox1);
			this.ClientSize = new Size(616, 446);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "InstallWizardFormBase";
			this.Text = "EPiServer Manager";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
