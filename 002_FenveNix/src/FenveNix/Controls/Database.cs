/*
 * Implements an installer wizard step that collects SQL Server connection settings, meaning the
 * server, port, database, login and password, and writes them into the shared setup config. The
 * wizard calls OnEnterStep when the step is shown; it syncs the "no database" checkbox from the
 * config and prefills the generated database name and the port placeholder. OnNextStep validates
 * the inputs, copies them into the config and checks them against the server before the step can
 * be left. The port box's key, mouse and text handlers together keep its text either the
 * "(default)" placeholder or a number no larger than DbUtil.MaxSQLServerPort.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using EPiServerInstaller.Interop;
using FenveNix.Components;
using FenveNix.Forms;

namespace FenveNix.Controls
{
	public class Database : WizardControlBase, IStep
	{
		private Label label4;
		private TextBox txtDBPassword2;
		private Label ServerLabel;
		private ComboBox databaseComboBox;
		private ComboBox UserComboBox;
		private ComboBox txtDBServer;
		private Label label1;
		private TextBox txtDBPassword1;
		private RadioButton existingDatabase;
		private RadioButton newDatabase;
		private GroupBox databaseBox;
		private GroupBox databaseButtonBox;
		private TextBox newDatabaseName;
		private RadioButton existingUser;
		private RadioButton newUser;
		private GroupBox userBox;
		private TextBox newUserName;
		private GroupBox userButtonBox;
		public Database() : this(null)
		{
			_databaseAccessAllowed = false;
		}
		private CheckBox NoDbCheckBox;
		/// <summary>
		/// Set only after OnNextStep has passed every check. While it is false, OnEnterStep does
		/// not query the server for database or user lists.
		/// </summary>
		private bool _databaseAccessAllowed;
		private Label ServerPortLabel;
		private TextBox ServerPortTextBox;
		/// <summary>
		/// The last port text that passed the TextChanged check, restored when an edit produces a
		/// non-number or too large a value.
		/// </summary>
		private string _lastValidServerPortText;
		/// <summary>
		/// Placeholder meaning "use DbUtil.DefaultSQLServerPort"; OnNextStep and every port handler
		/// compare against this exact text.
		/// </summary>
		private readonly string _defaultPortText = "(default)";

		private Container components = null;

		public Database(InstallWizardFormBase wizardForm) : base(wizardForm)
		{


			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public string Title
		{
			get
			{
				return "Database setup/creation";
			}
		}

		public string Description
		{
			get
			{
				return "The database should be an empty or already existing EPiServer database of correct version. If you create the user account manually you must add it to the role \"Database Owner\".";
			}
		}

		/// <summary>
		/// Returns false to keep the wizard on this step, after showing a message. Checks run in a
		/// fixed order: required fields, then the password match, then the config writes, then
		/// server lookups. Only the first failure is reported.
		/// </summary>
		public bool OnNextStep()
		{
			// check if we will create a database only
			if( CurrentSetupConfig.NoDb )
			{
				// With no database, the create flags and server are cleared so later steps see
				// nothing to create. The password and names are not checked.
				CurrentSetupConfig.CreateNewDatabase = false;
				CurrentSetupConfig.CreateNewUser = false;
				CurrentSetupConfig.ConnectionServer = String.Empty;

				return true;
			}

			// validate and retrieve a database
			if( existingDatabase.Checked && (databaseComboBox.Text == null || databaseComboBox.Text.Length == 0) )
			{
				ApplicationInfo.ShowMsg( "Choose a valid database" );
				return false;
			}
			if( newDatabase.Checked && (newDatabaseName.Text == null || newDatabaseName.Text.Length == 0) )
			{
				ApplicationInfo.ShowMsg( "Enter a databasename" );
				return false;
			}
			if ( newDatabase.Checked && !Common.IsValidName(newDatabaseName.Text) )
			{
				ApplicationInfo.ShowMsg("Database name can only contain alphanumeric characters");					
				return false;
			}
				
			// validate and retrieve a user
			if( existingUser.Checked && (UserComboBox.Text == null || UserComboBox.Text.Length == 0) )
			{
				ApplicationInfo.ShowMsg( "Choose a valid user" );
				return false;
			}
			if( newUser.Checked && (newUserName.Text == null || newUserName.Text.Length == 0) )
			{
				ApplicationInfo.ShowMsg( "Enter a username" );
				return false;
			}

			// validate the password
			if( txtDBPassword1.Text == String.Empty || txtDBPassword1.Text != txtDBPassword2.Text )
			{
				ApplicationInfo.ShowMsg( "The confirmation password is not correct" );
				return false;
			}

			// set all variables in the setup config
			CurrentSetupConfig.CreateNewDatabase = newDatabase.Checked;
			CurrentSetupConfig.CreateNewUser = newUser.Checked;
			CurrentSetupConfig.ConnectionServer = txtDBServer.Text;

			// Setup the correct port value
			if( ServerPortTextBox.Text.Equals(_defaultPortText) )
				CurrentSetupConfig.ConnectionServerPort = DbUtil.DefaultSQLServerPort;
			else
			{
				CurrentSetupConfig.ConnectionServerPort = Convert.ToInt32(ServerPortTextBox.Text);
				if( CurrentSetupConfig.ConnectionServerPort == 0 )
					CurrentSetupConfig.ConnectionServerPort = DbUtil.DefaultSQLServerPort;
			}

			if( newDatabase.Checked )
				CurrentSetupConfig.ConnectionDatabase = newDatabaseName.Text;
			else
				CurrentSetupConfig.ConnectionDatabase = databaseComboBox.Text;

			if( newUser.Checked )
				CurrentSetupConfig.ConnectionUserId = newUserName.Text;
			else
				CurrentSetupConfig.ConnectionUserId = UserComboBox.Text;

			CurrentSetupConfig.ConnectionPassword = txtDBPassword1.Text;

			// check that the new database does not exist yet
			if( CurrentSetupConfig.CreateNewDatabase )
			{
				try
				{
					if( DbUtil.DatabaseExists(CurrentSetupConfig) )
					{
						ApplicationInfo.ShowMsg( "The database \"" + CurrentSetupConfig.ConnectionDatabase + "\" already exists" );
						return false;
					}
				}
				catch( SqlException e )
				{
					ApplicationInfo.ShowError( e.Message );
					return false;
				}
			}

			if( CurrentSetupConfig.CreateNewUser )
			{
				try
				{
					if( DbUtil.UserExists(CurrentSetupConfig.ConnectionServer, CurrentSetupConfig.ConnectionUserId) )
					{
						ApplicationInfo.ShowMsg( "The user \"" + CurrentSetupConfig.ConnectionUserId + "\" already exists" );
						return false;
					}
				}
				catch( SqlException e )
				{
					ApplicationInfo.ShowError( e.Message );
					return false;
				}
			}

			// test the connection when nothing is created
			if( !CurrentSetupConfig.CreateNewDatabase && !CurrentSetupConfig.CreateNewUser )
			{
				if( !TestConnection() )
					return false;
			}

			_databaseAccessAllowed = true;

			return true;
		}

		/// <summary>
		/// Any exception is shown and turned into false. For a message containing "Incorrect
		/// password", the first password box is selected so the user can retype it.
		/// </summary>
		private bool TestConnection()
		{
			try
			{
				DbUtil.TestConnection( CurrentSetupConfig );
				return true;
			}
			catch( Exception e )
			{
				ApplicationInfo.ShowMsg( "Cannot test connection: " + e.Message );
				if( e.Message.IndexOf("Incorrect password") >= 0 )
				{
					txtDBPassword1.SelectAll();
					txtDBPassword1.Focus();
				}
			}

			return false;
		}

		public bool OnEnterStep()
		{
			IsPreviousButtonEnabled = true;
			IsNextButtonEnabled = true;

			// Assigning Checked raises NoDbCheckBox_CheckedChanged when the value differs, which
			// re-enables or disables the controls to match the config.
			NoDbCheckBox.Checked = CurrentSetupConfig.NoDb;

			SetDatabaseFields();
			SetUserFields();

			// After a successful pass, the database list is reloaded. If it now contains the typed
			// new name, that name moves to the existing-database choice so a second visit does not
			// try to create it again.
			if( _databaseAccessAllowed && !NoDbCheckBox.Checked )
			{
				DbUtil.PopulateDatabaseList( Parent, txtDBServer.Text, databaseComboBox );
				if( databaseComboBox.Items.Contains(newDatabaseName.Text) )
				{
					databaseComboBox.Text = newDatabaseName.Text;
					newDatabaseName.Text = String.Empty;
					existingDatabase.Checked = true;
				}

				// The user is switched in the same way, but only once the database has become an
				// existing one and a new user name was typed.
				if( existingDatabase.Checked && newUser.Checked && newUserName.Text.Length > 0 )
				{
					DbUtil.PopulateUserList( Parent, txtDBServer.Text, UserComboBox );
					if( UserComboBox.Items.Contains(newUserName.Text) )
					{
						UserComboBox.Text = newUserName.Text;
						newUserName.Text = String.Empty;
						existingUser.Checked = true;
					}
				}
			}
			
			// skip this step if we're uninstalling
			return ( CurrentSetupConfig.Action == SetupType.InstallLeeLoo );
		}

		public void OnPostEnterStep()
		{
		}

		private void InitializeComponent()
		{
			this.label4 = new System.Windows.Forms.Label();
			this.txtDBPassword2 = new System.Windows.Forms.TextBox();
			this.ServerLabel = new System.Windows.Forms.Label();
			this.databaseComboBox = new System.Windows.Forms.ComboBox();
			this.UserComboBox = new System.Windows.Forms.ComboBox();
			this.txtDBServer = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtDBPassword1 = new System.Windows.Forms.TextBox();
			this.existingDatabase = new System.Windows.Forms.RadioButton();
			this.newDatabase = new System.Windows.Forms.RadioButton();
			this.databaseBox = new System.Windows.Forms.GroupBox();
			this.newDatabaseName = new System.Windows.Forms.TextBox();
			this.databaseButtonBox = new System.Windows.Forms.GroupBox();
			this.existingUser = new System.Windows.Forms.RadioButton();
			this.newUser = new System.Windows.Forms.RadioButton();
			this.userBox = new System.Windows.Forms.GroupBox();
			this.newUserName = new System.Windows.Forms.TextBox();
			this.userButtonBox = new System.Windows.Forms.GroupBox();
			this.NoDbCheckBox = new System.Windows.Forms.CheckBox();
			this.ServerPortLabel = new System.Windows.Forms.Label();
			this.ServerPortTextBox = new System.Windows.Forms.TextBox();
			this.databaseBox.SuspendLayout();
			this.databaseButtonBox.SuspendLayout();
			this.userBox.SuspendLayout();
			this.userButtonBox.SuspendLayout();
			this.SuspendLayout();
			//
			// label4
			//
			this.label4.Name = "label4";
			this.label4.Location = new System.Drawing.Point(12, 112);
			this.label4.Size = new System.Drawing.Size(112, 23);
			this.label4.TabIndex = 0;
			this.label4.Text = "Confirm Password:";
			//
			// txtDBPassword2
			//
			this.txtDBPassword2.Name = "txtDBPassword2";
			this.txtDBPassword2.Location = new System.Drawing.Point(132, 112);
			this.txtDBPassword2.PasswordChar = '*';
			this.txtDBPassword2.Size = new System.Drawing.Size(232, 20);
			this.txtDBPassword2.TabIndex = 12;
			this.txtDBPassword2.Text = "";
			//
			// ServerLabel
			//
			this.ServerLabel.Name = "ServerLabel";
			this.ServerLabel.Location = new System.Drawing.Point(48, 12);
			this.ServerLabel.Size = new System.Drawing.Size(48, 16);
			this.ServerLabel.TabIndex = 0;
			this.ServerLabel.Text = "Server:";
			//
			// databaseComboBox
			//
			this.databaseComboBox.Name = "databaseComboBox";
			this.databaseComboBox.Location = new System.Drawing.Point(132, 20);
			this.databaseComboBox.Size = new System.Drawing.Size(232, 21);
			this.databaseComboBox.TabIndex = 4;
			this.databaseComboBox.DropDown += new EventHandler(this.databaseComboBox_DropDown);
			//
			// UserComboBox
			//
			this.UserComboBox.Name = "UserComboBox";
			this.UserComboBox.Location = new System.Drawing.Point(132, 16);
			this.UserComboBox.Size = new System.Drawing.Size(232, 21);
			this.UserComboBox.TabIndex = 8;
			this.UserComboBox.DropDown += new EventHandler(this.LoginName_ListExpanded);
			//
			// txtDBServer
			//
			this.txtDBServer.Text = "(local)";
			this.txtDBServer.Name = "txtDBServer";
			this.txtDBServer.Location = new System.Drawing.Point(168, 8);
			this.txtDBServer.Size = new System.Drawing.Size(156, 21);
			this.txtDBServer.TabIndex = 1;
			this.txtDBServer.DropDown += new EventHandler(this.txtDBServer_ListExpanded);
			//
			// label1
			//
			this.label1.Name = "label1";
			this.label1.Location = new System.Drawing.Point(12, 80);
			this.label1.Size = new System.Drawing.Size(112, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Password:";
			//
			// txtDBPassword1
			//
			this.txtDBPassword1.Name = "txtDBPassword1";
			this.txtDBPassword1.Location = new System.Drawing.Point(132, 80);
			this.txtDBPassword1.PasswordChar = '*';
			this.txtDBPassword1.Size = new System.Drawing.Size(232, 20);
			this.txtDBPassword1.TabIndex = 11;
			this.txtDBPassword1.Text = "";
			//
			// existingDatabase
			//
			this.existingDatabase.Name = "existingDatabase";
			this.existingDatabase.Location = new System.Drawing.Point(0, 4);
			this.existingDatabase.Size = new System.Drawing.Size(124, 24);
			this.existingDatabase.TabIndex = 3;
			this.existingDatabase.Text = "Existing Database:";
			this.existingDatabase.CheckedChanged += new EventHandler(this.ExistingDatabase_CheckedChanged);
			//
			// newDatabase
			//
			this.newDatabase.Checked = true;
			this.newDatabase.Name = "newDatabase";
			this.newDatabase.Location = new System.Drawing.Point(0, 28);
			this.newDatabase.Size = new System.Drawing.Size(124, 36);
			this.newDatabase.TabIndex = 5;
			this.newDatabase.TabStop = true;
			this.newDatabase.Text = "New Database:";
			this.newDatabase.CheckedChanged += new EventHandler(this.NewDatabase_CheckedChanged);
			//
			// databaseBox
			//
			this.databaseBox.Controls.Add(this.newDatabaseName);
			this.databaseBox.Controls.Add(this.databaseButtonBox);
			this.databaseBox.Controls.Add(this.databaseComboBox);
			this.databaseBox.Name = "databaseBox";
			this.databaseBox.Location = new System.Drawing.Point(36, 36);
			this.databaseBox.Size = new System.Drawing.Size(396, 88);
			this.databaseBox.TabIndex = 5;
			this.databaseBox.TabStop = false;
			this.databaseBox.Text = "Database";
			//
			// newDatabaseName
			//
			this.newDatabaseName.Name = "newDatabaseName";
			this.newDatabaseName.Location = new System.Drawing.Point(132, 52);
			this.newDatabaseName.Size = new System.Drawing.Size(232, 20);
			this.newDatabaseName.TabIndex = 6;
			this.newDatabaseName.Text = "";
			//
			// databaseButtonBox
			//
			this.databaseButtonBox.Controls.Add(this.existingDatabase);
			this.databaseButtonBox.Controls.Add(this.newDatabase);
			this.databaseButtonBox.Name = "databaseButtonBox";
			this.databaseButtonBox.Location = new System.Drawing.Point(4, 16);
			this.databaseButtonBox.Size = new System.Drawing.Size(124, 60);
			this.databaseButtonBox.TabIndex = 34;
			this.databaseButtonBox.TabStop = false;
			//
			// existingUser
			//
			this.existingUser.Name = "existingUser";
			this.existingUser.Location = new System.Drawing.Point(0, -4);
			this.existingUser.Size = new System.Drawing.Size(124, 32);
			this.existingUser.TabIndex = 7;
			this.existingUser.Text = "Existing user:";
			this.existingUser.CheckedChanged += new EventHandler(this.ExistingUser_CheckedChanged);
			//
			// newUser
			//
			this.newUser.Checked = true;
			this.newUser.Name = "newUser";
			this.newUser.Location = new System.Drawing.Point(0, 24);
			this.newUser.Size = new System.Drawing.Size(124, 36);
			this.newUser.TabIndex = 9;
			this.newUser.TabStop = true;
			this.newUser.Text = "New User:";
			this.newUser.CheckedChanged += new EventHandler(this.NewUser_CheckedChanged);
			//
			// userBox
			//
			this.userBox.Controls.Add(this.newUserName);
			this.userBox.Controls.Add(this.userButtonBox);
			this.userBox.Controls.Add(this.txtDBPassword2);
			this.userBox.Controls.Add(this.label4);
			this.userBox.Controls.Add(this.label1);
			this.userBox.Controls.Add(this.UserComboBox);
			this.userBox.Controls.Add(this.txtDBPassword1);
			this.userBox.Name = "userBox";
			this.userBox.Location = new System.Drawing.Point(36, 128);
			this.userBox.Size = new System.Drawing.Size(396, 148);
			this.userBox.TabIndex = 10;
			this.userBox.TabStop = false;
			this.userBox.Text = "User";
			//
			// newUserName
			//
			this.newUserName.Name = "newUserName";
			this.newUserName.Location = new System.Drawing.Point(132, 48);
			this.newUserName.Size = new System.Drawing.Size(232, 20);
			this.newUserName.TabIndex = 10;
			this.newUserName.Text = "";
			//
			// userButtonBox
			//
			this.userButtonBox.Controls.Add(this.existingUser);
			this.userButtonBox.Controls.Add(this.newUser);
			this.userButtonBox.Name = "userButtonBox";
			this.userButtonBox.Location = new System.Drawing.Point(4, 16);
			this.userButtonBox.Size = new System.Drawing.Size(124, 60);
			this.userButtonBox.TabIndex = 32;
			this.userButtonBox.TabStop = false;
			//
			// NoDbCheckBox
			//
			this.NoDbCheckBox.Location = new System.Drawing.Point(468, 252);
			this.NoDbCheckBox.Name = "NoDbCheckBox";
			this.NoDbCheckBox.Size = new System.Drawing.Size(140, 24);
			this.NoDbCheckBox.TabIndex = 13;
			this.NoDbCheckBox.Text = "Do not install database";
			this.NoDbCheckBox.CheckedChanged += new EventHandler(this.NoDbCheckBox_CheckedChanged);
			//
			// ServerPortLabel
			//
			this.ServerPortLabel.Name = "ServerPortLabel";
			this.ServerPortLabel.Location = new System.Drawing.Point(328, 12);
			this.ServerPortLabel.Size = new System.Drawing.Size(28, 23);
			this.ServerPortLabel.TabIndex = 12;
			this.ServerPortLabel.Text = "Port:";
			//
			// ServerPortTextBox
			//
			this.ServerPortTextBox.Name = "ServerPortTextBox";
			this.ServerPortTextBox.Text = "";
			this.ServerPortTextBox.Location = new System.Drawing.Point(360, 8);
			this.ServerPortTextBox.Size = new System.Drawing.Size(68, 20);
			this.ServerPortTextBox.TabIndex = 2;
			this.ServerPortTextBox.KeyDown += new KeyEventHandler(this.ServerPortTextBox_KeyDown);
			this.ServerPortTextBox.MouseDown += new MouseEventHandler(this.ServerPortTextBox_MouseDown);
			this.ServerPortTextBox.KeyPress += new KeyPressEventHandler(this.ServerPortTextBox_KeyPress);
			this.ServerPortTextBox.TextChanged += new EventHandler(this.ServerPortTextBox_TextChanged);
			this.ServerPortTextBox.MouseUp += new MouseEventHandler(this.ServerPortTextBox_MouseUp);
			this.ServerPortTextBox.Enter += new EventHandler(this.ServerPortTextBox_Enter);
			//
			// Database
			//
			this.Name = "Database";
			this.Controls.Add(this.ServerPortTextBox);
			this.Controls.Add(this.ServerPortLabel);
			this.Controls.Add(this.NoDbCheckBox);
			this.Controls.Add(this.userBox);
			this.Controls.Add(this.databaseBox);
			this.Controls.Add(this.txtDBServer);
			this.Controls.Add(this.ServerLabel);
			this.Load += new EventHandler(this.Database_Load);
			this.databaseBox.ResumeLayout(false);
			this.databaseButtonBox.ResumeLayout(false);
			this.userBox.ResumeLayout(false);
			this.userButtonBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void DatabaseName_ListExpanded(object sender, EventArgs e)
		{
			DbUtil.PopulateDatabaseList(Parent, txtDBServer.Text, databaseComboBox);
		}

		private void LoginName_ListExpanded(object sender, EventArgs e)
		{
			DbUtil.PopulateUserList(Parent, txtDBServer.Text, UserComboBox);
		}

		private void txtDBLogin_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void databaseComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// A non-empty list is never refreshed. If the lookup finds nothing, the list stays empty
		/// and the next expand tries again.
		/// </summary>
		private void txtDBServer_ListExpanded(object sender, System.EventArgs e)
		{
			if( txtDBServer.Items.Count > 0 ) // fill it only once
				return;

			string[] localServers = SqlLocator.GetServers();

			if( localServers == null || localServers.Length == 0 )
				return;

			foreach( string server in localServers )
				txtDBServer.Items.Add(server);
		}

		private void Database_Load(Object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Each radio pair enables exactly one input: the name box for a new database or the combo
		/// box for an existing one.
		/// </summary>
		private void SetDatabaseFields()
		{
			newDatabaseName.Enabled = newDatabase.Checked;
			databaseComboBox.Enabled = !newDatabase.Checked;

			// Only an empty name is regenerated, so a typed name survives re-entry. When the
			// generated name is already in the loaded list, a counter is appended to the site
			// name: for site name "Site", "Site1" is tried next, then "Site2", and so on. If the
			// list has not been loaded, the loop does not run.
			if( newDatabaseName.Text.Length == 0 )
			{
				newDatabaseName.Text = DbUtil.GenerateDatabaseNameFromString(CurrentSetupConfig.SiteName);
				int i = 0;
				while( databaseComboBox.Items.Contains(newDatabaseName.Text) )
				{
					i++;
					newDatabaseName.Text = DbUtil.GenerateDatabaseNameFromString(String.Concat(CurrentSetupConfig.SiteName, i.ToString()));
				}
			}

			if( ServerPortTextBox.Text.Length == 0 )
				SetDefaultServerPortText();
		}

		private void SetUserFields()
		{
			newUserName.Enabled = newUser.Checked;
			UserComboBox.Enabled = !newUser.Checked;
		}

		private void ExistingDatabase_CheckedChanged(object sender, EventArgs e)
		{
			SetDatabaseFields();
		}

		private void NewDatabase_CheckedChanged(object sender, EventArgs e)
		{
			SetDatabaseFields();
		}

		private void ExistingUser_CheckedChanged(object sender, EventArgs e)
		{
			SetUserFields();
		}

		private void NewUser_CheckedChanged(object sender, EventArgs e)
		{
			SetUserFields();
		}

		/// <summary>
		/// Selects the whole enabled new-database name so typing replaces the generated default.
		/// </summary>
		public override void Activated()
		{
			if( newDatabaseName.Enabled )
			{
				newDatabaseName.Select();
				newDatabaseName.Select(0, newDatabaseName.Text.Length);
			}
		}

		private void SetDefaultServerPortText()
		{
			ServerPortTextBox.Text = _defaultPortText;
			ServerPortTextBox.SelectAll();
		}

		/// <summary>
		/// Writes the choice straight into the shared config, which OnNextStep reads, and greys out
		/// every connection control.
		/// </summary>
		private void NoDbCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CurrentSetupConfig.NoDb = NoDbCheckBox.Checked;

			bool enabled = !CurrentSetupConfig.NoDb;

			databaseBox.Enabled = enabled;
			userBox.Enabled = enabled;
			txtDBServer.Enabled = enabled;
			ServerLabel.Enabled = enabled;
			ServerPortLabel.Enabled = enabled;
			ServerPortTextBox.Enabled = enabled;
		}

		/// <summary>
		/// Loads the database list only on the first drop-down while it is empty. The user
		/// drop-down handler reloads its list on every expand.
		/// </summary>
		private void databaseComboBox_DropDown(object sender, EventArgs e)
		{
			if( databaseComboBox.Items.Count == 0 )
				DbUtil.PopulateDatabaseList(Parent, txtDBServer.Text, databaseComboBox);
		}

		/// <summary>
		/// A digit is refused once the text already has as many characters as
		/// DbUtil.MaxSQLServerPort has digits. It is allowed while the placeholder is shown,
		/// because the placeholder is kept selected and the digit replaces it. Backspace passes;
		/// every other character is dropped.
		/// </summary>
		private void ServerPortTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if( e.KeyChar >= '0' && e.KeyChar <= '9' )
			{
				if( ServerPortTextBox.Text.Equals(_defaultPortText) )
					return;

				if( ServerPortTextBox.Text.Length >= DbUtil.MaxSQLServerPort.ToString().Length )
					e.Handled = true;
			}
			else if( e.KeyChar == (char)Keys.Back )
			{
				; // pass the key
			}
			else
			{
				e.Handled = true;
			}
		}

		private void ServerPortTextBox_TextChanged(object sender, EventArgs e)
		{
			// An emptied box falls back to the placeholder. A value above the maximum, or text that
			// is no number, is undone to the last accepted text, keeping the caret position.
			int port;
			// Setting Text here raises TextChanged again. For the empty case, the nested call
			// records the placeholder as the last valid text.
			if( ServerPortTextBox.Text.Length == 0 )
				SetDefaultServerPortText();

			else if( !ServerPortTextBox.Text.Equals(_defaultPortText) && (!int.TryParse(ServerPortTextBox.Text, out port) || port > DbUtil.MaxSQLServerPort) )
			{
				// SelectionStart is saved before the text is restored, because assigning Text
				// resets the caret.
				int selindex = ServerPortTextBox.SelectionStart;
				ServerPortTextBox.Text = _lastValidServerPortText;
				ServerPortTextBox.SelectionStart = selindex;
				return;
			}

			_lastValidServerPortText = ServerPortTextBox.Text;
		}

		/// <summary>
		/// Enter, MouseDown and MouseUp all reselect the placeholder, so a click cannot leave the
		/// caret inside "(default)" and the next digit overwrites it whole.
		/// </summary>
		private void ServerPortTextBox_Enter(object sender, EventArgs e)
		{
			if( ServerPortTextBox.Text.Equals(_defaultPortText) )
				ServerPortTextBox.SelectAll();
		}

		/// <summary>
		/// Lets through top-row and keypad digits, Delete and Backspace. Left and Right pass only
		/// for a real number, since moving inside the placeholder is pointless. All other keys are
		/// marked handled.
		/// </summary>
		private void ServerPortTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if( ((int)e.KeyCode >= (int)Keys.D0 && (int)e.KeyCode <= (int)Keys.D9) ||
				((int)e.KeyCode >= (int)Keys.NumPad0 && (int)e.KeyCode <= (int)Keys.NumPad9) ||
				e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back )
				return;
			else if( e.KeyCode == Keys.Left || e.KeyCode == Keys.Right )
				if( !ServerPortTextBox.Text.Equals(_defaultPortText) )
					return;

			e.Handled = true;
		}

		private void ServerPortTextBox_MouseDown(object sender, MouseEventArgs e)
		{
			if( ServerPortTextBox.Text.Equals(_defaultPortText) )
				ServerPortTextBox.SelectAll();
		}

		private void ServerPortTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			if( ServerPortTextBox.Text.Equals(_defaultPortText) )
				ServerPortTextBox.SelectAll();
		}
	}
}
