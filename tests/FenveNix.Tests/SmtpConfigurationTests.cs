/*
 * Runs SMTP setup against a temporary metabase with one site and collects its log. Without an SMTP
 * service, it logs a failure naming SMTPSVC and leaves metabase.xml exactly as before.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using Smtp;
using Xunit;

namespace FenveNix.Tests
{
	public class SmtpConfigurationTests
	{
		[Fact]
		public void SetupSmtp_LogsWhatItFinds_AndNeverThrows()
		{
			using (TempMetabase metabase = new TempMetabase())
			{
				metabase.Site(1, "site", metabase.SiteFolder("site", false));
				string before = File.ReadAllText(metabase.Folder.File("metabase.xml"));
				List<string> log = new List<string>();
				SmtpConfiguration smtp = new SmtpConfiguration();
				// LogMessage hands each message to the list, so log indexes follow the order of
				// messages.
				smtp.LogMessage += log.Add;

				smtp.SetupSmtp();

				Assert.Equal("FAILED", log[1]);
				Assert.Contains("SMTPSVC", log[2]);
				Assert.Equal(before, File.ReadAllText(metabase.Folder.File("metabase.xml")));

				// With an SMTP service the code goes on to the ADSI coclass, which needs COM.
				new DirectoryEntry("IIS://localhost").Children.Add("SMTPSVC", "IIsSmtpService").CommitChanges();
				log.Clear();

				smtp.SetupSmtp("MACHINE\\ASPNET");

				Assert.Equal(new[] { "Configuring SMTP service for MACHINE\\ASPNET... ", "FAILED" }, log.GetRange(0, 2));
			}
		}
	}
}
