// Stand-in for the maker's Win32 helper library: the CRC-32 of a file.
using System.IO;

namespace ElektroPost.Win32
{
	/// <summary>
	/// Computes the CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320) of a file.
	/// </summary>
	public static class Crc32
	{
		private static readonly uint[] Table = CreateTable();

		private static uint[] CreateTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		/// <summary>
		/// Returns the CRC-32 of the file's content as a non-negative number.
		/// </summary>
		public static long Compute(FileInfo file)
		{
			uint crc = 0xFFFFFFFF;
			byte[] buffer = new byte[65536];
			using (FileStream stream = file.OpenRead())
			{
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
					for (int i = 0; i < read; i++)
						crc = Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ 0xFFFFFFFF;
		}
	}
}
