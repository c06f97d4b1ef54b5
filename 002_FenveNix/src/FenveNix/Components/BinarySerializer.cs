/*
 * Saves an InstallPackage to a file with BinaryFormatter and reads one back; FileMode.Create
 * overwrites an existing file.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EPiServer.Install;

namespace FenveNix.Components
{
	public class BinarySerializer
	{
		public BinarySerializer()
		{
		}

		public void SerializePackage(InstallPackage package, string path)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream stream = new FileStream(path, FileMode.Create);
			formatter.Serialize(stream, package);
			stream.Close();
		}

		public static InstallPackage DeserializePackage(string path)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream stream = new FileStream(path, FileMode.Open);
			// The as cast yields null when the file holds an object of another type instead of an
			// InstallPackage.
			InstallPackage package = formatter.Deserialize(stream) as InstallPackage;
			stream.Close();

			return package;
		}
	}
}
