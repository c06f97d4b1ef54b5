/*
 * Installs an assembly through the standard AssemblyInstaller, first placing strongly named
 * assemblies in the GAC when the master product version is 4.12 or later. The file is copied into
 * a folder named by assembly name and version under the product folder in Program Files, and that
 * copy is registered. An existing copy is kept unless a context parameter asks for replacement.
 * The original path is then handed to the base installer.
 */
using System;
using System.Configuration;
using System.Configuration.Install;
using System.Reflection;
using System.IO;
using System.Collections;
using ElektroPost.Win32;
using EPiServer.Install;

/// <summary>
/// Handles assembly
/// </summary>
internal class GacAssemblyInstaller : System.Configuration.Install.AssemblyInstaller
{
	internal string AssemblyPath;
	internal string ProductName;

	public GacAssemblyInstaller(string fileName, string productName)
	{
		AssemblyPath = fileName;
		ProductName = productName;
	}

	public override void Install(IDictionary savedState)
	{
		var product = InstallPackageManager.CreateMasterProduct(System.IO.Path.GetDirectoryName(AssemblyPath));

		bool usingNet2 = new Version(product.ProductVersion) >= new Version(4, 12, 0, 0);

		// Install strongly named assemblies to the GAC
		AssemblyName assemblyName = AssemblyName.GetAssemblyName(AssemblyPath);
		byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
		// An empty or null token means the assembly is not strongly named, so nothing goes to the
		// GAC.
		if (usingNet2 && publicKeyToken != null && publicKeyToken.Length > 0 && AssemblyPath.ToLower().EndsWith(StringDecoder.DecodeString("ᒗᓍᓕᓕ")))
		{
			string productFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + StringDecoder.DecodeString("ᓅ") + ProductName;
			if (!Directory.Exists(productFolder))
				Directory.CreateDirectory(productFolder);

			string versionFolder = productFolder + StringDecoder.DecodeString("ᓅᓋᓒᓗᓊᓛᓒᓎᓜᓅ") + assemblyName.Name + StringDecoder.DecodeString("ᓅ") + assemblyName.Version.ToString();
			if (!Directory.Exists(versionFolder))
				Directory.CreateDirectory(versionFolder);

			string targetName = versionFolder + StringDecoder.DecodeString("ᓅ") + System.IO.Path.GetFileName(AssemblyPath);
			bool replaceExisting = Context.Parameters[StringDecoder.DecodeString("ᓘᓟᓎᓛᓠᓛᓒᓝᓎ")] == StringDecoder.DecodeString("ᓝᓛᓞᓎ");
			if (!File.Exists(targetName) || replaceExisting)
			{
				// Overwrite is true so that a requested replacement does not fail on the existing
				// file.
				File.Copy(AssemblyPath, targetName, true);
				FrameworkInterop.InstallAssemblyToGac(targetName);
			}
		}

		// Must be set before base.Install, which installs from Path.
		base.Path = AssemblyPath;
		Context.Parameters[StringDecoder.DecodeString("ᓊᓜᓜᓎᓖᓋᓕᓢᓙᓊᓝᓑ")] = AssemblyPath;
		base.Install(savedState);
	}
}
