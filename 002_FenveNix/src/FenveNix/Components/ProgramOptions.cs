using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Security.Principal;

namespace FenveNix.Components
{
	[XmlRoot("options")]
	public class ProgramOptions
	{
		// Users (and their options) are stored in an arraylist
		private ArrayList _userProgramOptionsList;
		// The user who is currently logged in (and running the program)
		private UserProgramOptions _currentUser;
		private static readonly string _settingsFileName = "settings.xml";

		public ProgramOptions()
		{
			_userProgramOptionsList = new ArrayList();
		}

		/// <summary>
		/// ArrayList of existing users with options
		/// </summary>
		[XmlArray("users"), XmlArrayItem("user", typeof(UserProgramOptions))]
		public ArrayList UserProgramOptionsList
		{
			get {return this._userProgramOptionsList;}
			set {this._userProgramOptionsList = value;}
		}

		/// <summary>
		/// Get the UserProgramOptions for the currently logged in Windows user
		/// </summary>
		public UserProgramOptions CurrentUser
		{
			get
			{
				if (_currentUser == null)
					InitCurrentUser();
				return _currentUser;
			}
		}

		/// <summary>
		/// Retreive the options for the Windows user currently running the program.
		/// If user has no options, add an UserProgramOptions object for the user and 
		/// initialize it with default values.
		/// </summary>
		private void InitCurrentUser()
		{
			string userName = WindowsIdentity.GetCurrent().Name;
			_currentUser = null;
			foreach (UserProgramOptions options in _userProgramOptionsList)
			{
				if (options.UserName == userName)
				{
					_currentUser = options;
					break;
				}
			}
			if (_currentUser == null)
			{
				_currentUser = new UserProgramOptions(userName);
				_currentUser.ResetToDefaultValues();
				_userProgramOptionsList.Add(_currentUser);
			}
		}
		
		/// <summary>
		/// Save all program options to our settings xml file
		/// </summary>
		public void Save()
		{
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(ProgramOptions));
				using (TextWriter textWriter = new StreamWriter(_settingsFileName))
					s.Serialize(textWriter, this);
			}
			catch {}
		}
		
		/// <summary>
		/// Load program options from our settings xml file
		/// </summary>
		/// <returns></returns>
		public static ProgramOptions Load()
		{
			ProgramOptions programOptions = null;

			try
			{
				if (File.Exists(_settingsFileName))
				{
					XmlSerializer s = new XmlSerializer(typeof(ProgramOptions));
					using (TextReader textReader = new StreamReader(_settingsFileName))
						programOptions = s.Deserialize(textReader) as ProgramOptions;
				}
			}
			catch {} // if file is corrupt just skip it and start with empty options

			return programOptions;
		}
	}
}
