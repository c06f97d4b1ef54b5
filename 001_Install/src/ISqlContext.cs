/*
 * Gives callers a shared SQL connection and its transaction.
 */
using System.Data.SqlClient;

internal interface ISqlContext
{
	SqlConnection GlobalConn { get; }
	SqlTransaction GlobalTran { get; }
}
