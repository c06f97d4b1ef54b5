/*
 * The final page of the offline wizard downloads each chosen product version into its own
 * subfolder of the package folder, then saves that package's definition beside its units.
 * OnEnterStep turns off every button and clears the previous results. OnPostEnterStep then does
 * all the work in one synchronous pass under a wait cursor. On success it lists one line per
 * version and enables Next, which is relabelled Finish. On failure it shows the exception text and
 * re-enables Exit and Previous, so the user can go back or leave.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;

namespace FenveNix.Pages
{
	/// <summary>
	/// Writes the offline packages: for each chosen version, a folder of the package folder with
	/// the package's units and its definition.
	/// </summary>
	public class FinishOffline : WizardControlBase, IStep
	{
		/// <summary>
		/// The file, beside the units, that holds a package's definition.
		/// </summary>
		public const string PackageFileName = "package.dat";

		private InstallProgress Progress;
		private TextBox ResultsTextBox;

		public FinishOffline() : this(null)
		{
		}

		public FinishOffline(InstallWizardFormBase wizardForm) : base(wizardForm)
		{
			InitializeComponent();
		}

		#region IStep Members

		public string Title
		{
			get { return "Creating offline package..."; }
		}

		public string Description
		{
			get { return "Downloading the chosen versions into " + CurrentSetupConfig.OfflinePackageDir; }
		}

		public bool OnEnterStep()
		{
			IsExitButtonEnabled = false;
			IsPreviousButtonEnabled = false;
			IsNextButtonEnabled = false;
			NextButtonText = "Finish";
			ResultsTextBox.Text = string.Empty;
			Progress.Reset();
			return true;
		}

		public void OnPostEnterStep()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				StringBuilder results = new StringBuilder();
				Progress.DownloadProgressVisible = true;
				foreach (Product product in CurrentSetupConfig.Products)
				{
					InstallPackage package = CurrentSetupConfig.UpdateManager.RequestInstall(product);
					string folder = Path.Combine(CurrentSetupConfig.OfflinePackageDir, product.ProductVersion);
					InstallPackageManager manager = new InstallPackageManager();
					// Each package adds its unit count to the progress control before its
					// downloads start, so the control knows how many per-unit steps to expect.
					Progress.PackageCount += package.InstallUnits.Length;
					// A new manager is made for each product, so this handler only sees that
					// package's unit downloads; the sender is taken to be the InstallUnit just
					// fetched.
					manager.UnitDownload += delegate(object sender, EventArgs e) { Progress.AdvanceDownloadStep("Downloading " + ((InstallUnit)sender).LocalFile); };
					DownloadSummary summary = manager.Download(folder, package);
					// The definition is written only after Download returns, into the same folder,
					// under PackageFileName.
					new BinarySerializer().SerializePackage(package, Path.Combine(folder, PackageFileName));
					results.AppendFormat("{0} {1}: {2}\r\n", package.InstallProduct.ProductName, product.ProductVersion, folder);
				}
				Progress.InstallComplete();
				ResultsTextBox.Text = results.ToString();
				IsNextButtonEnabled = true;
			}
			catch (Exception x)
			{
				// When there is an inner exception, its message is appended in brackets, giving
				// "outer [inner]".
				ResultsTextBox.Text = x.InnerException != null ? x.Message + " [" + x.InnerException.Message + "]" : x.Message;
				IsExitButtonEnabled = true;
				IsPreviousButtonEnabled = true;
			}
			// The cursor is reset on both paths. UpdateButtons lets the form pick up the button
			// flags changed above.
			Cursor = Cursors.Default;
			WizardForm.UpdateButtons();
		}

		public bool OnNextStep()
		{
			return true;
		}

		#endregion

		private void InitializeComponent()
		{
			this.Progress = new InstallProgress();
			this.ResultsTextBox = new TextBox();
			this.SuspendLayout();
			this.Progress.Location = new Point(68, 20);
			this.Progress.Name = "Progress";
			this.ResultsTextBox.BorderStyle = BorderStyle.None;
			this.ResultsTextBox.Location = new Point(68, 128);
			this.ResultsTextBox.Multiline = true;
			this.ResultsTextBox.Name = "ResultsTextBox";
			this.ResultsTextBox.ReadOnly = true;
			this.ResultsTextBox.Size = new Size(488, 120);
			this.Controls.Add(this.Progress);
			this.Controls.Add(this.ResultsTextBox);
			this.Name = "FinishOffline";
			this.ResumeLayout(false);
		}
	}
}
