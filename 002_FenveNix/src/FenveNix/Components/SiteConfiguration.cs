/*
 * Loads a site's web.config appSettings, or for EPiServer 3 sites its registry values, into an
 * in-memory table keyed by Enterprise instance. Instance 0 holds the global appSettings. Each
 * value is kept as clear text with a flag saying it must be written back encrypted. Get parses
 * values by key prefix, and Set marks values dirty. Persist writes dirty values, deleted values
 * and changed System.Configuration data back through ConfigFileSettings, encrypting sensitive
 * keys. A FileSystemWatcher can be enabled to reparse the file, or to raise Changed, about half a
 * second after it is written.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using EPiServer.Install;
using ElektroPost.Win32;
using Microsoft.Win32;

namespace FenveNix.Components
{
	public class SiteConfiguration
	{
		/// <summary>
		/// Instance key for the global /configuration/appSettings values. Enterprise instances use
		/// their own numeric ids.
		/// </summary>
		private readonly int NullInstance = 0;

		/// <summary>
		/// Contains a collection of EncryptedValue objects, a wrapper class used to manage encrypted
		/// values as well as setting values as dirty when they have been modified.
		/// </summary>
		private class NameEncryptedValueCollection : System.Collections.Specialized.NameObjectCollectionBase
		{
			public NameEncryptedValueCollection() : base() {}

			/// <summary>
			/// Setting an existing name replaces its value. A null value is kept under its name and
			/// marks the setting for deletion on the next Persist.
			/// </summary>
			public EncryptedValue this[ string name ]
			{
				set { BaseSet( name, value ); }
				get { return (EncryptedValue)BaseGet( name ); }
			}

			public void Add( string name, EncryptedValue value )
			{
				BaseAdd( name, value );
			}

			public void Remove( string name )
			{
				BaseRemove( name );
			}

			public bool Exists( string name )
			{
				// A name stored with a null value counts as absent.
				return BaseGet( name ) != null;
			}

			public string [] AllKeys { get { return BaseGetAllKeys(); } }
		}

		private class EncryptedValue
		{
			public string Value;
			public bool IsEncrypted;
			/// <summary>
			/// Only dirty values are written by Persist. Values read from the file start clean.
			/// </summary>
			public bool IsDirty = false;

			public EncryptedValue( bool isEncrypted, string val )
			{
				IsEncrypted = isEncrypted;
				Value = val;
			}
		}

		public event EventHandler Changed;
		/// <summary>
		/// Maps each instance id to its NameEncryptedValueCollection. Instance 0 is always present
		/// after construction and after every parse.
		/// </summary>
		private Hashtable _configurations;		// holds all configuration settings
		private ConfigFileSettings _configFileSettings;
		private FileSystemWatcher _fileWatch;
		private EPiServer.Install.SimpleEncryption _cryptoProvider;
		private string _configPath;			// path to the web.config, required for encryption
		private Timer _configChangeDetectionTimer;
		private bool _corruptConfigOnDisk;
		private bool _hasEncryptedData;
		
		/// <summary>
		/// Keys that are always encrypted on save when EPfEncryptSensitiveInformation is true.
		/// </summary>
		private static string[] _sensitiveSettings;

		private string _productVersion;

		private object _configChangeSyncRoot = new object();

		private SiteBase _siteBase;
		private System.Configuration.Configuration _configuration;
		private object _settings;
		private string _settingsXPath;

		static SiteConfiguration()
		{
			_sensitiveSettings = new string[] {
					"EPsConnection",
					"EPsLdapUser",
					"EPsLdapDomain",
					"EPsLdapPassword",
					"EPsSmtpServer",
					"EPnSmtpServerPort",
					"EPsSmtpUser",
					"EPsSmtpPassword"};
		}

		/// <summary>
		/// Each entry is "key:version". GetKeyVersion("EPsEditDir") matches "EPsEditDir:" and
		/// returns the text after the colon, "4.50".
		/// </summary>
		public static readonly string[] VersionDependentConfigKeys = new string[] {
									  "EPsAdminDir:4.50",
									  "EPsEditDir:4.50",
									  "EPnAdminHttpPort:4.50",
									  "EPnEditHttpPort:4.50",
									  "EPnDefaultToolbar:4.50"
								  };

		public static string GetKeyVersion(string key) {
			for (int i = 0; i < VersionDependentConfigKeys.Length; i++)
			{
				// The colon in the prefix stops a key from matching a longer key that starts with
				// the same text.
				if (VersionDependentConfigKeys[i].StartsWith(key + ":")) {
					int j = VersionDependentConfigKeys[i].IndexOf(":");
					return VersionDependentConfigKeys[i].Substring(j+1);
				}
			}
			return null;
		}

		public SiteConfiguration()
		{
			_configurations = new Hashtable();
			_configurations.Add( NullInstance, new NameEncryptedValueCollection() );
		}

		public SiteConfiguration( SiteBase siteBase ) : this()
		{
			_siteBase = siteBase;
			// Without an existing site folder _configPath stays null. Anything that reads
			// web.config or builds the encryption provider then cannot work.
			if (siteBase.Path != null && Directory.Exists(siteBase.Path))
				_configPath = Path.Combine( siteBase.Path, "web.config" );
		}


		public XmlNode ConfigurationNode
		{
			get { return _configFileSettings.ConfigXmlDocument.SelectSingleNode("/configuration"); }
		}


		private ConfigFileSettings InternalConfigFileSettings
		{
			get { return _configFileSettings; }
		}

		private SimpleEncryption CSP
		{
			get
			{
				// Created on first use, because building it needs _configPath and possibly
				// _productVersion, which AddConfigurationValues sets.
				if (_cryptoProvider == null)
					_cryptoProvider = CreateEncryptionProvider();

				return _cryptoProvider;
			}
		}

		public string [] AllKeys( int instance )
		{
			NameEncryptedValueCollection configuration = GetConfig( instance );
			// A Hashtable lookup of an unknown instance gives null, so such an instance yields an
			// empty key array.
			if (configuration != null)
				return configuration.AllKeys;
			return new string [0];
		}

		public bool HasEncryptedData
		{
			get { return _hasEncryptedData; }
		}

		public string this[ string key ]
		{
			get { return Get( key ); }
			set { Set( key, value ); }
		}

		public string this[ int instance, string key ]
		{
			get { return Get( instance, key ); }
			set { Set( instance, key, value ); }
		}

		private string GetEnterpriseValue( int instance, string key )
		{
			NameEncryptedValueCollection configuration = GetConfig( instance );
			try
			{
				return configuration[ key ].Value;
			}
			catch
			{
				throw new Exception( "Cannot find config key \"" + key + "\" in Enterprise instance " + instance );
			}
		}

		private NameEncryptedValueCollection GetConfig( int instance )
		{
			try
			{
				return (NameEncryptedValueCollection)_configurations[ instance ];
			}
			catch
			{
				throw new Exception( "Unknown Enterprise instance: " + instance.ToString() );
			}
		}

		private bool IsEncrypted( int instance, string key )
		{
			if (!Exists( instance, key ))
				return false;
			NameEncryptedValueCollection configuration = GetConfig( instance );
			return configuration[ key ].IsEncrypted;
		}

		#region Configuration section region

		/// <summary>
		/// The site's web.config read through System.Configuration, its section types loaded
		/// from the site's bin folder.
		/// </summary>
		private System.Configuration.Configuration Configuration
		{
			get
			{
				if (_configuration == null)
				{
					System.Configuration.ExeConfigurationFileMap map = new System.Configuration.ExeConfigurationFileMap();
					map.ExeConfigFilename = _configPath;
					_configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);
				}
				return _configuration;
			}
		}

		/// <summary>
		/// The settings of the site element of the episerver section that identifies this site,
		/// or null when the section holds none.
		/// </summary>
		public object Settings
		{
			get
			{
				if (_settings == null)
				{
					// Section types in the site's web.config may come from assemblies in the
					// site's bin folder. The handler resolves them while the section is read and
					// is removed in finally, even on the early null return.
					ResolveEventHandler resolver = new ResolveEventHandler(ResolveSiteAssembly);
					AppDomain.CurrentDomain.AssemblyResolve += resolver;
					try
					{
						object section = Configuration.GetSection("episerver");
						if (section == null)
							return null;
						int position = 0;
						// Sites is read by reflection, so this code needs no reference to the
						// section's types. If several elements match, the last one wins.
						foreach (object siteElement in (IEnumerable)section.GetType().GetProperty("Sites").GetValue(section, null))
						{
							position++;
							if (new SiteIdentification(_siteBase, siteElement).IsMatchingSiteElement)
							{
								_settings = siteElement.GetType().GetProperty("SiteSettings").GetValue(siteElement, null);
								// The XPath uses the 1-based position of the matching element, the
								// same count XPath uses, and local-name() so namespaces do not
								// matter. Persist writes changed settings through this path.
								_settingsXPath = "/configuration/*[local-name()='episerver']/*[local-name()='sites']/*[" + position + "]/*[local-name()='siteSettings']";
							}
						}
					}
					finally
					{
						AppDomain.CurrentDomain.AssemblyResolve -= resolver;
					}
				}
				return _settings;
			}
		}

		public System.Configuration.ConnectionStringSettingsCollection ConnectionStringCollection
		{
			get { return Configuration.ConnectionStrings.ConnectionStrings; }
		}

		/// <summary>
		/// The connection string the site's settings name, or else its EPsConnection setting.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// The named connection string is used only when the settings type has a
				// ConnectionStringName property. A name with no matching entry gives an empty
				// string, not the appSetting.
				PropertyInfo name = Settings == null ? null : Settings.GetType().GetProperty("ConnectionStringName");
				if (name == null)
					return this["EPsConnection"];
				System.Configuration.ConnectionStringSettings settings = ConnectionStringCollection[(string)name.GetValue(Settings, null)];
				return settings == null ? string.Empty : settings.ConnectionString;
			}
		}

		/// <summary>
		/// The value of a property of the site's settings, or null.
		/// </summary>
		private string GetSettingsValue( string key )
		{
			PropertyInfo property = Settings == null ? null : Settings.GetType().GetProperty(key);
			object value = property == null ? null : property.GetValue(Settings, null);
			return value == null ? null : value.ToString();
		}

		private static bool IsModified(System.Configuration.ConfigurationElement element)
		{
			// ConfigurationElement.IsModified is not public, so it is called by reflection.
			return (bool)typeof(System.Configuration.ConfigurationElement).GetMethod("IsModified", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(element, null);
		}

		private Assembly ResolveSiteAssembly(object sender, ResolveEventArgs args)
		{
			// Example: a web.config in C:\Site and a request for "Foo, Version=..." looks for
			// C:\Site\bin\Foo.dll. Returning null lets normal resolution fail.
			string file = Path.Combine(Path.Combine(Path.GetDirectoryName(_configPath), "bin"), new AssemblyName(args.Name).Name + ".dll");
			return File.Exists(file) ? Assembly.LoadFrom(file) : null;
		}

		#endregion Configuration section region

		public bool IsValidConfiguration {
			get {return _configFileSettings != null && _configFileSettings.IsValid;}
		}

	    public bool Exists(string key)
	    {
	        return Exists(0, key);
	    }

	    public bool Exists(int instance, string key)
		{
			NameEncryptedValueCollection configuration = GetConfig( instance );
			return configuration.Exists( key );
		}

		public bool CorruptConfigOnDisk {
			get { return _corruptConfigOnDisk;}
			set { _corruptConfigOnDisk = value; }
		}

		public bool CanBeSaved {
			get { return _configFileSettings != null; }
		}

		public bool DetectConfigurationChanges {
			get { return _fileWatch != null && _fileWatch.EnableRaisingEvents; }
			set {
				// With no watcher, false does nothing and true creates one. With a watcher, true
				// changes nothing and false disposes it.
				if (_fileWatch == null) {
					if (!value)
						return;
					SetupFileNotification();
				}

				if (!value) {
					_fileWatch.Dispose();
					_fileWatch = null;
					GC.Collect();	// <-- to release the file watch thread
				}
			}
		}

		public bool IsSensitiveInformationEncrypted {
			get { return ParseBool("EPfEncryptSensitiveInformation"); }
			set {
				// Only true is stored. Assigning false leaves the current setting unchanged.
				if (value)
					this["EPfEncryptSensitiveInformation"] = true.ToString();
			}
		}

		#region Persist region

		public void Persist()
		{
			Persist(false);
		}

		public void Persist( bool forceSave )
		{
			// CanBeSaved is true only after ParseXmlConfiguration has created the file settings.
			if (!CanBeSaved)
				throw new Exception( "Unable to save configuration because the web.config file for this site cannot be found" );

			// The values changed through System.Configuration are written into the file
			// directly, as the appSettings below are, so the rest of the file stays as it is.
			if (_configuration != null)
			{
				// This part runs only if Configuration was opened. Otherwise nothing could have
				// changed through it.
				foreach (System.Configuration.ConnectionStringSettings connection in ConnectionStringCollection)
					if (IsModified(connection))
						_configFileSettings.SetAttribute("/configuration/connectionStrings/add[@name=\"" + connection.Name + "\"]", "connectionString", connection.ConnectionString);
				if (_settings != null)
					foreach (System.Configuration.PropertyInformation property in ((System.Configuration.ConfigurationElement)_settings).ElementInformation.Properties)
						if (property.IsModified)
							_configFileSettings.SetAttribute(_settingsXPath, property.Name, property.Converter.ConvertToInvariantString(property.Value));
			}

			// Matched anywhere in the key, in any case. Only keys such as "EPsEditDir" or
			// "EPnAdminHttpPort" are written back, while keys like "InstanceID" are left alone.
			Regex rx = new Regex( "ep(s|n|f)", RegexOptions.IgnoreCase );

			foreach( int instance in _configurations.Keys )
			{
				NameEncryptedValueCollection configuration = (NameEncryptedValueCollection)_configurations[ instance ];
				foreach( string key in configuration.AllKeys )
				{
					EncryptedValue val = configuration[ key ];
					// A null value is a pending deletion. The key is removed from the file and
					// then from memory, so the next Persist does not try again.
					if (val == null) {
						_configFileSettings.DeleteSetting(instance, key);
						configuration.Remove(key);
					}
					else if (rx.IsMatch( key )) {
						// Sensitive values are rewritten on every save while encryption is on,
						// even when unchanged, so a value stored in clear text gets encrypted.
						if (IsSensitiveInformationEncrypted && IsSensitiveSetting(key, val)) {
							val.IsDirty = true;
							val.IsEncrypted = true;
						}

						if (val.IsDirty)
							_configFileSettings.SetAppSetting(instance, key, GetConfigurationDataForPersist(key, val));
					}
				}
			}

			// always disable the config detector before writing to disk, otherwise an extra 'reload' event is sent
			// that causes a bit of overhead and wasted time.
			bool stat = DetectConfigurationChanges;
			// Setting the flag to false disposes the watcher, and restoring true creates a new
			// one.
			DetectConfigurationChanges = false;
            _configFileSettings.Persist(forceSave);
			DetectConfigurationChanges = stat;
		}

		public void ReloadConfiguration()
		{
			ParseXmlConfiguration();
		}

		/// <summary>
		/// Stores a copy of "web.config".
		/// The copy is named "web.config.bak" by default, but if that file is present it will
		/// be named "web.config.[n].bak" where n is an incremented counter of the form: [0......n].
		/// </summary>
		public void Backup()
		{
			int n = 0;
			// <web.config.bak>
			string configBak = _configPath + ".bak";
			for (; ;) {
				// Example: with web.config.bak and web.config.1.bak present, the copy goes to
				// web.config.2.bak. It saves the loaded XML, not the file on disk.
				if (!File.Exists( configBak )) {
					_configFileSettings.ConfigXmlDocument.Save( configBak );
					break;
				}
				n++;
				// <web.config.[n].bak>
				configBak = string.Format( "{0}.{1}.bak", _configPath, n );
			}
		}

		#endregion Persist region

		#region AddConfiguration region

		protected void AddConfigurationValues( WebSite webSite, string iisPath, string path )
		{
			Product product = InstallPackageManager.CreateMasterProduct( path );
			// With no product version the file is not parsed, so the configuration stays empty and
			// CanBeSaved stays false.
			if (product.ProductVersion == null || product.ProductVersion == string.Empty)
				return;

			_productVersion = product.ProductVersion;

			// The version is stored before parsing because the encryption provider may need it
			// during parsing to find episerver.dll in the GAC.
			ParseXmlConfiguration();

			string theInstanceID = webSite.IIsInstance.ToString();
			// The values are written only when they differ, so an unchanged site is not marked
			// dirty.
			if (this["InstanceID"] != theInstanceID)
				this["InstanceID"] = theInstanceID;

			if (this["EPsInstallDir"] != path)
				this["EPsInstallDir"] = path;
		}

		#endregion AddConfiguration region

		protected void ParseXmlConfiguration()
		{
			_configFileSettings = new ConfigFileSettings( _configPath );
			DecodeXmlConfiguration( _configFileSettings.ConfigXmlDocument );
		}

		private void SetupFileNotification()
		{
			if (_fileWatch != null)
				throw new Exception( "File notification of " + _configPath + " already initialized" );

			FileInfo configFileInfo = new FileInfo( _configPath );
			_fileWatch = new FileSystemWatcher( configFileInfo.DirectoryName, configFileInfo.Name );
			_fileWatch.NotifyFilter = NotifyFilters.LastWrite;
			_fileWatch.Changed += new FileSystemEventHandler( SiteConfiguration_Changed );

			_fileWatch.EnableRaisingEvents = true;
		}

		private void DecodeXmlConfiguration( XmlDocument xml )
		{
			// All earlier in-memory values are discarded, including unsaved dirty ones.
			_configurations.Clear();
			_configurations.Add( NullInstance, new NameEncryptedValueCollection() );

			// first fetch all global appSettings
			foreach( XmlNode node in xml.SelectNodes( "/configuration/appSettings/add" ) )
			{
				string key = node.Attributes[ "key" ].Value;
				string val = node.Attributes[ "value" ].Value;
				this.SetConfigurationData( key, val );
			}

			// after fetching the global settings, see if there's any Enterprise instances connected to this web.
			int[] instances = GetEnterpriseInstances(xml);

			if (instances.Length > 0)
				LoadEnterpriseConfigurations(xml, instances);
		}

		private void LoadEnterpriseConfigurations(XmlDocument xml, int[] instances) {
			foreach( int instance in instances )
			{
				// Hashtable.Add throws on a duplicate instance id, including an id of 0, which
				// collides with the global instance.
				_configurations.Add( instance, new NameEncryptedValueCollection() );
				string instanceXPath = @"/configuration/episerver/Enterprise/appSettings[@instance=""" + instance + @"""]/add";
				foreach( XmlNode node in xml.SelectNodes( instanceXPath ) )
				{
					string key = node.Attributes[ "key" ].Value;
					string val = node.Attributes[ "value" ].Value;
					this.SetConfigurationData( instance, key, val );
				}
			}
		}

		protected void AddRegistryConfiguration( int instanceID ) {
			RegistryKey rootKey = OpenEPiServer3Key(instanceID.ToString());

			try {
				// Values go through Set, so they are all marked dirty and are written to
				// web.config on the next Persist.
				string [] keys = rootKey.GetValueNames();

				foreach (string key in keys) {
					string val = rootKey.GetValue(key).ToString();
					this.Set(key, val);
				}
			}
			finally {
				if (rootKey != null)
					rootKey.Close();
			}
		}

		private SimpleEncryption CreateEncryptionProvider()
		{
			string binPath = _configPath.Replace( '\\', '/' ).ToLower();
			binPath = binPath.Substring( 0, binPath.LastIndexOf( '/' ) );
			while( binPath.EndsWith( "/") )
				binPath = binPath.Substring( 0, binPath.Length-1 );

			binPath = Environment.MachineName + "file:///" + binPath + "/bin/episerver.dll";

			SimpleEncryption sp;
			try {
				sp = new SimpleEncryption(binPath);
			}
			catch (System.Security.Cryptography.CryptographicException e) {
				// try to resolve the assembly from the GAC
				Assembly binAssembly = Assembly.LoadWithPartialName("episerver, version=" + _productVersion);
				// The GAC lookup is used only if it finds a GAC-installed assembly for this
				// product version. Otherwise the first cryptographic error is thrown again.
				if (binAssembly == null || !binAssembly.GlobalAssemblyCache) {
					throw e;
				}

				binPath = binAssembly.CodeBase.ToLower();
				sp = new SimpleEncryption(binPath);
			}
			return sp;
		}

		private bool IsValidInstance( int instance )
		{
			// valid instances are all greater than zero.
			return instance > 0;
		}

		private string GetConfigurationData( int instance, string key )
		{
			NameEncryptedValueCollection configuration = GetConfig( instance );
			try
			{
				// A missing key or a null pending-deletion value throws here and gives
				// string.Empty. This method never returns null.
				return configuration[ key ].Value;
			}
			catch
			{
				return string.Empty;
			}
		}

		private bool IsSensitiveSetting( string key, EncryptedValue val )
		{
			foreach( string sensitiveKey in _sensitiveSettings )
				if (sensitiveKey == key)
					return true;

			// A value already flagged as encrypted stays sensitive, so it is never written back in
			// clear text.
			return val.IsEncrypted;
		}

		private string GetConfigurationDataForPersist( string key, EncryptedValue baseValue )
		{
			if (baseValue == null)
				return null;

			if (IsSensitiveInformationEncrypted && IsSensitiveSetting( key, baseValue ))
				baseValue.IsEncrypted = true;

			// The key is passed along with the value to both encryption and decryption.
			return baseValue.IsEncrypted ? CSP.EncryptedText( key, baseValue.Value ) : baseValue.Value;
		}

		private void SetDirtyConfigurationData( int instance, string key, string val )
		{
			EncryptedValue encryptedVal = CreateConfigurationData( instance, key, val );
			if (encryptedVal != null)
				encryptedVal.IsDirty = true;

			NameEncryptedValueCollection configuration = GetConfig( instance );
			// A null val stores null, which marks the key for deletion on Persist.
			configuration[ key ] = encryptedVal;
		}

		private void SetConfigurationData( string key, string val )
		{
			SetConfigurationData( NullInstance, key, val );
		}

		private void SetConfigurationData( int instance, string key, string val )
		{
			EncryptedValue encryptedVal = CreateConfigurationData( instance, key, val );

			NameEncryptedValueCollection configuration = GetConfig( instance );
			configuration[ key ] = encryptedVal;
		}

		private EncryptedValue CreateConfigurationData( int instance, string key, string val )
		{
			if (val == null)
				return null;

			EncryptedValue encryptedVal;
			// Both an encryption request and an already encrypted value are decrypted to clear
			// text and flagged for encryption on save.
			if (CSP.IsEncryptRequest( val )) {
				encryptedVal = new EncryptedValue( true, GetClearText( key, val ) );
				_hasEncryptedData = true;
			}
			else if (CSP.IsEncrypted( val )) {
				encryptedVal = new EncryptedValue( true, GetClearText( key, val ) );
				_hasEncryptedData = true;
			}
			else
				encryptedVal = new EncryptedValue( IsEncrypted( instance, key ), val );
			return encryptedVal;
		}

		private string GetClearText( string key, string val )
		{
			return CSP.ClearText( key, val );
		}

		private string Get( string key ) { return Get( NullInstance, key ); }
		private string Get( int instance, string key )
		{
			// The check protects the key[0..2] indexing below.
			if (key.Length < 4)
				throw new ApplicationException( "Too short key: \"" + key + "\", must be at least four characters." );
			if (key[0] == '/')
				return _configFileSettings.ConfigXmlDocument.SelectSingleNode( key ).Value;
			if (key[0] == 'E' || key[0] == 'e') {
				if (key[1] == 'P' || key[1] == 'p') {
					// The third letter picks the type. "EPnX" returns a number string, "0" when
					// missing or unparsable, and "EPfX" returns "True" or "False".
					switch (key[2]) {
					case 'n':
						return ParseInt( instance, key ).ToString();
					case 'f':
						return ParseBool( instance, key ).ToString();
					}
				}
			}

			// A key that is no appSetting may be a property of the site's settings.
			if (instance == NullInstance && !Exists( key ) && _configPath != null && GetSettingsValue( key ) != null)
				return GetSettingsValue( key );

			return ParseString( instance, key );
		}

		private void Set( string key, string val ) { Set( NullInstance, key, val ); }
		private void Set( int instance, string key, string val )
		{
			SetDirtyConfigurationData( instance, key, val );
		}

		private bool ParseBool( string key ) { return ParseBool( NullInstance, key ); }
		private bool ParseBool( int instance, string key )
		{
			string val = GetConfigurationData( instance, key );
			if (val == null)
				return false;
			try
			{
				// "true" or "false" in any case parses directly. Otherwise any non-zero integer
				// counts as true, so "1" gives true and an empty or unparsable value gives false.
				return bool.Parse( val );
			}catch {}

			return ParseInt( instance, key ) != 0;
		}

		private int ParseInt( int instance, string key )
		{
			string val = GetConfigurationData( instance, key );

			if (val == null)
				return 0;
			try
			{
				return int.Parse( val );
			}
			catch {}

			return 0;
		}

		private string ParseString( int instance, string key )
		{
			string val = GetConfigurationData( instance, key );
			return val == null ? string.Empty : val;
		}

		public static SiteConfiguration Load( SiteBase siteBase )
		{
			// SiteBase versions starting with "3" are read from the registry instead of
			// web.config.
			if (siteBase.Version.StartsWith( "3" ))
				return ReadEPiServer3Configuration( siteBase );

			string encryptionErrorSites = "";
			return Load(siteBase, ref encryptionErrorSites);
		}

		public static SiteConfiguration Load( SiteBase siteBase, ref string encryptionErrorSites )
		{
			SiteConfiguration config = new SiteConfiguration( siteBase );
			if (siteBase is WebSite) {
				WebSite website = siteBase as WebSite; 
					
				try {
					// A cryptographic failure does not stop loading. The site's path is added to
					// encryptionErrorSites, and the configuration may then be empty. Other
					// exceptions propagate.
					config.AddConfigurationValues( website, "ROOT", website.Path );
				}
				catch (System.Security.Cryptography.CryptographicException) {
					encryptionErrorSites = encryptionErrorSites + "\n\t" + website.Path;
				}
			}
			else if (siteBase is VirtualDirectory) {
				VirtualDirectory vDir = siteBase as VirtualDirectory;
				// A virtual directory with no path, or a site of any other type, gives an empty,
				// unsaveable configuration.
				if (vDir.Path != null) {
					try {
						config.AddConfigurationValues( vDir.ParentWebSite, "ROOT/" + vDir.Name, vDir.Path );
					}
					catch (System.Security.Cryptography.CryptographicException) {
						encryptionErrorSites = encryptionErrorSites + "\n\t" + vDir.Path;
					}
				}
			}
			return config;
		}

		/**
		 * Reads an EPiServer 3.x configuration into the registry data
		 */
		public static SiteConfiguration ReadEPiServer3Configuration( SiteBase siteBase ) {
			RegistryKey instances = OpenEPiServerInstancesKey();
			if (instances == null)
				// EPiServer 3.x is not installed.
				return null;

			string [] installs = instances.GetSubKeyNames();
			int instanceID = 0;
			SiteConfiguration config = new SiteConfiguration(siteBase);
			// The subkey names are already copied, so the key can be closed before the loop.
			instances.Close();
			
			foreach (string install in installs) {
				int id;
				try {
					id = int.Parse(install);
				}
				catch {
					// install contained a non-numeric id.
					continue;
				}

				// Non-numeric subkeys are skipped. The first subkey whose number equals the site's
				// IIS instance is used.
				if (id == siteBase.IIsInstance) {
					// stop here...
					instanceID = id;
					break;
				}
			}

			if (instanceID != 0) {
				config.AddRegistryConfiguration(instanceID);
				// adds required EPe7Compat attribute
				config["InstanceID"] = instanceID.ToString();
			}

			return config;
		}

		/**
		 * Reads the EPiServer 3.x version stored in the registry.
		 */
		public static string GetEPiServer3Version(string path) {
			// This default is returned when no install path matches. Any exception returns
			// whatever result holds at that moment.
			string result = "3.32 (default value used; EPsVersion key is missing in the registry)";
			try {
				RegistryKey instances = OpenEPiServerInstancesKey();
				if (instances == null)
					// EPiServer 3.x is not installed.
					return string.Empty;

				string [] installs = instances.GetSubKeyNames();
				instances.Close();

				foreach (string install in installs) {
					RegistryKey installKey = OpenEPiServer3Key(install);
					string installRegistryPath = installKey.GetValue("EPsInstallDir").ToString();

					// The install is chosen by prefix: the given path must start with the
					// registry's EPsInstallDir.
					if (path.StartsWith(installRegistryPath)) {
						result = installKey.GetValue("EPsVersion").ToString();

						// extract the first version number: example: "3.0x.SP1" => "3.0x".
						Match match = Regex.Match(result, @"[.0-9]+");
						result = match.Value;
						installKey.Close();
						break;
					}
					installKey.Close();
				}
			}
			catch {}

			return result;
		}

		private static RegistryKey OpenEPiServer3Key(string registryInstanceID)
		{
			return RegistryConfigurations.OpenKey(new string [] {"Software", "ElektroPost", "EPiServer3", registryInstanceID});
		}

		private static RegistryKey OpenEPiServerInstancesKey() {
			return RegistryConfigurations.OpenKey(new string[] {"Software", "ElektroPost", "EPiServer3"});
		}

		/// <summary>
		/// A fallback for <see cref="SiteConfiguration.GetEnterpriseInstances">GetEnterpriseInstances</see>.
		/// This will not load the XML file unless it is needed to lookup XPath information.
		/// </summary>
		/// <param name="siteBase">The <see cref="SiteBase" /></param>
		/// <returns>Enterprise instance id's</returns>
		public static int [] GetEnterpriseInstances( SiteBase siteBase )
		{
			XmlDocument xml;

			// The already parsed document is used when it is valid. Otherwise web.config is read
			// straight from disk, and a read failure gives no instances.
			if (siteBase.IsValidConfiguration)
				xml = siteBase.Config.InternalConfigFileSettings.ConfigXmlDocument;
			else {
				try {
					xml = new XmlDocument();
					xml.Load(Path.Combine(siteBase.Path, "web.config"));
				}
				catch (Exception) {
					return new int[0];
				}
			}
			return GetEnterpriseInstances(xml);
		}

		private static int[] GetEnterpriseInstances(XmlDocument configXmlDoc)
		{
			ArrayList instanceList = new ArrayList();

			try {
				XmlNodeList nodes = configXmlDoc.SelectNodes( "/configuration/episerver/Enterprise/appSettings" );
				if (nodes != null) {
					// A missing or non-numeric instance attribute ends the scan. The ids read so
					// far are still returned.
					foreach( XmlNode node in nodes )
						instanceList.Add( int.Parse( node.Attributes[ "instance" ].Value ) );
				}
			} catch (Exception) {}

			return (int [])instanceList.ToArray( typeof(int) );
		}

		#region ConfigChange region
		private void SiteConfiguration_Changed( object sender, FileSystemEventArgs e )
		{
			object [] state;
			lock (_configChangeSyncRoot) {
				// return if already created
				if (_configChangeDetectionTimer != null)
					return;

				state = new object [] { sender, e };
				_configChangeDetectionTimer = new Timer( new TimerCallback( DelayedConfigChangeDetector ), state, 500, Timeout.Infinite );
			}
		}

		private void DelayedConfigChangeDetector( object state )
		{
			object sender = ((object [])state)[0];
			FileSystemEventArgs e = ((object [])state)[1] as FileSystemEventArgs;
			if (DetectConfigurationChanges)
			{
				// With no subscribers the configuration reparses itself. Otherwise the subscribers
				// handle the change and nothing is reparsed here.
				if (Changed == null)
				{
					try { ParseXmlConfiguration(); }
					catch { /* unable to parse or open, will pick up changes next time. */ }
				}
				else Changed( sender, e );
			}
			/* Clean up the timer */
			_configChangeDetectionTimer.Dispose();
			// Clearing the timer lets the next file change start a new delay.
			_configChangeDetectionTimer = null;
		}

		#endregion ConfigChange region
	}
}
