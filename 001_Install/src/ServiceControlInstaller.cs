/*
 * Stops a Windows service during Install and starts it again on Commit or Rollback. Each start or
 * stop failure is caught and logged instead of thrown, so the surrounding installation continues.
 */
using System;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Collections;
using System.IO;

internal class ServiceControlInstaller : Installer
{
    internal string ServiceName;

    public ServiceControlInstaller(string fileName)
    {
        // The service name is derived from the file name. For example, "C:\App\MySvc.exe" gives
        // "MySvc".
        ServiceName = Path.GetFileNameWithoutExtension(fileName);
    }

    public override void Install(IDictionary savedState)
    {
        StopService();
    }

    public override void Commit(IDictionary savedState)
    {
        StartService();
    }

    public override void Rollback(IDictionary savedState)
    {
        StartService();
    }

    internal void StopService()
    {
        ServiceController sc = null;
        try
        {
            sc = new ServiceController(ServiceName);
            Context.LogMessage(String.Format(StringDecoder.DecodeString("ᒼᓝᓘᓙᓙᓒᓗᓐᒉᓜᓎᓛᓟᓒᓌᓎᒉᓤᒙᓦ"), sc.DisplayName));
            sc.Stop();
            // Waits at most 10 seconds. A timeout throws, and the catch below logs it.
            sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
        }
        catch
        {
            // This catches every exception, including a missing service or a denied stop.
            Context.LogMessage(String.Format(StringDecoder.DecodeString("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓜᓝᓘᓙᒉᓜᓎᓛᓟᓒᓌᓎᒉᓤᒙᓦ"), ServiceName));
        }
        finally
        {
            // sc stays null if the constructor threw, so Close runs only on a created controller.
            if (sc != null)
                sc.Close();
        }
    }

    internal void StartService()
    {
        ServiceController sc = null;
        try
        {
            sc = new ServiceController(ServiceName);
            Context.LogMessage(String.Format(StringDecoder.DecodeString("ᓜᓝᓊᓛᓝᓒᓗᓐᒉᓜᓎᓛᓟᓒᓌᓎᒉᓤᒙᓦ"), sc.DisplayName));
            // Start returns without waiting for the service to reach Running.
            sc.Start();
        }
        catch
        {
            Context.LogMessage(String.Format(StringDecoder.DecodeString("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓜᓝᓘᓙᒉᓜᓎᓛᓟᓒᓌᓎᒉᓤᒙᓦ"), ServiceName));
        }
        finally
        {
            if (sc != null)
                sc.Close();
        }
    }
}
