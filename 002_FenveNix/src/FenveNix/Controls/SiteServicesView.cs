using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using FenveNix.Components;

namespace FenveNix.Controls
{
	/// <summary>
	/// The product's Windows services installed on this machine, with their status and commands to
	/// start or restart each, and to enable or disable the indexing of a site's files.
	/// </summary>
	public class SiteServicesView : UserControl
	{
		private ListView ServiceList;
		private Button StartButton;
		private Button RestartButton;
		private Button EnableIndexingButton;
		private Button DisableIndexingButton;

		private SiteBase _site;

		public SiteServicesView(SiteBase site)
		{
			_site = site;
			InitializeComponent();
			ListServices();
		}

		/// <summary>
		/// Lists the services that the names of FenveNix.exe.config find installed.
		/// </summary>
		private void ListServices()
		{
			ServiceList.Items.Clear();
			string name;
			if (WindowsServiceUtil.TryGetInstalledIndexServiceName(out name))
				AddService(name);
			if (WindowsServiceUtil.TryGetInstalledLogServiceName(out name))
				AddService(name);
			if (WindowsServiceUtil.TryGetInstalledSchedulerServiceName(out name))
				AddService(name);
		}

		private void AddService(string name)
		{
			ListViewItem item = ServiceList.Items.Add(name);
			item.Name = name;
			item.SubItems.Add(WindowsServiceUtil.GetServiceStatus(name).ToString());
		}

		private string SelectedService
		{
			get { return ServiceList.SelectedItems.Count == 0 ? null : ServiceList.SelectedItems[0].Text; }
		}

		private void StartButton_Click(object sender, EventArgs e)
		{
			if (SelectedService != null)
				WindowsServiceUtil.StartService(SelectedService);
			ListServices();
		}

		private void RestartButton_Click(object sender, EventArgs e)
		{
			if (SelectedService != null)
				WindowsServiceUtil.AskForServiceRestart(SelectedService);
			ListServices();
		}

		/// <summary>
		/// Adds the site's versioned file systems to the indexing service, which then needs a restart.
		/// </summary>
		private void EnableIndexingButton_Click(object sender, EventArgs e)
		{
			if (!_site.IsValidConfiguration)
				_site.LoadConfiguration();
			if (WindowsServiceUtil.EnableIndexing(_site.Config.ConnectionString, DatabaseClient, _site.Path))
				AskForIndexingServiceRestart();
			ListServices();
		}

		/// <summary>
		/// Removes the site's entries from the indexing service, which then needs a restart.
		/// </summary>
		private void DisableIndexingButton_Click(object sender, EventArgs e)
		{
			if (!_site.IsValidConfiguration)
				_site.LoadConfiguration();
			if (WindowsServiceUtil.DisableIndexing(_site.Config.ConnectionString))
				AskForIndexingServiceRestart();
			ListServices();
		}

		private static void AskForIndexingServiceRestart()
		{
			string name;
			if (WindowsServiceUtil.TryGetInstalledIndexServiceName(out name))
				WindowsServiceUtil.AskForServiceRestart(name);
		}

		/// <summary>
		/// The provider of the site's connection string: the database client it uses.
		/// </summary>
		private string DatabaseClient
		{
			get
			{
				foreach (ConnectionStringSettings settings in _site.Config.ConnectionStringCollection)
					if (settings.ConnectionString == _site.Config.ConnectionString && !string.IsNullOrEmpty(settings.ProviderName))
						return settings.ProviderName;
				return "System.Data.SqlClient";
			}
		}

		private void InitializeComponent()
		{
			this.ServiceList = new ListView();
			this.StartButton = new Button();
			this.RestartButton = new Button();
			this.EnableIndexingButton = new Button();
			this.DisableIndexingButton = new Button();
			this.SuspendLayout();

			this.ServiceList.Name = "ServiceList";
			this.ServiceList.View = View.Details;
			this.ServiceList.FullRowSelect = true;
			this.ServiceList.MultiSelect = false;
			this.ServiceList.HideSelection = false;
			this.ServiceList.Columns.Add("Service", 260);
			this.ServiceList.Columns.Add("Status", 120);
			this.ServiceList.Location = new Point(10, 10);
			this.ServiceList.Size = new Size(400, 160);

			Button[] buttons = { StartButton, RestartButton, EnableIndexingButton, DisableIndexingButton };
			string[] names = { "StartButton", "RestartButton", "EnableIndexingButton", "DisableIndexingButton" };
			string[] texts = { "Start", "Restart...", "Enable indexing", "Disable indexing" };
			EventHandler[] clicks = { StartButton_Click, RestartButton_Click, EnableIndexingButton_Click, DisableIndexingButton_Click };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Name = names[i];
				buttons[i].Text = texts[i];
				buttons[i].Location = new Point(420, 10 + i * 32);
				buttons[i].Size = new Size(120, 26);
				buttons[i].Click += clicks[i];
				this.Controls.Add(buttons[i]);
			}
			this.Controls.Add(this.ServiceList);
			this.Name = "SiteServicesView";
			this.Dock = DockStyle.Fill;
			this.ResumeLayout(false);
		}
	}
}
