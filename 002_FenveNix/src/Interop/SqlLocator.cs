/*
 * Lists SQL Servers by asking ODBC's SQL Server driver through SQLBrowseConnect. The code
 * allocates an environment, sets ODBC 3 behaviour, allocates a connection, and sends only the
 * driver keyword. The driver replies with the attributes it still needs, and the server names are
 * read from the braces of the SERVER attribute. Any failure along the way gives an empty array,
 * and the finally block frees whichever handles were allocated.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace EPiServerInstaller.Interop
{
	/// <summary>
	/// Finds the SQL Servers on the network, as ODBC's SQL Server driver lists them.
	/// </summary>
	public class SqlLocator
	{
		private const short SQL_HANDLE_ENV = 1;
		private const short SQL_HANDLE_DBC = 2;
		private const int SQL_ATTR_ODBC_VERSION = 200;
		private const int SQL_OV_ODBC3 = 3;
		private const short SQL_NEED_DATA = 99;

		[DllImport("odbc32.dll")]
		private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

		[DllImport("odbc32.dll")]
		private static extern short SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength);

		[DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
		private static extern short SQLBrowseConnect(IntPtr connectionHandle, StringBuilder inConnection, short inConnectionLength, StringBuilder outConnection, short outConnectionLength, out short outConnectionLengthNeeded);

		[DllImport("odbc32.dll")]
		private static extern short SQLFreeHandle(short handleType, IntPtr handle);

		/// <summary>
		/// The server names, none when ODBC or its SQL Server driver is missing.
		/// </summary>
		public static string[] GetServers()
		{
			IntPtr environment = IntPtr.Zero;
			IntPtr connection = IntPtr.Zero;
			try
			{
				// Negative ODBC return codes are errors, while success-with-info passes. ODBC
				// requires the version attribute to be set before a connection handle is allocated
				// from the environment, hence this order.
				if (SQLAllocHandle(SQL_HANDLE_ENV, IntPtr.Zero, out environment) < 0
					|| SQLSetEnvAttr(environment, SQL_ATTR_ODBC_VERSION, new IntPtr(SQL_OV_ODBC3), 0) < 0
					|| SQLAllocHandle(SQL_HANDLE_DBC, environment, out connection) < 0)
					return new string[0];
				StringBuilder request = new StringBuilder("DRIVER=SQL Server");
				StringBuilder answer = new StringBuilder(4096);
				short needed;
				// SQL_NEED_DATA means the driver wants more attributes and its answer lists them;
				// any other result, success included, yields no names.
				if (SQLBrowseConnect(connection, request, (short)request.Length, answer, (short)answer.Capacity, out needed) != SQL_NEED_DATA)
					return new string[0];
				// The answer reads "SERVER:Server={a,b,c};UID:Login ID=?;...".
				string text = answer.ToString();
				// Example: for "SERVER:Server={A,B};UID:Login ID=?", start is 0 and end is the
				// index of '}'. Adding the 15-character prefix length leaves "A,B", which splits
				// into A and B. Empty braces give no names.
				int start = text.IndexOf("SERVER:Server={", StringComparison.OrdinalIgnoreCase);
				// The '}' is searched only when the prefix was found. A missing prefix or a
				// missing closing brace both leave end at -1.
				int end = start < 0 ? -1 : text.IndexOf('}', start);
				if (end < 0)
					return new string[0];
				start += "SERVER:Server={".Length;
				return text.Substring(start, end - start).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			}
			catch (DllNotFoundException)
			{
				return new string[0];
			}
			catch (EntryPointNotFoundException)
			{
				return new string[0];
			}
			finally
			{
				// Child handles are freed before their parent: the connection before the
				// environment. Only handles that were actually allocated, meaning non-zero, are
				// passed.
				try
				{
					if (connection != IntPtr.Zero)
						SQLFreeHandle(SQL_HANDLE_DBC, connection);
					if (environment != IntPtr.Zero)
						SQLFreeHandle(SQL_HANDLE_ENV, environment);
				}
				catch (DllNotFoundException)
				{
				}
			}
		}
	}
}
