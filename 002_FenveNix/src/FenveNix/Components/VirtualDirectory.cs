/*
 * Wraps an IIS virtual directory entry so it can be handled like a site, with its identity taken
 * from the parent WebSite. The IIS instance, IIS path, application id and server url all come from
 * the parent's values, and the path values add the directory's Name. The physical path, the
 * friendly name and the authentication flags come from the directory's own entry.
 */
using ElektroPost.Win32.Metabase;

namespace FenveNix.Components
{
    /// <summary>
    /// A virtual directory below the root of an IIS web site; its Name is its path below ROOT.
    /// </summary>
    public class VirtualDirectory : SiteBase
    {
        #region Fields
        private IIsWebVirtualDir _virtualDir;
        private WebSite _parentWebSite;
        #endregion Fields

        #region Constructors
        public VirtualDirectory(WebSite parentWebSite, IIsWebVirtualDir virtualDir)
        {
            _parentWebSite = parentWebSite;
            _virtualDir = virtualDir;
            string path = virtualDir.InternalEntry.Path;
            // Name is whatever follows the first "/ROOT/" in the entry's path, matched
            // case-insensitively. For example, "/LM/W3SVC/1/root/shop/cart" gives "shop/cart", and
            // the original casing of that part is kept.
            Name = path.Substring(path.ToUpperInvariant().IndexOf("/ROOT/") + "/ROOT/".Length);
        }
        #endregion Constructors

        #region Public Properties
        public WebSite ParentWebSite
        {
            get { return _parentWebSite; }
        }

        public override int IIsInstance
        {
            get { return _parentWebSite.IIsInstance; }
        }

        public override string IIsPath
        {
            get { return _parentWebSite.IIsPath + "/ROOT/" + Name; }
        }

        public override string IisApplicationId
        {
            // For instance 1 and Name "shop" this gives "/LM/W3SVC/1/ROOT/shop".
            get { return _parentWebSite.IisApplicationId + "/" + Name; }
        }

        public override string IIsAppFriendlyName
        {
            get { return _virtualDir["AppFriendlyName"] as string; }
        }

        public override string Path
        {
            get { return _virtualDir.Path; }
        }

        public override bool AuthAnonymous
        {
            // WebSite.AuthFlags gives 0 when the entry has no readable integer, so then all three
            // Auth properties read false.
            get { return (WebSite.AuthFlags(_virtualDir) & 1) != 0; }
        }

        public override bool AuthBasic
        {
            get { return (WebSite.AuthFlags(_virtualDir) & 2) != 0; }
        }

        public override bool AuthNTLM
        {
            get { return (WebSite.AuthFlags(_virtualDir) & 4) != 0; }
        }

        public override string ServerUrl
        {
            get { return _parentWebSite.ServerUrl + Name + "/"; }
        }
        #endregion Public Properties
    }
}
