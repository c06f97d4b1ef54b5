using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveNix.Controls
{
	/// <summary>
	/// Shows how far the download and the install of a package have come: one bar each, counted
	/// in steps, and the step last taken.
	/// </summary>
	public class InstallProgress : UserControl
	{
		private Label DownloadLabel;
		private ProgressBar DownloadBar;
		private Label InstallLabel;
		private ProgressBar InstallBar;
		private Label StepLabel;

		private int _packageCount;
		private int _baseDownloadSteps;
		private int _baseInstallSteps;
		private int _downloadSteps;
		private int _installSteps;

		public InstallProgress()
		{
			InitializeComponent();
		}

		/// <summary>
		/// How many steps the package takes to download, and again to install.
		/// </summary>
		public int PackageCount
		{
			get { return _packageCount; }
			set { _packageCount = value; Show(); }
		}

		/// <summary>
		/// Steps added to the download bar's length for the work done before the download.
		/// </summary>
		public int BaseDownloadSteps
		{
			get { return _baseDownloadSteps; }
			set { _baseDownloadSteps = value; Show(); }
		}

		/// <summary>
		/// Steps added to the install bar's length for the work done before the install.
		/// </summary>
		public int BaseInstallSteps
		{
			get { return _baseInstallSteps; }
			set { _baseInstallSteps = value; Show(); }
		}

		public bool DownloadProgressVisible
		{
			get { return DownloadBar.Visible; }
			set { DownloadBar.Visible = value; DownloadLabel.Visible = value; }
		}

		public void AdvanceDownloadStep(string text)
		{
			_downloadSteps++;
			StepLabel.Text = text;
			Show();
		}

		public void AdvanceInstallStep(string text)
		{
			_installSteps++;
			StepLabel.Text = text;
			Show();
		}

		public void InstallComplete()
		{
			_downloadSteps = _packageCount + _baseDownloadSteps;
			_installSteps = _packageCount + _baseInstallSteps;
			StepLabel.Text = "Complete";
			Show();
		}

		public void Reset()
		{
			_packageCount = _baseDownloadSteps = _baseInstallSteps = _downloadSteps = _installSteps = 0;
			StepLabel.Text = string.Empty;
			Show();
		}

		private new void Show()
		{
			SetBar(DownloadBar, _downloadSteps, _packageCount + _baseDownloadSteps);
			SetBar(InstallBar, _installSteps, _packageCount + _baseInstallSteps);
			Application.DoEvents();
		}

		private static void SetBar(ProgressBar bar, int value, int maximum)
		{
			bar.Maximum = Math.Max(maximum, 1);
			bar.Value = Math.Min(value, bar.Maximum);
		}

		private void InitializeComponent()
		{
			this.DownloadLabel = new Label();
			this.DownloadBar = new ProgressBar();
			this.InstallLabel = new Label();
			this.InstallBar = new ProgressBar();
			this.StepLabel = new Label();
			this.SuspendLayout();

			this.DownloadLabel.Location = new Point(0, 0);
			this.DownloadLabel.Size = new Size(480, 16);
			this.DownloadLabel.Text = "Download";
			this.DownloadBar.Location = new Point(0, 18);
			this.DownloadBar.Size = new Size(480, 18);
			this.InstallLabel.Location = new Point(0, 40);
			this.InstallLabel.Size = new Size(480, 16);
			this.InstallLabel.Text = "Installation";
			this.InstallBar.Location = new Point(0, 58);
			this.InstallBar.Size = new Size(480, 18);
			this.StepLabel.Location = new Point(0, 80);
			this.StepLabel.Size = new Size(480, 18);
			this.StepLabel.Name = "StepLabel";

			this.Controls.Add(this.DownloadLabel);
			this.Controls.Add(this.DownloadBar);
			this.Controls.Add(this.InstallLabel);
			this.Controls.Add(this.InstallBar);
			this.Controls.Add(this.StepLabel);
			this.Name = "InstallProgress";
			this.Size = new Size(488, 101);
			this.ResumeLayout(false);
		}
	}
}
