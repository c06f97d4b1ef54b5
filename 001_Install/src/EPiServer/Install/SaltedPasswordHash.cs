using System;
using System.Security.Cryptography;
using System.Text;

namespace EPiServer.Install
{
	/// <summary>
	/// SaltedPasswordHash is responsible for storing salted hashes of passwords.
	/// </summary>
	public sealed class SaltedPasswordHash
	{
		internal byte[] SaltBytes;
		internal byte[] HashBytes;

		/// <summary>
		/// The salt that was used to create this hash.
		/// </summary>
		public byte[] Salt { get { return SaltBytes; } }
		/// <summary>
		/// The salted password hash.
		/// </summary>
		public byte[] Hash { get { return HashBytes; } }

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		public SaltedPasswordHash()
		{}

		/// <summary>
		/// Initializes the instance with the provided salt and hash.
		/// </summary>
		/// <param name="salt">The salt used to create this hash.</param>
		/// <param name="hash">The salted hash generated using this <see cref="SaltedPasswordHash.Salt"/>.</param>
		public SaltedPasswordHash(byte[] salt, byte[] hash)
		{
			SaltBytes = salt;
			HashBytes = hash;
		}

		/// <summary>
		/// Generates a new salt and hash of the provided password.
		/// </summary>
		/// <param name="password"></param>
		public void GenerateSaltAndHash(string password)
		{
			if(password == null || password.Length == 0)
				throw new ArgumentException("Can't create salted hash for empty password.", password);

			SaltBytes = new byte[30];
			new RNGCryptoServiceProvider().GetBytes(SaltBytes);

			HashBytes = ComputeSaltedHash(SaltBytes, password);
		}

		internal static byte[] ComputeSaltedHash(byte[] salt, string password)
		{
			byte[] plainText	= Encoding.UTF8.GetBytes(password);

			byte[] salted	= new byte[salt.Length + plainText.Length];

			Array.Copy(salt, 0, salted, 0, salt.Length);
			Array.Copy(plainText, 0, salted, salt.Length, plainText.Length);

			SHA1 algorithm	= new SHA1CryptoServiceProvider();

			return algorithm.ComputeHash(salted);
		}
	}
}
