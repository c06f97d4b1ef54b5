/*
 * Declares read-only access to a SqlConnection and its SqlTransaction.
 */
namespace EPiServer.Install
{
	using System.Data.SqlClient;

	internal interface IDatabaseInstaller
	{
		SqlConnection GlobalConn
		{
			get;
		}

		SqlTransaction GlobalTran
		{
			get;
		}
	}
}
