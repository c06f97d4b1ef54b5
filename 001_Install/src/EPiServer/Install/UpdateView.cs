/*
 * A web control that asks an update web service which products can be installed or upgraded and
 * lists them in a table with installed versions and missing dependencies. It then leads the user
 * through three postbacks: request a package, download it, install it. On first load
 * CreateChildControls checks the license, fetches the product list and stores it in view state.
 * Each postback rebuilds the same rows from view state, so the row-index IDs on the link buttons
 * still resolve. Each step stores what the next step needs in view state: the product list, the
 * InstallPackage and the download folder. The Install step runs the installer in a separate
 * AppDomain.
 */
namespace EPiServer.Install
{
	using System;
	using System.Web;
	using System.Web.Services;
	using System.Web.Security;
	using System.Net;
	using System.Security.Cryptography;
	using System.ComponentModel;
	using System.Configuration;
	using System.Collections.Specialized;
	using System.IO;
	using System.Web.UI;
	using WebControl = System.Web.UI.WebControls.WebControl;
	using System.Web.UI.WebControls;

	[DefaultProperty("Text")]
	[ToolboxData("<{0}:UpdateView runat=server></{0}:UpdateView>")]
	public sealed class UpdateView : WebControl, INamingContainer
	{
		private Panel InstallView;
		private Label InstallInfo;
		private Button DownloadButton;
		private Button InstallButton;
		private Table productList;
		/// <summary>
		/// Set by CreateDependencyCell for the current row and read right after by
		/// CreateActionCell, so those two calls must stay in that order.
		/// </summary>
		private bool _dependencyValid=true;

		public UpdateView()
		{
			InstallView = new Panel();	
			InstallInfo = new Label();
    
			DownloadButton = new Button();
			InstallButton = new Button();
			productList = new Table();

			// Hide download link initially
			DownloadButton.Visible = false;
			InstallButton.Visible = false;
			// With view state off, visibility is not kept, so both buttons start hidden on every
			// postback and only the step handlers reveal them.
			DownloadButton.EnableViewState = false;
			InstallButton.EnableViewState = false;
	
			DownloadButton.Attributes.Add("translate", "#downloadbutton");
			InstallButton.Attributes.Add("translate", "#installbutton");

			DownloadButton.Click += new EventHandler(Download_Click);
			InstallButton.Click += new EventHandler(Install_Click);
		}

		string _updateSite = string.Empty;
		public string Url
		{
			get { return _updateSite; }
			set { _updateSite = value; }
		}

		string _updateSiteUser = string.Empty;
		public string UpdateSiteUser
		{
			get { return _updateSiteUser; }
			set { _updateSiteUser = value; }
		}

		string _updateSitePassword = string.Empty;
		public string UpdateSitePassword
		{
			get { return _updateSitePassword; }
			set { _updateSitePassword = value; }
		}
        
		/// <summary>
		/// An empty Url or UpdateSiteUser leaves the proxy's own default endpoint or credentials in
		/// place. The password is used only together with a user name.
		/// </summary>
		UpdateManager CreateUpdateManager()
		{
			UpdateManager proxy = new UpdateManager();
            
			if (Url != String.Empty)
				proxy.Url = Path.Combine(Url,"UpdateManager.asmx");

			if (UpdateSiteUser != String.Empty)
				proxy.Credentials = new NetworkCredential(UpdateSiteUser,UpdateSitePassword);

			return proxy;
		}

		public string LicensedTo
		{
  			get { return (string)this.ViewState["LicensedTo"]; } 
			set { this.ViewState["LicensedTo"] = value; } 
		}

		public string LicensedCompany
		{
  			get { return (string)this.ViewState["LicensedCompany"]; } 
			set { this.ViewState["LicensedCompany"] = value; } 
		}

		/// <summary>
		/// Returns -1 when unset. Callers treat any value not above zero as "no license in view
		/// state" and fall back to application settings.
		/// </summary>
		public int LicenseNumber
		{
  			get 
			{ 
				if(this.ViewState["LicenseNumber"] == null)
					return -1;
				else
					return (int)this.ViewState["LicenseNumber"]; 
			} 

			set { this.ViewState["LicenseNumber"] = value; } 
		}
        
		public int LicenseRevision
		{
  			get 
			{ 
				if(this.ViewState["LicenseRevision"] == null)
					return -1;
				else
					return (int)this.ViewState["LicenseRevision"]; 
			} 
			set { this.ViewState["LicenseRevision"] = value; } 
		}

		protected override void Render(HtmlTextWriter output)
		{
			RenderChildren(output);
		}

		protected override void CreateChildControls() 
		{
			// get products and write in control
			Product[] products;

			if (!Page.IsPostBack) 
			{
				UpdateManager updateManager = CreateUpdateManager();
                
				try 
				{
					Product masterProduct = InstallPackageManager.CreateMasterProduct(AppDomain.CurrentDomain.BaseDirectory);

					// For example, a LicenseNumber of 0 or -1 takes the else branch: the license
					// key comes from AppSettings, and revision and number are sent as zero.
					if (LicenseNumber > 0)
					{
						masterProduct.LicensedCompany = LicensedCompany;
						masterProduct.LicensedTo = LicensedTo;
						masterProduct.LicenseKey = String.Empty;
						masterProduct.LicenseRevision = LicenseRevision;
						masterProduct.LicenseNumber = LicenseNumber;
					}
					else
					{
						masterProduct.LicensedCompany = ConfigurationSettings.AppSettings["LicensedCompany"];
						masterProduct.LicensedTo = ConfigurationSettings.AppSettings["LicensedTo"];
						masterProduct.LicenseKey = ConfigurationSettings.AppSettings["LicenseKey"];
						masterProduct.LicenseRevision = 0;
						masterProduct.LicenseNumber = 0;
					}

					LicenseStatus licenseStatus = updateManager.GetLicenseStatus(masterProduct);

					// Any status other than OK shows only a label keyed "#license" plus the
					// lower-cased enum name, then returns before the table is built.
					if (licenseStatus != LicenseStatus.OK)
					{
						Label licenseErrorLabel = new Label();
						licenseErrorLabel.Attributes.Add("Translate", "#license" + licenseStatus.ToString().ToLower());							
						Controls.Add(licenseErrorLabel);
						return;
					}
					
					products = updateManager.GetUpdates(masterProduct);

				} 
				catch (Exception ex) 
				{
					// Failures in creating the master product, the license check or GetUpdates all
					// end here, with the exception message shown inline.
					Controls.Add(new LiteralControl(string.Format("<b>Contact with server failed during update request</b>. [{0}]", ex.Message)));
					return;
				}
				
				// Saved so that postbacks rebuild identical rows in identical order. The row index
				// doubles as the LinkButton ID read by the click handlers.
				ViewState["Products"] = products;	
			} 
			else 
			{
				// postback, use viewstate
				products = (Product[])ViewState["Products"];
			}

			// draw a summary table
			TableRow headerRow = new TableRow();
			headerRow.Cells.Add(CreateLiteralCell("#name"));
			headerRow.Cells.Add(CreateLiteralCell("#description"));
			headerRow.Cells.Add(CreateLiteralCell("#updateversion"));
			headerRow.Cells.Add(CreateLiteralCell("#installedversion"));
			headerRow.Cells.Add(CreateLiteralCell("#requiresproducts"));
			headerRow.Cells.Add(CreateLiteralCell("#action"));

			productList.Controls.Add(headerRow);

			for (int i = 0; i < products.Length; i++) 
			{
				Product prod = products[i];
				TableRow row = new TableRow();

				row.Cells.Add(CreateLiteralCell(prod.ProductName));
				row.Cells.Add(CreateLiteralCell(prod.ProductDescription));                
				row.Cells.Add(CreateLiteralCell(prod.ProductVersion));

				// A null result means the product is not installed; it shows as an empty cell and
				// selects the Install link below.
				Version installedVersion = InstallPackageManager.InstalledVersionOfProduct(prod, AppDomain.CurrentDomain.BaseDirectory);
				if (installedVersion != null)
					row.Cells.Add(CreateLiteralCell(installedVersion.ToString()));					
				else
					row.Cells.Add(CreateLiteralCell(null));					

				// The dependency cell must come first because it sets _dependencyValid for this
				// row's action cell.
				row.Cells.Add(CreateDependencyCell(prod));
				row.Cells.Add(CreateActionCell(prod, installedVersion, i));				

				productList.Controls.Add(row);
			}

			InstallView.Controls.Add(new LiteralControl("<br>"));
			InstallView.Controls.Add(DownloadButton);
			InstallView.Controls.Add(new LiteralControl("<br><br>"));

			// The table is added before InstallView, so it renders above the download button, the
			// info text and the install button.
			this.Controls.Add(productList);
			
			InstallView.Controls.Add(InstallInfo);
			this.Controls.Add(InstallView);
			InstallView.Controls.Add(InstallButton);
		}

		// Create a literal cell
		TableCell CreateLiteralCell(string text) 
		{
			TableCell cell = new TableCell();
			
			Label label = new Label();
			
			label.Text = text;
			
			if (text != null && text.StartsWith("#"))
				label.Attributes.Add("translate", text);		
			
			cell.Controls.Add(label);

			return cell;
		}

		void RequestUpgrade_Click(object sender, EventArgs e) 
		{
			InstallEvent("RequestUpgrade");

			// The sender's ID is the row index set in CreateActionCell. For example, ID "2"
			// selects the third stored product.
			int index = int.Parse(((Control)sender).ID);
			Product[] products = ((Product[])ViewState["Products"]);
			Product prod = products[index];
			// The local product is built from the installed files and gets the same license data
			// as in CreateChildControls, so the server can judge the upgrade against this
			// installation.
			Product masterProduct = InstallPackageManager.CreateLocalProduct(prod, AppDomain.CurrentDomain.BaseDirectory,prod.ProductVersionedFile);
			
			if (LicenseNumber > 0)
			{
				masterProduct.LicensedCompany = LicensedCompany;
				masterProduct.LicensedTo = LicensedTo;
				masterProduct.LicenseKey = String.Empty;
				masterProduct.LicenseRevision = LicenseRevision;
				masterProduct.LicenseNumber = LicenseNumber;
			}
			else
			{
				masterProduct.LicensedCompany = ConfigurationSettings.AppSettings["LicensedCompany"];
				masterProduct.LicensedTo = ConfigurationSettings.AppSettings["LicensedTo"];
				masterProduct.LicenseKey = ConfigurationSettings.AppSettings["LicenseKey"];
				masterProduct.LicenseRevision = 0;
				masterProduct.LicenseNumber = 0;
			}

			InstallPackage ins = null;            
			UpdateManager mgr = CreateUpdateManager();

			try 
			{
				ins = mgr.RequestUpgrade(masterProduct,prod);
			} 
			catch (Exception ex) 
			{
				InstallInfo.Text = string.Format("<b>Contact with server failed during upgrade request</b>. [{0}]", ex.Message);
				return;
			}

			// The report is kept in view state and the package is stored for Download_Click, which
			// is only offered from here on.
			ViewState["HtmlReport"] = InstallPackageManager.CreateHtmlReport(AppDomain.CurrentDomain.BaseDirectory, ins);
			InstallInfo.Text = ViewState["HtmlReport"].ToString();
			ViewState["InstallPackage"] = ins;
			DownloadButton.Visible = true;			
		}

		/// <summary>
		/// Invokes the public Install delegate with the step name, and does nothing when no one has
		/// subscribed.
		/// </summary>
		void InstallEvent(string eventType)
		{
			if(Install != null) 
			{
				EventArgs installEvent = new WebInstallEventArgs(eventType);
				Install(this, installEvent);			
			}
		}

		/// <summary>
		/// Unlike an upgrade, an install request sends only the chosen product, with no license
		/// data.
		/// </summary>
		void RequestInstall_Click(object sender, EventArgs e) 
		{
			InstallEvent("RequestInstall");

			int index = int.Parse(((Control)sender).ID);
			Product[] products = ((Product[])ViewState["Products"]);
			Product prod = products[index];
			InstallPackage ins = null;
			UpdateManager mgr = CreateUpdateManager();

			try 
			{
				ins = mgr.RequestInstall(prod);
			} 
			catch (Exception ex) 
			{
				InstallInfo.Text = string.Format("<b>Contact with server failed during install request</b>. [{0}]", ex.Message);
				return;
			}

			ViewState["HtmlReport"] = InstallPackageManager.CreateHtmlReport(AppDomain.CurrentDomain.BaseDirectory, ins);
			InstallInfo.Text = ViewState["HtmlReport"].ToString();
			ViewState["InstallPackage"] = ins;
			DownloadButton.Visible = true;			
		}

		/// <summary>
		/// Expects ViewState["InstallPackage"] from a prior request step. The folder path goes into
		/// ViewState["TempDir"] because Install_Click reads it on the next postback.
		/// </summary>
		void Download_Click(object sender, EventArgs e) 
		{
			InstallEvent("Download");

			InstallPackage installPackage = ViewState["InstallPackage"] as InstallPackage;
			DownloadSummary summary = null;
			
			ViewState["TempDir"] = InstallPackageManager.BuildPath(true, AppDomain.CurrentDomain.BaseDirectory, @"admin/download", installPackage.InstallProduct.ProductName, installPackage.InstallProduct.ProductVersion);

			try 
			{
			    
				InstallPackageManager ip = new InstallPackageManager();
                
				summary = ip.Download(ViewState["TempDir"].ToString(),installPackage);

			} 
			catch (Exception ex) 
			{
				InstallInfo.Text = string.Format("<b>Contact with server failed during download</b>. [{0}]", ex.Message);
				return;
			}
			
			// summary
			InstallInfo.Text = "<b>Download succeeded. ";
			InstallInfo.Text += summary.ToString() + "</b><br><br>";

			// The install button appears only after a successful download; on failure it stays
			// hidden.
			InstallButton.Visible = true;
		}

		void Install_Click(object sender, EventArgs e) 
		{
			InstallEvent("Install");

			InstallPackage installPackage = ViewState["InstallPackage"] as InstallPackage;
			AppDomain remoteDomain = null;
			
			try 
			{								
				// The shadow cache is deleted and recreated so each install starts with an empty
				// cache.
				DirectoryInfo cacheDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\admin\\download\\shadowcache");

				if (cacheDir.Exists)
					cacheDir.Delete(true);
				
				AppDomainSetup domainSetup = new AppDomainSetup();
				domainSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
				domainSetup.ApplicationName = "InstallPackageManager";

				cacheDir.Create();
				// The new domain shares this site's base directory and evidence. It resolves
				// assemblies from bin and shadow-copies them into the cache folder, so the
				// installer loads copies rather than the files in bin.
				remoteDomain = AppDomain.CreateDomain("Installer Domain", AppDomain.CurrentDomain.Evidence, domainSetup);
				remoteDomain.AppendPrivatePath("bin");
				remoteDomain.SetCachePath(cacheDir.FullName);
				remoteDomain.SetShadowCopyPath(AppDomain.CurrentDomain.BaseDirectory + "bin");
				remoteDomain.SetShadowCopyFiles();
                
				InstallPackageManager installer = (InstallPackageManager)remoteDomain.CreateInstanceAndUnwrap("EPiServer.Install",typeof(InstallPackageManager).ToString());
				
				// The root, connection, admin and edit settings are read from web.config, and the
				// IIS site instance is parsed from the INSTANCE_ID server variable.
				NameValueCollection attributes = Enumerations.ReadXmlConfiguration(Page.Server.MapPath("~/web.config"));
				installer.AddParameter("EPsRootDir", attributes["EPsRootDir"]);

				int instanceId = int.Parse(HttpContext.Current.Request.ServerVariables["INSTANCE_ID"]);
				
		    installer.Install(instanceId, attributes["EPsConnection"], AppDomain.CurrentDomain.BaseDirectory, attributes["EPsAdminDir"], attributes["EPsEditDir"], ViewState["TempDir"].ToString(), installPackage, true);
			} 
			catch (Exception ex) 
			{
				// When an inner exception exists, its message is shown instead of the outer one.
				if (ex.InnerException != null)
					InstallInfo.Text = string.Format("<b>Installation failed and was rollbacked</b>. [{0}]", ex.InnerException.Message); 
				else
					InstallInfo.Text = string.Format("<b>Installation failed and was rollbacked</b>. [{0}]", ex.Message);
				
				return;
			}
			finally 
			{
				// Runs on both success and failure, so the installer domain is always unloaded.
				if (remoteDomain != null)
					AppDomain.Unload(remoteDomain);
			}
			
			InstallInfo.Text = "<b>Install succeeded</b><br><br>";

			Button okButton = new Button();
			// The OK button reloads the current URL on the client and returns false, so it never
			// posts back.
			okButton.Attributes.Add("onclick", "window.location.href=window.location.href;return false;");
			okButton.Attributes.Add("translate", "/button/ok");		
			InstallView.Controls.Add(okButton);
			productList.Visible = false;
		}

		/// <summary>
		/// Hooking Page.PreRender ensures the child controls exist before rendering, even when no
		/// postback event built them earlier.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			Page.PreRender+=new EventHandler(Page_PreRender);
			base.OnInit(e);
		}

		void Page_PreRender(object sender, EventArgs e) 
		{
			EnsureChildControls();
		}

		/// <summary>
		/// There are three cases. If a dependency is missing, the cell is empty. If the installed
		/// version is equal or newer, the cell says already installed. Otherwise it holds a link.
		/// For example, 4.2 installed against update "4.1" is already installed, 4.0 gets Upgrade,
		/// and not installed gets Install. A null installed version compares as neither equal nor
		/// greater, so it reaches the link branch. ProductVersion must parse as a Version.
		/// </summary>
		TableCell CreateActionCell(Product prod, Version installedVersion, int index) 
		{
			TableCell actionCell;

			if (!_dependencyValid)
				actionCell = new TableCell();
			else if (installedVersion == new Version(prod.ProductVersion) || installedVersion > new Version(prod.ProductVersion))
				actionCell = CreateLiteralCell("#alreadinstalled");
			else 
			{
				actionCell = new TableCell();
				LinkButton link = new LinkButton();
				if (installedVersion == null) 
				{
					link.Attributes.Add("translate", "#installbutton");
					link.Click += new EventHandler(RequestInstall_Click);					
				} 
				else 
				{
					link.Attributes.Add("translate", "#upgradebutton");
					link.Click += new EventHandler(RequestUpgrade_Click);					
				}
				// The ID carries the row index back to RequestInstall_Click or
				// RequestUpgrade_Click.
				link.ID = index.ToString();
				actionCell.Controls.Add(link);
			}
			return actionCell;
		}

		/// <summary>
		/// Lists each missing dependency as name and version followed by a line break. The cell is
		/// left empty when every dependency is installed.
		/// </summary>
		TableCell CreateDependencyCell(Product prod) 
		{
			TableCell dependencyCell = new TableCell();
			Product[] notFound = InstallPackageManager.NotInstalledDependencys(prod, AppDomain.CurrentDomain.BaseDirectory);

			if (notFound.Length > 0) 
			{
				_dependencyValid = false;

				LiteralControl dependencyLabel = new LiteralControl();
				foreach (Product dependency in notFound)
					dependencyLabel.Text += dependency.ProductName + " " + dependency.ProductVersion + "<br>";
				dependencyCell.Controls.Add(dependencyLabel);
			} 
			else 
			{
				_dependencyValid = true;
			}

			return dependencyCell;
		}

		/// <summary>
		/// A public delegate field rather than an event; subscribers receive WebInstallEventArgs
		/// typed as EventArgs.
		/// </summary>
		public EventHandler Install = null;
	}

	/// <summary>
	/// Carries the step name passed by UpdateView: "RequestUpgrade", "RequestInstall", "Download"
	/// or "Install".
	/// </summary>
	[Serializable]
	public class WebInstallEventArgs:EventArgs
	{
		string _installState;
		public WebInstallEventArgs(string installState)
		{
			_installState = installState;
		}
		public string InstallState
		{
			get { return _installState; }
		}
	}
}
