using EPiServer.Install;

namespace FenveNix.Data
{
	/// <summary>
	/// The update web service, reached through the library's UpdateManager proxy.
	/// </summary>
	public class OnlineUpdateManager : IUpdateManager
	{
		private UpdateManager _proxy;

		/// <summary>
		/// <paramref name="remoteServer"/> is the service's address; without one the proxy's own
		/// address is used.
		/// </summary>
		public OnlineUpdateManager(string remoteServer)
		{
			_proxy = new UpdateManager();
			if (remoteServer != null && remoteServer.Length > 0)
				_proxy.Url = remoteServer;
		}

		public Product[] GetVersions(Product product)
		{
			return _proxy.GetVersions(product);
		}

		public LicenseStatus GetLicenseStatus(Product product)
		{
			return _proxy.GetLicenseStatus(product);
		}

		public InstallPackage RequestInstall(Product product)
		{
			return _proxy.RequestInstall(product);
		}

		public InstallPackage RequestUpgrade(Product fromProduct, Product toProduct)
		{
			return _proxy.RequestUpgrade(fromProduct, toProduct);
		}
	}
}
