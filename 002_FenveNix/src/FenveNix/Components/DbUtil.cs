/*
 * SQL Server helpers for a setup tool: they pick values out of connection strings, test
 * connections and reword their failures, fill combo boxes with logins and databases, and create or
 * drop a database and its login. Most open their own Windows-authenticated connection to master
 * from the server name alone, and every method that opens a connection closes it in finally. The
 * SetupConfiguration overloads take server, database and login from that object; the SiteBase
 * overloads parse them out of its EPsConnection setting.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FenveNix.Components
{
	public class DbUtil
	{
		public static readonly int DbErrorLoginFailed = 18456;
		public static readonly int DefaultSQLServerPort = 1433;
		public static readonly int MaxSQLServerPort = 65535;

		public static bool IsDefaultSQLServerPort(int port)
		{
			// SQL Server - port 0, SQL Express - port 1433
			return ( port == DefaultSQLServerPort || port == 0);
		}
		/// <summary>
		/// Finds name ignoring case and returns the text after "name=" up to the next semicolon or
		/// the end, keeping its case, or "" if absent; e.g. "Data Source=srv1;Database=Shop" with
		/// "database" gives "Shop".
		/// </summary>
		public static string GetDatabasePart(string connection, string name)
		{
			string key = name.ToUpper() + "=";
			string part = connection;
			int index = part.ToUpper().IndexOf(key);
			if(index >= 0)
			{
				part = part.Substring(index + key.Length);
				index = part.IndexOf(";");
				if ( index >= 0 )
					part = part.Substring( 0, index );
			}
			else
				part = "";

			return part;
		}

		/// <summary>
		/// Compares each login in syslogins with userID ignoring case and stops at the first match;
		/// connection and query errors reach the caller.
		/// </summary>
		public static bool UserExists(string dbserver, string userID)
		{
			bool exists = false;

			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(string.Format("server={0};database=master;Trusted_Connection=Yes", dbserver));
				SqlCommand command = new SqlCommand("select name from syslogins where not name is null", conn);
				command.CommandType = System.Data.CommandType.Text;
				conn.Open();
				SqlDataReader reader = command.ExecuteReader();
				while ( reader.Read() )
				{
					if ( userID.ToLower().Equals( ((string)reader["name"]).ToLower() ) )
					{
						exists = true;
						break;
					}
				}
			}
			finally
			{
				conn.Close();
			}

			return exists;
		}

		public static void PopulateUserList(Control owner, string dbserver, ComboBox comboBox)
		{
			SqlConnection conn = new SqlConnection(string.Format("server={0};database=master;Trusted_Connection=Yes", dbserver));
			SqlCommand command = new SqlCommand("select name from syslogins where not name is null", conn);
			command.CommandType = System.Data.CommandType.Text;

			// Cleared before the query, so after a failure the list holds only names read before
			// the error, which is shown in a message box instead of thrown.
			comboBox.Items.Clear();

			try
			{
				conn.Open();
				SqlDataReader reader = command.ExecuteReader();

				while ( reader.Read() )
					comboBox.Items.Add(reader["name"] as string);
			}
			catch(Exception exc)
			{
				ApplicationInfo.ShowError(exc.Message);
			}
			finally
			{
				conn.Close();
			}


		}

		public static void PopulateDatabaseList(Control owner, string dbserver, ComboBox comboBox)
		{
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(string.Format("server={0};database=master;Trusted_Connection=Yes", dbserver));
				SqlCommand command = new SqlCommand("select name from sysdatabases", conn);
				command.CommandType = System.Data.CommandType.Text;

				comboBox.Items.Clear();
				// The owner shows a wait cursor while the query runs; both catch and finally set
				// it back.
				owner.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				conn.Open();
				SqlDataReader reader = command.ExecuteReader();
				while ( reader.Read() )
				{
					comboBox.Items.Add(reader["name"] as string);
				}
			}
			catch(Exception exc)
			{
				owner.Cursor = System.Windows.Forms.Cursors.Default;
				ApplicationInfo.ShowError(exc.Message);
			}
			finally
			{
				if(conn != null && conn.State != System.Data.ConnectionState.Closed) conn.Close();
				owner.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Rebuilds a connection string from the four parts of the site's EPsConnection setting and
		/// reports whether it opens; any failure gives false.
		/// </summary>
		public static bool IsValidConnection(SiteBase siteBase)
		{
			string dbserver = GetDatabasePart(siteBase.Config["EPsConnection"], "Data Source");
			string database = GetDatabasePart(siteBase.Config["EPsConnection"], "Database");
			string dbUser = GetDatabasePart(siteBase.Config["EPsConnection"], "User Id");
			string dbPwd = GetDatabasePart(siteBase.Config["EPsConnection"], "Password");

			string connStr = SetupConfiguration.CreateConnectionString(dbserver, database, dbUser, dbPwd);

			try
			{
				TestConnection(connStr);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static void TestConnection(SetupConfiguration config)
		{
			string connStr = SetupConfiguration.CreateConnectionString(
				config.ConnectionServer, config.ConnectionServerPort, config.ConnectionDatabase, 
				config.ConnectionUserId, 
				config.ConnectionPassword);

			TestConnection(connStr);
		}

		public static void TestConnection(string connection)
		{
			SqlConnection conn = null;
		
			try
			{
				// pooling=false makes the open create a new physical connection, so the test
				// reflects the current server and credentials rather than a pooled connection.
				conn = new SqlConnection(connection + "pooling=false;");
				conn.Open();
			}
			catch(Exception exc)
			{
				// Failures are reworded: a trusted-connection error gets a hint about the server's
				// authentication mode, login error 18456 becomes "Incorrect password", other SQL
				// errors are joined into one message with carriage returns made spaces, and
				// non-SQL exceptions are rethrown.
				if(exc.Message.EndsWith("Not associated with a trusted SQL Server connection."))
				{
					string extra = " (Make sure the authentication settings are not set to \"Windows only\")";
					throw new Exception(exc.Message + extra, exc);
				}
				else
				{
					if(exc is SqlException)
					{
						SqlException sqlExc = (exc as SqlException);

						if(sqlExc.Number == DbErrorLoginFailed)
							throw new Exception("Incorrect password", sqlExc);

						string errorStr = string.Empty;

						foreach(SqlError error in sqlExc.Errors)
							errorStr += error.Message.Replace("\r", " ");

						throw new Exception(errorStr);
					}
					else
					{
						throw exc;
					}
				}
			}
			finally
			{
				if(conn != null && conn.State != System.Data.ConnectionState.Closed) conn.Close();
			}
		}

		public static void SetupDatabaseUser(SetupConfiguration config)
		{
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(string.Format("server={0};database=master;Trusted_Connection=Yes", config.ConnectionServer));

				// Doubling ']' keeps a name such as "a]b" inside the brackets as [a]]b]; login and
				// password go in as parameters, not as SQL text.
				string cmdStr = string.Format(
					"USE [{0}];", 
					(config.ConnectionDatabase ?? string.Empty).Replace("]", "]]")
					);

				// A login is added only when CreateNewUser is set and no login of that name
				// exists; UserExists uses a second connection for that check. Either way the login
				// is then mapped into the database and made db_owner.
				if(config.CreateNewUser && !UserExists(config.ConnectionServer, config.ConnectionUserId) ) 
					cmdStr += "EXEC sp_addlogin @loginame = @login,@passwd = @password,@deflanguage = @@language;";

				cmdStr += "EXEC sp_grantdbaccess @loginame=@login,@name_in_db=@login;EXEC sp_addrolemember @rolename = 'db_owner' ,@membername=@login";

				SqlCommand command = new SqlCommand(
					cmdStr, conn);
				command.CommandType = System.Data.CommandType.Text;
				command.Parameters.AddWithValue("@login", config.ConnectionUserId ?? string.Empty);
				command.Parameters.AddWithValue("@password", config.ConnectionPassword ?? string.Empty);
				conn.Open();
				command.ExecuteNonQuery();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message, exc);
			}
			finally
			{
				if(conn != null && conn.State != System.Data.ConnectionState.Closed) conn.Close();
			}
		}

		public static void CreateDatabase(SetupConfiguration config)
		{
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(
					
						string.Format("server={0};database=master;Trusted_Connection=Yes", config.ConnectionServer));
				// The name is escaped into CREATE DATABASE, while sp_dboption receives it through
				// @dbname in the same batch, after the database exists.
				SqlCommand command = new SqlCommand(

				string.Format("CREATE DATABASE [{0}];EXEC sp_dboption @dbname, 'select into/bulkcopy', 'TRUE'",
					(config.ConnectionDatabase ?? string.Empty).Replace("]", "]]")), conn);
				command.CommandType = System.Data.CommandType.Text;
				command.Parameters.AddWithValue("@dbname", config.ConnectionDatabase ?? string.Empty);
				conn.Open();
				command.ExecuteNonQuery();
			}
			catch(Exception exc)
			{
				throw exc;
			}
			finally
			{
				if(conn != null && conn.State != System.Data.ConnectionState.Closed) conn.Close();
			}
		}

		public static bool DatabaseExists(SetupConfiguration config)
		{
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(
					string.Format("server={0};database=master;Trusted_Connection=Yes", config.ConnectionServer));
				SqlCommand command = new SqlCommand(
					"select name from sysdatabases", conn);
				command.CommandType = System.Data.CommandType.Text;
				conn.Open();
				SqlDataReader reader = command.ExecuteReader();
				while ( reader.Read() )
				{
					// The comparison ignores case; returning inside the loop still runs the
					// finally that closes the connection.
					if((reader["name"] as string).ToLower() == config.ConnectionDatabase.ToLower())
						return true;
				}
			}
			finally
			{
				if(conn != null && conn.State != System.Data.ConnectionState.Closed) conn.Close();
			}
			return false;
		}

		public static string GenerateDatabaseNameFromString(string baseString)
		{
			// Removes every character outside ASCII letters and digits and prefixes "db", e.g. "My
			// Site-1" gives "dbMySite1" and "" gives "db".
			Regex regex = new Regex( "[^a-zA-Z0-9]" );
			baseString = regex.Replace(baseString, "");
			return "db" + baseString;
		}

		public static void DropDatabaseAndLogin(SiteBase siteBase)
		{
			// Errors are shown in a message box and not passed on to the caller.
			try
			{
				string dbserver = GetDatabasePart(siteBase.Config["EPsConnection"], "Data Source");
				string database = GetDatabasePart(siteBase.Config["EPsConnection"], "Database");
				string dbUser = GetDatabasePart(siteBase.Config["EPsConnection"], "User Id");
				string dbConnectStr = SetupConfiguration.CreateTrustedConnectionString(dbserver, "master",
					dbUser, GetDatabasePart(siteBase.Config["EPsConnection"], "Password"));
				SqlConnection conn = new SqlConnection(dbConnectStr);

				DropDatabaseAndLogin(conn, database, dbUser);
			} 
			catch(Exception exc)
			{
				ApplicationInfo.ShowError(exc.Message);
			}
		}

		public static void DropDatabaseAndLogin(SqlConnection conn, string databaseName, string databaseUserName)
		{
			// Open sessions of the login are found with sp_who and killed before the drop, with a
			// one-second pause after any kill.
			System.Collections.ArrayList spidList = new System.Collections.ArrayList();
			try
			{
				if(conn.State != System.Data.ConnectionState.Open) conn.Open();

				SqlCommand command = new SqlCommand("sp_who", conn);
				command.CommandType = System.Data.CommandType.StoredProcedure;
				SqlDataReader reader = command.ExecuteReader();
				while ( reader.Read() )
				{
					string loginName = System.Convert.ToString(reader["loginame"]);
					int spid = System.Convert.ToInt32(reader["spid"]);
					if(string.Compare(databaseUserName, loginName, true) == 0)
						spidList.Add(spid);
				}
				// The reader must close before KILL runs on the same connection, since a
				// SqlConnection without MARS allows one open reader.
				reader.Close();
				foreach(int spid in spidList)
				{
					command = new SqlCommand("KILL " + spid.ToString(), conn);
					command.CommandType = System.Data.CommandType.Text;
					command.ExecuteNonQuery();
				}

				if(spidList.Count > 0)
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));

				// Drops the database if it exists, then, only if that raised no error, drops the
				// login unless it is absent or named 'sa'.
				command = new SqlCommand(
					string.Format(@"
IF EXISTS(select * from sysdatabases where name=@dbname)
	DROP DATABASE [{0}]
IF @@ERROR=0 AND EXISTS(SELECT * FROM syslogins WHERE loginname=@login) AND NOT @login='sa'
	EXEC sp_droplogin @login
", (databaseName ?? string.Empty).Replace("]", "]]")), conn);
				command.CommandType = System.Data.CommandType.Text;
				command.Parameters.AddWithValue("@dbname", databaseName ?? string.Empty);
				command.Parameters.AddWithValue("@login", databaseUserName ?? string.Empty);
				command.ExecuteNonQuery();
			}
			catch(SqlException sqlexc)
			{
				// A SqlException numbered 15175 is ignored; any other is rethrown.
				if(sqlexc.Number != 15175)
					throw sqlexc;
			}
			finally
			{
				// Closes the connection passed in, even though the caller created it.
				if(conn.State != System.Data.ConnectionState.Closed) conn.Close();
			}
		}
	}
}
