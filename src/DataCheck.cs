using System;
using System.Security.Cryptography;

/// <summary>
/// Encrypts the save (and data bundles) with AES-256-CBC and appends an HMAC-SHA256 of the cipher
/// text, so a file from another key or a damaged file is refused: Out returns null.
/// </summary>
public class DataCheck
{
	private const int MacSize = 32;
	/// <summary>
	/// Bundle key text; the shipped value is not part of the sources.
	/// </summary>
	private const string BundleKey = "<BUNDLE_KEY>";

	private byte[] m_key;
	private byte[] m_iv;

	public byte[] Key
	{
		get { return m_key; }
	}

	public byte[] IV
	{
		get { return m_iv; }
	}

	/// <summary>
	/// Bundle key and IV, padded with the byte index like the save key.
	/// </summary>
	public void Initialize()
	{
		m_key = new byte[32];
		m_iv = new byte[16];
		for (int i = 0; i < 32; ++i)
		{
			m_key[i] = (i < BundleKey.Length) ? (byte)BundleKey[i] : (byte)i;
			if (i < 16)
				m_iv[i] = m_key[i];
		}
	}

	public static byte[] In(byte[] data, byte[] key, byte[] iv)
	{
		byte[] cipher;
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			cipher = aes.EncryptCbc(data, iv);
		}
		byte[] result = new byte[cipher.Length + MacSize];
		Buffer.BlockCopy(cipher, 0, result, 0, cipher.Length);
		Buffer.BlockCopy(HMACSHA256.HashData(key, cipher), 0, result, cipher.Length, MacSize);
		return result;
	}

	public static byte[] Out(byte[] data, byte[] key, byte[] iv)
	{
		if (data == null || data.Length < MacSize + 16)
			return null;
		byte[] cipher = new byte[data.Length - MacSize];
		Buffer.BlockCopy(data, 0, cipher, 0, cipher.Length);
		byte[] mac = HMACSHA256.HashData(key, cipher);
		if (!CryptographicOperations.FixedTimeEquals(mac, new ReadOnlySpan<byte>(data, cipher.Length, MacSize)))
			return null;
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				return aes.DecryptCbc(cipher, iv);
			}
		}
		catch (CryptographicException)
		{
			return null;
		}
	}
}
