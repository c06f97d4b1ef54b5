// Stand-in for the product installed into a site: the configuration section of its web.config,
// as the program reads it by reflection (site element, settings, hosts, ManagerTab attributes).
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;

namespace EPiServer.Configuration
{
	/// <summary>
	/// Names the manager's setting tab a setting is shown on.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ManagerTabAttribute : Attribute
	{
		public ManagerTabAttribute(string tab)
		{
			Tab = tab;
		}

		public string Tab { get; private set; }
	}

	/// <summary>
	/// The &lt;episerver&gt; section: the sites this installation serves.
	/// </summary>
	public class EPiServerSection : ConfigurationSection
	{
		[ConfigurationProperty("sites", IsRequired = true)]
		[ConfigurationCollection(typeof(SiteElement), AddItemName = "site")]
		public SiteElementCollection Sites
		{
			get { return (SiteElementCollection)base["sites"]; }
		}

		[ConfigurationProperty("virtualPath")]
		public VirtualPathElement VirtualPath
		{
			get { return (VirtualPathElement)base["virtualPath"]; }
		}
	}

	/// <summary>
	/// The virtual path providers of the site: file systems such as the versioning one.
	/// </summary>
	public class VirtualPathElement : ConfigurationElement
	{
		[ConfigurationProperty("providers")]
		public ProviderSettingsCollection Providers
		{
			get { return (ProviderSettingsCollection)base["providers"]; }
		}
	}

	public class SiteElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new SiteElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((SiteElement)element).SiteId;
		}
	}

	/// <summary>
	/// One site: its id, settings and the host names it answers to.
	/// </summary>
	public class SiteElement : ConfigurationElement
	{
		[ConfigurationProperty("siteId", IsRequired = true, IsKey = true)]
		public string SiteId
		{
			get { return (string)base["siteId"]; }
			set { base["siteId"] = value; }
		}

		[ConfigurationProperty("siteSettings", IsRequired = true)]
		public SiteSettings SiteSettings
		{
			get { return (SiteSettings)base["siteSettings"]; }
		}

		[ConfigurationProperty("siteHosts")]
		[ConfigurationCollection(typeof(HostNameElement))]
		public HostNameCollection SiteHosts
		{
			get { return (HostNameCollection)base["siteHosts"]; }
		}
	}

	public class HostNameCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new HostNameElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((HostNameElement)element).Name;
		}
	}

	public class HostNameElement : ConfigurationElement
	{
		[ConfigurationProperty("name", IsRequired = true, IsKey = true)]
		public string Name
		{
			get { return (string)base["name"]; }
			set { base["name"] = value; }
		}
	}

	/// <summary>
	/// The settings of a site, each shown on the manager tab its ManagerTab attribute names.
	/// </summary>
	public class SiteSettings : ConfigurationElement
	{
		[ConfigurationProperty("siteUrl", IsRequired = true)]
		[ManagerTab("Site")]
		public Uri SiteUrl
		{
			get { return (Uri)base["siteUrl"]; }
			set { base["siteUrl"] = value; }
		}

		[ConfigurationProperty("uiUrl", IsRequired = true)]
		[ManagerTab("Site")]
		public Uri UIUrl
		{
			get { return (Uri)base["uiUrl"]; }
			set { base["uiUrl"] = value; }
		}

		[ConfigurationProperty("siteDisplayName", DefaultValue = "")]
		[ManagerTab("Site")]
		public string SiteDisplayName
		{
			get { return (string)base["siteDisplayName"]; }
			set { base["siteDisplayName"] = value; }
		}

		/// <summary>
		/// The name of the connection string, in &lt;connectionStrings&gt;, the site's data is in.
		/// </summary>
		[ConfigurationProperty("connectionStringName", DefaultValue = "EPiServerDB")]
		public string ConnectionStringName
		{
			get { return (string)base["connectionStringName"]; }
			set { base["connectionStringName"] = value; }
		}

		[ConfigurationProperty("pageCacheSlidingExpiration", DefaultValue = "12:00:00")]
		[TimeSpanValidator(MinValueString = "00:00:00")]
		[ManagerTab("Cache")]
		public TimeSpan PageCacheSlidingExpiration
		{
			get { return (TimeSpan)base["pageCacheSlidingExpiration"]; }
			set { base["pageCacheSlidingExpiration"] = value; }
		}

		[ConfigurationProperty("uiHighlightColor", DefaultValue = "Yellow")]
		[TypeConverter(typeof(ColorConverter))]
		[ManagerTab("Editor")]
		public Color UIHighlightColor
		{
			get { return (Color)base["uiHighlightColor"]; }
			set { base["uiHighlightColor"] = value; }
		}
	}
}
