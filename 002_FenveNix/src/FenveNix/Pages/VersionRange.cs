/*
 * This page lets the user pick a contiguous run of the versions the setup config loads, and
 * narrows CurrentSetupConfig.Products to that run. The full list is loaded once and kept in
 * _versions. Because OnNextStep overwrites Products, returning to this page still offers every
 * version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;

namespace FenveNix.Pages
{
	/// <summary>
	/// The range of the update service's versions to package: the setup's Products become the
	/// versions from the first chosen to the last.
	/// </summary>
	public class VersionRange : WizardControlBase, IStep
	{
		private Label FromLabel;
		private ComboBox FromComboBox;
		private Label ToLabel;
		private ComboBox ToComboBox;
		/// <summary>
		/// The full version list, in the same order as both combo boxes' items. It stays null until
		/// LoadVersions succeeds, so entering the page again retries the load.
		/// </summary>
		private Product[] _versions;

		public VersionRange() : this(null)
		{
		}

		public VersionRange(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			get { return "Versions"; }
		}

		public string Description
		{
			get { return "Choose the first and the last version to package."; }
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			if (_versions == null && CurrentSetupConfig.LoadVersions())
				_versions = CurrentSetupConfig.Products;
			FromComboBox.Items.Clear();
			ToComboBox.Items.Clear();
			if (_versions != null)
				foreach (Product product in _versions)
				{
					FromComboBox.Items.Add(product.ProductVersion);
					ToComboBox.Items.Add(product.ProductVersion);
				}
			// With no versions, Next stays off and neither box gets a selection.
			IsNextButtonEnabled = FromComboBox.Items.Count > 0;
			if (IsNextButtonEnabled)
			{
				// Both boxes start on the last version, so accepting the defaults packages only
				// that one version.
				FromComboBox.SelectedIndex = ToComboBox.Items.Count - 1;
				ToComboBox.SelectedIndex = ToComboBox.Items.Count - 1;
			}
			return true;
		}

		public void OnPostEnterStep()
		{
		}

		public bool OnNextStep()
		{
			// The indices follow the list order. For example, From 2 and To 4 gives versions 2, 3
			// and 4, and equal indices give a single version.
			if (FromComboBox.SelectedIndex > ToComboBox.SelectedIndex)
			{
				ApplicationInfo.ShowMsg("The first version must not come after the last.");
				return false;
			}
			List<Product> chosen = new List<Product>();
			for (int i = FromComboBox.SelectedIndex; i <= ToComboBox.SelectedIndex; i++)
				chosen.Add(_versions[i]);
			CurrentSetupConfig.Products = chosen.ToArray();
			return true;
		}

		#endregion

		private void InitializeComponent()
		{
			this.FromLabel = new Label();
			this.FromComboBox = new ComboBox();
			this.ToLabel = new Label();
			this.ToComboBox = new ComboBox();
			this.SuspendLayout();
			this.FromLabel.Location = new Point(68, 26);
			this.FromLabel.Size = new Size(140, 20);
			this.FromLabel.Text = "From version";
			this.FromComboBox.Location = new Point(212, 24);
			this.FromComboBox.Size = new Size(200, 20);
			this.FromComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.FromComboBox.Name = "FromComboBox";
			this.ToLabel.Location = new Point(68, 58);
			this.ToLabel.Size = new Size(140, 20);
			this.ToLabel.Text = "To version";
			this.ToComboBox.Location = new Point(212, 56);
			this.ToComboBox.Size = new Size(200, 20);
			this.ToComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ToComboBox.Name = "ToComboBox";
			this.Controls.Add(this.FromLabel);
			this.Controls.Add(this.FromComboBox);
			this.Controls.Add(this.ToLabel);
			this.Controls.Add(this.ToComboBox);
			this.Name = "VersionRange";
			this.ResumeLayout(false);
		}
	}
}
