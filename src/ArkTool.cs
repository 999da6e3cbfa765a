/*
 * Static helpers for hex decoding, RSA encryption from raw key parts and a UTC timestamp string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip; 
using ICSharpCode.SharpZipLib.Core; 
using PreviewLabs;




using P31RestKit;



public class ArkTool {
	
	public static byte[] FromHex(string hex)
	{
		// Converts pairs of hex digits to bytes, so "0aFF" gives 0x0A, 0xFF; empty or odd-length
		// input throws ArgumentException.
		if (string.IsNullOrEmpty(hex) || hex.Length % 2 != 0)
			throw new System.ArgumentException("not a hexidecimal string");
		
		var list = new System.Collections.Generic.List<byte>();
		
		for (int i = 0; i < hex.Length; i+=2)
		{
			list.Add(System.Convert.ToByte(hex.Substring(i, 2), 16));
		}
		
		return list.ToArray();
	}
	
	public static string EncryptRSA(byte[] exponent, byte[] modulus, byte[] binary)
	{
		using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
		{
		    var json_rsa = new JSONObject(JSONObject.Type.ARRAY);
		
		    RSAParameters RSAKeyInfo = new RSAParameters();
		
		    RSAKeyInfo.Exponent = exponent;
		    RSAKeyInfo.Modulus = modulus;
		
		    RSA.ImportParameters(RSAKeyInfo);
		
		    // The true argument selects OAEP padding; the ciphertext is returned as Base64.
		    byte[] encryptByte = RSA.Encrypt(binary, true);
		    
		    return System.Convert.ToBase64String(encryptByte);
		}
	}
	
	public static string DateTimeToPython()
	{
		// FFFFFF prints up to six fraction digits and drops trailing zeros.
		return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.FFFFFF");
	}
}
