/*
 * Wraps an IIS web server entry as a site. Its instance number builds the IIS path and the
 * application id, and its ROOT directory supplies the friendly name and the authentication flags.
 * Its first server binding gives the url. VirtualDirectory adds its own name to these values and
 * reuses AuthFlags for its own entry.
 */
using System;
using ElektroPost.Win32.Metabase;

namespace FenveNix.Components
{
    /// <summary>
    /// An IIS web site, read from its IIsWebServer entry and its ROOT directory.
    /// </summary>
    public class WebSite : SiteBase
    {
        #region Fields
        private IIsWebServer _webServer;
        #endregion Fields

        #region Constructors
        public WebSite(IIsWebServer webServer)
        {
            _webServer = webServer;
            // The site's Name is the entry's ServerComment.
            Name = webServer.ServerComment;
        }
        #endregion Constructors

        #region Public Properties
        public IIsWebServer IIsWebServer
        {
            get { return _webServer; }
        }

        public override int IIsInstance
        {
            get { return _webServer.Instance; }
        }

        public override string IIsPath
        {
            get { return "IIS://localhost/W3SVC/" + _webServer.Instance; }
        }

        public override string IisApplicationId
        {
            get { return "/LM/W3SVC/" + _webServer.Instance + "/ROOT"; }
        }

        public override string IIsAppFriendlyName
        {
            // Root calls CreateRoot on every read. When that returns null, the name is null, and
            // the Auth properties read false through AuthFlags.
            get { return Root == null ? null : Root["AppFriendlyName"] as string; }
        }

        public override string Path
        {
            get { return _webServer.RootPath; }
        }

        public override bool AuthAnonymous
        {
            get { return (AuthFlags(Root) & 1) != 0; }
        }

        public override bool AuthBasic
        {
            get { return (AuthFlags(Root) & 2) != 0; }
        }

        public override bool AuthNTLM
        {
            get { return (AuthFlags(Root) & 4) != 0; }
        }

        /// <summary>
        /// The url of the site's first binding, such as http://host:8080/.
        /// </summary>
        public override string ServerUrl
        {
            get
            {
                string[] binding = _webServer.ServerBindings.Split(',')[0].Split(':');
                string host = binding.Length > 2 && binding[2].Length > 0 ? binding[2] : "localhost";
                string port = binding.Length > 1 && binding[1].Length > 0 && binding[1] != "80" ? ":" + binding[1] : string.Empty;
                return "http://" + host + port + "/";
            }
        }
        #endregion Public Properties

        private IIsWebVirtualDir Root
        {
            get { return _webServer.CreateRoot(); }
        }

        /// <summary>
        /// The AuthFlags of a directory; 0 when it has none.
        /// </summary>
        internal static int AuthFlags(IIsWebDirectory directory)
        {
            int flags;
            // Convert.ToString turns a missing value into an empty string, and TryParse then
            // fails, so the method returns 0.
            return directory != null && int.TryParse(Convert.ToString(directory["AuthFlags"]), out flags) ? flags : 0;
        }
    }
}
