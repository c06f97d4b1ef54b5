using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads text content from a stream, joining its lines.
/// </summary>
internal class ContentLineReader : TextReader
{
	internal StreamReader Reader = null;
	public ContentLineReader(Stream stream)
	{
		Reader = new StreamReader(stream);
		stream.Position = 0;
	}


	/// <summary>
	/// Reads the next block of text.
	/// * stops at a quit line once some text has been read
	///   (a quit line before any text is ignored)
	/// * skips empty lines and lines ending with the skip marker
	/// * joins the remaining lines, each followed by a space
	/// </summary>
	/// <returns>the joined text, or null if nothing was read</returns>
	public string ReadContent()
	{
		string line = null;
		StringBuilder str = new StringBuilder();
		while((line = Reader.ReadLine()) != null)
		{
			if(string.Compare(line.Trim(), "/quit", true) == 0)
			{
				if(str.Length > 0)
					break;
			}
			else
			{
				if(line.Trim().Length == 0)
					// skip empty lines
					continue;
                
				if(line.EndsWith("\\\\"))
				{
					// skip lines ending with the skip marker
					continue;
				}

				str.AppendFormat("{0} ", line);
			}
		}
		if(str.Length == 0)
			return null;
		return str.ToString();
	}
}
