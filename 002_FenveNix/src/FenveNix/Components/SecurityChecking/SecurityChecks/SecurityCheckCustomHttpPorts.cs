/*
 * Fails a site whose admin or edit port setting is 80, 443 or missing, and words each message by
 * the scheme at the start of the EPsHostUrl setting. Ports are read through ParseToInt, so an
 * absent value becomes 0 and counts as default, while a non-numeric one makes int.Parse throw.
 * Both ports are always evaluated before Passed is returned.
 */
using System;

namespace FenveNix.Components.SecurityChecking.SecurityChecks
{
	/// <summary>
	/// Check if the admin and edit ports have been customized.
	/// </summary>
	public class SecurityCheckCustomHttpPorts : SecurityCheck
	{
		private enum TypeOfProtocol
		{
			HTTPS,
			HTTP,
			NONHTTP
		}

		public SecurityCheckCustomHttpPorts()
		{
			Title = "Custom edit and admin HTTP ports";
			Description = "Checks that edit and admin folders are accessed using customized (non-default) HTTP ports.";
		}

		/// <summary>
		/// Zero counts as default because ParseToInt yields 0 for an absent setting; e.g. 8443
		/// returns false and 443 returns true.
		/// </summary>
		private bool IsDefaultPort(int port)
		{
			if(port == 80 || port == 443 || port == 0)
				return true;
			else
				return false;
		}

		protected override bool InternalExecute(SiteBase siteBase)
		{
			// Example: "8080" parses to 8080 and passes; an empty value becomes 0 and fails.
			int adminHttpPort = ParseToInt(siteBase["EPnAdminHttpPort"]);
			int editHttpPort = ParseToInt(siteBase["EPnEditHttpPort"]);

			Passed = true;

			if(IsDefaultPort(adminHttpPort))
			{
				if (LogErrors)
				{
					// The wording follows the host URL scheme, not the port, so an http: site with
					// port 443 is still reported as "default HTTP port 80".
					if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTP)
						FailedDetails.Add("Admin mode uses default HTTP port 80");
					else if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTPS)
						FailedDetails.Add("Admin mode uses default HTTPS port 443");
					else
						FailedDetails.Add("Admin mode uses an invalid protocol");
				}

				Passed = false;
			}
			else 
			{
				if (LogPassed)
				{
					if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTP)
						PassedDetails.Add("Admin mode uses a non-default HTTP port (" + adminHttpPort + ")");
					else if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTPS)
						PassedDetails.Add("Admin mode uses a non-default HTTPS port (" + adminHttpPort + ")");
					else
						FailedDetails.Add("Admin mode uses an invalid protocol");

				}
			}
			
			if(IsDefaultPort(editHttpPort))
			{
				if (LogErrors)
				{
					if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTP)
						FailedDetails.Add("Edit mode uses default HTTP port 80");
					else if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTPS)
						FailedDetails.Add("Edit mode uses default HTTPS port 443");
					else
						FailedDetails.Add("Edit mode uses an invalid protocol");
				}

				Passed = false;
			}
			else 
			{
				if (LogPassed)
				{
					if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTP)
						PassedDetails.Add("Edit mode uses a non-default HTTP port (" + editHttpPort + ")");
					else if(TypeOfHostUrl(siteBase["EPsHostUrl"]) == TypeOfProtocol.HTTPS)
						PassedDetails.Add("Edit mode uses a non-default HTTPS port (" + editHttpPort + ")");
					else
						FailedDetails.Add("Edit mode uses an invalid protocol");
				}
			}

			return Passed;
		}

		private TypeOfProtocol TypeOfHostUrl(string hostUrl)
		{
			if(hostUrl.StartsWith("http:"))
				return TypeOfProtocol.HTTP;
			else if(hostUrl.StartsWith("https:"))
				return TypeOfProtocol.HTTPS;
			else
				return TypeOfProtocol.NONHTTP;
		}
	}
}
