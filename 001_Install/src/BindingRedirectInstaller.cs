using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using System.Xml;

/// <summary>
/// Writes a binding redirect for one assembly into a runtime configuration file, and on rollback
/// takes it back out.
/// </summary>
internal class BindingRedirectInstaller : Installer
{
    internal string AssemblyPath;

    internal string ConfigPath;

    internal string SavedConfigXml;

    internal bool IsRedirectWritten;

    internal AssemblyName SourceAssembly;

    /// <summary>
    /// Appends one formatted piece per byte, in order. An empty array gives an empty string; a null
    /// array throws in the foreach.
    /// </summary>
    internal string ToHexString(byte[] bytes)
    {
        string text = string.Empty;
        foreach (byte b in bytes)
        {
            text += string.Format(StringDecoder.DecodeString("ᓤᒙᒣᓡᒛᓦ"), b);
        }
        return text;
    }

    /// <summary>
    /// Reverses AddBindingRedirect. The dependent element must still be in the file: if
    /// FindDependentAssemblyNode returns null, reading ParentNode throws.
    /// </summary>
    internal void RemoveBindingRedirect()
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities.
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(ConfigPath);
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        xmlNamespaceManager.AddNamespace(StringDecoder.DecodeString("ᓖᓜ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlNode xmlNode = FindDependentAssemblyNode(xmlNamespaceManager, xmlDocument);
        // An empty SavedConfigXml means AddBindingRedirect created this element, so the whole
        // parent is removed. Otherwise the parent's inner XML goes back to what was captured
        // before writing.
        if (SavedConfigXml == string.Empty)
        {
            xmlNode.ParentNode.ParentNode.RemoveChild(xmlNode.ParentNode);
        }
        else
        {
            xmlNode.ParentNode.InnerXml = SavedConfigXml;
        }
        xmlDocument.Save(ConfigPath);
        xmlDocument = null;
    }

    /// <summary>
    /// Finds or creates the element for SourceAssembly, saves the parent's content if it already
    /// existed, then writes the redirect.
    /// </summary>
    internal void AddBindingRedirect()
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(ConfigPath);
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        xmlNamespaceManager.AddNamespace(StringDecoder.DecodeString("ᓖᓜ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlNode xmlNode = FindDependentAssemblyNode(xmlNamespaceManager, xmlDocument);
        if (xmlNode == null)
        {
            xmlNode = CreateDependentAssemblyNode(SourceAssembly, xmlDocument, xmlNamespaceManager);
        }
        else
        {
            // This is captured before WriteBindingRedirect replaces the existing redirects, so
            // that RemoveBindingRedirect can restore them.
            SavedConfigXml = xmlNode.ParentNode.InnerXml;
        }
        WriteBindingRedirect(SourceAssembly.Version, xmlNode.ParentNode, xmlDocument, xmlNamespaceManager);
        xmlDocument.Save(ConfigPath);
        // This is set only after Save succeeds, so Rollback leaves the file alone if writing
        // failed.
        IsRedirectWritten = true;
        xmlDocument = null;
    }

    /// <summary>
    /// Existing redirect elements under parentNode are removed before the new one is appended, so
    /// exactly one remains. The old-version range uses only version.Major; the new version is the
    /// full string, e.g. 5.2.1.0.
    /// </summary>
    internal void WriteBindingRedirect(Version version, XmlNode parentNode, XmlDocument document, XmlNamespaceManager namespaceManager)
    {
        XmlNode xmlNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓋᓒᓗᓍᓒᓗᓐᒻᓎᓍᓒᓛᓎᓌᓝ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlAttribute xmlAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓘᓕᓍᒿᓎᓛᓜᓒᓘᓗ"));
        XmlAttribute xmlAttribute2 = document.CreateAttribute(StringDecoder.DecodeString("ᓗᓎᓠᒿᓎᓛᓜᓒᓘᓗ"));
        xmlAttribute2.Value = version.ToString();
        xmlAttribute.Value = string.Format(StringDecoder.DecodeString("ᓤᒙᓦᒗᒙᒗᒙᒗᒙᒖᓤᒙᓦᒗᒟᒞᒞᒜᒞᒗᒟᒞᒞᒜᒞᒗᒟᒞᒞᒜᒞ"), version.Major);
        xmlNode.Attributes.Append(xmlAttribute);
        xmlNode.Attributes.Append(xmlAttribute2);
        XmlNodeList xmlNodeList = parentNode.SelectNodes(StringDecoder.DecodeString("ᓖᓜᒣᓋᓒᓗᓍᓒᓗᓐᒻᓎᓍᓒᓛᓎᓌᓝ"), namespaceManager);
        for (int i = xmlNodeList.Count - 1; i >= 0; i--)
        {
            xmlNodeList[i].ParentNode.RemoveChild(xmlNodeList[i]);
        }
        parentNode.AppendChild(xmlNode);
    }

    /// <summary>
    /// Creates any missing ancestors from the top down and reuses the ones present, but always adds
    /// a new dependent element. It returns the identity element, whose parent is where redirects
    /// go.
    /// </summary>
    internal XmlNode CreateDependentAssemblyNode(AssemblyName assemblyName, XmlDocument document, XmlNamespaceManager namespaceManager)
    {
        XmlNode xmlNode;
        if ((xmlNode = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"))) == null)
        {
            document.AppendChild(xmlNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"), null));
        }
        XmlNode xmlNode2;
        if ((xmlNode2 = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎ"))) == null)
        {
            xmlNode.AppendChild(xmlNode2 = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓛᓞᓗᓝᓒᓖᓎ"), null));
        }
        XmlNode xmlNode3;
        if ((xmlNode3 = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐ"), namespaceManager)) == null)
        {
            xmlNode2.AppendChild(xmlNode3 = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ")));
        }
        XmlNode xmlNode4;
        xmlNode3.AppendChild(xmlNode4 = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓍᓎᓙᓎᓗᓍᓎᓗᓝᒪᓜᓜᓎᓖᓋᓕᓢ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ")));
        XmlNode xmlNode5 = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓊᓜᓜᓎᓖᓋᓕᓢᒲᓍᓎᓗᓝᓒᓝᓢ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlAttribute xmlAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓗᓊᓖᓎ"));
        XmlAttribute xmlAttribute2 = document.CreateAttribute(StringDecoder.DecodeString("ᓙᓞᓋᓕᓒᓌᒴᓎᓢᒽᓘᓔᓎᓗ"));
        XmlAttribute xmlAttribute3 = document.CreateAttribute(StringDecoder.DecodeString("ᓌᓞᓕᓝᓞᓛᓎ"));
        xmlAttribute.Value = assemblyName.Name;
        xmlAttribute2.Value = ToHexString(assemblyName.GetPublicKeyToken());
        // A neutral culture and the invariant culture (empty name) both get the same fixed value.
        if (assemblyName.CultureInfo.IsNeutralCulture || assemblyName.CultureInfo.Name == string.Empty)
        {
            xmlAttribute3.Value = StringDecoder.DecodeString("ᓗᓎᓞᓝᓛᓊᓕ");
        }
        else
        {
            xmlAttribute3.Value = assemblyName.CultureInfo.Name;
        }
        xmlNode5.Attributes.Append(xmlAttribute);
        xmlNode5.Attributes.Append(xmlAttribute2);
        xmlNode5.Attributes.Append(xmlAttribute3);
        xmlNode4.AppendChild(xmlNode5);
        return xmlNode5;
    }

    /// <summary>
    /// Matches on the public key token and name of SourceAssembly. Returns null when there is no
    /// such element.
    /// </summary>
    internal XmlNode FindDependentAssemblyNode(XmlNamespaceManager namespaceManager, XmlDocument document)
    {
        return document.SelectSingleNode(string.Format(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐᒘᓖᓜᒣᓍᓎᓙᓎᓗᓍᓎᓗᓝᒪᓜᓜᓎᓖᓋᓕᓢᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒲᓍᓎᓗᓝᓒᓝᓢᓄᒩᓙᓞᓋᓕᓒᓌᒴᓎᓢᒽᓘᓔᓎᓗᒦᒋᓤᒙᓦᒋᒉᓊᓗᓍᒉᒩᓗᓊᓖᓎᒦᒋᓤᒚᓦᒋᓆ"), ToHexString(SourceAssembly.GetPublicKeyToken()), SourceAssembly.Name), namespaceManager);
    }

    /// <summary>
    /// SourceAssembly is read from the file later, in Install.
    /// </summary>
    public BindingRedirectInstaller(string runtimeConfig, string sourceFile)
    {
        AssemblyPath = sourceFile;
        SourceAssembly = null;
        ConfigPath = runtimeConfig;
        SavedConfigXml = string.Empty;
        IsRedirectWritten = false;
    }

    /// <summary>
    /// destinationAss is not stored.
    /// </summary>
    public BindingRedirectInstaller(string runtimeConfig, AssemblyName sourceAss, AssemblyName destinationAss)
    {
        AssemblyPath = string.Empty;
        SourceAssembly = sourceAss;
        ConfigPath = runtimeConfig;
        SavedConfigXml = string.Empty;
        IsRedirectWritten = false;
    }

    public override void Install(IDictionary savedState)
    {
        base.Install(savedState);
        if (SourceAssembly == null)
        {
            SourceAssembly = AssemblyName.GetAssemblyName(AssemblyPath);
        }
        // If ConfigPath is null or empty, nothing is written, IsRedirectWritten stays false, and
        // Rollback does nothing.
        if (ConfigPath != null && ConfigPath != string.Empty)
        {
            // An assembly with no public key token gets no redirect; the skip is only logged.
            if (SourceAssembly.GetPublicKeyToken() == null || SourceAssembly.GetPublicKeyToken().Length == 0)
            {
                base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒼᓔᓒᓙᓙᓒᓗᓐᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓛᓎᓍᓒᓛᓎᓌᓝᒉᓏᓘᓛᒉᓤᒙᓦᒉᓜᓒᓗᓌᓎᒉᓒᓝᒉᓑᓊᓜᒉᓗᓘᒉᓜᓝᓛᓘᓗᓐᒉᓗᓊᓖᓎ"), SourceAssembly.Name));
            }
            else
            {
                base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒹᓎᓛᓏᓘᓛᓖᓒᓗᓐᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓛᓎᓍᓒᓛᓎᓌᓝᒉᓏᓘᓛᒉᓤᒙᓦ"), SourceAssembly.Name));
                AddBindingRedirect();
            }
        }
    }

    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);
    }

    public override void Rollback(IDictionary savedState)
    {
        base.Rollback(savedState);
        // Undo only what this installer wrote.
        if (IsRedirectWritten)
        {
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒹᓎᓛᓏᓘᓛᓖᓒᓗᓐᒉᓛᓘᓕᓕᓋᓊᓌᓔᒉᓘᓏᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓛᓎᓍᓒᓛᓎᓌᓝᒉᓏᓘᓛᒉᓤᒙᓦ"), SourceAssembly.Name));
            RemoveBindingRedirect();
        }
    }
}
