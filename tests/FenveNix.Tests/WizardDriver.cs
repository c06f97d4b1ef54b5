using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EPiServer.Install;
using FenveNix.Components;
using FenveNix.Controls;
using FenveNix.Forms;

namespace FenveNix.Tests
{
	/// <summary>
	/// Answers the message boxes shown while it lives: each box is found by its caption and the
	/// first of the given buttons it has is clicked; the captions are kept.
	/// </summary>
	public sealed class MessageBoxAnswerer : IDisposable
	{
		private readonly Timer _timer = new Timer();

		public MessageBoxAnswerer(params string[] buttons)
		{
			_timer.Interval = 50;
			_timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text.StartsWith(ApplicationInfo.Title)).ToList())
				{
					Button answer = buttons.Select(text => box.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text)).FirstOrDefault(b => b != null);
					if (answer == null)
						continue;
					Captions.Add(box.Text);
					Buttons.Add(string.Join(",", box.Controls.OfType<Button>().Select(b => b.Text.Replace("&", "")).OrderBy(t => t)));
					answer.PerformClick();
				}
			};
			_timer.Start();
		}

		public List<string> Captions = new List<string>();

		/// <summary>
		/// The buttons of each box answered, by text, in order and comma separated.
		/// </summary>
		public List<string> Buttons = new List<string>();

		public void Dispose()
		{
			_timer.Dispose();
		}
	}

	/// <summary>
	/// A wizard of the program's own pages, from a page on: the way into a wizard behind its
	/// licence check.
	/// </summary>
	public class WizardFrom : InstallWizardFormBase
	{
		public WizardFrom(SetupConfiguration setup, params Func<InstallWizardFormBase, WizardControlBase>[] pages)
			: base(setup)
		{
			foreach (Func<InstallWizardFormBase, WizardControlBase> page in pages)
				AddControlToWizard(page(this));
		}
	}

	/// <summary>
	/// Runs in a working folder holding the program's settings file, as the main window leaves
	/// it, and goes back to the previous working folder on dispose.
	/// </summary>
	public sealed class WorkingFolder : IDisposable
	{
		private readonly string _previous = Environment.CurrentDirectory;

		public WorkingFolder(string folder)
		{
			Environment.CurrentDirectory = folder;
			new ProgramOptions().Save();
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _previous;
		}
	}

	public static class Wizards
	{
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		public static void Type(Control parent, string name, string text)
		{
			Find<Control>(parent, name).Text = text;
		}

		public static void Click(Form wizard, string button)
		{
			Find<Button>(wizard, button).PerformClick();
		}

		/// <summary>
		/// A new-site setup whose licence the check has accepted, for a catalogue version.
		/// </summary>
		public static InstallConfiguration LicensedSetup(string serviceUrl, SiteBase site, SetupType action, string version)
		{
			InstallConfiguration setup = new InstallConfiguration(site, true, action, serviceUrl + "UpdateManager.asmx", new ProgramOptions());
			setup.LicensedCompany = "Company";
			setup.LicensedTo = "Someone";
			setup.LicenseKey = "KEY";
			setup.LicenseValidatedAndValid = true;
			setup.IsOnlineAvailable = true;
			if (version != null)
				setup.SelectedProduct = new Product { ProductName = "EPiServer", ProductVersion = version, ProductVersionedFile = "EPiServer.dll" };
			return setup;
		}
	}
}
