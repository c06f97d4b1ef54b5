using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace FenveNix.Components.SecurityChecking.SecurityChecks
{
	/// <summary>
	/// Check if the environment has been secured with the IIS Lockdown tool.
	/// </summary>
	public class SecurityCheckIIsLockDown : SecurityCheck
	{
		public SecurityCheckIIsLockDown()
		{
			Title = "Environment secured with IIS Lockdown";
			Description = "Checks if the system environment has been secured with the Microsoft IIS Lockdown tool.";
		}

		protected override bool InternalExecute(SiteBase siteBase)
		{
			/* We will check the .dll that was installed by IIS lockdown tool.
			 */

			Passed = true;

			// SpecialFolder.System is the system directory, not the Windows folder, and inetsrv
			// sits under it.
			string windowsFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
			// This throws FileNotFoundException when inetinfo.exe is absent.
			FileVersionInfo inetInfoInfo = FileVersionInfo.GetVersionInfo(windowsFolder + "\\inetsrv\\inetinfo.exe");

			// Only major version 5 or earlier is examined. Later versions pass without adding any
			// detail.
			if (inetInfoInfo.FileMajorPart <= 5)
			{
				// The presence of urlscan.dll is taken as evidence of the tool. Details here
				// ignore LogErrors and LogPassed.
				if (File.Exists(windowsFolder + "\\inetsrv\\urlscan\\urlscan.dll"))
					PassedDetails.Add("The IIS Lockdown tool has been installed.");
				else
				{
					Passed = false;
					FailedDetails.Add("The IIS Lockdown tool is not installed.");
				}
			}

			return Passed;
		}
	}
}
