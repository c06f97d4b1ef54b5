namespace FenveNix.Components.SecurityChecking
{
	/// <summary>
	/// Holds the results of a security check executed against a site.
	/// </summary>
	public class SecurityCheckResults : SecurityCheckBase
	{
		private SecurityCheck _securityCheck;
		private SiteBase _siteBase;

		/// <summary>
		/// Constructor to initialize a batch of security test results.
		/// </summary>
		/// <param name="securityCheck">The security test being carried out.</param>
		/// <param name="siteBase">The site instance which it targets.</param>
		public SecurityCheckResults(SecurityCheck securityCheck, SiteBase siteBase)
		{
			_securityCheck = securityCheck;
			_siteBase = siteBase;

			// This copies the check's outcome at construction time. Create it right after Execute,
			// before the same check runs again and resets its own state.
			Passed = securityCheck.Passed;
			PassedDetails.AddRange(securityCheck.PassedDetails);
			FailedDetails.AddRange(securityCheck.FailedDetails);
			LastExecuted = securityCheck.LastExecuted;
		}

		/// <summary>
		/// Get the security test being carried out.
		/// </summary>
		public SecurityCheck SecurityCheck
		{
			get { return _securityCheck; }
		}

		/// <summary>
		/// Get the site instance which it targets.
		/// </summary>
		public SiteBase SiteBase
		{
			get { return _siteBase; }
		}
	}
}
