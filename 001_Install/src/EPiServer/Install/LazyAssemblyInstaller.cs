using System;
using ElektroPost.Win32;
using System.IO;

namespace EPiServer.Install
{
	/// <summary>
	/// Lazy assembly installer
	/// </summary>
	internal class LazyAssemblyInstaller : System.Configuration.Install.AssemblyInstaller
	{
		private string _fileName;
		private string _productName;

		public LazyAssemblyInstaller(string fileName, string productName)
		{
			_fileName = fileName;
			_productName = productName;
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			// Copying to the shared binaries folder and the GAC happens only when the product is
			// version 4.12 or later and the file is a strong-named .dll.
			bool GacSupported = new System.Version(InstallPackageManager.CreateMasterProduct(System.IO.Path.GetDirectoryName(_fileName)).ProductVersion) >= new Version(4, 12, 0, 0);
			System.Reflection.AssemblyName ass = System.Reflection.AssemblyName.GetAssemblyName(_fileName);
			if (GacSupported && ass.GetPublicKeyToken() != null && ass.GetPublicKeyToken().Length > 0 && _fileName.ToLower().EndsWith(".dll"))
			{
				// If assembly is a strongnamed .Net dll, copy assembly to bin folder and install it in GAC
				string bindir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\" + _productName;
				if (!Directory.Exists(bindir))
					Directory.CreateDirectory(bindir);

				string binpath = bindir + "\\binaries\\" + ass.Name + "\\" + ass.Version.ToString();
                if (!Directory.Exists(binpath))
					Directory.CreateDirectory(binpath);

				string binfile = binpath + "\\" + System.IO.Path.GetFileName(_fileName);
				bool forceoverwrite = this.Context.Parameters["overwrite"] == "true";
				// Skip if file already is copied to path (ie already installed on machine/another site)
				if (!File.Exists(binfile) || forceoverwrite)
				{
					// Copy assembly to new location
					File.Copy(_fileName, binfile, true);
					
					// And install it in GAC
					FrameworkInterop.InstallAssemblyToGac(binfile);
				}
			}

			// Default AssemblyInstaller. Will attempt to install it in GAC, which will fail for partially trusted installations. Will be later however
			Path = _fileName;
			Context.Parameters["assemblypath"] = _fileName;

			base.Install (savedState);
		}
	}
}
