using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ElektroPost.Win32;
using ElektroPost.Win32.Metabase;
using EPiServer.Install;
using Xunit;

// Tests share process-wide settings (IIS_METABASE, Mono's registry), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenveNix.Tests
{
	/// <summary>
	/// A temporary folder, deleted on dispose.
	/// </summary>
	public sealed class TempFolder : IDisposable
	{
		public TempFolder()
		{
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fenvenix-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
		}

		public string Path { get; private set; }

		public string Write(string relativePath, string content)
		{
			string file = File(relativePath);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			System.IO.File.WriteAllText(file, content);
			return file;
		}

		public string File(string relativePath)
		{
			return System.IO.Path.Combine(Path, relativePath.Replace('\\', '/'));
		}

		public string Read(string relativePath)
		{
			return System.IO.File.ReadAllText(File(relativePath));
		}

		public void Dispose()
		{
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// A temporary folder holding the IIS metabase (IIS_METABASE points at it while it lives),
	/// with helpers to make sites whose folders lie in it.
	/// </summary>
	public sealed class TempMetabase : IDisposable
	{
		public TempMetabase()
		{
			Folder = new TempFolder();
			Environment.SetEnvironmentVariable("IIS_METABASE", Folder.File("metabase.xml"));
		}

		public TempFolder Folder { get; private set; }

		/// <summary>
		/// Makes a site folder with a master file of version 4.61.0.5 and a web.config with the
		/// given appSettings, when <paramref name="withProduct"/>.
		/// </summary>
		public string SiteFolder(string name, bool withProduct, string appSettings = "")
		{
			string folder = Folder.File(name);
			Directory.CreateDirectory(folder);
			if (withProduct)
			{
				Directory.CreateDirectory(System.IO.Path.Combine(folder, "bin"));
				System.IO.File.Copy(typeof(TempMetabase).Assembly.Location, System.IO.Path.Combine(folder, "bin/EPiServer.dll"));
				Folder.Write(name + "/web.config", "<configuration><appSettings>" + appSettings + "</appSettings></configuration>");
			}
			return folder;
		}

		/// <summary>
		/// Makes site <paramref name="instance"/> with its root at <paramref name="folder"/>.
		/// </summary>
		public IIsWebServer Site(int instance, string name, string folder)
		{
			System.DirectoryServices.DirectoryEntry site = new System.DirectoryServices.DirectoryEntry("IIS://localhost/W3SVC").Children.Add(instance.ToString(), "IIsWebServer");
			site.Properties["ServerComment"].Value = name;
			site.Properties["ServerBindings"].Value = ":80:" + name;
			site.CommitChanges();
			IIsWebVirtualDir root = new IIsWebServer(instance).CreateRoot();
			root["Path"] = folder;
			root.Save();
			return new IIsWebServer(instance);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("IIS_METABASE", null);
			Folder.Dispose();
		}
	}

	/// <summary>
	/// Serves in-memory files over HTTP on 127.0.0.1.
	/// </summary>
	public sealed class FileServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();

		public FileServer()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			_listener.Prefixes.Add(Url);
			_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string Url { get; private set; }

		public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); } catch (Exception) { return; }
				byte[] body;
				if (Files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out body))
					context.Response.OutputStream.Write(body, 0, body.Length);
				else
					context.Response.StatusCode = 404;
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}

	public static class Packages
	{
		/// <summary>
		/// A unit for a file of a download folder, with its size and CRC.
		/// </summary>
		public static InstallUnit Unit(string folder, string localFile, InstallerType type)
		{
			FileInfo file = new FileInfo(System.IO.Path.Combine(folder, localFile.Replace('\\', '/')));
			return new InstallUnit { LocalFile = localFile, Installer = type, Size = file.Length, DownloadCrc32 = Crc32.Compute(file), LocalCrc32 = Crc32.Compute(file) };
		}

		public static InstallPackage Package(params InstallUnit[] units)
		{
			return new InstallPackage { InstallUnits = units, InstallProduct = new Product { ProductName = "EPiServer", ProductVersion = "4.61.0.5" } };
		}
	}
}
