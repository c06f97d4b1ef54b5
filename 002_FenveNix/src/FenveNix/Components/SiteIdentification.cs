/*
 * Decides whether a configuration element, read only through reflection, describes the site held
 * in a SiteBase, and gives a display name for it. The element's runtime type chooses the rule: if
 * it has a public property named GetUniqueKey, its ApplicationId is compared with the site's
 * application id; otherwise both its URL path and its host names must match. The host test checks
 * hosts configured on the element against hosts parsed from the parent web site's server bindings,
 * and either side can stand for every host with "*". Each property looked up by name must exist on
 * the element, or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace FenveNix.Components
{
    public class SiteIdentification
    {
        private SiteBase _site;
        /// <summary>
        /// Read only by property name through InvokeGet; its runtime type decides which matching
        /// rule applies.
        /// </summary>
        private object _siteElement;

        public SiteIdentification(SiteBase site, object siteElement)
        {
            _site = site;
            _siteElement = siteElement;
        }

        public bool IsMatchingSiteElement
        {
            get
            {
                // The application id comparison ignores case, and when it is used, paths and hosts
                // are not examined.
                if (UsesApplicationId)
                {
                    return string.Equals(ApplicationId, _site.IisApplicationId, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    // The path check runs first; the host check, which reads server bindings, runs
                    // only when the path matches.
                    return IsMatchOnVPath && IsMatchOnSiteHosts;
                }
            }
        }

        public string SiteDisplayName
        {
            get
            {
                if (UsesApplicationId)
                {
                    return ApplicationId;
                }
                else
                {
                    // Without an application id, the element's SiteId property is used, and it
                    // must hold a string.
                    return (string)InvokeGet("SiteId");
                }
            }
        }


        private bool IsMatchOnVPath
        {
            get
            {
                object siteSettings = InvokeGet("SiteSettings", _siteElement);
                Uri siteUrl = (Uri)InvokeGet("SiteUrl", siteSettings);

                // Example: a VirtualDirectory named shop gives "/shop/", which matches a site URL
                // path of "/SHOP/" but not "/shop" without the trailing slash; a WebSite always
                // gives "/".
                return string.Equals(IISApplicationRoot, siteUrl.AbsolutePath, StringComparison.OrdinalIgnoreCase);
            }
        }

        private bool IsMatchOnSiteHosts
        {
            get
            {
                List<string> configuredHosts = GetHostsFromConfiguration((IEnumerable)InvokeGet("SiteHosts"));
                // An element with no hosts gets "*" from GetHostsFromConfiguration, so it matches
                // any binding.
                if (configuredHosts.Contains("*"))
                {
                    return true;
                }
                else
                {
                    List<string> serverBindingHosts = GetHostsFromServerBindings(GetWebSite.IIsWebServer.ServerBindings);
                    if (serverBindingHosts.Contains("*"))
                    {
                        return true;
                    }

                    // Otherwise at least one binding host must equal a configured host, ignoring
                    // case.
                    foreach (string bindingHost in serverBindingHosts)
                    {
                        foreach (string configureHost in configuredHosts)
                        {
                            if (string.Equals(bindingHost, configureHost, StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
        }

        private string IISApplicationRoot
        {
            get
            {
                VirtualDirectory virtualDirectory = _site as VirtualDirectory;

                if (virtualDirectory != null)
                {
                    return "/" + virtualDirectory.Name + "/";
                }
                else
                {
                    return "/";
                }
            }
        }

        private List<string> GetHostsFromConfiguration(IEnumerable siteHosts)
        {
            List<string> hosts = new List<string>();
            string hostName;

            foreach (object siteHost in siteHosts)
            {
                hostName = (string)InvokeGet("Name", siteHost);
                hosts.Add(hostName);
            }

            if (hosts.Count == 0)
            {
                // If no siteHosts are defined, the site can be served by all host names.
                hosts.Add("*");
            }

            return hosts;
        }

        /// <summary>
        /// Bindings are a comma-separated list of address:port:host entries, and each entry must
        /// split into at least three parts. Examples: ":80:portal" adds portal; ":443:" sets the
        /// wildcard flag; an entry with an address, port 8080 and no host adds the address part.
        /// </summary>
        private List<string> GetHostsFromServerBindings(string bindings)
        {
            List<string> hosts = new List<string>();
            string[] results = bindings.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            bool containsEmptyHostHeader = false;
            bool isProtocolHTTP;

            foreach (string host in results)
            {
                // * For HTTP the "Resource name" is: ":80:<hostheader>"
                // * When an empty host header is used <hostheader> the format is ":80:"
                string[] parts = host.Split(':');
                isProtocolHTTP = parts[1] == "80" || parts[1] == "443";
                if (parts[2].Length == 0 && isProtocolHTTP)
                {
                    containsEmptyHostHeader = true;
                }
                else if (parts[2].Length > 0)
                {
                    hosts.Add(parts[2]);
                }
                else if (parts[0].Length > 0)
                {
                    hosts.Add(parts[0]);
                }
            }

            if (containsEmptyHostHeader)
            {
                // Empty host header means wildcard is used, thus allow everything.
                hosts.Add("*");
            }

            return hosts;
        }

        /// <summary>
        /// Bindings belong to the web site, so a VirtualDirectory is resolved to its ParentWebSite;
        /// any other SiteBase type throws.
        /// </summary>
        private WebSite GetWebSite
        {
            get
            {
                WebSite webSite = _site as WebSite;
                if (webSite == null)
                {
                    VirtualDirectory virtualDirectory = _site as VirtualDirectory;
                    if (virtualDirectory == null)
                    {
                        throw new Exception("Unknown type of site - cannot continue.");
                    }
                    webSite = virtualDirectory.ParentWebSite;
                }

                return webSite;
            }
        }

        private string ApplicationId
        {
            get
            {
                // The site identifies itself using a ApplicationId setting
                return (string)InvokeGet("ApplicationId");
            }
        }

        private bool UsesApplicationId
        {
            get
            {
                // Only the presence of a public property with this name is checked, not its value.
                return _siteElement.GetType().GetProperty("GetUniqueKey") != null;
            }
        }


        private object InvokeGet(string propertyName)
        {
            return InvokeGet(propertyName, _siteElement);
        }
        /// <summary>
        /// Reads a public property through its getter; if the property or its public getter is
        /// missing, this throws instead of returning null.
        /// </summary>
        private object InvokeGet(string propertyName, object obj)
        {
            return obj.GetType().GetProperty(propertyName).GetGetMethod().Invoke(obj, null);
        }

    }
}
