/*
 * Wizard page for the licence, the product version and an offline package folder, all kept in
 * CurrentSetupConfig. OnEnterStep fills the fields from that config and loads the versions the
 * first time it runs. OnNextStep writes the fields back and clears the offline flag before the
 * licence check. After a refused licence the page stays. If the setup is offline after the check,
 * the folder must hold a package definition, and that package's version is recorded. Otherwise a
 * version must be chosen.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Forms;
using FenveNix.Pages;

namespace FenveNix.Controls
{
	/// <summary>
	/// The licence of the setup and the product version to install or upgrade to, chosen among
	/// the update service's versions. Next checks the licence.
	/// </summary>
	public class General : WizardControlBase, IStep
	{
		private Label CompanyLabel;
		private TextBox CompanyTextBox;
		private Label LicensedToLabel;
		private TextBox LicensedToTextBox;
		private Label LicenseKeyLabel;
		private TextBox LicenseKeyTextBox;
		private Label LicenseFileLabel;
		private TextBox LicenseFileTextBox;
		private Label VersionLabel;
		private ComboBox VersionComboBox;
		private Label OfflineFolderLabel;
		private TextBox OfflineFolderTextBox;

		public General() : this(null)
		{
		}

		public General(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			get { return "License and version"; }
		}

		public string Description
		{
			get { return "Enter the license you have received, and choose the EPiServer version."; }
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			CompanyTextBox.Text = CurrentSetupConfig.LicensedCompany;
			LicensedToTextBox.Text = CurrentSetupConfig.LicensedTo;
			LicenseKeyTextBox.Text = CurrentSetupConfig.LicenseKey;
			LicenseFileTextBox.Text = CurrentSetupConfig.LicenseFilePath;
			// Versions are loaded only while Products is null, so coming back to the page reuses
			// the list already loaded.
			if (CurrentSetupConfig.Products == null)
				CurrentSetupConfig.LoadVersions();
			VersionComboBox.Items.Clear();
			if (CurrentSetupConfig.Products != null)
				foreach (Product product in CurrentSetupConfig.Products)
					VersionComboBox.Items.Add(product.ProductVersion);
			// The last version in Products is preselected.
			if (VersionComboBox.Items.Count > 0)
				VersionComboBox.SelectedIndex = VersionComboBox.Items.Count - 1;
			// A folder already recorded in the config is shown again. Otherwise the box keeps its
			// current text.
			if (CurrentSetupConfig.OfflineInstallPath != null)
				OfflineFolderTextBox.Text = CurrentSetupConfig.OfflineInstallPath;
			IsNextButtonEnabled = true;
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		/// <summary>
		/// Keeps the choices and checks the licence; a refused licence keeps the wizard here. When
		/// the update server cannot be reached the setup goes offline, and installs from the
		/// offline package folder given.
		/// </summary>
		public bool OnNextStep()
		{
			CurrentSetupConfig.LicensedCompany = CompanyTextBox.Text;
			CurrentSetupConfig.LicensedTo = LicensedToTextBox.Text;
			CurrentSetupConfig.LicenseKey = LicenseKeyTextBox.Text;
			// Empty text is stored as null, and that chooses the TestLicense overload without a
			// file.
			CurrentSetupConfig.LicenseFilePath = LicenseFileTextBox.Text.Length > 0 ? LicenseFileTextBox.Text : null;
			// The combo items were added in Products order, so the selected index also indexes
			// Products. An index of -1 means no product.
			CurrentSetupConfig.SelectedProduct = VersionComboBox.SelectedIndex < 0 ? null : CurrentSetupConfig.Products[VersionComboBox.SelectedIndex];
			// The flag is cleared before the check, because it is read after TestLicense and an
			// earlier pass's value must not decide the route.
			CurrentSetupConfig.IsOfflineInstallation = false;
			bool licensed = CurrentSetupConfig.LicenseFilePath != null
				? LicenseValidation.TestLicense(CurrentSetupConfig.LicenseFilePath, CurrentSetupConfig)
				: LicenseValidation.TestLicense(CurrentSetupConfig);
			if (!licensed)
				return false;
			// The offline route skips the version check, because the offline package's version is
			// recorded in its place.
			if (CurrentSetupConfig.IsOfflineInstallation)
				return UseOfflinePackage(OfflineFolderTextBox.Text);
			if (CurrentSetupConfig.SelectedProduct == null)
			{
				ApplicationInfo.ShowMsg("Please choose a version.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Installs from an offline package folder; a folder without a package definition is
		/// refused.
		/// </summary>
		private bool UseOfflinePackage(string folder)
		{
			string definition = Path.Combine(folder, FinishOffline.PackageFileName);
			// The empty-folder test is needed because Path.Combine("", name) gives just the file
			// name, and that name would be looked up relative to the current directory.
			if (folder.Length == 0 || !File.Exists(definition))
			{
				ApplicationInfo.ShowWarning("The update server cannot be reached. Choose the folder of an offline package, made by the create offline package wizard, to install from.");
				return false;
			}
			CurrentSetupConfig.OfflineInstallPath = folder;
			// InstallSummary shows this version when the setup is offline.
			CurrentSetupConfig.OfflineInstallVersion = BinarySerializer.DeserializePackage(definition).InstallProduct.ProductVersion;
			return true;
		}

		#endregion

		/// <summary>
		/// Pair i sits on row i, 32 pixels apart, with each input 2 pixels above its label. The
		/// Version row (i = 4), for example, puts its label at y 152 and its combo at y 150.
		/// </summary>
		private void InitializeComponent()
		{
			this.CompanyLabel = new Label();
			this.CompanyTextBox = new TextBox();
			this.LicensedToLabel = new Label();
			this.LicensedToTextBox = new TextBox();
			this.LicenseKeyLabel = new Label();
			this.LicenseKeyTextBox = new TextBox();
			this.LicenseFileLabel = new Label();
			this.LicenseFileTextBox = new TextBox();
			this.VersionLabel = new Label();
			this.VersionComboBox = new ComboBox();
			this.OfflineFolderLabel = new Label();
			this.OfflineFolderTextBox = new TextBox();
			this.SuspendLayout();

			Label[] labels = { CompanyLabel, LicensedToLabel, LicenseKeyLabel, LicenseFileLabel, VersionLabel, OfflineFolderLabel };
			Control[] inputs = { CompanyTextBox, LicensedToTextBox, LicenseKeyTextBox, LicenseFileTextBox, VersionComboBox, OfflineFolderTextBox };
			string[] texts = { "Licensed company", "Licensed to", "License key", "License file", "Version", "Offline package" };
			string[] names = { "CompanyTextBox", "LicensedToTextBox", "LicenseKeyTextBox", "LicenseFileTextBox", "VersionComboBox", "OfflineFolderTextBox" };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new Point(68, 24 + i * 32);
				labels[i].Size = new Size(140, 20);
				labels[i].Text = texts[i];
				inputs[i].Location = new Point(212, 22 + i * 32);
				inputs[i].Size = new Size(340, 20);
				inputs[i].Name = names[i];
				this.Controls.Add(labels[i]);
				this.Controls.Add(inputs[i]);
			}
			this.VersionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.Name = "General";
			this.ResumeLayout(false);
		}
	}
}
