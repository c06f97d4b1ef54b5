/*
 * Holds one SQL connection and one serializable transaction around its child installers, which
 * reach them through GlobalConn and GlobalTran. Install opens both before running the children.
 * Commit and Rollback first let the children finish, then commit or roll back and close the
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace EPiServer.Install
{
	internal class TransactedDatabaseInstaller : System.Configuration.Install.Installer, IDatabaseInstaller
	{
		SqlConnection _conn;
		SqlTransaction _tran;

		public TransactedDatabaseInstaller(string connectionString)
		{
			this._conn = new SqlConnection(connectionString);
		}

		public SqlConnection GlobalConn
		{
			get { return _conn; }
		}

		public SqlTransaction GlobalTran
		{
			get { return _tran; }
		}

		public override void Install(System.Collections.IDictionary savedState)
		{
			Context.LogMessage("Opening database connection");
			try
			{
				_conn.Open();

				Context.LogMessage("Starting database transaction");
				_tran = _conn.BeginTransaction(IsolationLevel.Serializable, "TransactedDatabaseInstaller");
				
				// Runs the child installers inside the transaction that was just opened.
				base.Install(savedState);
			}
			catch (SqlException e)
			{
				throw new Exception("Failed to connect to SQL database: " + e.Message, e);
			}
			catch (Exception e)
			{
				throw new Exception("Installation failed: " + e.Message, e);
			}
		}
		
		public override void Commit(System.Collections.IDictionary savedState)
		{
			base.Commit (savedState);

			// _tran is null when Install failed before BeginTransaction, for example when the
			// connection could not be opened.
			if (this._tran != null)
			{
				Context.LogMessage("Committing database transaction");
				this._tran.Commit();
			}
			else
				Context.LogMessage("No database transaction to commit");

			// Be nice to DB server and close the connection
			if (this._conn.State != System.Data.ConnectionState.Closed)
			{
				Context.LogMessage("Closing database connection");
				this._conn.Close();
			}
			else
				Context.LogMessage("Database connection already closed");
		}

		public override void Rollback(System.Collections.IDictionary savedState)
		{
			base.Rollback (savedState);

			if (this._tran != null)
			{
				Context.LogMessage("Rolling back database transaction");
				// Uses the same transaction name that BeginTransaction was given in Install.
				this._tran.Rollback("TransactedDatabaseInstaller");
			}
			else
				Context.LogMessage("No database transaction to rollback");

			// Be nice to DB server and close the connection
			if (this._conn.State != System.Data.ConnectionState.Closed)
			{
				Context.LogMessage("Closing database connection");
				this._conn.Close();
			}
			else
				Context.LogMessage("Database connection already closed");
		}
	}
}
