/*
 * Splits a T-SQL script into batches at lines that hold only GO, ignoring case and surrounding
 * spaces. Blank lines and lines ending in "-- IGNORE" are dropped.
 */
using System;
using System.IO;
using System.Text;

namespace EPiServer.Install
{
	/// <summary>
	/// Helper class to read TSQL scripts
	/// </summary>
	internal class SqlTextReader : TextReader
	{
		private StreamReader _reader;

		public SqlTextReader(Stream stream)
		{
			_reader = new StreamReader(stream);
			// Rewinds to the start of the stream, so the stream must be seekable.
			stream.Position = 0;
		}

		/// <summary>
		/// Repeated GO lines produce no empty batches. The method returns null only when no further
		/// text remains.
		/// </summary>
		public string ReadSql()
		{
			string line = null;
			StringBuilder sql = new StringBuilder();

			while ((line = _reader.ReadLine()) != null)	
			{
				if (string.Compare(line.Trim(),"GO",true) == 0)
				{
					if (sql.Length > 0)
						break;
					else
						continue;
				}

				if (line.Trim().Length == 0)
					continue;
				
				if (line.EndsWith("-- IGNORE"))
					continue;		
						
				sql.AppendFormat("{0}\n", line);
			}

			if (sql.Length == 0)
				return null;

			return sql.ToString();
		}
	}
}
