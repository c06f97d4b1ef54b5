/*
 * Writes installer context parameters into an XML config file. Install loads ConfigFile and, for
 * each parameter whose name matches an appSettings add key, replaces that value and records the
 * old one in OriginalValues. DatabaseMode and ConnectionMode parameters also edit the episerver
 * and database/connection elements. The file is saved only when something changed. Rollback
 * reloads the file and writes back only the recorded appSettings values. OriginalValues is kept on
 * this instance, not in savedState, so Rollback restores only what Install recorded on the same
 * object.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Configuration.Install;
using System.Xml;
using ElektroPost.Win32;

internal class ParameterConfigInstaller : Installer
{
    internal string ConfigFile;
    internal NameValueCollection OriginalValues;
    public ParameterConfigInstaller(string configFile)
    {
        ConfigFile = configFile;
        OriginalValues = new NameValueCollection();
    }


    public override void Install(IDictionary savedState)
    {
        bool saveFile = false;

        base.Install(savedState);

        if (!File.Exists(ConfigFile))
            throw new Exception(ConfigFile + "does not exist");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(ConfigFile);

        // Context.Parameters is a StringDictionary, which stores its keys in lower case, so a
        // parameter named DatabaseMode arrives as databasemode. The case-insensitive comparisons
        // below are what let such keys match.
        foreach (DictionaryEntry pair in Context.Parameters)
        {
            // Each parameter is handled on its own, and the empty catch below discards its
            // failure. A missing value attribute or a missing /configuration/database/connection
            // element ends the handling of that parameter only, and the loop goes on with the next
            // one.
            try
            {
                XmlNode node = FindNodeByKey(xmlDoc, pair.Key.ToString());
                if (node != null)
                {

                    // The key is recorded in the spelling found in the file, not the lower-cased
                    // parameter name, so the case-sensitive XPath in Rollback can find the node
                    // again.
                    OriginalValues.Add(
                        node.Attributes["key"].Value,
                        node.Attributes["value"].Value);
                    node.Attributes["value"].Value = pair.Value.ToString();
                    saveFile = true;
                }
                // The value is lower-cased and set as an attribute on /configuration/episerver.
                // Both the element and the attribute are created if absent.
                if (string.Compare(pair.Key.ToString(), "DatabaseMode", true) == 0)
                {
                    Context.LogMessage("Adding DatabaseMode to Web.config");
                    XmlNode root = xmlDoc.SelectSingleNode("/configuration");

                    XmlNode epiServerNode = xmlDoc.SelectSingleNode("/configuration/episerver");
                    if (epiServerNode == null)
                    {
                        epiServerNode = xmlDoc.CreateNode(XmlNodeType.Element, "episerver", null);
                        root.AppendChild(epiServerNode);
                    }
                    XmlAttribute attr = epiServerNode.Attributes["DatabaseMode"];
                    if (attr == null)
                    {
                        attr = xmlDoc.CreateAttribute("DatabaseMode");
                        epiServerNode.Attributes.Append(attr);
                    }
                    attr.Value = pair.Value.ToString().ToLower();
                    saveFile = true;
                }

                if (string.Compare(pair.Key.ToString(), "ConnectionMode", true) == 0)
                {
                    // Only the value client has an effect. It removes any local child of the
                    // connection element and sets mode to client, and any other value leaves the
                    // file unchanged.
                    if (string.Compare(pair.Value.ToString(), "client", true) == 0)
                    {
                        Context.LogMessage("Adding Client ConnectionMode to Web.config");
                        XmlNode connectionNode = xmlDoc.SelectSingleNode("/configuration/database/connection");
                        XmlNode childNode = xmlDoc.SelectSingleNode("/configuration/database/connection/local");
                        if (childNode != null)
                            connectionNode.RemoveChild(childNode);
                        XmlAttribute attr = connectionNode.Attributes["mode"];
                        if (attr == null)
                            attr = connectionNode.Attributes.Append(xmlDoc.CreateAttribute("mode"));
                        attr.Value = "client";
                        saveFile = true;
                    }
                }
            }
            catch { }

        }
        if (saveFile)
        {
            xmlDoc.Save(ConfigFile);
            Context.LogMessage(
                string.Format("Web.config file '{0}' hase been updated", ConfigFile));
        }
        else
        {
            Context.LogMessage(
                string.Format("Web.config file '{0}' has NOT been updated", ConfigFile));
        }
    }


    /// <summary>
    /// Returns the first add element whose key matches case-insensitively, or null. An add element
    /// with no key attribute throws, which ends Install's handling of the current parameter.
    /// </summary>
    internal XmlNode FindNodeByKey(XmlDocument xmlDoc, string key)
    {
        XmlNodeList list = xmlDoc.SelectNodes("/configuration/appSettings/add");
        foreach (XmlNode node in list)
        {
            if (string.Compare(node.Attributes["key"].Value, key, true) == 0)
                return node;
        }
        return null;
    }

    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);

    }
    /// <summary>
    /// Lookup uses an exact match on each recorded key, and failures per key are discarded like in
    /// Install.
    /// </summary>
    public override void Rollback(IDictionary savedState)
    {
        bool saveFile = false;
        base.Rollback(savedState);

        if (!File.Exists(ConfigFile))
        {
            Context.LogMessage(
                    string.Format("Failed to rollback '{0}' file, not found", ConfigFile));
            return;
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(ConfigFile);

        foreach (string key in OriginalValues)
        {

            try
            {
                DictionaryEntry pair = new DictionaryEntry(key, OriginalValues[key]);
                XmlNode node = xmlDoc.SelectSingleNode(
                    @"/configuration/appSettings/add[@key='" + pair.Key + @"']");
                if (node != null)
                {
                    node.Attributes["value"].Value = pair.Value.ToString();
                    saveFile = true;

                }
            }
            catch { }
        }
        // saveFile stays false when nothing was recorded or no recorded key was found, so the file
        // is left untouched.
        if (saveFile)
        {
            xmlDoc.Save(ConfigFile);
            Context.LogMessage(
                string.Format("Web.config file '{0}' hase been restored", ConfigFile));
        }
        else
        {
            Context.LogMessage(
                string.Format("Failed rollback for '{0}' file, not found", ConfigFile));
        }
    }
}
