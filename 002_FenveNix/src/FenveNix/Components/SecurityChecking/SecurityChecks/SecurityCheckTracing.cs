/*
 * Reads the trace enabled attribute from the site's configuration and fails when it converts to
 * true; the steps mirror the debugging check.
 */
using System;

namespace FenveNix.Components.SecurityChecking.SecurityChecks
{
	/// <summary>
	/// Check if tracing status is on or off.
	/// </summary>
	public class SecurityCheckTracing : SecurityCheck
	{
		public SecurityCheckTracing()
		{
			Title = "Tracing status";
			Description = "Checks that application tracing is disabled.";
		}

		protected override bool InternalExecute(SiteBase siteBase)
		{
			Passed = true;

			bool isOn;
			try
			{
				isOn = Convert.ToBoolean(siteBase.Config["/configuration/system.web/trace/@enabled"]);
			}
			catch (Exception ex)
			{
				Passed = false;
				NoteConfigError(ex.Message);
				return Passed;
			}

			// Only a true value fails; "false" in any casing passes, since Convert.ToBoolean
			// ignores case for strings.
			if (isOn)
			{
				if (LogErrors) FailedDetails.Add("Tracing is enabled.");
				Passed = false;
			}
			else
			{
				if (LogPassed) PassedDetails.Add("Tracing is disabled.");
			}

			return Passed;
		}
	}
}
