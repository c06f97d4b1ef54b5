/*
 * Runs its child installers inside one serializable SQL Server transaction, which they can reach
 * through the ISqlContext properties. Install opens the connection, begins a named transaction and
 * runs the base installers. Commit and Rollback finish that transaction after their own base
 * calls, and both close the connection if it is still open.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Data.SqlClient;

internal class SqlTransactionInstaller : Installer, ISqlContext
{	
	internal SqlConnection Connection;
	internal SqlTransaction Transaction;

	public SqlTransactionInstaller(string connectionString)
	{
		this.Connection = new SqlConnection(connectionString);
	}

	public SqlConnection GlobalConn
	{
		get{return Connection;}
	}

	public SqlTransaction GlobalTran
	{
		get{return Transaction;}
	}

	public override void Install(System.Collections.IDictionary savedState) 
	{
		Context.LogMessage(StringDecoder.DecodeString("ᒸᓙᓎᓗᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ"));

		try
		{
			Connection.Open();
			Context.LogMessage(StringDecoder.DecodeString("ᒼᓝᓊᓛᓝᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓝᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗ"));
			// The transaction begins before base.Install, so child installers run inside it.
			// Rollback later uses the same name.
			Transaction = Connection.BeginTransaction(System.Data.IsolationLevel.Serializable, StringDecoder.DecodeString("ᒽᓛᓊᓗᓜᓊᓌᓝᓎᓍᒭᓊᓝᓊᓋᓊᓜᓎᒲᓗᓜᓝᓊᓕᓕᓎᓛ"));
			base.Install (savedState);
		}
		catch (SqlException sqlEx)
		{
			// SqlException is caught first to give connection and SQL errors their own message.
			// Both handlers keep the original exception as the inner exception.
			throw new Exception(StringDecoder.DecodeString("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓌᓘᓗᓗᓎᓌᓝᒉᓝᓘᒉᒼᒺᒵᒉᓍᓊᓝᓊᓋᓊᓜᓎᒣᒉ") + sqlEx.Message, sqlEx);
		}
		catch (Exception ex)
		{
			throw new Exception(StringDecoder.DecodeString("ᒲᓗᓜᓝᓊᓕᓕᓊᓝᓒᓘᓗᒉᓏᓊᓒᓕᓎᓍᒣᒉ") + ex.Message, ex);
		}
	}

	public override void Commit(IDictionary savedState)
	{
		base.Commit (savedState);
		// Transaction stays null if Install failed before BeginTransaction or never ran, so in
		// that case Commit only logs.
		if(Transaction != null)
		{
			Context.LogMessage(StringDecoder.DecodeString("ᒬᓘᓖᓖᓒᓝᓝᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓝᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗ"));
			Transaction.Commit();
		}
		else
			Context.LogMessage(StringDecoder.DecodeString("ᒷᓘᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓝᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒉᓝᓘᒉᓌᓘᓖᓖᓒᓝ"));
		
		// The connection is closed only when it is not already closed, so Commit or Rollback can
		// run after a failed Open.
		if(Connection.State != System.Data.ConnectionState.Closed)
		{
			Context.LogMessage(StringDecoder.DecodeString("ᒬᓕᓘᓜᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ"));
			Connection.Close();
		}
		else
			Context.LogMessage(StringDecoder.DecodeString("ᒭᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗᒉᓊᓕᓛᓎᓊᓍᓢᒉᓌᓕᓘᓜᓎᓍ"));
	}

	public override void Rollback(IDictionary savedState) 
	{
		base.Rollback (savedState);
		
		if(Transaction != null)
		{
			Context.LogMessage(StringDecoder.DecodeString("ᒻᓘᓕᓕᓒᓗᓐᒉᓋᓊᓌᓔᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓝᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗ"));
			Transaction.Rollback(StringDecoder.DecodeString("ᒽᓛᓊᓗᓜᓊᓌᓝᓎᓍᒭᓊᓝᓊᓋᓊᓜᓎᒲᓗᓜᓝᓊᓕᓕᓎᓛ"));
		}
		else
			Context.LogMessage(StringDecoder.DecodeString("ᒷᓘᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓝᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒉᓝᓘᒉᓛᓘᓕᓕᓋᓊᓌᓔ"));
		
		if(Connection.State != System.Data.ConnectionState.Closed)
		{
			Context.LogMessage(StringDecoder.DecodeString("ᒬᓕᓘᓜᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ"));
			Connection.Close();
		}
		else
			Context.LogMessage(StringDecoder.DecodeString("ᒭᓊᓝᓊᓋᓊᓜᓎᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗᒉᓊᓕᓛᓎᓊᓍᓢᒉᓌᓕᓘᓜᓎᓍ"));
	}
}
