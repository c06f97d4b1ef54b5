using System;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Text;

namespace EPiServer.Install
{
	/// <summary>
	/// Runs one SQL script inside the parent's shared connection and transaction, so the parent
	/// must implement IDatabaseInstaller.
	/// </summary>
	internal class DatabaseInstaller : System.Configuration.Install.Installer, IDatabaseInstaller
	{
		private string _sqlFile;
		private XmlDocument _xmlQuery;

		public DatabaseInstaller(string sqlFile)
		{
			_sqlFile = sqlFile;
		}

		public SqlConnection GlobalConn
		{
			get
			{
				return ((IDatabaseInstaller)Parent).GlobalConn;
			}
		}

		public SqlTransaction GlobalTran
		{
			get
			{
				return ((IDatabaseInstaller)Parent).GlobalTran;
			}
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			base.Install (savedState);

			// The script's leading "---" XML header holds validatingquery, prequery and postquery;
			// the script runs only when validatingquery returns 1.
			ParseXmlFromFile();

			if (!CheckConditions())
			{
				Context.LogMessage("Conditions not met, database script will not be executed");
				return;
			}
			else
			{
				// Execute any pre-ddl queries
				ExecuteNodeGroup("/settings/prequery");
			}

			Context.LogMessage(string.Format("Applying database script \"{0}\"", _sqlFile));
		
			SqlCommand sqlCommand = new SqlCommand(string.Empty, GlobalConn, GlobalTran);

			Stream s = File.Open(_sqlFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			SqlTextReader queries = new SqlTextReader(s);

			int execCount = 0;
			// Five minutes per batch, for long upgrade statements.
			sqlCommand.CommandTimeout = 300;

			try
			{
				string statement = string.Empty;
				while ((statement = queries.ReadSql()) != null)
				{
					sqlCommand.CommandText = statement;
					execCount++;

					try
					{
						sqlCommand.ExecuteNonQuery();
					}
					catch (SqlException e)
					{
						// Catch exceptions with class set to 15 (which means its a syntax error, such as encountering unsupported sql in newer versions)
						if (e.Class == 15)
						{
							// Catch I/O errors (170)
							if (e.Number == 170)
							{
								// And if the server version starts with "07.", ignore. Any other version will throw the exception.
								if (sqlCommand.Connection.ServerVersion.StartsWith("07."))
								{
                                    // Just log an ignorable I/O message, this is handled in the SQL scripts itself
                                    int lineEnd = statement.IndexOfAny(new char[] { '\n', '\r' });
                                    string querytoLog = lineEnd < 0 ? statement : statement.Substring(0, lineEnd);
                                    Context.LogMessage("Ignoring error for " + querytoLog + ", assuming SQL Server 2000 specific code");
								}
								else
									throw e;
							}
							else
								throw e;
						}
						else
							throw e;
					}
				}
			}
			finally
			{
				queries.Close();
				s.Close();

				Context.LogMessage(string.Format("{0} queries where executed against database",execCount));
			}

			// Execute any post-ddl queries
			ExecuteNodeGroup("/settings/postquery");
		}

 		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);
		}

		private bool CheckConditions()
		{
			bool ret = false;

			switch (ExecuteQueryFromNode("/settings/validatingquery"))
			{
				case 1:
					ret = true;
					break;

				case 0:
					ret = false;
					break;

				default:
					// Any value other than 0 or 1 stops the install, including Int32.MinValue from
					// a missing query.
					throw new Exception("Unknown result from validating query");
			}

			return ret;
		}

		internal void ExecuteNodeGroup(string nodeName)
		{
			XmlNodeList query = _xmlQuery.SelectNodes(nodeName);
			foreach (XmlNode node in query)
				ExecuteQueryFromNode(node);
		}

		internal void ParseXmlFromFile()
		{
			// Read in file as XML with a document root (to make the XmlDocument load it)
			StringBuilder sb = new StringBuilder(2000);
			Stream stream = File.Open(_sqlFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			StreamReader reader = new StreamReader(stream);
			bool haveXml = false;
			try
			{
				string line = string.Empty;

				// The XML block is the first run of "---" lines; reading stops at the first line
				// after it. If no such lines exist, LoadXml gets an empty string and throws.
				while ((line = reader.ReadLine()) != null)
					// Test to see if there is a line that starts with XML
					if (string.Compare(line, 0, "---", 0, 3) == 0)
					{
						// If so, append the line to the xmlblock string
						sb.Append(line.Substring(3));
						sb.Append('\n');
						haveXml = true;
					}
					else
						if (haveXml)
					{
						// Exit as soon as we start reading regular query
						break;
					}
			}
			finally
			{
				reader.Close();
				stream.Close();
			}

			_xmlQuery = new XmlDocument();
			_xmlQuery.PreserveWhitespace = true;
			_xmlQuery.LoadXml(sb.ToString());
		}

		internal int ExecuteQueryFromNode(string nodeName)
		{
			XmlNode node = _xmlQuery.SelectSingleNode(nodeName);
			return ExecuteQuery(nodeName, node == null ? null : node.InnerText);
		}

		internal int ExecuteQueryFromNode(XmlNode node)
		{
			return ExecuteQuery(node.Name, node.InnerText);
		}

		internal int ExecuteQuery(string nodeName, string query)
		{
			SqlDataReader sqlReader = null;
			SqlCommand sqlCommand = null;
			int ret = Int32.MinValue;
			string message = string.Empty;

			// Returns Int32.MinValue when there is no query text.
			if (query == null)
				return ret;

			// Replace installation parameters
			foreach (string param in Context.Parameters.Keys)
				query = query.Replace("{" + param + "}",Context.Parameters[param]);
		
			try
			{
				sqlCommand = new SqlCommand(query, GlobalConn, GlobalTran);
			
				// Execute the query as a reader to be able to catch the initial "message" and get the first row (as well as the optional message column in the resultset)
				sqlReader = sqlCommand.ExecuteReader();
				// The query must return at least one row, with an int in column 0 and a nullable
				// string in column 1.
				if (!sqlReader.Read())
					throw new Exception("DatabaseInstaller query " + nodeName + " from " + _sqlFile + " did not return any result");
				
				ret = sqlReader.GetInt32(0);
				if (!sqlReader.IsDBNull(1))
				{
					// Log the message returned in the second column (a little drastic, since it will make the whole installation stop later
					message = sqlReader.GetString(1);
					Context.LogMessage(message);
				}
			}
			finally
			{
				if (sqlReader != null)
					sqlReader.Close();
			}

			// If return data was windows error code -1, throw an exception to rollback install process
			if (ret == -1)
				throw new Exception(message);

			return ret;
		}
	}
}
