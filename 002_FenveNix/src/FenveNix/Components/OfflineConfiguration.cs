using System;
using Microsoft.Win32;
using EPiServer.Install;
using ElektroPost.Licensing;
using System.Security.Permissions;

namespace FenveNix.Components
{
	/// <summary>
	/// Used to initialize ConfigurationWizard.
	/// </summary>
	public class OfflineConfiguration
	{

		public OfflineConfiguration()
		{
			UpdateManager = new FenveNix.Data.OnlineUpdateManager(null);
			this.Action = SetupType.UpgradeLeeLoo;
		}

		#region More public properties

		public Product[] Products;
		public string LicenseKey;
		public string LicensedCompany;
		public string SiteUrl;
		public string LicensedTo;
		public bool LicenseValidatedAndValid;
		private Product _selectedProduct;
		public FenveNix.Data.IUpdateManager UpdateManager;
		public SetupType Action;

		/// <summary>
		/// The master product that covers the whole installation.
		/// Is also used to specify destination dir here.
		/// "C:\temp_epizip" should always be dir for this one
		/// </summary>
		public Product MasterProduct
		{
			get 
			{
				Product p = InstallPackageManager.CreateMasterProduct(@"C:\temp_epizip");
				p.LicensedCompany = LicensedCompany;
				p.LicensedTo = LicensedTo;
				p.ProductHomePage = SiteUrl;
				p.LicenseKey = LicenseKey;
				p.LicenseNumber = this.LicenseNumber;
				p.LicenseRevision = this.LicenseRevision;
				if (p.ProductVersion == string.Empty)
					p.ProductVersion = null;
				return p;
			}
		}

		/// <summary>
		/// Updated product, licensekey and so on (licensing stuff)
		/// </summary>
		public Product SelectedProduct
		{
			get 
			{ 
				if (_selectedProduct == null)
					return null;
				_selectedProduct.LicenseKey = LicenseKey;
				_selectedProduct.LicensedCompany = LicensedCompany;
				_selectedProduct.LicensedTo = LicensedTo;
				_selectedProduct.LicenseNumber = this.LicenseNumber;
				_selectedProduct.LicenseRevision = this.LicenseRevision;
				return _selectedProduct;
			}
			set { _selectedProduct = value; }
		}
		#endregion
		
		#region License number and revision

		public int LicenseNumber = 0;
		public int LicenseRevision = 0;
		#endregion
	}
}
