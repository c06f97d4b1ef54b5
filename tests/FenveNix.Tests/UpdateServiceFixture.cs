using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Configuration;
using System.Threading;
using Xunit;

namespace FenveNix.Tests
{
	/// <summary>
	/// Runs the update service stand-in (stubs/UpdateService/start) for the tests of the
	/// collection, at the address the program's settings give, over the web root that tests/run
	/// builds (UPDATE_SERVICE_ROOT).
	/// </summary>
	public sealed class UpdateServiceFixture : IDisposable
	{
		private readonly Process _process;

		public UpdateServiceFixture()
		{
			int port = new Uri(ConfigurationManager.AppSettings["UpdateServiceUrl"]).Port;
			string root = Environment.GetEnvironmentVariable("UPDATE_SERVICE_ROOT");
			string script = Path.Combine(Path.GetDirectoryName(root), "start");
			ProcessStartInfo info = new ProcessStartInfo("bash", "\"" + script + "\" " + port + " \"" + root + "\"");
			info.UseShellExecute = false;
			info.WorkingDirectory = root;
			_process = Process.Start(info);
			Url = "http://127.0.0.1:" + port + "/";
			for (int i = 0; i < 600; i++)
			{
				try
				{
					using (WebClient client = new WebClient())
						client.DownloadString(Url + "UpdateManager.asmx?wsdl");
					return;
				}
				catch (WebException)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException("The update service stand-in did not start at " + Url);
		}

		/// <summary>
		/// The service's base address; the service itself is Url + "UpdateManager.asmx".
		/// </summary>
		public string Url { get; private set; }

		public void Dispose()
		{
			Process.Start("kill", "-TERM " + _process.Id).WaitForExit();
			_process.WaitForExit(10000);
		}
	}

	[CollectionDefinition("update service")]
	public class UpdateServiceCollection : ICollectionFixture<UpdateServiceFixture>
	{
	}
}
