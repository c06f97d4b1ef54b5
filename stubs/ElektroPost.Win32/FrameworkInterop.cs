// Stand-in for the maker's Win32 helper library: what it tells of the .NET runtime, answered
// from the running runtime and Mono's tools.
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace ElektroPost.Win32
{
	public static class FrameworkInterop
	{
		/// <summary>
		/// The version of the runtime this process runs on.
		/// </summary>
		public static Version FrameworkVersion
		{
			get { return Environment.Version; }
		}

		/// <summary>
		/// The latest runtime version installed: the running one.
		/// </summary>
		public static Version GetLatestFrameworkVersion()
		{
			return Environment.Version;
		}

		/// <summary>
		/// Registers ASP.NET with the web server. Under Mono, ASP.NET needs no registration.
		/// </summary>
		public static void RegIIs(string arguments)
		{
		}

		/// <summary>
		/// Installs an assembly into the global assembly cache with Mono's gacutil.
		/// </summary>
		public static void InstallAssemblyToGac(string assemblyPath)
		{
			ProcessStartInfo info = new ProcessStartInfo("gacutil", "-i \"" + assemblyPath.Replace('\\', '/') + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new InvalidOperationException("Failed to install " + assemblyPath + " in the GAC: " + output.Trim());
			}
		}

		/// <summary>
		/// Reads the executable of a Windows service from its ImagePath in the registry.
		/// </summary>
		public static bool TryGetServiceAssemblyPath(string serviceName, out string assemblyPath)
		{
			assemblyPath = null;
			if (string.IsNullOrEmpty(serviceName))
				return false;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
			{
				string image = key == null ? null : key.GetValue("ImagePath") as string;
				if (string.IsNullOrEmpty(image))
					return false;
				image = image.Trim();
				if (image.StartsWith("\""))
					image = image.Substring(1, image.IndexOf('"', 1) - 1);
				assemblyPath = image;
				return true;
			}
		}
	}
}
