// Stand-in for the update web service that the library's UpdateManager proxy calls. Its answers
// are computed from the catalogue folder beside it: one folder per product version holding the
// version's files, units.txt listing each file installed by a new install with its installer type
// ("File bin\EPiServer.dll"), and upgrade.txt the same for an upgrade to the version, when it
// differs. GetLicenseStatus always refuses: it stands for a licence server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Services;
using ElektroPost.Win32;
using EPiServer.Install;

namespace UpdateService
{
	[WebService(Namespace = "http://episerver.example/webservices/")]
	public class UpdateManagerService : WebService
	{
		private static readonly Guid ProductId = new Guid("6f1c7a52-3d0b-4e8e-9a55-0c3b2f6d9e11");

		private string Catalogue
		{
			get { return Server.MapPath("~/catalogue"); }
		}

		[WebMethod]
		public Product[] GetUpdates(Product product)
		{
			return NewerThan(product);
		}

		[WebMethod]
		public Product[] GetVersions(Product product)
		{
			return NewerThan(product);
		}

		[WebMethod]
		public InstallPackage RequestUpgrade(Product fromProduct, Product toProduct)
		{
			return Package(fromProduct, toProduct, "upgrade.txt");
		}

		[WebMethod]
		public InstallPackage RequestInstall(Product product)
		{
			return Package(null, product, "units.txt");
		}

		[WebMethod]
		public LicenseStatus GetLicenseStatus(Product product)
		{
			return LicenseStatus.NotFound;
		}

		/// <summary>
		/// The catalogue's versions newer than the product's, all when it has none, oldest first.
		/// </summary>
		private Product[] NewerThan(Product product)
		{
			Version installed = product == null || string.IsNullOrEmpty(product.ProductVersion) ? null : new Version(product.ProductVersion);
			List<Version> versions = new List<Version>();
			foreach (string folder in Directory.GetDirectories(Catalogue))
			{
				Version version = new Version(Path.GetFileName(folder));
				if (installed == null || version > installed)
					versions.Add(version);
			}
			versions.Sort();
			return versions.ConvertAll(v => CatalogueProduct(v.ToString())).ToArray();
		}

		private static Product CatalogueProduct(string version)
		{
			Product product = new Product();
			product.ProductID = ProductId;
			product.ProductName = "EPiServer";
			product.ProductVersion = version;
			product.ProductVersionedFile = "EPiServer.dll";
			product.ReleaseTitle = "EPiServer " + version;
			product.ReleaseInformation = string.Empty;
			return product;
		}

		/// <summary>
		/// The units of a version's list, with size, CRC-32 and address on this server; LocalCrc32
		/// is the CRC-32 of the same file of the version upgraded from, where it has one.
		/// </summary>
		private InstallPackage Package(Product fromProduct, Product toProduct, string list)
		{
			string folder = Path.Combine(Catalogue, toProduct.ProductVersion);
			if (!Directory.Exists(folder))
				throw new ArgumentException("The catalogue holds no version " + toProduct.ProductVersion + ".");
			if (!File.Exists(Path.Combine(folder, list)))
				list = "units.txt";
			string fromFolder = fromProduct == null || string.IsNullOrEmpty(fromProduct.ProductVersion) ? null : Path.Combine(Catalogue, fromProduct.ProductVersion);
			string baseUrl = Context.Request.Url.GetLeftPart(UriPartial.Authority) + Context.Request.ApplicationPath.TrimEnd('/') + "/catalogue/" + toProduct.ProductVersion + "/";
			List<InstallUnit> units = new List<InstallUnit>();
			foreach (string line in File.ReadAllLines(Path.Combine(folder, list)))
			{
				string[] parts = line.Trim().Split(new char[] { ' ' }, 2);
				if (parts.Length < 2)
					continue;
				string relative = parts[1].Replace('\\', '/');
				FileInfo file = new FileInfo(Path.Combine(folder, relative));
				InstallUnit unit = new InstallUnit();
				unit.Installer = (InstallerType)Enum.Parse(typeof(InstallerType), parts[0]);
				unit.LocalFile = parts[1];
				unit.Size = file.Length;
				unit.DownloadCrc32 = Crc32.Compute(file);
				unit.DownloadUrl = baseUrl + relative;
				unit.Required = true;
				if (fromFolder != null && File.Exists(Path.Combine(fromFolder, relative)))
					unit.LocalCrc32 = Crc32.Compute(new FileInfo(Path.Combine(fromFolder, relative)));
				units.Add(unit);
			}
			InstallPackage package = new InstallPackage();
			package.InstallProduct = CatalogueProduct(toProduct.ProductVersion);
			package.InstallUnits = units.ToArray();
			package.Details = package.InstallProduct.ReleaseTitle;
			return package;
		}
	}
}
