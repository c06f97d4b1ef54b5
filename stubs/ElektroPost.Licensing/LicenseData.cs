// Stand-in for the maker's licence library: a licence file is XML signed with the maker's key
// (an enveloped XML signature). Load accepts it only when the signature checks against the public
// key the caller gives. No licence file and no key is made here.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace ElektroPost.Licensing
{
	/// <summary>
	/// A licence: &lt;license product="..."&gt; with &lt;metadata&gt; items (name attribute, text
	/// value) and &lt;restrictions&gt;, each &lt;restriction&gt; holding entries such as
	/// &lt;version min="..." max="..." /&gt;.
	/// </summary>
	public class LicenseData
	{
		private readonly NameValueCollection _metaData = new NameValueCollection();
		private readonly RestrictionCollection _restrictions = new RestrictionCollection();

		private LicenseData()
		{
		}

		public NameValueCollection MetaData
		{
			get { return _metaData; }
		}

		public RestrictionCollection Restrictions
		{
			get { return _restrictions; }
		}

		/// <summary>
		/// Reads a licence file for a product; throws when the file is not signed with the key
		/// that <paramref name="rsa"/> holds, or is for another product.
		/// </summary>
		public static LicenseData Load(string fileName, string product, RSA rsa)
		{
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			doc.Load(fileName);
			XmlNodeList signatures = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
			if (signatures.Count != 1)
				throw new LicenseException("The license is not signed.");
			SignedXml signed = new SignedXml(doc);
			signed.LoadXml((XmlElement)signatures[0]);
			if (!signed.CheckSignature(rsa))
				throw new LicenseException("The license signature is not valid.");
			if (doc.DocumentElement.GetAttribute("product") != product)
				throw new LicenseException("The license is not for " + product + ".");

			LicenseData license = new LicenseData();
			foreach (XmlElement item in doc.DocumentElement.SelectNodes("metadata/item"))
				license._metaData[item.GetAttribute("name")] = item.InnerText;
			foreach (XmlElement element in doc.DocumentElement.SelectNodes("restrictions/restriction"))
			{
				Restriction restriction = new Restriction();
				foreach (XmlElement entry in element.SelectNodes("version"))
					restriction.Entries.Add(new RestrictionTypes.VersionRestriction(new Version(entry.GetAttribute("min")), new Version(entry.GetAttribute("max"))));
				license._restrictions.Add(restriction);
			}
			return license;
		}

		/// <summary>
		/// Throws when the licence names no licensee or has expired.
		/// </summary>
		public void Validate()
		{
			if (string.IsNullOrEmpty(_metaData["LicensedTo"]) || string.IsNullOrEmpty(_metaData["LicensedCompany"]))
				throw new LicenseException("The license names no licensee.");
			string expires = _metaData["ExpirationDate"];
			if (!string.IsNullOrEmpty(expires) && DateTime.Parse(expires, CultureInfo.InvariantCulture) < DateTime.Now)
				throw new LicenseException("The license expired " + expires + ".");
		}
	}

	public class LicenseException : Exception
	{
		public LicenseException(string message) : base(message)
		{
		}
	}

	public class RestrictionCollection : CollectionBase
	{
		public Restriction this[int index]
		{
			get { return (Restriction)List[index]; }
		}

		public int Add(Restriction restriction)
		{
			return List.Add(restriction);
		}
	}

	public class Restriction
	{
		private readonly RestrictionEntryCollection _entries = new RestrictionEntryCollection();

		public RestrictionEntryCollection Entries
		{
			get { return _entries; }
		}
	}

	public class RestrictionEntryCollection : CollectionBase
	{
		public object this[int index]
		{
			get { return List[index]; }
		}

		public int Add(object entry)
		{
			return List.Add(entry);
		}
	}

	namespace RestrictionTypes
	{
		/// <summary>
		/// The product versions a licence covers.
		/// </summary>
		public class VersionRestriction
		{
			public VersionRestriction(Version minVersion, Version maxVersion)
			{
				MinVersion = minVersion;
				MaxVersion = maxVersion;
			}

			public Version MinVersion { get; private set; }

			public Version MaxVersion { get; private set; }
		}
	}
}
