/*
 * Grants a Windows account read and enumerate rights on the local SMTP service by editing its
 * AdminACL through ADSI, and reports progress through the LogMessage event. SetupSmtp opens the
 * service entry and checks its schema class. CreateACE builds the access entry, and AddToDACL
 * reads the security descriptor, drops any entries for the same trustee, appends the new one and
 * writes it back. Any exception is caught and logged, not rethrown.
 */
using System;
using System.DirectoryServices;

namespace Smtp
{
    class SmtpConfiguration
    {
        public delegate void LogMessageHandler(string msg);
        public event LogMessageHandler LogMessage;

        public void SetupSmtp()
        {
            // Microsft KB 312605 (http://support.microsoft.com/?kbid=312605) 
            string account = Environment.MachineName + "\\ASPNET";
            // The parameterless overload targets the machine-local ASPNET account, for example
            // "WEB01\ASPNET".
            SetupSmtp(account);
        }

        public void SetupSmtp(string account)
        {
            // Microsft KB 312605 (http://support.microsoft.com/?kbid=312605) 
            // Set up SMTP relaying
            WriteToLog(String.Format("Configuring SMTP service for {0}... ", account));
            try
            {
                using (DirectoryEntry SmtpService = new DirectoryEntry("IIS://LOCALHOST/SMTPSVC"))
                {
                    // If the path resolves to another kind of object, nothing is changed and only
                    // a notice is logged.
                    if (SmtpService.SchemaClassName.Equals("IIsSmtpService"))
                    {
                        // Read | Enumerate combines to the mask 0x9 (1 | 8).
                        Interop.ActiveDs.AccessControlEntry SmtpAdmins = CreateACE(account, (ACLAccessRights.Read | ACLAccessRights.Enumerate));
                        AddToDACL(SmtpService, SmtpAdmins);
                        WriteToLog("OK");
                    }
                    else
                    {
                        WriteToLog("NO SMTP SERVICE FOUND");
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which for wrapped failures such as those
                // from Invoke holds the underlying cause.
                string errorMessage = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                WriteToLog("FAILED");
                WriteToLog(String.Format("    {0}", errorMessage));
            }
        }

        /// <summary>
        /// These are bit values for the AdminACL access mask and are OR-ed together by callers of
        /// CreateACE.
        /// </summary>
        private enum ACLAccessRights
        {
            Read = 0x00000001,
            Write = 0x00000002,
            Enumerate = 0x00000008,
            Save = 0x00000020,
            Update = 0x00000080,
            Delete = 0x00040000
        }

        private Interop.ActiveDs.AccessControlEntry CreateACE(string account, ACLAccessRights rights)
        {
            Interop.ActiveDs.AccessControlEntry ace = new Interop.ActiveDs.AccessControlEntryClass();
            ace.AccessMask = (int)rights;
            ace.Trustee = account;
            return ace;
        }

        private void AddToDACL(DirectoryEntry entry, Interop.ActiveDs.AccessControlEntry ace)
        {
            Interop.ActiveDs.IADsSecurityDescriptor sd = (Interop.ActiveDs.IADsSecurityDescriptor)entry.Invoke("Get", new Object[] { "AdminACL" });
            Interop.ActiveDs.IADsAccessControlList sourceDACL = (Interop.ActiveDs.IADsAccessControlList)sd.DiscretionaryAcl;
            // Removing first leaves a single entry per trustee, so rerunning replaces the grant
            // instead of duplicating it.
            RemoveExistingACEs(sourceDACL, ace);
            sourceDACL.AddAce(ace);
            sd.DiscretionaryAcl = sourceDACL;
            // Put only stages the descriptor; CommitChanges writes it to the metabase.
            entry.Invoke("Put", new Object[] { "AdminACL", sd });
            entry.CommitChanges();
        }

        private void RemoveExistingACEs(Interop.ActiveDs.IADsAccessControlList sourceDACL, Interop.ActiveDs.AccessControlEntry currentACE)
        {
            foreach (Interop.ActiveDs.IADsAccessControlEntry ace in sourceDACL)
            {
                // Entries are matched by exact, case-sensitive trustee name only, whatever their
                // mask.
                if (ace.Trustee.Equals(currentACE.Trustee))
                {
                    sourceDACL.RemoveAce(ace);
                }
            }
        }

        private void WriteToLog(string msg)
        {
            // With no subscribers, messages are silently dropped.
            if (LogMessage != null) LogMessage(msg);
        }

    }
}
