/*
 * Checks an EPiServer site in IIS for the expected HTTP 404 error redirect in its HttpErrors
 * bindings, and either reports it or rewrites it. Sites that are not EPiServer sites, or are
 * EPiServer 3 sites, are skipped with no messages. Validate reads the bindings and, when the check
 * fails, either reports the current redirect or, after an optional yes/no prompt, calls
 * RepairMissingError404Redirect. The repair replaces the 404 entry with the one from
 * GetValidHttpError404Binding.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Web.Security;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.DirectoryServices;
using System.Xml.XPath;
using ElektroPost.Win32;
using EPiServer.Install;

namespace FenveNix.Components
{
   public class SiteValidation : IIsBase
   {
      public SiteValidation(SiteBase siteBase)
         : base(siteBase)
         {
         } // constructor

      /// <summary>
      /// Virtual directories get a redirect under their EPsRootDir setting, loading the
      /// configuration first if it is not valid. For example, "/site/" gives
      /// "404,*,URL,/site/Util/NotFound.aspx"; other sites use the root path.
      /// </summary>
      private string GetValidHttpError404Binding()
         {
         if (CurrentSiteBase is VirtualDirectory)
            {
            if (!CurrentSiteBase.IsValidConfiguration) CurrentSiteBase.LoadConfiguration();
            return String.Format("404,*,URL,{0}Util/NotFound.aspx",
                CurrentSiteBase.Config["EPsRootDir"]);
            } // if
         return "404,*,URL,/Util/NotFound.aspx";
         } // GetValidHttpError404Binding()

      /// <summary>
      /// Expects at least four comma-separated fields and shows the third and fourth. For example,
      /// "404,*,URL,/Util/NotFound.aspx" becomes "URL: /Util/NotFound.aspx".
      /// </summary>
      private string FormatHttpErrorRedirect(string binding)
         {
         string[] binding404 = binding.Split(',');
         string mode = binding404[2];
         string destination = binding404[3];
         return mode + ": " + destination;
         } // FormatHttpErrorRedirect()

      /// <summary>
      /// Returns the messages to show. The list is empty when the site is skipped, the redirect is
      /// already correct, or the user declines the repair.
      /// </summary>
      public ArrayList Validate(bool userInteraction, bool analyzeOnly)
         {
         ArrayList siteMessages = new ArrayList();
         if (!CurrentSiteBase.IsEPiServerSite) return siteMessages;
         if (CurrentSiteBase.IsEPiServer3Site) return siteMessages;

         SiteDirectoryEntry.RefreshCache();
         // Starts as true, so without user interaction the repair runs with no prompt.
         bool userOk = true;

         ArrayList bindings = GetSiteBindings("HttpErrors");
         if (!ExistsInBindings(bindings))
            {
            string optionText = "Incorrect HTTP Error 404 redirect in IIS";
            if (analyzeOnly)
               siteMessages.Add(optionText + " (currently " +
                 FormatHttpErrorRedirect(GetBinding(bindings,
                    new Regex("404,.+"))) + ")");
            else
               {
               string errorRedirect = GetValidHttpError404Binding();

               if (userInteraction)
                  {
                  string question =
                     String.Format("Detected a problem with site \"" + CurrentSiteBase.Name +
                     "\" (" + CurrentSiteBase.IIsPath + "): {0}" +
                     "\n\nClass: " + CurrentSiteBase.GetType().ToString() + "\n\n" +
                     "Current redirect:\n" +
                     "[{1}]\n\n" +
                     "A correct EPiServer redirect for this site could be:\n" +
                     "[{2}]\n\n" +
                     "Repair redirect in IIS?",
                        optionText,
                        FormatHttpErrorRedirect(GetBinding(bindings, new Regex("404,.+"))),
                        FormatHttpErrorRedirect(errorRedirect));
                  // Only a Yes answer allows the repair.
                  userOk = (ApplicationInfo.ShowYesNoQuestion(question) == DialogResult.Yes);
                  } // if (userInteraction)

               if (userOk)
                  {
                  RepairMissingError404Redirect();
                  siteMessages.Add("Repaired incorrect HTTP Error 404 redirect in IIS");
                  }
               } // if (analyzeOnly)
            } // if (!ExistsInBindings(bindings))

         return siteMessages;

         } // Validate()

      public void RepairMissingError404Redirect()
         {
         ArrayList bindings = GetSiteBindings("HttpErrors");
         // Every existing 404 entry is removed before the valid one is added, so the list ends
         // with a single 404 redirect.
         bindings = RemoveBinding(bindings, new Regex("404,.+"));
         bindings.Add(GetValidHttpError404Binding());
         SetSiteBindings("HttpErrors", bindings);
         } // RepairMissingError404Redirect()


      } // class SiteValidation
} // namespace
