/*
 * Reads the compilation debug attribute from the site's configuration and fails when it converts
 * to true.
 */
using System;

namespace FenveNix.Components.SecurityChecking.SecurityChecks
{
	/// <summary>
	/// Check if debugging status is on or off.
	/// </summary>
	public class SecurityCheckDebugging : SecurityCheck
	{
		public SecurityCheckDebugging()
		{
			Title = "Debugging status";
			Description = "Checks that application debugging is disabled.";
		}

		protected override bool InternalExecute(SiteBase siteBase)
		{
			Passed = true;

			bool isOn;
			// A value Convert.ToBoolean cannot read, such as "yes", throws; the check then fails
			// and records a configuration error regardless of LogErrors, skipping the pass/fail
			// messages.
			try
			{
				isOn = Convert.ToBoolean(siteBase.Config["/configuration/system.web/compilation/@debug"]);
			}
			catch (Exception ex)
			{
				Passed = false;
				NoteConfigError(ex.Message);
				return Passed;
			}

			if (isOn)
			{
				if (LogErrors) FailedDetails.Add("Debugging is enabled");
				Passed = false;
			}
			else
			{
				if (LogPassed) PassedDetails.Add("Debugging is disabled");
			}

			return Passed;
		}
	}
}
