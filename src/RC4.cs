// The RC4 stream cipher (missing from src), written from HttpRequestMgr and PromoCode. Each call
// starts the key stream afresh, so Decrypt(Encrypt(x)) gives x back.
using System.Text;

public class RC4
{
	private byte[] m_key;

	public RC4(byte[] key)
	{
		m_key = key;
	}

	public byte[] Encrypt(string data)
	{
		return Encrypt(Encoding.UTF8.GetBytes(data));
	}

	public byte[] Encrypt(byte[] data)
	{
		byte[] s = new byte[256];
		for (int i = 0; i < 256; i++)
		{
			s[i] = (byte)i;
		}
		int j = 0;
		for (int i = 0; i < 256; i++)
		{
			j = (j + s[i] + m_key[i % m_key.Length]) & 255;
			byte t = s[i]; s[i] = s[j]; s[j] = t;
		}
		byte[] result = new byte[data.Length];
		int x = 0;
		j = 0;
		for (int n = 0; n < data.Length; n++)
		{
			x = (x + 1) & 255;
			j = (j + s[x]) & 255;
			byte t = s[x]; s[x] = s[j]; s[j] = t;
			result[n] = (byte)(data[n] ^ s[(s[x] + s[j]) & 255]);
		}
		return result;
	}

	public byte[] Decrypt(byte[] data)
	{
		return Encrypt(data);
	}
}
