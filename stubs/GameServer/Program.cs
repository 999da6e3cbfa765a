// Stands in for the game's server: the HTTP protocol that ArkClient (src/ArkClient.cs) speaks,
// served on 127.0.0.1 only, with all state in memory. Replies are base64 JSON
// {ark_status, ark_type, ark_data, SerialNum}; requests are checked as the client signs them
// (HMAC-SHA1 hex of the base64 ark_data, keyed by the getKey text or the session's ark_key, and
// MD5 hex of each binary part).
//
// Start: GameServer [--port N] [--data DIR] [--latest-ver V] [--token-ttl SECONDS] [--stdin-stop]
//   --port        port on 127.0.0.1 (default 18080)
//   --data        folder (or env GAME_SERVER_DATA) with the server's data, all optional:
//                 events.json (array of race events, in the form r_get_event returns them),
//                 gifts.json (object: gift code -> {batchname, startdate, enddate, count, itemlist}),
//                 blacklist.txt (accounts or ark_ids, one a line), and the files served under
//                 /download/ (downloadpackage.zip, or a folder downloadpackage/ zipped on request;
//                 update.apk for r_check_ver)
//   --latest-ver  newest client version: r_check_ver offers an update to older clients
//   --token-ttl   lifetime of an ark_token in seconds (default 3600)
//   --stdin-stop  stop when standard input closes
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		// Raised with the server's base URL once it listens (for a host that runs it in-process).
		public static event Action<string> Listening;

		public static int Main(string[] args)
		{
			int port = 18080;
			bool stdinStop = false;
			Server server = new Server();
			server.DataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--port": port = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--data": server.DataDir = args[++i]; break;
				case "--latest-ver": server.LatestVer = double.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--token-ttl": server.TokenTtl = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--stdin-stop": stdinStop = true; break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
				}
			}
			server.BaseUrl = "http://127.0.0.1:" + port;
			server.LoadData();

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(server.BaseUrl + "/");
			listener.Start();
			Console.WriteLine("listening on " + server.BaseUrl + "/");
			Listening?.Invoke(server.BaseUrl);
			if (stdinStop)
			{
				Thread stopper = new Thread(() => { Console.In.ReadToEnd(); Environment.Exit(0); });
				stopper.IsBackground = true;
				stopper.Start();
			}
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				try
				{
					server.Handle(ctx);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
				}
			}
		}
	}

	public partial class Server
	{
		public string BaseUrl;
		public string DataDir;
		public double LatestVer;
		public int TokenTtl = 3600;

		class Account { public string Password; public string AccessToken; }
		class Session { public Player Player; public string Token; public string Key; public string Refresh; public DateTime Expires; }
		class Upload { public string Owner; public string FileName; public byte[] Bytes; }

		// The signing key that getKey hands out, one per server run.
		readonly string m_Key = RandomHex(16);
		readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, Player> m_PlayersByName = new Dictionary<string, Player>();
		readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
		readonly Dictionary<string, Session> m_Sessions = new Dictionary<string, Session>();
		readonly Dictionary<string, Session> m_RefreshTokens = new Dictionary<string, Session>();
		readonly Dictionary<string, Upload> m_Uploads = new Dictionary<string, Upload>();
		readonly Dictionary<string, List<JsonNode>> m_Logs = new Dictionary<string, List<JsonNode>>();
		int m_NextArkId = 100001;

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			if (ctx.Request.HttpMethod == "GET")
			{
				HandleGet(ctx, path);
				return;
			}
			Dictionary<string, string> fields = new Dictionary<string, string>();
			Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
			Dictionary<string, string> fileNames = new Dictionary<string, string>();
			ReadForm(ctx.Request, fields, files, fileNames);
			string type = path.Trim('/');
			string reply;
			switch (type)
			{
			case "register":
			case "login":
			case "auth":
			case "refresh":
			case "backend_log":
				reply = HandleFirstKey(type, fields);
				break;
			case "command":
			case "upload_binary":
			case "download_info":
				reply = HandleCommand(type, fields, files);
				break;
			case "upload":
				reply = HandleUpload(fields, files, fileNames);
				break;
			case "download":
				HandleDownload(ctx, fields);
				return;
			default:
				Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				Console.WriteLine("POST " + path + " -> 404");
				return;
			}
			Send(ctx, 200, "text/plain", Encoding.ASCII.GetBytes(reply));
		}

		void HandleGet(HttpListenerContext ctx, string path)
		{
			byte[] body = null;
			string type = "application/octet-stream";
			if (path == "/")
			{
				body = Encoding.UTF8.GetBytes(m_Key);
				type = "text/plain";
			}
			else if (path.StartsWith("/download/"))
			{
				body = DataFile(Path.GetFileName(path));
			}
			else if (path.StartsWith("/ghost/"))
			{
				byte[] ghost;
				// Ghost files go out as base64 text: GameLoading decodes www.text.
				if (m_Ghosts.TryGetValue(Path.GetFileName(path), out ghost))
				{
					body = Encoding.ASCII.GetBytes(Convert.ToBase64String(ghost));
					type = "text/plain";
				}
			}
			else if (path.StartsWith("/save/"))
			{
				Player p;
				if (m_Players.TryGetValue(Path.GetFileName(path), out p) && p.Save != null)
					body = p.Save;
			}
			Console.WriteLine("GET " + path + (body == null ? " -> 404" : " -> " + body.Length + " bytes"));
			if (body == null)
				Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			else
				Send(ctx, 200, type, body);
		}

		// A file from the data folder; a missing NAME.zip is built from the folder NAME/ if there is one.
		byte[] DataFile(string name)
		{
			if (string.IsNullOrEmpty(DataDir) || name.Length == 0)
				return null;
			string file = Path.Combine(DataDir, name);
			if (File.Exists(file))
				return File.ReadAllBytes(file);
			string dir = Path.Combine(DataDir, Path.GetFileNameWithoutExtension(name));
			if (name.EndsWith(".zip") && Directory.Exists(dir))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					ZipFile.CreateFromDirectory(dir, ms);
					return ms.ToArray();
				}
			}
			return null;
		}

		// register, login, auth, refresh and backend_log: signed with the getKey text.
		string HandleFirstKey(string type, Dictionary<string, string> fields)
		{
			JsonObject body = DecodeData(fields);
			string serial = Str(body, "SerialNum");
			if (body == null)
				return Reply(1, type, "Error: ark_data is not base64 JSON", serial);
			if (!SignOk(m_Key, fields))
				return Reply(1, type, "Error: ark_sign does not match", serial);
			switch (type)
			{
			case "register":
			{
				string account = Str(body, "account");
				if (account.Length == 0 || Str(body, "password").Length == 0)
					return Reply(1, type, "Error: account/password is empty", serial);
				if (m_Accounts.ContainsKey(account))
					return Reply(1, type, "Error: account already exists", serial);
				m_Accounts[account] = new Account { Password = Str(body, "password") };
				Console.WriteLine("register " + account);
				return Reply(0, type, new JsonObject { ["account"] = account }, serial);
			}
			case "login":
			{
				Account a;
				string account = Str(body, "account");
				if (!m_Accounts.TryGetValue(account, out a) || a.Password != Str(body, "password"))
					return Reply(1, type, "Error: wrong account or password", serial);
				a.AccessToken = RandomHex(16);
				Console.WriteLine("login " + account);
				return Reply(0, type, new JsonObject { ["member_type"] = "ark", ["user_id"] = account, ["access_token"] = a.AccessToken }, serial);
			}
			case "auth":
			{
				string fromType = Str(body, "from_type");
				string fromId = Str(body, "from_id");
				string name;
				if (fromType == "ark")
				{
					Account a;
					if (!m_Accounts.TryGetValue(fromId, out a) || a.AccessToken == null || a.AccessToken != Str(body, "from_token"))
						return Reply(1, type, "Error: access_token does not match", serial);
					name = fromId;
				}
				else
				{
					// A platform guest (Android, iOS, ...) is known by its type and device id.
					if (fromType.Length == 0 || fromId.Length == 0)
						return Reply(1, type, "Error: from_type/from_id is empty", serial);
					name = fromType + ":" + fromId;
				}
				Player p;
				if (!m_PlayersByName.TryGetValue(name, out p))
				{
					p = new Player { Name = name, ArkId = (m_NextArkId++).ToString(CultureInfo.InvariantCulture) };
					m_PlayersByName[name] = p;
					m_Players[p.ArkId] = p;
				}
				if (body["log"] is JsonObject)
					AddLog("UserSession", body["log"]);
				Session s = NewSession(p);
				Console.WriteLine("auth " + name + " -> ark_id " + p.ArkId);
				return Reply(0, type, SessionData(s), serial);
			}
			case "refresh":
			{
				Session old;
				if (!m_RefreshTokens.TryGetValue(Str(body["key"], "refresh_token"), out old))
					return Reply(1, type, "Error: refresh_token is unknown", serial);
				m_RefreshTokens.Remove(old.Refresh);
				m_Sessions.Remove(old.Token);
				Session s = NewSession(old.Player);
				Console.WriteLine("refresh ark_id " + s.Player.ArkId);
				return Reply(0, type, SessionData(s), serial);
			}
			default:
			{
				string collection = Str(body, "collection");
				if (collection.Length == 0)
					return Reply(1, type, "Error: collection is empty", serial);
				int count = AddLog(collection, body["log"]);
				Console.WriteLine("backend_log " + collection + " (" + count + " rows)");
				return Reply(0, type, new JsonObject { ["collection"] = collection, ["count"] = count }, serial);
			}
			}
		}

		int AddLog(string collection, JsonNode log)
		{
			List<JsonNode> rows;
			if (!m_Logs.TryGetValue(collection, out rows))
				m_Logs[collection] = rows = new List<JsonNode>();
			rows.Add(log == null ? null : log.DeepClone());
			return rows.Count;
		}

		Session NewSession(Player p)
		{
			Session s = new Session { Player = p, Token = RandomHex(16), Key = RandomHex(16), Refresh = RandomHex(16), Expires = DateTime.Now.AddSeconds(TokenTtl) };
			m_Sessions[s.Token] = s;
			m_RefreshTokens[s.Refresh] = s;
			return s;
		}

		static JsonObject SessionData(Session s)
		{
			return new JsonObject { ["ark_id"] = s.Player.ArkId, ["ark_token"] = s.Token, ["ark_key"] = s.Key, ["refresh_token"] = s.Refresh, ["expire_time"] = TimeStr(s.Expires) };
		}

		// The session of ark_id/ark_token, or an error text and status.
		Session FindSession(string arkId, string token, out int status, out string error)
		{
			Session s;
			status = 1;
			error = null;
			if (token == null || !m_Sessions.TryGetValue(token, out s) || s.Player.ArkId != arkId)
			{
				error = "Error: ark_id/ark_token is not valid";
				return null;
			}
			if (DateTime.Now > s.Expires)
			{
				// The client looks for this text and then refreshes.
				status = 2;
				error = "Error: Token has expired on " + TimeStr(s.Expires);
			}
			return s;
		}

		// command, upload_binary and download_info: signed with the session's ark_key.
		string HandleCommand(string type, Dictionary<string, string> fields, Dictionary<string, byte[]> files)
		{
			JsonObject body = DecodeData(fields);
			string serial = Str(body, "SerialNum");
			if (body == null)
				return Reply(1, type, "Error: ark_data is not base64 JSON", serial);
			int status;
			string error;
			Session s = FindSession(Str(body, "ark_id"), Str(body, "ark_token"), out status, out error);
			if (s == null)
				return Reply(status, type, error, serial);
			if (!SignOk(s.Key, fields))
				return Reply(1, type, "Error: ark_sign does not match", serial);
			if (error != null)
				return Reply(status, type, error, serial);
			JsonObject command = body["ark_command"] as JsonObject;
			string cmdType = Str(command, "cmd_type");
			JsonArray names = body["binary_name"] as JsonArray;
			if (names != null)
			{
				foreach (JsonNode n in names)
				{
					string name = n == null ? "" : n.ToString();
					string md5;
					if (!files.ContainsKey(name) || !fields.TryGetValue("md5_" + name, out md5) || md5 != Md5Hex(files[name]))
					{
						Console.WriteLine(type + " " + cmdType + " -> binary " + name + " is missing or its md5 does not match");
						return Reply(0, type, CommandFailed(cmdType, "binary " + name + " is missing or its md5 does not match"), serial);
					}
				}
			}
			JsonObject data = RunCommand(s.Player, cmdType, command == null ? null : command["cmd_data"], files);
			Console.WriteLine(type + " " + cmdType + " ark_id " + s.Player.ArkId + " -> cmd_status " + data["cmd_status"]);
			return Reply(0, type, data, serial);
		}

		// upload: a plain form with the file in the part "myFile" and its md5.
		string HandleUpload(Dictionary<string, string> fields, Dictionary<string, byte[]> files, Dictionary<string, string> fileNames)
		{
			string serial = Field(fields, "SerialNum");
			int status;
			string error;
			Session s = FindSession(Field(fields, "ark_id"), Field(fields, "ark_token"), out status, out error);
			if (error != null)
				return Reply(status, "upload", error, serial);
			byte[] bytes;
			if (!files.TryGetValue("myFile", out bytes) || Field(fields, "md5") != Md5Hex(bytes))
				return Reply(1, "upload", "Error: myFile is missing or its md5 does not match", serial);
			string id = RandomHex(12);
			string fileName;
			fileNames.TryGetValue("myFile", out fileName);
			m_Uploads[id] = new Upload { Owner = s.Player.ArkId, FileName = fileName, Bytes = bytes };
			Console.WriteLine("upload " + fileName + " (" + bytes.Length + " bytes) -> " + id);
			return Reply(0, "upload", new JsonObject { ["data_id"] = new JsonObject { ["$oid"] = id }, ["file_name"] = fileName, ["choose_store_method"] = Field(fields, "choose_store_method") }, serial);
		}

		// download: the file framed as 32 md5 hex characters, the 16-character serial, then the bytes.
		void HandleDownload(HttpListenerContext ctx, Dictionary<string, string> fields)
		{
			string serial = Field(fields, "SerialNum");
			int status;
			string error;
			Upload u;
			Session s = FindSession(Field(fields, "ark_id"), Field(fields, "ark_token"), out status, out error);
			if (error == null && (!m_Uploads.TryGetValue(Field(fields, "data_id"), out u) || u.Owner != s.Player.ArkId))
			{
				status = 1;
				error = "Error: data_id is unknown";
			}
			if (error != null)
			{
				Send(ctx, 200, "text/plain", Encoding.ASCII.GetBytes(Reply(status, "download", error, serial)));
				return;
			}
			u = m_Uploads[Field(fields, "data_id")];
			byte[] head = Encoding.ASCII.GetBytes(Md5Hex(u.Bytes) + serial.PadRight(16).Substring(0, 16));
			byte[] frame = new byte[head.Length + u.Bytes.Length];
			head.CopyTo(frame, 0);
			u.Bytes.CopyTo(frame, head.Length);
			Console.WriteLine("download " + Field(fields, "data_id") + " (" + u.Bytes.Length + " bytes)");
			Send(ctx, 200, "application/octet-stream", frame);
		}

		static string Reply(int status, string type, JsonNode data, string serial)
		{
			JsonObject reply = new JsonObject { ["ark_status"] = status, ["ark_type"] = type, ["ark_data"] = data, ["SerialNum"] = serial ?? "" };
			if (status != 0)
				Console.WriteLine(type + " -> ark_status " + status + ": " + data);
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(reply.ToJsonString(s_Json)));
		}

		static void Send(HttpListenerContext ctx, int code, string contentType, byte[] body)
		{
			ctx.Response.StatusCode = code;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		static JsonObject DecodeData(Dictionary<string, string> fields)
		{
			try
			{
				return JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Field(fields, "ark_data")))) as JsonObject;
			}
			catch (Exception)
			{
				return null;
			}
		}

		// The client's buildAkrSign: HMAC-SHA1 of the base64 ark_data text, lowercase hex.
		static bool SignOk(string key, Dictionary<string, string> fields)
		{
			byte[] hash = HMACSHA1.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(Field(fields, "ark_data")));
			return Convert.ToHexString(hash).ToLowerInvariant() == Field(fields, "ark_sign");
		}

		static string Md5Hex(byte[] data)
		{
			return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
		}

		static string RandomHex(int bytes)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
		}

		static string Field(Dictionary<string, string> fields, string name)
		{
			string v;
			return fields.TryGetValue(name, out v) ? v : "";
		}

		// A url-encoded or multipart form, as WWWForm sends it.
		static void ReadForm(HttpListenerRequest req, Dictionary<string, string> fields, Dictionary<string, byte[]> files, Dictionary<string, string> fileNames)
		{
			byte[] body;
			using (MemoryStream ms = new MemoryStream())
			{
				req.InputStream.CopyTo(ms);
				body = ms.ToArray();
			}
			string type = req.ContentType ?? "";
			if (!type.StartsWith("multipart/form-data"))
			{
				foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
				return;
			}
			string boundary = type.Substring(type.IndexOf("boundary=") + 9).Split(';')[0].Trim('"');
			byte[] delim = Encoding.ASCII.GetBytes("\r\n--" + boundary);
			byte[] blank = Encoding.ASCII.GetBytes("\r\n\r\n");
			// A leading CRLF lets the first delimiter be found like the others.
			byte[] all = new byte[body.Length + 2];
			all[0] = (byte)'\r';
			all[1] = (byte)'\n';
			body.CopyTo(all, 2);
			int pos = IndexOf(all, delim, 0);
			while (pos >= 0)
			{
				int start = pos + delim.Length;
				if (start + 1 >= all.Length || (all[start] == '-' && all[start + 1] == '-'))
					break;
				int headEnd = IndexOf(all, blank, start);
				int next = headEnd < 0 ? -1 : IndexOf(all, delim, headEnd + 4);
				if (next < 0)
					break;
				string head = Encoding.UTF8.GetString(all, start, headEnd - start);
				byte[] content = all.AsSpan(headEnd + 4, next - headEnd - 4).ToArray();
				Match name = Regex.Match(head, "\\bname=\"?([^\";\\r\\n]*)");
				Match fileName = Regex.Match(head, "\\bfilename=\"?([^\";\\r\\n]*)");
				if (fileName.Success)
				{
					files[name.Groups[1].Value] = content;
					fileNames[name.Groups[1].Value] = fileName.Groups[1].Value;
				}
				else if (name.Success)
				{
					fields[name.Groups[1].Value] = Encoding.UTF8.GetString(content);
				}
				pos = next;
			}
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			int i = data.AsSpan(from).IndexOf(pattern);
			return i < 0 ? -1 : i + from;
		}
	}
}
