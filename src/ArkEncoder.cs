/*
 * AES helper for subclasses. generateKey derives both the 32-byte key and the 16-byte IV from a
 * single SHA-384 hash of a base key, and encrypt and decrypt run data through an AesManaged
 * transform built from those two fields. AesManaged defaults to CBC mode with PKCS7 padding, so
 * ciphertext length is rounded up to a multiple of 16.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class ArkEncoder
{
	protected byte[] aesKey = new byte[32];
	protected byte[] aesIV = new byte[16];

	protected void generateKey(byte[] baseKey)
	{
		SHA384 sha384 = new SHA384Managed();
		byte[] hash = sha384.ComputeHash(baseKey);
		// SHA-384 gives 48 bytes: bytes 0 to 31 become the key and 32 to 47 the IV, so the same
		// base key always yields the same pair.
		Array.Copy(hash, 0, aesKey, 0, 32);
		Array.Copy(hash, 32, aesIV, 0, 16);
	}

	protected byte[] encrypt(byte[] data)
	{
		byte[] encrypted;
		using (AesManaged aesAlg = new AesManaged())
		{
			using (MemoryStream msEncrypt = new MemoryStream())
			{
				using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(aesKey, aesIV), CryptoStreamMode.Write))
				{
					csEncrypt.Write(data, 0, data.Length);
					// FlushFinalBlock writes the padded last block, and the output is read before
					// the CryptoStream is disposed.
					csEncrypt.FlushFinalBlock();
					encrypted = msEncrypt.ToArray();
				}
			}
		}
		return encrypted;
	}

	protected byte[] decrypt(byte[] data)
	{
		byte[] decrypted;
		using (AesManaged aesAlg = new AesManaged())
		{
			using (MemoryStream msDecrypt = new MemoryStream())
			{
				using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, aesAlg.CreateDecryptor(aesKey, aesIV), CryptoStreamMode.Write))
				{
					csDecrypt.Write(data, 0, data.Length);
					csDecrypt.FlushFinalBlock();
					decrypted = msDecrypt.ToArray();
				}
			}
		}
		return decrypted;
	}
}
