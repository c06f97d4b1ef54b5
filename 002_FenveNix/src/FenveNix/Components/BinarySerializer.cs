/*
 * Writes an install package to a file with BinaryFormatter and reads it back, with reading limited
 * by a nested binder to the package's own types.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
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
			// FileMode.Create replaces any existing file at path.
			using (FileStream stream = new FileStream(path, FileMode.Create))
				formatter.Serialize(stream, package);
		}

		public static InstallPackage DeserializePackage(string path)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new PackageBinder();
			using (FileStream stream = new FileStream(path, FileMode.Open))
				return formatter.Deserialize(stream) as InstallPackage;
		}

		/// <summary>
		/// Lets the formatter make only the types that a package holds.
		/// </summary>
		private class PackageBinder : SerializationBinder
		{
			private static readonly Type[] PackageTypes = { typeof(InstallPackage), typeof(InstallUnit), typeof(InstallUnit[]), typeof(Product), typeof(Product[]), typeof(InstallerType), typeof(Guid) };

			public override Type BindToType(string assemblyName, string typeName)
			{
				// Matches on full type name only, ignoring assemblyName; any other name throws and
				// ends deserialization.
				foreach (Type type in PackageTypes)
					if (type.FullName == typeName)
						return type;
				throw new SerializationException(string.Format("The type {0} is not part of an install package.", typeName));
			}
		}
	}
}
