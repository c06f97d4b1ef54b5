using EPiServer.Install;

namespace FenveNix.Data
{
	/// <summary>
	/// Where the setups get products, packages and licence answers from.
	/// </summary>
	public interface IUpdateManager
	{
		Product[] GetVersions(Product product);

		LicenseStatus GetLicenseStatus(Product product);

		InstallPackage RequestInstall(Product product);

		InstallPackage RequestUpgrade(Product fromProduct, Product toProduct);
	}
}
