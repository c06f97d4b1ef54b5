/*
 * Calls a remote SOAP web service over HTTP to look up updates and versions for a product, request
 * install or upgrade packages, and check license status. Each remote operation has a blocking
 * method plus a Begin/End pair. All of them pass their arguments to the base
 * SoapHttpClientProtocol, which uses XmlSerializer to write a document-literal, wrapped SOAP
 * request under the shared namespace and to read the reply. The data classes below are
 * public-field types that XmlSerializer maps to and from that namespace. A Product, which can nest
 * further Products as dependencies, is the usual argument. An InstallPackage carries InstallUnits,
 * each giving where to fetch a file, its CRC32 values, size, whether it is required and which
 * InstallerType handles it.
 */
namespace EPiServer.Install
{
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.ComponentModel;
	using System.Web.Services;
    
    
	/// <remarks/>
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Web.Services.WebServiceBindingAttribute(Name="UpdateManagerSoap", Namespace="http://episerver.example/webservices/")]
	public class UpdateManager : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
		/// <remarks/>
		public UpdateManager()
		{
			// Default endpoint for every call on this instance; assign Url after construction and
			// before the first call to send requests elsewhere.
			this.Url	= "https://www.episerver.com/EPiServer50Rel2/util/ws/updatemanager.asmx";
		}
        
		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://episerver.example/webservices/GetUpdates", RequestNamespace="http://episerver.example/webservices/", ResponseNamespace="http://episerver.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public Product[] GetUpdates(Product product)
		{
			// The string must match the name of the method carrying the SoapDocumentMethod
			// attribute, because Invoke uses it to find that method's SOAP action and
			// serialization settings; the call blocks until the reply arrives, and a server fault
			// surfaces as a SoapException.
			object[] results = this.Invoke("GetUpdates", new object[] {
																		  product});
			// Invoke puts the deserialized return value in slot 0, already typed as the declared
			// return type, so the cast only restates it.
			return ((Product[])(results[0]));
		}
        
		/// <remarks/>
		public System.IAsyncResult BeginGetUpdates(Product product, System.AsyncCallback callback, object asyncState)
		{
			// Sends the same request without blocking; the callback runs when the reply is ready,
			// and asyncState comes back through the returned IAsyncResult, which must later be
			// passed to EndGetUpdates.
			return this.BeginInvoke("GetUpdates", new object[] {
																   product}, callback, asyncState);
		}
        
		/// <remarks/>
		public Product[] EndGetUpdates(System.IAsyncResult asyncResult)
		{
			// EndInvoke waits if the request is still running and rethrows any error from it, so
			// failures of an asynchronous call appear here rather than in the Begin method.
			object[] results = this.EndInvoke(asyncResult);
			// Unpacked the same way as the blocking call: slot 0 holds the reply.
			return ((Product[])(results[0]));
		}

		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://episerver.example/webservices/GetVersions", RequestNamespace="http://episerver.example/webservices/", ResponseNamespace="http://episerver.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public Product[] GetVersions(Product product)
		{
			// Same request shape as GetUpdates, differing only in operation name and SOAP action;
			// both send one Product and get back an array of Product.
			object[] results = this.Invoke("GetVersions", new object[] {
																		   product});
			return ((Product[])(results[0]));
		}
        
		/// <remarks/>
		public System.IAsyncResult BeginGetVersions(Product product, System.AsyncCallback callback, object asyncState)
		{
			// The IAsyncResult returned here belongs to this operation and should only be passed
			// to EndGetVersions.
			return this.BeginInvoke("GetVersions", new object[] {
																	product}, callback, asyncState);
		}
        
		/// <remarks/>
		public Product[] EndGetVersions(System.IAsyncResult asyncResult)
		{
			// Blocks until the reply is in, rethrowing any error raised by the request.
			object[] results = this.EndInvoke(asyncResult);
			return ((Product[])(results[0]));
		}

		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://episerver.example/webservices/RequestUpgrade", RequestNamespace="http://episerver.example/webservices/", ResponseNamespace="http://episerver.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public InstallPackage RequestUpgrade(Product fromProduct, Product toProduct)
		{
			// The array order must follow the parameter order of RequestUpgrade, because Invoke
			// pairs values with parameters by position; swapping the two products would send each
			// in the other's element.
			object[] results = this.Invoke("RequestUpgrade", new object[] {
																			  fromProduct,
																			  toProduct});
			// The reply is a single InstallPackage, not an array, whose InstallUnits list the
			// files to download and apply.
			return ((InstallPackage)(results[0]));
		}
        
		/// <remarks/>
		public System.IAsyncResult BeginRequestUpgrade(Product fromProduct, Product toProduct, System.AsyncCallback callback, object asyncState)
		{
			// Same positional rule as the blocking call: fromProduct first, then toProduct.
			return this.BeginInvoke("RequestUpgrade", new object[] {
																	   fromProduct,
																	   toProduct}, callback, asyncState);
		}
        
		/// <remarks/>
		public InstallPackage EndRequestUpgrade(System.IAsyncResult asyncResult)
		{
			// Waits for the reply and rethrows any error from the request.
			object[] results = this.EndInvoke(asyncResult);
			return ((InstallPackage)(results[0]));
		}

		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://episerver.example/webservices/RequestInstall", RequestNamespace="http://episerver.example/webservices/", ResponseNamespace="http://episerver.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public InstallPackage RequestInstall(Product product)
		{
			// Unlike RequestUpgrade, only one product is sent, so the service gets no starting
			// version to compare against.
			object[] results = this.Invoke("RequestInstall", new object[] {
																			  product});
			return ((InstallPackage)(results[0]));
		}
        
		/// <remarks/>
		public System.IAsyncResult BeginRequestInstall(Product product, System.AsyncCallback callback, object asyncState)
		{
			// Pair with EndRequestInstall using the returned IAsyncResult to collect the package.
			return this.BeginInvoke("RequestInstall", new object[] {
																	   product}, callback, asyncState);
		}
        
		/// <remarks/>
		public InstallPackage EndRequestInstall(System.IAsyncResult asyncResult)
		{
			// Waits for completion and rethrows any error from the request.
			object[] results = this.EndInvoke(asyncResult);
			return ((InstallPackage)(results[0]));
		}

		/// <remarks/>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://episerver.example/webservices/GetLicenseStatus", RequestNamespace="http://episerver.example/webservices/", ResponseNamespace="http://episerver.example/webservices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public LicenseStatus GetLicenseStatus(Product product)
		{
			// The reply is read as an enum: XmlSerializer matches the returned text to the
			// LicenseStatus member with the same name.
			object[] results = this.Invoke("GetLicenseStatus", new object[] {
																				product});
			return ((LicenseStatus)(results[0]));
		}
        
		/// <remarks/>
		public System.IAsyncResult BeginGetLicenseStatus(Product product, System.AsyncCallback callback, object asyncState)
		{
			// Pair with EndGetLicenseStatus to read the status once the reply arrives.
			return this.BeginInvoke("GetLicenseStatus", new object[] {
																		 product}, callback, asyncState);
		}
        
		/// <remarks/>
		public LicenseStatus EndGetLicenseStatus(System.IAsyncResult asyncResult)
		{
			// Waits if needed and rethrows any error from the request.
			object[] results = this.EndInvoke(asyncResult);
			// Slot 0 holds the status value, cast back from its boxed form.
			return ((LicenseStatus)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://episerver.example/webservices/")]
	[System.Serializable()]
	public class Product
	{
		/// <remarks/>
		public Product[] ProductDependency;
        
		/// <remarks/>
		public System.Guid ProductID;
        
		/// <remarks/>
		public string ProductName;
        
		/// <remarks/>
		public string ProductDescription;
        
		/// <remarks/>
		public string ProductVersion;
        
		/// <remarks/>
		public string ProductHomePage;
        
		/// <remarks/>
		public string ProductVersionedFile;
        
		/// <remarks/>
		public string LicensedTo;
        
		/// <remarks/>
		public string LicensedCompany;
        
		/// <remarks/>
		public string LicenseKey;
        
		/// <remarks/>
		public int LicenseNumber;
        
		/// <remarks/>
		public int LicenseRevision;
        
		/// <remarks/>
		public string ReleaseTitle;
        
		/// <remarks/>
		public string ReleaseInformation;
	}
    
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://episerver.example/webservices/")]
	[System.Serializable()]
	public enum InstallerType 
	{
		/// <remarks/>
		File,
        
		/// <remarks/>
		Database,
        
		/// <remarks/>
		Assembly,
        
		/// <remarks/>
		WebConfig,
        
		/// <remarks/>
		Service,
        
		/// <remarks/>
		XmlUpdate,

		/// <remarks/>
		SystemSetup,
	}
    
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://episerver.example/webservices/")]
	[System.Serializable()]
	public class InstallUnit 
	{
		/// <remarks/>
		public string DownloadUrl;
        
		/// <remarks/>
		public string LocalFile;

		/// <remarks/>
		public long DownloadCrc32;

		/// <remarks/>
		public long LocalCrc32;

		/// <remarks/>
		public InstallerType Installer;
        
		/// <remarks/>
		public long Size;
        
		/// <remarks/>
		public bool Required;
	}
    
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://episerver.example/webservices/")]
	[System.Serializable()]
	public class InstallPackage 
	{
		/// <remarks/>
		public string Details;
        
		/// <remarks/>
		public InstallUnit[] InstallUnits;
        
		/// <remarks/>
		public Product InstallProduct;
	}
    
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://episerver.example/webservices/")]
	[System.Serializable()]
	public enum LicenseStatus 
	{
		/// <remarks/>
		OK,
        
		/// <remarks/>
		NotFound,
        
		/// <remarks/>
		Expired,
        
		/// <remarks/>
		Replaced,

		/// <remarks/>
		NoSoftwareAgreement,
	}
}
