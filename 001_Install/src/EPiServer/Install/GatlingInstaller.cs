using System;
using System.Configuration.Install;
using System.Collections;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;
using System.Web.Services;
using System.Web.Services.Description;
using System.Xml.Schema;
using ElektroPost.Win32;
using Microsoft.Win32;

namespace EPiServer.Install
{
    /// <summary>
    /// Gatling custom install process
    /// </summary>
    public class GatlingInstaller : Installer
    {
        internal string InstallDirectory;
        internal int InstanceNumber;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directory"></param>
        /// <param name="instance"></param>
        public GatlingInstaller(string directory, int instance)
        {
            InstallDirectory = directory;
            InstanceNumber = instance;
        }

        /// <summary>
        /// Called by the framework as part the server installation.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Install(IDictionary savedState)
        {
            // Run the base installer first so that its steps and saved state are in place before
            // files are moved.
            base.Install(savedState);

            Context.LogMessage(StringDecoder.DecodeString("ᒶᓘᓟᓒᓗᓐᒉᓊᓜᓙᒉᓏᓒᓕᓎᓜᒉᓏᓛᓘᓖᒉᓎᓍᓒᓝᒉᓊᓗᓍᒉᓊᓍᓖᓒᓗᒉᓝᓘᒉᓋᓊᓌᓔᓞᓙ"));
            // Each call moves the matching files out of one folder below the install directory
            // into a second one; Rollback makes the same moves in reverse.
            this.MoveFiles(StringDecoder.DecodeString("ᒓᒗᓊᓜᓙ"), StringDecoder.DecodeString("ᓊᓍᓖᓒᓗ"), StringDecoder.DecodeString("ᓊᓍᓖᓒᓗᓅᓈᓋᓊᓌᓔᓞᓙ"));
            this.MoveFiles(StringDecoder.DecodeString("ᒓᒗᓊᓜᓙ"), StringDecoder.DecodeString("ᓎᓍᓒᓝ"), StringDecoder.DecodeString("ᓎᓍᓒᓝᓅᓈᓋᓊᓌᓔᓞᓙ"));

            Context.LogMessage(StringDecoder.DecodeString("ᒭᓘᓠᓗᓕᓘᓊᓍᓒᓗᓐᒉᓛᓎᓐᓒᓜᓝᓛᓢᒉᓊᓗᓍᒉᓎᓡᓙᓘᓛᓝᓒᓗᓐᒉᓊᓜᒉᓙᓊᓛᓊᓖᓎᓝᓎᓛᓜ"));
            // This runs last, so the parameters are filled only after both moves have succeeded.
            this.ApplyRegistryConfiguration();
        }

        /// <summary>
        /// Called by the framework to perform Commit on the installation.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        /// <summary>
        /// Called by the framework if a rollback is needed, normally never called
        /// </summary>
        /// <param name="savedState"></param>
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            // These moves mirror those in Install with source and target swapped, so files moved
            // aside are put back where they were.
            Context.LogMessage(StringDecoder.DecodeString("ᒶᓘᓟᓒᓗᓐᒉᓏᓒᓕᓎᓜᒉᓏᓛᓘᓖᒉᓋᓊᓌᓔᓞᓙᒉᓝᓘᒉᓒᓝᓜᒉᓘᓛᓒᓐᓒᓗᓊᓕᒉᓙᓘᓜᓝᓒᓝᓒᓘᓗᒉᓒᓗᒉᓎᓍᓒᓝᒉᓊᓗᓍᒉᓊᓍᓖᓒᓗ"));
            this.MoveFiles(StringDecoder.DecodeString("ᒓᒗᓊᓜᓙ"), StringDecoder.DecodeString("ᓊᓍᓖᓒᓗᓅᓈᓋᓊᓌᓔᓞᓙ"), StringDecoder.DecodeString("ᓊᓍᓖᓒᓗ"));
            this.MoveFiles(StringDecoder.DecodeString("ᒓᒗᓊᓜᓙ"), StringDecoder.DecodeString("ᓎᓍᓒᓝᓅᓈᓋᓊᓌᓔᓞᓙ"), StringDecoder.DecodeString("ᓎᓍᓒᓝ"));
        }

        /// <summary>
        /// Moves the files of a given type from one directory to another below the install directory
        /// </summary>
        /// <param name="filtype"></param>
        /// <param name="fromDirectory"></param>
        /// <param name="toDirectory"></param>
        internal void MoveFiles(string filtype, string fromDirectory, string toDirectory)
        {
            // Paths are built by plain concatenation, so InstallDirectory is expected to have no
            // trailing separator.
            DirectoryInfo dirinfoFrom = new DirectoryInfo(InstallDirectory + StringDecoder.DecodeString("ᓅ") + fromDirectory);
            DirectoryInfo dirinfoTo = new DirectoryInfo(InstallDirectory + StringDecoder.DecodeString("ᓅ") + toDirectory);

            // Both folders are created first. GetFiles would throw on a missing source, and MoveTo
            // needs the target to exist. Create does nothing if a folder is already there.
            dirinfoTo.Create();
            dirinfoFrom.Create();

            FileInfo[] asmxFileinfos = dirinfoFrom.GetFiles(filtype);

            foreach (FileInfo asmxFileinfo in asmxFileinfos)
            {
                // MoveTo throws if the target file exists, so any earlier copy is deleted first.
                // File.Delete does not throw when the file is missing.
                System.IO.File.Delete(InstallDirectory + StringDecoder.DecodeString("ᓅ") + toDirectory + StringDecoder.DecodeString("ᓅ") + asmxFileinfo.Name);
                asmxFileinfo.MoveTo(InstallDirectory + StringDecoder.DecodeString("ᓅ") + toDirectory + StringDecoder.DecodeString("ᓅ") + asmxFileinfo.Name);
            }
        }

        /// <summary>
        /// Copies the registry configuration settings into the install context parameters
        /// </summary>
        internal void ApplyRegistryConfiguration()
        {
            NameValueCollection settings = Enumerations.ReadRegistryConfiguration(InstanceNumber);

            // Every registry setting becomes an install parameter under the same key, overwriting
            // any value already passed in.
            foreach (string key in settings)
            {
                if (key == StringDecoder.DecodeString("ᒮᒹᓜᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗ"))
                {
                    // Remove any provider subsection
                    base.Context.Parameters[key] = RemoveProvider(settings[key]);
                }
                else
                {
                    base.Context.Parameters[key] = settings[key];
                }
            }

            // This write goes to the instance key opened for writing, after all settings have been
            // read.
            SetRegistryValue(StringDecoder.DecodeString("ᒮᒹᓗᒬᓊᓌᓑᓎᒼᓢᓗᓌᒲᓗᓝᓎᓛᓟᓊᓕ"), 0);
        }

        /// <summary>
        /// Removes the Provider Settings from the connectionString
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        protected string RemoveProvider(string conn)
        {
            // The search runs on an upper-cased copy of the string, so this literal must be in
            // upper case to match. The index found is then used on the original string, which
            // assumes upper-casing keeps the length.
            string provider = StringDecoder.DecodeString("ᒹᒻᒸᒿᒲᒭᒮᒻᒦ");
            string csr = conn;
            string res = string.Empty;
            int i = csr.ToUpper().IndexOf(provider);
            if (i >= 0)
            {
                // The cut runs from the start of the match up to and including the first delimiter
                // after it. For example, with a match at 4 and a delimiter at 7 in an 11-character
                // string, characters 0-3 and 8-10 are kept. If there is no delimiter, everything
                // from the match to the end is dropped.
                int j = csr.IndexOf(StringDecoder.DecodeString("ᒤ"), i);
                if (i > 0)
                    res += csr.Substring(0, i);
                if (j >= 0 && j < csr.Length)
                    res += csr.Substring(j + 1);
            }
            else
            {
                // With no match, the string is returned unchanged; an empty input gives an empty
                // result.
                res = csr;
            }

            return res;
        }

        /// <summary>
        /// Stores a value in the registry
        /// </summary>
        /// <param name="key">The key to store</param>
        /// <param name="value">The value to store</param>
        internal void SetRegistryValue(string key, object value)
        {
            RegistryKey regkey = OpenKeyForWriting();
            try
            {
                regkey.SetValue(key, value);
            }
            finally
            {
                // The key is closed even if SetValue throws, so the handle is never left open.
                regkey.Close();
            }
        }

        /// <summary>
        /// Opens the registry key of this instance.
        /// </summary>
        /// <returns></returns>
        internal Microsoft.Win32.RegistryKey OpenKey()
        {
            // The key path has four segments, the last being the instance number, so each instance
            // has its own key.
            string[] keys = new string[4]{
                    StringDecoder.DecodeString("ᒼᓘᓏᓝᓠᓊᓛᓎ"),
                    StringDecoder.DecodeString("ᒮᓕᓎᓔᓝᓛᓘᒹᓘᓜᓝ"),
                    StringDecoder.DecodeString("ᒮᒹᓒᒼᓎᓛᓟᓎᓛᒜ"),
                    InstanceNumber.ToString()
                  };
            return Enumerations.OpenKey(keys);
        }

        /// <summary>
        /// Opens the registry key of this instance for writing.
        /// </summary>
        /// <returns></returns>
        internal Microsoft.Win32.RegistryKey OpenKeyForWriting()
        {
            string[] keys = new string[4]{
                    StringDecoder.DecodeString("ᒼᓘᓏᓝᓠᓊᓛᓎ"),
                    StringDecoder.DecodeString("ᒮᓕᓎᓔᓝᓛᓘᒹᓘᓜᓝ"),
                    StringDecoder.DecodeString("ᒮᒹᓒᒼᓎᓛᓟᓎᓛᒜ"),
                    InstanceNumber.ToString()
                  };
            return Enumerations.OpenKeyForWriting(keys);
        }
    }
}
