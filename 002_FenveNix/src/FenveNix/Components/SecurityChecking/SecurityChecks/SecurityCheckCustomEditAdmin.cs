/*
 * Checks whether a site's admin and edit directory settings, read from siteBase by key, still use
 * their default folders. Passed starts true and any failing branch clears it, so one failure is
 * enough to fail the whole check. Details are recorded only when LogErrors or LogPassed is set.
 */
namespace FenveNix.Components.SecurityChecking.SecurityChecks
{
	/// <summary>
	/// Check if the edit and admin folders have been relocated.
	/// </summary>
	public class SecurityCheckCustomEditAdmin : SecurityCheck
	{
		public SecurityCheckCustomEditAdmin()
		{
			Title = "Custom edit and admin folders";
			Description = "Checks if the edit and admin folders have been relocated to non-default locations.";
		}

		protected override bool InternalExecute(SiteBase siteBase)
		{
			string adminDir = siteBase["EPsAdminDir"];
			string editDir = siteBase["EPsEditDir"];

			Passed = true;

			// A null or empty setting falls back to the default, so a missing key fails the check.
			if(adminDir == null || adminDir.Length == 0)
				adminDir = "admin/";

			if(editDir == null || editDir.Length == 0)
				editDir = "edit/";

			// The match ignores case but is exact: "Admin/" fails, while "admin" with no slash
			// counts as relocated.
			if(adminDir.ToLower().Equals("admin/"))
			{
				if (LogErrors) FailedDetails.Add("Admin mode is accessible through default virtual directory \"" + adminDir + "\"");
				Passed = false;
			}
			else
			{
				if (LogPassed) PassedDetails.Add("Admin directory has been relocated to \"" + adminDir + "\"");

				// Even after relocation, a true flag still fails the check.
				if(siteBase.IsAdminRelocated)
				{
					if (LogErrors) FailedDetails.Add("Admin directory has been relocated, but the default admin directory still exists (it should be deleted).");
					Passed = false;
				}
			}
			
			// Both folders are always evaluated, so FailedDetails can hold entries for each.
			if(editDir.ToLower().Equals("edit/"))
			{
				if (LogErrors) FailedDetails.Add("Edit mode is accessible through default virtual directory \"" + editDir + "\"");
				Passed = false;
			}
			else
			{
				if (LogPassed) PassedDetails.Add("Edit directory has been relocated to \"" + editDir + "\"");

				if(siteBase.IsEditRelocated)
				{
					if (LogErrors) FailedDetails.Add("Edit directory has been relocated, but the default edit directory still exists (it should be deleted).");
					Passed = false;
				}
			}
			
			return Passed;
		}
	}
}
