/// <summary>
/// Reads the library's hidden string literals. They are passed through unchanged: nothing here
/// decodes them, and every caller that must match one passes the same call on the same literal.
/// </summary>
public static class StringDecoder
{
	/// <summary>
	/// Returns the literal as it is written.
	/// </summary>
	public static string DecodeString(string value)
	{
		return value;
	}
}
