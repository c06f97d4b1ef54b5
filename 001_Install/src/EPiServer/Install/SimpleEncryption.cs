using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace EPiServer.Install
{
	/// <summary>
	/// Symmetric TripleDES encryption of text values.
	/// </summary>
	public class SimpleEncryption 
	{
		internal static String	EncryptRequestPrefix	= "~#~";
		internal static String	EncryptedPrefix	= "~%~";

		internal TripleDESCryptoServiceProvider TripleDes;

		/// <summary>
		/// Creates the provider and derives its key from the initializer.
		/// </summary>
		/// <param name="initializer">initializer ends up being passphrase for symmetric key</param>
		public SimpleEncryption(String initializer) 
		{
			TripleDes	= new TripleDESCryptoServiceProvider();
			TripleDes.IV	= new byte[8];
			SetKeyFromPassword( initializer );
		}


		/// <summary>
		/// Encrypts the specified plain text using key and initializer
		/// </summary>
		/// <param name="key">key to encrypt the plainText with</param>
		/// <param name="plainText">text to encrypt</param>
		/// <returns>encrypted plainText string (Base64 encoded)</returns>
		public string Encrypt(string key, string plainText) 
		{
			SetIvFromKey(key);
			
			MemoryStream	ms	= new MemoryStream(plainText.Length*2);	// memory stream will be dynamically expanded if needed
			CryptoStream	cs	= new CryptoStream(ms, TripleDes.CreateEncryptor(), CryptoStreamMode.Write);

			byte[]			plainBytes	= Encoding.UTF8.GetBytes(plainText);

			cs.Write(plainBytes,0,plainBytes.Length);
			cs.FlushFinalBlock();		// make sure all full blocks are written to the stream
	  
			byte[]			cryptBytes	= new byte[ms.Length];
			ms.Position	= 0;
			ms.Read(cryptBytes,0,(int)ms.Length);						// read all the data off the encrypted stream (not using a loop here...)
			cs.Close();

			return Convert.ToBase64String(cryptBytes);
		}

		/// <summary>
		/// Decrypts the specified encrypted text using key and initializer
		/// </summary>
		/// <param name="key">key to decrypt the encrypted text with</param>
		/// <param name="encryptedText">encrypted text</param>
		/// <returns>decrypted text</returns>
		public string Decrypt(string key, string encryptedText)
		{
			SetIvFromKey(key);

			MemoryStream	ms = new MemoryStream(encryptedText.Length*2);		// memory stream will be dynamically expanded if needed
			CryptoStream	cs = new CryptoStream(ms, TripleDes.CreateDecryptor(), CryptoStreamMode.Write);

			byte[]			cryptBytes	= Convert.FromBase64String(encryptedText);

			cs.Write(cryptBytes, 0, cryptBytes.Length);
			cs.FlushFinalBlock();								// make sure all full blocks are written to the stream

			byte[]			plainBytes	= new byte[ms.Length];
			ms.Position	= 0;
			ms.Read(plainBytes, 0, (int)ms.Length);				// read all the data off the encrypted stream (not using a loop here...)
			cs.Close();
			
			return Encoding.UTF8.GetString(plainBytes);
		}


		/// <summary>
		/// Check if string passed in starts with the encrypted prefix
		/// Intended for use with field value that are stored encrypted..
		/// </summary>
		/// <param name="val">string to check for encryption</param>
		/// <returns>true if val starts with the encrypted prefix</returns>
		public bool IsEncrypted(string val) 
		{
			return val.StartsWith(EncryptedPrefix);
		}

		/// <summary>
		/// Check if string passed in starts with the encrypt-request prefix
		/// Intended for use when storing field that encrypt needs to take place
		/// </summary>
		/// <param name="val">string to check for encrypt-request</param>
		/// <returns>true if val starts with the encrypt-request prefix</returns>
		public bool IsEncryptRequest(string val) 
		{
			return val.StartsWith(EncryptRequestPrefix);
		}

		/// <summary>
		/// Convert encrypted or clear text to clear, using key if needed
		/// Intended to for use with field values that may be encrypted..
		/// But if the val doesn't contain the encrypted prefix, just returns val
		/// </summary>
		/// <param name="key">key to decrypt</param>
		/// <param name="val">string to decrypt if needed, just returned if not encrypted</param>
		/// <returns>decrypted string</returns>
		public String ClearText(string key, string val) 
		{
			if ( IsEncryptRequest(val) )
				return val.Substring(EncryptRequestPrefix.Length);	// remove prefix, return as is
			else
				return (IsEncrypted(val))? Decrypt(key, val.Substring(EncryptedPrefix.Length)) : val;
		}

		/// <summary>
		/// Encrypt passed string and prepend the encrypted prefix
		/// Intended for use when storing field values
		/// </summary>
		/// <param name="key">key to encrypt with</param>
		/// <param name="val">string to encrypt</param>
		/// <returns>encrypted string prepended with encryption prefix</returns>
		public String EncryptedText(string key, string val) 
		{
			return EncryptedPrefix + Encrypt(key, val);
		}


		internal void SetIvFromKey(string key) 
		{
			byte[]	utf8String		= Encoding.UTF8.GetBytes(key);
			byte[]	md5String		= new MD5CryptoServiceProvider().ComputeHash(utf8String);

			int		len				= md5String.Length;
			byte[]	destArray		= new byte[8];
	
			for (int x=0; x<8; x++)
				destArray[x]		= (x<len) ? md5String[x] : (byte)x;

			TripleDes.IV		= destArray;
		}

		internal void SetKeyFromPassword(string pass) 
		{
			PasswordDeriveBytes	p	= new PasswordDeriveBytes(pass, new byte[0]);
			try
			{
				TripleDes.Key		= p.CryptDeriveKey("TripleDES", "MD5", 16*8, new byte[8] );
			}
			catch (NotSupportedException)
			{
				// Runtimes without CryptoAPI (Mono) lack CryptDeriveKey: derive the same key as
				// CryptoAPI does for 3DES from an MD5 hash, the MD5 of the hash XOR-ed into 64 bytes of 0x36.
				byte[]	hash		= new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(pass));
				byte[]	buffer		= new byte[64];
				for (int x=0; x<64; x++)
					buffer[x]		= (byte)(0x36 ^ (x<hash.Length ? hash[x] : 0));
				TripleDes.Key		= new MD5CryptoServiceProvider().ComputeHash(buffer);
			}
		}
	}
}
