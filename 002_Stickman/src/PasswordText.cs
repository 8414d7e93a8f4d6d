using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts a text with a password (AES, the key derived from the password and the salt given to
/// the constructor, which also serves as the vector). The same text, password and salt always give
/// the same bytes, so License can compare what it stored with what it computes.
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
		Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(password, m_salt, 1000);
		using (Rijndael aes = Rijndael.Create())
		{
			aes.Key = keyBytes.GetBytes(32);
			aes.IV = m_salt;
			using (MemoryStream result = new MemoryStream())
			{
				using (CryptoStream crypt = new CryptoStream(result, aes.CreateEncryptor(), CryptoStreamMode.Write))
				{
					byte[] data = Encoding.UTF8.GetBytes(text);
					crypt.Write(data, 0, data.Length);
				}
				return result.ToArray();
			}
		}
	}
}
