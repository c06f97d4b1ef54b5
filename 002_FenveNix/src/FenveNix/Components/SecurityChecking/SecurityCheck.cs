using System;

namespace FenveNix.Components.SecurityChecking
{
	/// <summary>
	/// Base class for security checks executed against a web site.
	/// </summary>
	public abstract class SecurityCheck : SecurityCheckBase
	{
		protected bool _maskSensitiveDetails;
		bool _logErrors;
		bool _logPassed;

		//Implement this method in subclass
		protected abstract bool InternalExecute(SiteBase siteBase);

		/// <summary>
		/// By default a check records both passed and failed details until a caller turns either
		/// off.
		/// </summary>
		public SecurityCheck()
		{
			_logErrors = true;
			_logPassed = true;
		}

		public bool LogErrors
		{
			get { return _logErrors; }
			set { _logErrors = value; }
		}

		public bool LogPassed
		{
			get { return _logPassed; }
			set { _logPassed = value; }
		}

		protected virtual string SensitiveInfo(object info)
		{
			// When masking, every value shows as "***", so the output shows that a value existed
			// but not what it was. Unmasked null becomes an empty string.
			if (_maskSensitiveDetails)
				return "***";
			else
				return (info != null ? info.ToString() : string.Empty);
		}

		/// <summary>
		/// Executes the check against the target web site.
		/// </summary>
		/// <param name="siteBase">Specifies the target web site to execute this security check.</param>
		/// <returns>Return result of the security check.</returns>
		public bool Execute(SiteBase siteBase)
		{
			return Execute(siteBase, false);
		}

		/// <summary>
		/// Executes the check against the target web site.
		/// </summary>
		/// <param name="siteBase">Specifies the target web site to execute this security check.</param>
		/// <param name="maskSensitiveDetails">Set to true to instruct the executor to not log sensitive information in the security output. By default this is set to false.</param>
		/// <returns>Return result of the security check.</returns>
		public bool Execute(SiteBase siteBase, bool maskSensitiveDetails)
		{
			Clear();
			// This must be set before InternalExecute, because SensitiveInfo reads it during the
			// run.
			_maskSensitiveDetails = maskSensitiveDetails;

			// The time recorded is when the run starts, not when it ends.
			LastExecuted = DateTime.Now;
			return InternalExecute(siteBase);
		}

		protected void NoteConfigError(string errorMsg)
		{
			FailedDetails.Add("Unable to read configuration: " + errorMsg);
		}

		/// <summary>
		/// Null or empty text gives 0. Other non-numeric text throws FormatException, and values
		/// beyond int range throw OverflowException.
		/// </summary>
		protected int ParseToInt(string stringValue)
		{
			if (stringValue != null && stringValue.Length > 0)
				return int.Parse(stringValue);
			else
				return 0;
		}
	}
}
