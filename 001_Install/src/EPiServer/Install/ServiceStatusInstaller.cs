/*
 * Stops a Windows service on Install and starts it again on Commit or Rollback, so it is not
 * running between those steps. The service name is the file name without its extension, so
 * "Foo.exe" gives "Foo". Failures to stop or start are only logged and never stop the
 * installation.
 */
using System;
using System.ServiceProcess;
using System.IO;

namespace EPiServer.Install
{
	internal class ServiceStatusInstaller : System.Configuration.Install.Installer
	{
		string _serviceName;

		public ServiceStatusInstaller(string fileName)
		{
			_serviceName = Path.GetFileNameWithoutExtension(fileName);
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			Stop();
		}

		public override void Commit(System.Collections.IDictionary savedState)
		{
			Start();
		}	

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			Start();
		}

		private void Stop()
		{
			ServiceController c = null;
			try
			{
				c = new ServiceController(_serviceName);
				Context.LogMessage(string.Format("Stopping service {0}", c.DisplayName));
				c.Stop();
				// If the service is not stopped within 10 seconds, WaitForStatus throws. The catch
				// logs it and the install goes on.
				c.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
			}
			catch
			{
				Context.LogMessage(string.Format("Failed to stop service {0}", _serviceName));
			}
			finally
			{
				if (c != null)
					c.Close();
			}
		}

		private void Start()
		{
			ServiceController c = null;
			try
			{
				c = new ServiceController(_serviceName);
				Context.LogMessage(string.Format("starting service {0}", c.DisplayName));
				c.Start();
			}
			catch
			{
				Context.LogMessage(string.Format("Failed to start service {0}", _serviceName));
			}
			finally
			{
				if (c != null)
					c.Close();
			}
		}
	}
}
