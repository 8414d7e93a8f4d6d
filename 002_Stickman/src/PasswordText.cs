using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts a text with a password (AES, the key derived from the password and the salt given to
/// the constructor, which also serves as the vector). The same text, password and salt always give
/// the same bytes, so License can compare what it stored with what it computes. KeyManager keeps its
/// function key files with EncryptBytes and reads them with DecryptBytes.
/// </summary>
public class PasswordText
{
	private byte[] m_salt;

	public PasswordText(byte[] salt)
	{
		m_salt = salt;
	}

	public byte[] Encrypt(string text, string password)
	{
		return EncryptBytes(Encoding.UTF8.GetBytes(text), password);
	}

	public byte[] EncryptBytes(byte[] data, string password)
	{
		return Transform(data, password, true);
	}

	/// <summary>
	/// Undoes EncryptBytes with the same password; the seed stored beside the data in a key file
	/// plays no part in this cipher. Wrong password or data throw a CryptographicException.
	/// </summary>
	public byte[] DecryptBytes(byte[] data, int seed, string password)
	{
		return Transform(data, password, false);
	}

	private byte[] Transform(byte[] data, string password, bool encrypt)
	{
		Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(password, m_salt, 1000);
		using (Rijndael aes = Rijndael.Create())
		{
			aes.Key = keyBytes.GetBytes(32);
			aes.IV = m_salt;
			using (MemoryStream result = new MemoryStream())
			{
				using (CryptoStream crypt = new CryptoStream(result, encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor(), CryptoStreamMode.Write))
					crypt.Write(data, 0, data.Length);
				return result.ToArray();
			}
		}
	}
}
