// Stand-in for the .NET Framework's System.Configuration.Install (Mono's build runs no child
// installer). Only the members this project calls.
using System.Collections;
using System.ComponentModel;

namespace System.Configuration.Install
{
	/// <summary>
	/// Runs its child installers in order, sharing its context with them, and raises the
	/// events around each phase.
	/// </summary>
	public class Installer : Component
	{
		private const string NestedStatesKey = "_reserved_nestedSavedStates";
		private InstallerCollection _installers;

		public Installer()
		{
			_installers = new InstallerCollection(this);
		}

		public InstallContext Context { get; set; }

		public InstallerCollection Installers
		{
			get { return _installers; }
		}

		public Installer Parent { get; set; }

		public event InstallEventHandler BeforeInstall;
		public event InstallEventHandler AfterInstall;
		public event InstallEventHandler Committing;
		public event InstallEventHandler Committed;
		public event InstallEventHandler BeforeRollback;
		public event InstallEventHandler AfterRollback;
		public event InstallEventHandler BeforeUninstall;
		public event InstallEventHandler AfterUninstall;

		/// <summary>
		/// Installs the children in order. The state of each child that was started is kept in
		/// <paramref name="savedState"/>, so that Rollback reaches exactly those.
		/// </summary>
		public virtual void Install(IDictionary stateSaver)
		{
			if (stateSaver == null)
				throw new ArgumentException("The saved state dictionary is null.", "stateSaver");
			Raise(BeforeInstall, stateSaver);
			IDictionary[] nested = new IDictionary[Installers.Count];
			stateSaver[NestedStatesKey] = nested;
			for (int i = 0; i < Installers.Count; i++)
			{
				nested[i] = new Hashtable();
				Installers[i].Context = Context;
				Installers[i].Install(nested[i]);
			}
			Raise(AfterInstall, stateSaver);
		}

		public virtual void Commit(IDictionary savedState)
		{
			Raise(Committing, savedState);
			IDictionary[] nested = NestedStates(savedState);
			for (int i = 0; i < Installers.Count; i++)
			{
				Installers[i].Context = Context;
				Installers[i].Commit(nested[i] ?? new Hashtable());
			}
			Raise(Committed, savedState);
		}

		/// <summary>
		/// Rolls back, last first, the children whose Install was started.
		/// </summary>
		public virtual void Rollback(IDictionary savedState)
		{
			Raise(BeforeRollback, savedState);
			IDictionary[] nested = NestedStates(savedState);
			for (int i = Installers.Count - 1; i >= 0; i--)
			{
				if (nested[i] == null)
					continue;
				Installers[i].Context = Context;
				try
				{
					Installers[i].Rollback(nested[i]);
				}
				catch (Exception e)
				{
					if (Context != null)
						Context.LogMessage("Rollback of an installer failed: " + e.Message);
				}
			}
			Raise(AfterRollback, savedState);
		}

		public virtual void Uninstall(IDictionary savedState)
		{
			Raise(BeforeUninstall, savedState);
			IDictionary[] nested = NestedStates(savedState);
			for (int i = Installers.Count - 1; i >= 0; i--)
			{
				Installers[i].Context = Context;
				Installers[i].Uninstall(nested[i] ?? new Hashtable());
			}
			Raise(AfterUninstall, savedState);
		}

		/// <summary>
		/// A null or wrongly sized saved state gives an empty array here, so Commit goes on and
		/// Rollback rolls nothing back. The .NET Framework's Installer throws ArgumentException for
		/// a null saved state in both.
		/// </summary>
		private IDictionary[] NestedStates(IDictionary savedState)
		{
			IDictionary[] nested = savedState == null ? null : savedState[NestedStatesKey] as IDictionary[];
			return nested != null && nested.Length == Installers.Count ? nested : new IDictionary[Installers.Count];
		}

		private void Raise(InstallEventHandler handler, IDictionary savedState)
		{
			if (handler != null)
				handler(this, new InstallEventArgs(savedState));
		}
	}

	public class InstallerCollection : CollectionBase
	{
		private readonly Installer _owner;

		internal InstallerCollection(Installer owner)
		{
			_owner = owner;
		}

		public Installer this[int index]
		{
			get { return (Installer)List[index]; }
		}

		public int Add(Installer value)
		{
			return List.Add(value);
		}

		protected override void OnInsert(int index, object value)
		{
			((Installer)value).Parent = _owner;
		}
	}

	public delegate void InstallEventHandler(object sender, InstallEventArgs e);

	public class InstallEventArgs : EventArgs
	{
		public InstallEventArgs(IDictionary savedState)
		{
			SavedState = savedState;
		}

		public IDictionary SavedState { get; private set; }
	}
}
