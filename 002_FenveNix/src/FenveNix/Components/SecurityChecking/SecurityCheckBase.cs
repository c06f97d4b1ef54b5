/*
 * Holds the shared state of a security check, a collection that runs checks against sites, and a
 * collection that gathers the results per check and site. CreatePredefinedChecks builds the fixed
 * set of checks. RunChecks goes through each site, loads its configuration when it is not valid,
 * raises Analyzing, executes every check, stores one result per check, and sets the site's
 * IsSecure flag. The results collection then reports which checks and sites passed and which
 * failed. It also builds detail lists, putting the site name in front of each entry when the
 * results cover more than one site.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

namespace FenveNix.Components.SecurityChecking {
    public abstract class SecurityCheckBase {
        private string _title;
        private bool _passed;
        private string _description;
        private ArrayList _errorDetails;
        private ArrayList _passedDetails;
        /// <summary>
        /// DateTime.MinValue marks a check that has never run; HasExecuted tests for exactly this
        /// value.
        /// </summary>
        private DateTime _lastExecuted = DateTime.MinValue;

        #region Public properties

        public bool HasExecuted {
            get {
                return LastExecuted != DateTime.MinValue;
            }
        }

        public DateTime LastExecuted {
            get {
                return _lastExecuted;
            }
            set {
                _lastExecuted = value;
            }
        }

        /// <summary>
        /// Created on first access, so callers never get null even before a check has added any
        /// detail.
        /// </summary>
        public ArrayList FailedDetails {
            get {
                if (_errorDetails == null)
                    _errorDetails = new ArrayList();
                return _errorDetails;
            }
        }

        public ArrayList PassedDetails {
            get {
                if (_passedDetails == null)
                    _passedDetails = new ArrayList();
                return _passedDetails;
            }
        }

        public bool Passed {
            get {
                return _passed;
            }
            set {
                _passed = value;
            }
        }

        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
            }
        }

        public string Description {
            get {
                return _description;
            }
            set {
                _description = value;
            }
        }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Empties only the lists that already exist and leaves them allocated, so FailedDetails
        /// and PassedDetails keep returning the same instances after a clear.
        /// </summary>
        protected void Clear() {
            if (_passedDetails != null)
                _passedDetails.Clear();
            if (_errorDetails != null)
                _errorDetails.Clear();
        }

        #endregion Protected methods
    }

    public class SecurityCheckCollection : System.Collections.CollectionBase {

        #region Event handling

        public delegate void AnalyzingHandler(SiteBase siteBase);
        /// <summary>
        /// Backing delegate for Analyzing; the custom accessors below combine and remove handlers
        /// on it directly.
        /// </summary>
        private AnalyzingHandler _analyzing;

        public event AnalyzingHandler Analyzing {
            // Synchronized makes the add accessor lock on the collection instance, so concurrent
            // subscriptions do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                _analyzing+=value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                _analyzing-=value;
            }
        }

        #endregion Event handling

        public SecurityCheckCollection() {
        }

        #region Public static methods

        public static SecurityCheckCollection CreatePredefinedChecks() {
            SecurityCheckCollection checks = new SecurityCheckCollection();

            // Web.config checks
            checks.Add(new SecurityChecks.SecurityCheckCustomEditAdmin());
            checks.Add(new SecurityChecks.SecurityCheckCustomHttpPorts());
            checks.Add(new SecurityChecks.SecurityCheckTracing());
            checks.Add(new SecurityChecks.SecurityCheckDebugging());

            // IIS
            if (IsUsingIIsServer5OrOlder)
                checks.Add(new SecurityChecks.SecurityCheckIIsLockDown());

            return checks;
        }

        private static bool IsUsingIIsServer5OrOlder {
            get {
                // Builds the full path to inetinfo.exe under the system directory's inetsrv
                // folder.
                string mscoree = Path.Combine(Environment.SystemDirectory, "inetsrv\\inetinfo.exe");

                try {
                    FileVersionInfo i = System.Diagnostics.FileVersionInfo.GetVersionInfo(mscoree);
                    // The file's major version decides the result, for example 5 gives true and 6
                    // gives false.
                    return i.FileMajorPart <= 5;
                } catch (Exception x) {
                    // Any failure to read the file's version, such as a missing file, is rethrown
                    // as a plain Exception with the path and reason, so CreatePredefinedChecks
                    // throws instead of leaving out the IIS check.
                    throw new Exception("Unable to detect IIS version, cannot access " + mscoree + ", reason: " + x.Message);
                }
            }
        }

        #endregion Public static methods

        #region Public methods

        private SecurityCheckResultsCollection RunChecks(SiteBase siteBase) {
            SecurityCheckResultsCollection results = new SecurityCheckResultsCollection();
            bool passed = true;

            // Copies the delegate to a local first, so a handler removed on another thread between
            // the null test and the call cannot cause a null invocation.
            AnalyzingHandler handler = _analyzing;
            if (handler!=null)
                handler(siteBase);
            // Every check runs even after one fails, so all results for the site are collected.
            // The site counts as secure only if no check failed, and a site with an empty check
            // list counts as secure.
            foreach (SecurityCheck check in List) {
                check.Execute(siteBase); 
                if (!check.Passed)
                    passed = false;
                // The result is created right after Execute, so it pairs this check with this site
                // while the check's current outcome is still in place.
                results.Add(new SecurityCheckResults(check, siteBase));
            }

            siteBase.IsSecure = passed;
            return results;
        }

        public SecurityCheckResultsCollection RunChecks(SiteBaseCollection siteBases) {
            SecurityCheckResultsCollection results = new SecurityCheckResultsCollection();
            
            foreach (SiteBase siteBase in siteBases) {
                // Configuration is loaded only when the site reports it is not valid, so already
                // loaded sites are not reloaded before their checks run.
                if (!siteBase.IsValidConfiguration)
                    siteBase.LoadConfiguration();
                // Puts the per-site results together in site order, then check order within each
                // site.
                results.AddRange(RunChecks(siteBase));
            }
        
            return results;
        }

        #endregion Public methods

        #region Public properties

        public bool Passed {
            get {
                // Starts from true, so an empty collection counts as passed.
                bool passed = true;
                foreach (SecurityCheck check in List)
                    if (!check.Passed)
                        passed = false;
                return passed;
            }
        }

        public ArrayList FailedDetails {
            get {
                // Gathers a new list from the details each check holds at the moment of the call;
                // changes to this list do not reach the checks.
                ArrayList details = new ArrayList();
                foreach (SecurityCheck check in List)
                    details.AddRange(check.FailedDetails);
                return details;
            }
        }

        public ArrayList PassedDetails {
            get {
                ArrayList details = new ArrayList();
                foreach (SecurityCheck check in List)
                    details.AddRange(check.PassedDetails);
                return details;
            }
        }

        #endregion Public properties

        #region Methods to handle the underlaying collection

        public SecurityCheck this[int index]  {
            get  {  
                return((SecurityCheck)List[index]);
            }
            set  {  
                List[index] = value;
            }
        }

        public void Add(SecurityCheck instance) {
            List.Add(instance);
        }

        public void AddRange(SecurityCheckCollection instances) {
            // Appends through InnerList, so CollectionBase's OnInsert and OnValidate hooks are not
            // called for these items.
            InnerList.AddRange(instances);
        }

        public bool Contains(SecurityCheck instance) {
            return List.Contains(instance);
        }

        public void Remove(SecurityCheck instance)  {
            List.Remove(instance);
        }

        public int IndexOf(SecurityCheck instance) {
            return(List.IndexOf(instance));
        }
        
        public void Insert(int index, SecurityCheck instance) {
            List.Insert(index, instance);
        }

        public void CopyTo(SecurityCheck[] instances, int index) {
            ((ICollection) List).CopyTo(instances, index);
        }

        #endregion Methods to handle the underlaying collection
    }

    public class SecurityCheckResultsCollection : System.Collections.CollectionBase {
        private SiteBaseCollection _sites;
        private SiteBaseCollection _passedSites;
        private SiteBaseCollection _failedSites;

        public SecurityCheckResultsCollection() {
        }

        #region Private properties 

        /// <summary>
        /// Compares each result's site with the first result's site by reference. Two different
        /// SiteBase objects therefore count as several sites. No results, or results that all share
        /// one site, give false.
        /// </summary>
        private bool IsMultiSiteTest {
            get {
                if (List.Count==0)
                    return false;
                SiteBase firstSite = ((SecurityCheckResults)List[0]).SiteBase;
                foreach (SecurityCheckResults result in List) {
                    if  (firstSite!=result.SiteBase) {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion Private properties

        #region Public methods & properties

        public bool HasPassed(SecurityCheck securityCheck) {
            bool passed = true;

            // An empty results collection reports failure for any check.
            if (List.Count==0)
                return false;

            // A non-empty collection with no results for this check returns true. For example,
            // results for checks A and B give HasPassed(C) == true.
            foreach (SecurityCheckResults results in List) {
                if (results.SecurityCheck==securityCheck && !results.Passed) {
                    passed = false;
                    break;
                }
            }

            return passed;
            
        }

        public SiteBaseCollection Sites {
            get {
                // Built once, on first access, and kept for later calls. Each site appears once,
                // in the order of its first result.
                if (_sites==null) {
                    _sites = new SiteBaseCollection();
                    foreach (SecurityCheckResults res in List)
                        if (!_sites.Contains(res.SiteBase))
                            _sites.Add(res.SiteBase);
                }
                return _sites;
            }
        }

        private void CalculatePassedAndFailed() {
            _passedSites = new SiteBaseCollection();
            _failedSites = new SiteBaseCollection();
            bool passed;
            // A site passes only if none of its results failed, so each site from Sites ends up in
            // exactly one of the two lists.
            foreach (SiteBase site in Sites) {
                passed = true;
                foreach (SecurityCheckResults res in List) {
                    if (res.SiteBase==site && !res.Passed) {
                        passed = false;
                        break;
                    }
                }
                if (passed)
                    _passedSites.Add(site);
                else
                    _failedSites.Add(site);
            }
        }

        public SiteBaseCollection PassedSites {
            get {
                // Both lists are filled in one pass, so reading either property also prepares the
                // other.
                if (_passedSites==null)
                    CalculatePassedAndFailed();
                return _passedSites;
            }
        }

        public SiteBaseCollection FailedSites {
            get {
                if (_failedSites==null)
                    CalculatePassedAndFailed();
                return _failedSites;
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input unchanged. For example, site "A" with detail "x"
        /// gives "A: x".
        /// </summary>
        private ArrayList AddSiteInfo(SiteBase siteBase, ArrayList list) {
            ArrayList multiSiteList = new ArrayList();
            for (int i=0; i<list.Count; i++)
                multiSiteList.Add(siteBase.Name + ": " + list[i].ToString());
            return multiSiteList;
        }

        public ArrayList PassedDetails() {
            // Passing null means details from every check are included.
            return PassedDetails(null);
        }

        public ArrayList PassedDetails(SecurityCheck securityCheck) {
            ArrayList details = new ArrayList();
            // Worked out once before the loop. This way every detail in the returned list either
            // has a site prefix or none does.
            bool multiSiteTest = IsMultiSiteTest;
            foreach (SecurityCheckResults results in List) {
                // Skips results for other checks unless the filter is null.
                if (!(securityCheck==null || securityCheck==results.SecurityCheck))
                    continue;
                if (multiSiteTest)
                    details.AddRange(AddSiteInfo(results.SiteBase, results.PassedDetails));
                else
                    details.AddRange(results.PassedDetails);
            }

            return details;
        }

        public ArrayList FailedDetails() {
            return FailedDetails(null);
        }

        /// <summary>
        /// Collects failed details the same way PassedDetails collects passed ones, with the same
        /// filter and site prefixing.
        /// </summary>
        public ArrayList FailedDetails(SecurityCheck securityCheck) {
            ArrayList details = new ArrayList();
            bool multiSiteTest = IsMultiSiteTest;
            foreach (SecurityCheckResults results in List) {
                if (!(securityCheck==null || securityCheck==results.SecurityCheck))
                    continue;
                if (multiSiteTest)
                    details.AddRange(AddSiteInfo(results.SiteBase, results.FailedDetails));
                else
                    details.AddRange(results.FailedDetails);
            }

            return details;
        }

        /// <summary>
        /// Returns true on the first failed result for this check. Returns false when there are no
        /// results or no result for this check failed.
        /// </summary>
        public bool HasAnySiteFailed(SecurityCheck securityCheck) {
            foreach (SecurityCheckResults results in List)
                if (securityCheck==results.SecurityCheck && !results.Passed)
                    return true;
            return false;
        }

        #endregion Public methods & properties

        #region Methods to handle the underlaying collection

        public SecurityCheckResults this[int index]  {
            get  {  
                return((SecurityCheckResults)List[index]);
            }
            set  {  
                List[index] = value;
            }
        }

        public void Add(SecurityCheckResults instance) {
            List.Add(instance);
        }

        public void AddRange(SecurityCheckResultsCollection instances) {
            // Like SecurityCheckCollection.AddRange, this bypasses the CollectionBase validation
            // hooks. Sites and the cached passed and failed lists are not rebuilt after items are
            // added.
            InnerList.AddRange(instances);
        }

        public bool Contains(SecurityCheckResults instance) {
            return List.Contains(instance);
        }

        public void Remove(SecurityCheckResults instance)  {
            List.Remove(instance);
        }

        public int IndexOf(SecurityCheckResults instance) {
            return(List.IndexOf(instance));
        }
        
        public void Insert(int index, SecurityCheckResults instance) {
            List.Insert(index, instance);
        }

        public void CopyTo(SecurityCheckResults[] instances, int index) {
            ((ICollection) List).CopyTo(instances, index);
        }

        #endregion Methods to handle the underlaying collection
    }
}
