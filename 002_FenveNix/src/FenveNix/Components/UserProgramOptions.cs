using System;
using System.IO;
using System.Xml.Serialization;

namespace FenveNix.Components
{
	/// <summary>
	/// The options of one Windows user, kept in the program's settings file.
	/// </summary>
	public class UserProgramOptions
	{
		private string _userName;
		private string _defaultVppFolderPath;

		public UserProgramOptions()
		{
		}

		public UserProgramOptions(string userName)
		{
			_userName = userName;
		}

		[XmlAttribute("name")]
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		/// <summary>
		/// The folder under which a new site's VPP folder is suggested.
		/// </summary>
		[XmlElement("defaultVppFolderPath")]
		public string DefaultVppFolderPath
		{
			get { return _defaultVppFolderPath; }
			set { _defaultVppFolderPath = value; }
		}

		public void ResetToDefaultValues()
		{
			_defaultVppFolderPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EPiServer"), "VPP");
		}
	}
}
