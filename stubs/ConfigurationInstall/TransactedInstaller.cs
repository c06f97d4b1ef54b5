// Stand-in for the .NET Framework's System.Configuration.Install (Mono's build runs no child
// installer). Only the members this project calls.
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.ComponentModel;

namespace System.Configuration.Install
{
	/// <summary>
	/// Installs its children as one transaction: all are committed when none failed, and
	/// all that were started are rolled back when one did.
	/// </summary>
	public class TransactedInstaller : Installer
	{
		public override void Install(IDictionary savedState)
		{
			if (Context == null)
				Context = new InstallContext(null, null);
			try
			{
				base.Install(savedState);
			}
			catch (Exception e)
			{
				Context.LogMessage("An exception occurred during the Install phase: " + e.Message);
				Context.LogMessage("The Rollback phase of the installation is beginning.");
				Rollback(savedState);
				throw new InvalidOperationException("The installation failed, and the rollback has been performed.", e);
			}
			Context.LogMessage("The Commit phase of the installation is beginning.");
			Commit(savedState);
		}
	}

	/// <summary>
	/// Parameters of an installation and the log it writes to.
	/// </summary>
	public class InstallContext
	{
		private readonly string _logFilePath;

		public InstallContext(string logFilePath, string[] commandLine)
		{
			_logFilePath = logFilePath;
			Parameters = new StringDictionary();
			if (commandLine != null)
				foreach (string arg in commandLine)
				{
					string item = arg.TrimStart('/', '-');
					int eq = item.IndexOf('=');
					if (eq < 0)
						Parameters[item] = string.Empty;
					else
						Parameters[item.Substring(0, eq)] = item.Substring(eq + 1);
				}
		}

		public StringDictionary Parameters { get; private set; }

		public void LogMessage(string message)
		{
			if (string.IsNullOrEmpty(_logFilePath))
				return;
			File.AppendAllText(_logFilePath, message + Environment.NewLine);
		}
	}

	/// <summary>
	/// Runs the installers that the assembly at <see cref="Path"/> declares with
	/// <see cref="RunInstallerAttribute"/>.
	/// </summary>
	public class AssemblyInstaller : Installer
	{
		private bool _loaded;

		public string Path { get; set; }

		public override void Install(IDictionary savedState)
		{
			LoadInstallers();
			base.Install(savedState);
		}

		public override void Commit(IDictionary savedState)
		{
			LoadInstallers();
			base.Commit(savedState);
		}

		public override void Rollback(IDictionary savedState)
		{
			LoadInstallers();
			base.Rollback(savedState);
		}

		public override void Uninstall(IDictionary savedState)
		{
			LoadInstallers();
			base.Uninstall(savedState);
		}

		private void LoadInstallers()
		{
			if (_loaded)
				return;
			_loaded = true;
			foreach (Type type in Assembly.LoadFrom(Path).GetTypes())
			{
				if (!typeof(Installer).IsAssignableFrom(type) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				object[] run = type.GetCustomAttributes(typeof(RunInstallerAttribute), false);
				if (run.Length > 0 && ((RunInstallerAttribute)run[0]).RunInstaller)
					Installers.Add((Installer)Activator.CreateInstance(type));
			}
		}
	}
}
