/*
 * Decides whether setup may go on, based on the license data held in a SetupConfiguration. When a
 * license file is given, it is loaded against the fixed RSA public key and stripped of version
 * restrictions. It is then validated and its metadata is copied into the configuration. If holder
 * and company are set and there is a key or a positive number, the update manager is asked online
 * for the license status. If the server cannot be reached, the offline check takes over. Each
 * return path sets LicenseValidatedAndValid, and problems are shown through ApplicationInfo.
 */
using System;
using EPiServer.Install;
using System.Security.Cryptography;
using ElektroPost.Licensing;
using System.Windows.Forms;

namespace FenveNix.Components
{
	/// <summary>
	/// Check and warn for non valid licenses
	/// </summary>
	public class LicenseValidation
	{
		// Our public key
		private static readonly string PUBLICKEY = "<KeyInfo><KeyValue xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><RSAKeyValue><Modulus>l8slyw1cbtPccvCM/sgrErnNXJMMYwxsuV74so72eENdDwyV1g4Z1WvVre2Dn6q02bSDlneNhV/625RRD4EG1L9cu8WFWvE/6vCsHy/zA+loVaXnvsJiBmK4j7JDTwRtvE51aoBpiJOkNfrSh3HVD12uxsHW0dMXpMgNSlyoEns=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue></KeyValue></KeyInfo>";

		/// <summary>
		/// Version is higher then 4.11?
		/// Then the license file in the destination directory is tested.
		/// </summary>
		/// <param name="wizardInstallConfiguration"></param>
		/// <returns></returns>
		public static bool TestLicense(SetupConfiguration wizardInstallConfiguration)
		{
			if ((wizardInstallConfiguration.Action == SetupType.UpgradeLeeLoo) && new Version(wizardInstallConfiguration.MasterProduct.ProductVersion) > new Version(4,11,0,0))
				return TestLicense(wizardInstallConfiguration.DestinationDir + (wizardInstallConfiguration.DestinationDir.EndsWith("\\") ? "License.config" : "\\License.config"), wizardInstallConfiguration);
			// Any other case passes null, so only the values already in the configuration are
			// checked.
			return TestLicense(null, wizardInstallConfiguration);
		}

		/// <summary>
		/// Test the validity of a license in a ConfigurationWizard.
		/// </summary>
		/// <param name="wizardInstallConfiguration"></param>
		/// <returns></returns>
		public static bool TestLicense(string licenseFile, SetupConfiguration wizardInstallConfiguration)
		{
			// With a null file the loading step is skipped, and the configuration's existing
			// LicensedTo, LicensedCompany, LicenseKey and LicenseNumber are used as they stand.
			if (licenseFile != null)
			{
				try
				{
					// Public key:
					RSA rsa = RSA.Create();						
					rsa.FromXmlString(PUBLICKEY);

					LicenseData lic = LicenseData.Load(licenseFile, "EPiServer", rsa);

					// Version restriction entries are removed before Validate runs, so validation
					// never sees them.
					CleanVersionRestrictions(lic);
					
					// Validate license
					lic.Validate();

					// Fetch License infomation
					wizardInstallConfiguration.LicensedTo = lic.MetaData["LicensedTo"];
					wizardInstallConfiguration.LicensedCompany = lic.MetaData["LicensedCompany"];
					// Int32.Parse throws on missing or non-numeric metadata; that lands in the
					// catch below and is reported like a failed validation.
					wizardInstallConfiguration.LicenseRevision = Int32.Parse(lic.MetaData["LicenseRevision"]);
					wizardInstallConfiguration.LicenseNumber = Int32.Parse(lic.MetaData["LicenseNumber"]);					
				}
				catch (Exception ex)
				{
					// The number is reset to 0 so that a later check never treats a rejected file
					// as carrying a valid license number.
					wizardInstallConfiguration.LicenseNumber = 0;
					ApplicationInfo.ShowError("Error validating license: " + ex.Message+" (Check your license file)");
					wizardInstallConfiguration.LicenseValidatedAndValid = false;
					return false;
				}
			}

		
			// The status starts as NotFound. If company or holder is empty, or there is neither a
			// key nor a positive number, no online call is made and the generic warning is shown.
			LicenseStatus licenseStatus;
			licenseStatus = LicenseStatus.NotFound;

			// Check validity
			if (wizardInstallConfiguration.LicensedCompany != string.Empty &&
				wizardInstallConfiguration.LicensedTo != string.Empty)
			{
				//Online or offline
				if (wizardInstallConfiguration.LicenseKey != string.Empty || wizardInstallConfiguration.LicenseNumber >0)
				{
					try
					{
						licenseStatus = wizardInstallConfiguration.UpdateManager.GetLicenseStatus(wizardInstallConfiguration.MasterProduct);
						wizardInstallConfiguration.IsOnlineAvailable = true;
					}
					catch
					{
						// An unreachable server does not count as an invalid license: control
						// passes to TestOfflineLicense, which returns true unless reloading the
						// file fails, while LicenseValidatedAndValid stays false.
						ApplicationInfo.ShowWarning("Cannot connect to installation server. If you are using a proxy, turn it off during installation.");
						wizardInstallConfiguration.LicenseValidatedAndValid = false;
						wizardInstallConfiguration.IsOnlineAvailable = false;
						return TestOfflineLicense(licenseFile, wizardInstallConfiguration);
					}
				}
			}


			// A fresh install (InstallLeeLoo) also accepts NoSoftwareAgreement, while an upgrade
			// with that status falls through to the warning below.
			if (licenseStatus == LicenseStatus.OK ||
				(wizardInstallConfiguration.Action == SetupType.InstallLeeLoo && licenseStatus == LicenseStatus.NoSoftwareAgreement))
			{
				wizardInstallConfiguration.LicenseValidatedAndValid = true;
				return true;
			}
			else
			{
				// Each rejected status gets its own message; NotFound and any other status share
				// the generic one.
				switch (licenseStatus)
				{
					case LicenseStatus.NoSoftwareAgreement:
						ApplicationInfo.ShowWarning("License is valid but has no software agreement, please contact your supplier for more information.");
						break;
					case LicenseStatus.Expired:
						ApplicationInfo.ShowWarning("License has expired, please contact your supplier for more information.");
						break;
					case LicenseStatus.Replaced:
						ApplicationInfo.ShowWarning("License is no longer active, please contact your supplier for more information.");
						break;
					default:
						ApplicationInfo.ShowWarning("License is not valid, please contact your supplier for more information.");
						break;
				}
			
				wizardInstallConfiguration.LicenseValidatedAndValid = false;
				return false;
			}
		}

		/// <summary>
		/// Test the validity of an offline license
		/// </summary>
		/// <param name="offlineConfiguration"></param>
		/// <returns></returns>
		public static bool TestOfflineLicense(string licenseFile, SetupConfiguration offlineConfiguration)
		{
			// The offline flag is set first, so it stays set even when the file check below fails.
			offlineConfiguration.IsOfflineInstallation = true;

			if (licenseFile != null)
			{
				try
				{
					// Public key:
					RSA rsa = RSA.Create();						
					rsa.FromXmlString(PUBLICKEY);

					LicenseData lic = LicenseData.Load(licenseFile, "EPiServer", rsa);

					CleanVersionRestrictions(lic);
					
					// Validate license
					lic.Validate();

					// Fetch License infomation
					offlineConfiguration.LicensedTo = lic.MetaData["LicensedTo"];
					offlineConfiguration.LicensedCompany = lic.MetaData["LicensedCompany"];
					offlineConfiguration.LicenseRevision = Int32.Parse(lic.MetaData["LicenseRevision"]);
					offlineConfiguration.LicenseNumber = Int32.Parse(lic.MetaData["LicenseNumber"]);
				}
				catch (Exception ex)
				{
					offlineConfiguration.LicenseNumber = 0;
					ApplicationInfo.ShowWarning(ex.Message);
					offlineConfiguration.LicenseValidatedAndValid = false;
					return false;
				}
			}

			// A passing offline check returns true but leaves LicenseValidatedAndValid false;
			// callers see the difference through this flag and IsOfflineInstallation.
			offlineConfiguration.LicenseValidatedAndValid = false;
			return true;
		}


		/// <summary>
		/// Removes all version restrictions in license (to avoid problems with new EPiServer Cms versions)
		/// </summary>
		/// <param name="lic"></param>
		private static void CleanVersionRestrictions(LicenseData lic)
		{
			// Every VersionRestriction entry is removed, and a group left empty is removed as
			// well. After each RemoveAt, the index steps back so the item that shifted into that
			// slot is still checked. For example, with entries [Version, Version, Other], removing
			// index 0 moves the second Version to 0, and j-- makes the loop test index 0 again.
			for (int i = 0; i < lic.Restrictions.Count; i++)
			{
				for (int j = 0; j < lic.Restrictions[i].Entries.Count; j++)
				{
					if (lic.Restrictions[i].Entries[j] is ElektroPost.Licensing.RestrictionTypes.VersionRestriction)
					{
						lic.Restrictions[i].Entries.RemoveAt(j);
						j--;						
					}
				}
				if (lic.Restrictions[i].Entries.Count == 0)
				{
					lic.Restrictions.RemoveAt(i);
					i--;
				}
			}
		}	
	}

	
	
}
