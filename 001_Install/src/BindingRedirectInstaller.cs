/*
 * Adds a redirect entry for one assembly to an XML configuration file during installation and
 * takes it out again on rollback. Install gets the assembly name from the file at AssemblyPath
 * when none was passed in. It writes only when a config path is set and the assembly has a
 * non-empty public key token. AddBindingRedirect finds the identity element matching that token
 * and name, or builds the nested elements for one, keeps its parent's earlier content, replaces
 * any redirect children with one new element and saves. Rollback uses IsRedirectWritten and
 * SavedConfigXml to restore that parent, or to delete it when it was new.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using System.Xml;

internal class BindingRedirectInstaller : Installer
{
    /// <summary>
    /// Path of the file whose assembly name Install reads when SourceAssembly was not given; it is
    /// empty with the AssemblyName constructor.
    /// </summary>
    internal string AssemblyPath;

    internal string ConfigPath;

    /// <summary>
    /// Inner XML of the identity element's parent before the redirect was written. It stays empty
    /// when that parent was created here, and RemoveBindingRedirect takes empty as the sign to
    /// delete the parent rather than restore it.
    /// </summary>
    internal string SavedConfigXml;

    /// <summary>
    /// Set only after the file is saved with the redirect, so Rollback leaves the config alone when
    /// Install skipped writing or failed before saving.
    /// </summary>
    internal bool IsRedirectWritten;

    internal AssemblyName SourceAssembly;

    /// <summary>
    /// Concatenates one piece per byte, in array order, each produced by the same format string.
    /// Both the token attribute and the lookup path in FindDependentAssemblyNode use this method,
    /// so a written identity matches later searches. An empty array gives an empty string.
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

    internal void RemoveBindingRedirect()
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver set, loading does not fetch external resources referenced by the
        // document.
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(ConfigPath);
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        // Maps a prefix to a namespace URI so the XPath queries in FindDependentAssemblyNode can
        // match the namespaced elements.
        xmlNamespaceManager.AddNamespace(StringDecoder.DecodeString("ᓖᓜ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlNode identityNode = FindDependentAssemblyNode(xmlNamespaceManager, xmlDocument);
        // An empty saved value means AddBindingRedirect created the identity's parent, so the
        // whole parent is removed from its own parent. Otherwise the parent's earlier children are
        // put back by reassigning its inner XML, which also drops the added redirect.
        if (SavedConfigXml == string.Empty)
        {
            identityNode.ParentNode.ParentNode.RemoveChild(identityNode.ParentNode);
        }
        else
        {
            identityNode.ParentNode.InnerXml = SavedConfigXml;
        }
        xmlDocument.Save(ConfigPath);
    }

    internal void AddBindingRedirect()
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(ConfigPath);
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        xmlNamespaceManager.AddNamespace(StringDecoder.DecodeString("ᓖᓜ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlNode identityNode = FindDependentAssemblyNode(xmlNamespaceManager, xmlDocument);
        // With no matching identity, the elements down to a new identity are built and
        // SavedConfigXml stays empty. With a match, the parent's current content is kept for
        // rollback before anything changes.
        if (identityNode == null)
        {
            identityNode = CreateDependentAssemblyNode(SourceAssembly, xmlDocument, xmlNamespaceManager);
        }
        else
        {
            SavedConfigXml = identityNode.ParentNode.InnerXml;
        }
        WriteBindingRedirect(SourceAssembly.Version, identityNode.ParentNode, xmlDocument, xmlNamespaceManager);
        xmlDocument.Save(ConfigPath);
        IsRedirectWritten = true;
    }

    internal void WriteBindingRedirect(Version version, XmlNode parentNode, XmlDocument document, XmlNamespaceManager namespaceManager)
    {
        XmlNode redirectNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓋᓒᓗᓍᓒᓗᓐᒻᓎᓍᓒᓛᓎᓌᓝ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlAttribute oldVersionAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓘᓕᓍᒿᓎᓛᓜᓒᓘᓗ"));
        XmlAttribute newVersionAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓗᓎᓠᒿᓎᓛᓜᓒᓘᓗ"));
        newVersionAttribute.Value = version.ToString();
        oldVersionAttribute.Value = string.Format(StringDecoder.DecodeString("ᓤᒙᓦᒗᒙᒗᒙᒗᒙᒖᓤᒙᓦᒗᒟᒞᒞᒜᒞᒗᒟᒞᒞᒜᒞᒗᒟᒞᒞᒜᒞ"), version.Major);
        redirectNode.Attributes.Append(oldVersionAttribute);
        redirectNode.Attributes.Append(newVersionAttribute);
        XmlNodeList existingRedirects = parentNode.SelectNodes(StringDecoder.DecodeString("ᓖᓜᒣᓋᓒᓗᓍᓒᓗᓐᒻᓎᓍᓒᓛᓎᓌᓝ"), namespaceManager);
        // Removing from the last index back to zero keeps the remaining indexes valid while nodes
        // are taken out.
        for (int i = existingRedirects.Count - 1; i >= 0; i--)
        {
            existingRedirects[i].ParentNode.RemoveChild(existingRedirects[i]);
        }
        parentNode.AppendChild(redirectNode);
    }

    /// <summary>
    /// Reuses each upper level found by an absolute XPath and appends a new element only where one
    /// is missing, then always appends a new container and an identity element inside it. The
    /// identity gets name, token and culture attributes from assemblyName. The identity is
    /// returned, so callers reach the container through ParentNode.
    /// </summary>
    internal XmlNode CreateDependentAssemblyNode(AssemblyName assemblyName, XmlDocument document, XmlNamespaceManager namespaceManager)
    {
        XmlNode configurationNode;
        if ((configurationNode = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"))) == null)
        {
            // The two top levels are created with no namespace; the level below and the new
            // elements use the same namespace URI that the lookups are registered with.
            document.AppendChild(configurationNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"), null));
        }
        XmlNode runtimeNode;
        if ((runtimeNode = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎ"))) == null)
        {
            configurationNode.AppendChild(runtimeNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓛᓞᓗᓝᓒᓖᓎ"), null));
        }
        XmlNode bindingNode;
        if ((bindingNode = document.SelectSingleNode(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐ"), namespaceManager)) == null)
        {
            runtimeNode.AppendChild(bindingNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ")));
        }
        XmlNode dependentNode;
        bindingNode.AppendChild(dependentNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓍᓎᓙᓎᓗᓍᓎᓗᓝᒪᓜᓜᓎᓖᓋᓕᓢ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ")));
        XmlNode identityNode = document.CreateNode(XmlNodeType.Element, StringDecoder.DecodeString("ᓊᓜᓜᓎᓖᓋᓕᓢᒲᓍᓎᓗᓝᓒᓝᓢ"), StringDecoder.DecodeString("ᓞᓛᓗᒣᓜᓌᓑᓎᓖᓊᓜᒖᓖᓒᓌᓛᓘᓜᓘᓏᓝᒖᓌᓘᓖᒣᓊᓜᓖᒗᓟᒚ"));
        XmlAttribute nameAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓗᓊᓖᓎ"));
        XmlAttribute tokenAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓙᓞᓋᓕᓒᓌᒴᓎᓢᒽᓘᓔᓎᓗ"));
        XmlAttribute cultureAttribute = document.CreateAttribute(StringDecoder.DecodeString("ᓌᓞᓕᓝᓞᓛᓎ"));
        nameAttribute.Value = assemblyName.Name;
        tokenAttribute.Value = ToHexString(assemblyName.GetPublicKeyToken());
        // A neutral culture, or one with an empty name such as the invariant culture, gets a fixed
        // string; a specific culture is written by its name, so sv-SE is written as sv-SE.
        if (assemblyName.CultureInfo.IsNeutralCulture || assemblyName.CultureInfo.Name == string.Empty)
        {
            cultureAttribute.Value = StringDecoder.DecodeString("ᓗᓎᓞᓝᓛᓊᓕ");
        }
        else
        {
            cultureAttribute.Value = assemblyName.CultureInfo.Name;
        }
        identityNode.Attributes.Append(nameAttribute);
        identityNode.Attributes.Append(tokenAttribute);
        identityNode.Attributes.Append(cultureAttribute);
        dependentNode.AppendChild(identityNode);
        return identityNode;
    }

    internal XmlNode FindDependentAssemblyNode(XmlNamespaceManager namespaceManager, XmlDocument document)
    {
        // The path is filled with the hex token and name of SourceAssembly, so SourceAssembly must
        // be set first; the first matching identity element is returned, or null when none
        // matches.
        return document.SelectSingleNode(string.Format(StringDecoder.DecodeString("ᒘᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒘᓛᓞᓗᓝᓒᓖᓎᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒫᓒᓗᓍᓒᓗᓐᒘᓖᓜᒣᓍᓎᓙᓎᓗᓍᓎᓗᓝᒪᓜᓜᓎᓖᓋᓕᓢᒘᓖᓜᒣᓊᓜᓜᓎᓖᓋᓕᓢᒲᓍᓎᓗᓝᓒᓝᓢᓄᒩᓙᓞᓋᓕᓒᓌᒴᓎᓢᒽᓘᓔᓎᓗᒦᒋᓤᒙᓦᒋᒉᓊᓗᓍᒉᒩᓗᓊᓖᓎᒦᒋᓤᒚᓦᒋᓆ"), ToHexString(SourceAssembly.GetPublicKeyToken()), SourceAssembly.Name), namespaceManager);
    }

    /// <summary>
    /// SourceAssembly is left null here and resolved from sourceFile in Install.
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
    /// The given name is used directly, so Install reads no file.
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
        // A null or empty ConfigPath makes Install do nothing beyond resolving the name.
        if (ConfigPath != null && ConfigPath != string.Empty)
        {
            // An assembly without a public key token is only logged, because both the lookup and
            // the new identity depend on that token.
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
        if (IsRedirectWritten)
        {
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒹᓎᓛᓏᓘᓛᓖᓒᓗᓐᒉᓛᓘᓕᓕᓋᓊᓌᓔᒉᓘᓏᒉᓊᓜᓜᓎᓖᓋᓕᓢᒉᓛᓎᓍᓒᓛᓎᓌᓝᒉᓏᓘᓛᒉᓤᒙᓦ"), SourceAssembly.Name));
            RemoveBindingRedirect();
        }
    }
}
