// Stand-in for UnityEngine.WWW and WWWForm: a GET or form POST over real HTTP on a background task,
// or a file:// read from disk. isDone turns true on its own, so callers may wait on it in any way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		byte[] m_Bytes = new byte[0];
		string m_Error;
		volatile bool m_Done;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			// A file is read at once; a web request runs on a background task.
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) _ = Fetch(form);
			else Task.Run(() => Fetch(form));
		}

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Done ? 1f : 0f; } }

		// Null while loading and on success.
		public string error { get { return m_Done ? m_Error : null; } }

		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }

		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF') : ""; } }

		// The file read as a wrapper bundle (see AssetBundle); null while loading or on error.
		public AssetBundle assetBundle { get { return m_Done && m_Error == null ? AssetBundle.Wrap(Path.GetFileName(new Uri(m_Url).AbsolutePath), m_Bytes) : null; } }

		// The sound is not decoded; a named clip stands for it once loaded.
		public AudioClip GetAudioClip(bool threeD)
		{
			if (!m_Done || m_Error != null) return null;
			AudioClip clip = new AudioClip();
			clip.name = Path.GetFileNameWithoutExtension(m_Url);
			return clip;
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(m_Url.Substring(7));
					if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
					else m_Error = "Couldn't open file " + path;
				}
				else if (m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpResponseMessage response = form == null
						? await s_Client.GetAsync(m_Url, m_Cancel.Token)
						: await s_Client.PostAsync(m_Url, form.Content(), m_Cancel.Token);
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				else
				{
					m_Error = "Unsupported URL";
				}
			}
			catch (Exception e)
			{
				m_Error = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			m_Done = true;
		}
	}

	// Fields and files for a POST: url-encoded, or multipart when it holds a file.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> m_Files = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> m_FileNames = new List<string>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null)
		{
			m_Files.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
			m_FileNames.Add(fileName ?? "file.dat");
		}

		internal HttpContent Content()
		{
			if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in m_Fields)
				content.Add(new StringContent(f.Value, Encoding.UTF8), "\"" + f.Key + "\"");
			for (int i = 0; i < m_Files.Count; i++)
			{
				ByteArrayContent file = new ByteArrayContent(m_Files[i].Value);
				file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
				file.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
				file.Headers.ContentDisposition.Name = "\"" + m_Files[i].Key + "\"";
				file.Headers.ContentDisposition.FileName = "\"" + m_FileNames[i] + "\"";
				content.Add(file);
			}
			return content;
		}
	}
}
