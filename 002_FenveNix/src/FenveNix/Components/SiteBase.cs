/*
 * Abstract description of a web site that derived classes fill in with IIS details such as
 * instance, path, authentication flags and server URL. The base class keeps the site's
 * configuration, which LoadConfiguration fills. It decides whether the site's folder holds an
 * EPiServer install by looking for marker files. It reads the site's version either from the
 * EPiServer assembly or from the classic ASP install, and caches that value. SiteBaseCollection is
 * a typed list of these sites.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ElektroPost.Win32;
using FenveNix;
using FenveNix.Components;

namespace FenveNix.Components
{
    #region SiteBase
    public abstract class SiteBase : ManagerEntityBase
    {
        #region Fields

        /// <summary>
        /// Null means the version has not been worked out yet. Once it is set, including to empty
        /// or to error text, Version returns it without looking again.
        /// </summary>
        private string _version = null;
        private SiteConfiguration _siteConfiguration;
        private bool _secure;
        private bool _isAdminRelocated;
        private bool _isEditRelocated;

        #endregion Fields

        #region Constructors

        protected SiteBase()
        {
        }

        #endregion Constructors

        #region Public Properties

        public SiteConfiguration Config
        {
            get { return _siteConfiguration; }
            set { _siteConfiguration = value; }
        }

        public bool IsValidConfiguration
        {
            // False until a configuration has been assigned, for example by LoadConfiguration.
            get { return Config != null && Config.IsValidConfiguration; }
        }

        /// <summary>
        /// Passes straight through to Config, so Config must be set first or this throws a
        /// NullReferenceException.
        /// </summary>
        public string this[string key]
        {
            get { return Config[key]; }
            set { Config[key] = value; }
        }

        public abstract int IIsInstance { get; }

        public abstract string IIsPath { get; }

        /// <summary>
        /// The IIS application the site runs as, such as /LM/W3SVC/1/ROOT.
        /// </summary>
        public abstract string IisApplicationId { get; }

        public virtual bool IsEPiServerSite
        {
            get { return CheckIfEPiServerSite(this.Path); }
        }

        public virtual bool IsEPiServer3Site
        {
            // Compares only the first character of Version, so "3.5" gives true and "4.0" gives
            // false. Empty or error text also gives false.
            get { return this.Version.StartsWith("3"); }
        }

        public abstract string IIsAppFriendlyName { get; }

        /// <summary>
        /// Any failure while loading is swallowed and replaced by a new configuration built from
        /// this site, so Config is never null after this call.
        /// </summary>
        public void LoadConfiguration()
        {
            try
            {
                Config = SiteConfiguration.Load(this);
            }
            catch
            {
                Config = new SiteConfiguration(this);
            }
        }

        /// <summary>
        /// Checks run in order: the folder must exist, then the .NET assembly alone is enough. The
        /// classic ASP marker counts only if a version string can also be read from the folder. Any
        /// exception gives false.
        /// </summary>
        public static bool CheckIfEPiServerSite(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    return false;

                if (File.Exists(System.IO.Path.Combine(path, @"bin\EPiServer.dll")))
                    return true;

                if (File.Exists(System.IO.Path.Combine(path, @"system\EPiServerBase.asp")) &&
                    SiteConfiguration.GetEPiServer3Version(path).Length > 0)
                    return true;
            }
            catch
            {
            }

            return false;
        }

        public abstract string Path { get; }

        public virtual string Version
        {
            get
            {
                if (_version == null)
                {
                    // Returns without caching, so a later call can still find the version once
                    // Path is available.
                    if (this.Path == null)
                        return string.Empty;

                    string fileName = System.IO.Path.Combine(this.Path, @"bin\EPiServer.dll");

                    if (File.Exists(fileName))
                    {
                        try
                        {
                            // Reads the assembly's identity from the file without loading it into
                            // the running application.
                            AssemblyName assemblyName = AssemblyName.GetAssemblyName(fileName);
                            _version = assemblyName.Version.ToString();
                        }
                        catch (Exception x)
                        {
                            // Compares case-insensitively over the length of the exception
                            // message, and shows a runtime configuration hint when it matches.
                            if (string.Compare(x.Message, 0, "Version 2.0 is not a compatible version.", 0, x.Message.Length, true) == 0)
                                ApplicationInfo.ShowWarning(@"You might not have installed .NET 2.0. Try adding a config file, FenveNix.exe.config, with the following info:<configuration><runtime><startup><supportedRuntime version=""v2.0.50727"" />");

                            // The error text becomes the cached version, so callers show it in
                            // place of a number.
                            _version = "Unable to read version: " + x.Message;
                        }
                    }
                    else if (File.Exists(System.IO.Path.Combine(this.Path, @"system\EPiServerBase.asp")))
                        _version = SiteConfiguration.GetEPiServer3Version(this.Path);
                    else
                        _version = string.Empty;
                }

                return _version;
            }
        }

        public virtual bool IsSecure
        {
            get { return _secure; }
            set { _secure = value; }
        }

        public virtual bool IsAdminRelocated
        {
            get { return _isAdminRelocated; }
            set { _isAdminRelocated = value; }
        }

        public virtual bool IsEditRelocated
        {
            get { return _isEditRelocated; }
            set { _isEditRelocated = value; }
        }

        public abstract bool AuthAnonymous { get; }

        public abstract bool AuthBasic { get; }

        public abstract bool AuthNTLM { get; }

        public abstract string ServerUrl { get; }

        #endregion Public Properties
    }
    #endregion SiteBase

    #region SiteBaseCollection
    public class SiteBaseCollection : CollectionBase
    {

        public SiteBase this[int index]
        {
            get
            {
                // Casts the stored item back to SiteBase.
                return (SiteBase)base.List[index];
            }
            set
            {
                base.List[index] = value;
            }
        }

        public void Add(SiteBase instance)
        {
            base.List.Add(instance);
        }

        public void AddRange(SiteBaseCollection instances)
        {
            // Appends to InnerList directly, so CollectionBase's OnInsert and OnValidate hooks,
            // which Add triggers through List, are not called for these items.
            base.InnerList.AddRange(instances);
        }

        public bool Contains(SiteBase instance)
        {
            return base.List.Contains(instance);
        }

        public void Remove(SiteBase instance)
        {
            base.List.Remove(instance);
        }

        public int IndexOf(SiteBase instance)
        {
            return base.List.IndexOf(instance);
        }

        public void Insert(int index, SiteBase instance)
        {
            base.List.Insert(index, instance);
        }

        public void CopyTo(SiteBase[] instances, int index)
        {
            base.List.CopyTo(instances, index);
        }
    }
    #endregion SiteBaseCollection
}
