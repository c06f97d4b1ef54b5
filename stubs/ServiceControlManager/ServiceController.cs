// Stand-in for Windows' service control manager. A service exists while the registry holds
// HKLM\SYSTEM\CurrentControlSet\Services\<name>; its state is the value "Status" there.
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped = 1,
		StartPending = 2,
		StopPending = 3,
		Running = 4,
		ContinuePending = 5,
		PausePending = 6,
		Paused = 7
	}

	/// <summary>
	/// Starts, stops and reads the state of a registered service. An unknown service throws
	/// InvalidOperationException on first use.
	/// </summary>
	public class ServiceController : IDisposable
	{
		private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

		public ServiceController(string name)
		{
			ServiceName = name;
		}

		public string ServiceName { get; private set; }

		public string DisplayName
		{
			get
			{
				using (RegistryKey key = OpenKey(false))
					return key.GetValue("DisplayName") as string ?? ServiceName;
			}
		}

		public ServiceControllerStatus Status
		{
			get
			{
				using (RegistryKey key = OpenKey(false))
				{
					string status = key.GetValue("Status") as string;
					return status == null ? ServiceControllerStatus.Stopped : (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), status);
				}
			}
		}

		public void Start()
		{
			if (Status == ServiceControllerStatus.Running)
				throw new InvalidOperationException("The service " + ServiceName + " is already running.");
			// The state is written as Running at once and no process is launched. Windows starts
			// the service and reports StartPending until it runs, so a wait for Running always
			// succeeds here without delay.
			SetStatus(ServiceControllerStatus.Running);
		}

		public void Stop()
		{
			if (Status == ServiceControllerStatus.Stopped)
				throw new InvalidOperationException("The service " + ServiceName + " is not started.");
			SetStatus(ServiceControllerStatus.Stopped);
		}

		public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
		{
			DateTime end = DateTime.UtcNow + timeout;
			while (Status != desiredStatus)
			{
				if (DateTime.UtcNow >= end)
					throw new TimeoutException("The service " + ServiceName + " did not reach the state " + desiredStatus + ".");
				Thread.Sleep(100);
			}
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}

		private void SetStatus(ServiceControllerStatus status)
		{
			using (RegistryKey key = OpenKey(true))
				key.SetValue("Status", status.ToString());
		}

		private RegistryKey OpenKey(bool writable)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + ServiceName, writable);
			if (key == null)
				throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
			return key;
		}
	}

	public class TimeoutException : SystemException
	{
		public TimeoutException(string message) : base(message)
		{
		}
	}
}
