/*
 * IsValidName accepts only ASCII letters, digits and underscores; an empty string also passes,
 * since nothing in it matches.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using EPiServer.Install;

namespace FenveNix.Components
{
	public class Common
	{
		public static bool IsValidName(string dbName)
		{
			Regex regex = new Regex( "[^_a-zA-Z0-9]" );
			return !regex.IsMatch(dbName);
		}
	}
}
