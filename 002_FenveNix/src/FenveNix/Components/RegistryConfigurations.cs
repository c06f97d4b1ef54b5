using Microsoft.Win32;

namespace FenveNix.Components
{
	/// <summary>
	/// Opens registry keys below HKEY_LOCAL_MACHINE.
	/// </summary>
	public class RegistryConfigurations
	{
		
		/// <summary>
		/// Opens the key path below HKEY_LOCAL_MACHINE for reading
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static RegistryKey OpenKey(params string[] values)
		{
			RegistryKey rk = Registry.LocalMachine;
			foreach (string keyName in values)
			{
				if (rk == null)
				{
					break;
				}
				RegistryKey parent = rk;
				rk = rk.OpenSubKey(keyName);
				if (parent != Registry.LocalMachine)
				{
					parent.Close();
				}
			}
			return rk;
		}

		/// <summary>
		/// Opens the key path below HKEY_LOCAL_MACHINE with the last key writable
		/// </summary>
		/// <param name="values"></param>
		/// <returns></returns>
		public static RegistryKey OpenKeyForWriting(params string[] values)
		{
			RegistryKey rk = Registry.LocalMachine;
			for (int i = 0; i < values.Length; i++)
			{
				string keyName = values[i];
				if (rk == null)
				{
					break;
				}

				RegistryKey parent = rk;
				if (i == values.Length - 1)
					rk = rk.OpenSubKey(keyName, true);
				else
					rk = rk.OpenSubKey(keyName);
				if (parent != Registry.LocalMachine)
				{
					parent.Close();
				}
			}
			return rk;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public RegistryConfigurations()
		{
		}
	}
}
