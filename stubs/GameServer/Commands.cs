// Stands in for the game's server: the cmd types that SRMGameClient sends through /command/,
// /upload_binary/ and /download_info/, with players, rankings, ghosts, saves, gift codes, race
// events, month cards and phone numbers kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class Player
	{
		public string ArkId;
		// The login account, or "platform:device id" for a guest.
		public string Name;
		public string Phone = "";
		public byte[] Save;
		public DateTime SaveDate;
		public DateTime CardExpire = DateTime.MinValue;
		public DateTime CardGiftDay = DateTime.MinValue;
		// Rewards already taken: "week TABLE WEEK" and "event TABLE".
		public HashSet<string> Taken = new HashSet<string>();
	}

	public partial class Server
	{
		// One player's best grade (race time, lower is better) on one table in one week.
		class Record
		{
			public string Table;
			public int Week;
			public string ArkId;
			public double Grade;
			public string Nick;
			public int Role;
			public int Car;
			public DateTime Time;
			public string Dat;
			public string Header;
		}

		const int MonthCardDays = 30;

		readonly List<Record> m_Records = new List<Record>();
		readonly Dictionary<string, byte[]> m_Ghosts = new Dictionary<string, byte[]>();
		readonly Dictionary<string, int> m_GiftUses = new Dictionary<string, int>();
		JsonArray m_Events = new JsonArray();
		JsonObject m_Gifts = new JsonObject();
		HashSet<string> m_Black = new HashSet<string>();
		int m_GhostCount;

		public void LoadData()
		{
			if (string.IsNullOrEmpty(DataDir))
				return;
			string file = Path.Combine(DataDir, "events.json");
			if (File.Exists(file))
				m_Events = (JsonArray)JsonNode.Parse(File.ReadAllText(file));
			file = Path.Combine(DataDir, "gifts.json");
			if (File.Exists(file))
				m_Gifts = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
			file = Path.Combine(DataDir, "blacklist.txt");
			if (File.Exists(file))
				m_Black = new HashSet<string>(File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0));
		}

		JsonObject RunCommand(Player p, string cmdType, JsonNode d, Dictionary<string, byte[]> files)
		{
			JsonNode result;
			try
			{
				switch (cmdType)
				{
				case "g_get": result = GetGift(p, d); break;
				case "t_getTime": result = new JsonObject { ["ServerTime"] = TimeStr(DateTime.Now) }; break;
				case "r_upload_new": result = UploadGrade(p, d, files); break;
				case "r_upload_user": result = UploadSave(p, files); break;
				case "r_download_user": result = DownloadSave(p); break;
				case "r_rank_list": result = RankList(p, d); break;
				case "r_upload_phone":
					p.Phone = Str(d, "phone");
					result = new JsonObject { ["phone"] = p.Phone };
					break;
				// SRMGameClient.ChangePhoneCallback reads the second field of ark_data as the number.
				case "r_get_phone": result = JsonValue.Create(p.Phone); break;
				case "r_get_event": result = GetEvents(p); break;
				case "r_receive_reward": result = WeekReward(p, d); break;
				case "r_check_event_rank": result = CheckEventRank(p, d); break;
				case "r_update_reward":
					p.Taken.Add("event " + Str(d, "table"));
					result = new JsonObject { ["result"] = new JsonObject { ["reward"] = true } };
					break;
				case "r_download_new": result = DownloadGhost(p, d); break;
				case "r_get_rival": result = GetRivals(p, d); break;
				case "r_get_rival_ghost": result = GetRivalGhosts(d); break;
				case "r_month_card_check":
					result = new JsonObject { ["remain_seconds"] = Math.Max(0, (long)(p.CardExpire - DateTime.Now).TotalSeconds) };
					break;
				case "r_reg_month_card":
					p.CardExpire = (p.CardExpire > DateTime.Now ? p.CardExpire : DateTime.Now).AddDays(MonthCardDays);
					result = new JsonObject { ["expire_date"] = TimeStr(p.CardExpire) };
					break;
				case "r_get_month_gift": result = MonthGift(p); break;
				case "r_reset_month_date":
					p.CardExpire = DateTime.MinValue;
					result = new JsonObject { ["expire_date"] = "" };
					break;
				case "r_check_ver": result = CheckVersion(d); break;
				default:
					return CommandFailed(cmdType, "unknown cmd_type");
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(cmdType + ": " + e.Message);
				return CommandFailed(cmdType, e.Message);
			}
			return new JsonObject { ["cmd_type"] = cmdType, ["cmd_data"] = result, ["cmd_status"] = 0 };
		}

		static JsonObject CommandFailed(string cmdType, string message)
		{
			return new JsonObject { ["cmd_type"] = cmdType, ["cmd_status"] = 1, ["cmd_msg"] = message };
		}

		JsonNode GetGift(Player p, JsonNode d)
		{
			string code = Str(d, "giftcode");
			JsonObject gift = m_Gifts[code] as JsonObject;
			if (gift == null)
				return new JsonObject { ["codeNotFind"] = true };
			DateTime now = DateTime.Now;
			if ((gift["startdate"] != null && now < ParseTime(Str(gift, "startdate"))) || (gift["enddate"] != null && now > ParseTime(Str(gift, "enddate"))))
				return new JsonObject { ["giftNotOpen"] = true };
			int uses;
			m_GiftUses.TryGetValue(code, out uses);
			int count = gift["count"] == null ? 1 : (int)Num(gift, "count");
			if (p.Taken.Contains("gift " + code) || uses >= count)
				return new JsonObject { ["alreadyReceived"] = true };
			p.Taken.Add("gift " + code);
			m_GiftUses[code] = uses + 1;
			return new JsonObject { ["giftcode"] = code, ["batchname"] = Str(gift, "batchname"), ["itemlist"] = gift["itemlist"] == null ? new JsonArray() : gift["itemlist"].DeepClone() };
		}

		JsonNode UploadGrade(Player p, JsonNode d, Dictionary<string, byte[]> files)
		{
			if (IsBlack(p))
				return new JsonObject { ["black"] = true };
			string table = Str(d, "autodrome");
			double grade = Num(d, "grade");
			if (table.Length == 0 || !(grade > 0))
				throw new ArgumentException("autodrome or grade is not valid");
			DateTime now = DateTime.Now;
			int week = Week(now);
			Record r = m_Records.FirstOrDefault(x => x.Table == table && x.Week == week && x.ArkId == p.ArkId);
			if (r == null || grade < r.Grade)
			{
				if (r == null)
				{
					r = new Record { Table = table, Week = week, ArkId = p.ArkId };
					m_Records.Add(r);
				}
				r.Grade = grade;
				r.Nick = Str(d, "nick_name");
				r.Role = (int)Num(d, "role");
				r.Car = (int)Num(d, "car_model");
				r.Time = now;
				if (files.ContainsKey("ghost_car_dat") && files.ContainsKey("ghost_car_header"))
				{
					string name = "g" + (++m_GhostCount);
					r.Dat = name + ".dat";
					r.Header = name + "_header.dat";
					m_Ghosts[r.Dat] = files["ghost_car_dat"];
					m_Ghosts[r.Header] = files["ghost_car_header"];
				}
			}
			List<Record> list = Ranking(table, week);
			int rank = list.IndexOf(r) + 1;
			// The rival is the one just behind the player's new place.
			JsonObject rival = new JsonObject { ["rank"] = rank };
			if (rank < list.Count)
			{
				rival["grade"] = list[rank].Grade;
				rival["nick_name"] = list[rank].Nick;
				rival["ark_id"] = list[rank].ArkId;
			}
			else
			{
				rival["NoRival"] = true;
			}
			return new JsonObject { ["server_time"] = UnixTime(now), ["rival_data"] = rival };
		}

		JsonNode UploadSave(Player p, Dictionary<string, byte[]> files)
		{
			if (!files.ContainsKey("PlayerData"))
				throw new ArgumentException("PlayerData is missing");
			p.Save = files["PlayerData"];
			p.SaveDate = DateTime.Now;
			return new JsonObject { ["date"] = TimeStr(p.SaveDate), ["size"] = p.Save.Length };
		}

		JsonNode DownloadSave(Player p)
		{
			// SnycPlayerData reads date and URL; with no save there is no date. The URL must not
			// hold the word "token", which the client takes for an expired session.
			if (p.Save == null)
				return new JsonObject();
			return new JsonObject { ["date"] = TimeStr(p.SaveDate), ["URL"] = BaseUrl + "/save/" + p.ArkId };
		}

		JsonNode RankList(Player p, JsonNode d)
		{
			string table = Str(d, "autodrome");
			DateTime now = DateTime.Now;
			List<Record> list = Ranking(table, Week(now) - (Bool(d, "this_week") ? 0 : 1));
			int count = (int)Num(d, "specific_rank");
			int mine = list.FindIndex(x => x.ArkId == p.ArkId);
			// First the player's own [rank, grade] (or -1), then [rank, grade, motor, nick, role, ark_id].
			JsonArray rows = new JsonArray();
			rows.Add(mine < 0 ? (JsonNode)JsonValue.Create(-1) : new JsonArray(mine + 1, list[mine].Grade));
			for (int i = 0; i < list.Count && i < count; i++)
				rows.Add(new JsonArray(i + 1, list[i].Grade, list[i].Car, list[i].Nick, list[i].Role, list[i].ArkId));
			JsonObject result = new JsonObject { ["rank_list"] = rows, ["Rank_Count"] = list.Count, ["server_time"] = UnixTime(now) };
			// The grade of the place rank_before_me ahead of the player (a player with no record
			// stands after the last).
			int before = (int)Num(d, "rank_before_me");
			if (before > 0 && list.Count > 0)
			{
				int target = Math.Max(1, (mine < 0 ? list.Count + 1 : mine + 1) - before);
				result["score_before_me"] = list[Math.Min(target, list.Count) - 1].Grade;
			}
			return result;
		}

		JsonNode GetEvents(Player p)
		{
			if (IsBlack(p))
				return new JsonObject { ["black"] = true };
			JsonArray list = new JsonArray();
			foreach (JsonNode e in m_Events)
			{
				if (EventOpen(e, DateTime.Now))
					list.Add(e.DeepClone());
			}
			return new JsonObject { ["server_time"] = TimeStr(DateTime.Now), ["event_list"] = list };
		}

		// An event is listed from its Stage_cycle start_time until its end_time.
		static bool EventOpen(JsonNode e, DateTime now)
		{
			JsonNode cycle = e["Stage_cycle"];
			if (cycle == null)
				return true;
			return ParseTime(Str(cycle, "start_time")) <= now && now < ParseTime(Str(cycle, "end_time"));
		}

		JsonNode WeekReward(Player p, JsonNode d)
		{
			string table = Str(d, "autodrome");
			int week = Week(DateTime.Now) - 1;
			List<Record> list = Ranking(table, week);
			int mine = list.FindIndex(x => x.ArkId == p.ArkId);
			// RaceRank takes a text holding "not exists" for no record last week.
			if (mine < 0)
				return JsonValue.Create("record not exists");
			string key = "week " + table + " " + week;
			bool received = !p.Taken.Add(key);
			// "recevied" is spelled as RaceRank reads it.
			return new JsonObject { ["recevied"] = received, ["return_data"] = new JsonObject { ["rank"] = mine + 1, ["grade"] = list[mine].Grade } };
		}

		JsonNode CheckEventRank(Player p, JsonNode d)
		{
			string table = Str(d, "table");
			foreach (JsonNode e in m_Events)
			{
				if (Str(e["Display_place"], "table") == table && EventOpen(e, DateTime.Now))
					return new JsonObject { ["result"] = new JsonObject { ["still_active"] = true } };
			}
			List<Record> list = Ranking(table, null);
			int mine = list.FindIndex(x => x.ArkId == p.ArkId);
			if (mine < 0)
				return new JsonObject { ["result"] = new JsonObject { ["rank"] = -1, ["reward"] = false } };
			// reward is true once the season reward was taken (r_update_reward).
			return new JsonObject { ["result"] = new JsonObject { ["rank"] = mine + 1, ["grade"] = list[mine].Grade, ["reward"] = p.Taken.Contains("event " + table) } };
		}

		JsonNode DownloadGhost(Player p, JsonNode d)
		{
			List<Record> list = Ranking(Str(d, "autodrome"), Week(DateTime.Now));
			int rank = (int)Num(d, "rank");
			if (rank < 1 || rank > list.Count || list[rank - 1].Dat == null)
				return new JsonObject();
			Record r = list[rank - 1];
			return new JsonObject
			{
				["ghost_car_dat"] = GhostUrl(r.Dat), ["ghost_car_header"] = GhostUrl(r.Header),
				["md5_ghost_car_dat"] = Md5Hex(m_Ghosts[r.Dat]), ["md5_ghost_car_header"] = Md5Hex(m_Ghosts[r.Header]),
				["nick_name"] = r.Nick, ["role"] = r.Role, ["ark_id"] = r.ArkId, ["grade"] = r.Grade, ["rank"] = rank
			};
		}

		// The rival_no players with ghosts nearest the given rank, those ahead first.
		JsonNode GetRivals(Player p, JsonNode d)
		{
			List<Record> list = Ranking(Str(d, "autodrome"), Week(DateTime.Now));
			int rank = (int)Num(d, "rank");
			int wanted = (int)Num(d, "rival_no");
			JsonArray rows = new JsonArray();
			IEnumerable<int> near = Enumerable.Range(0, list.Count)
				.Where(i => list[i].ArkId != p.ArkId && list[i].Dat != null)
				.OrderBy(i => Math.Abs(i + 1 - rank) * 2 + (i + 1 > rank ? 1 : 0))
				.Take(wanted);
			// Each row is [grade, nick_name, car_model, role, ark_id].
			foreach (int i in near)
				rows.Add(new JsonArray(list[i].Grade, list[i].Nick, list[i].Car, list[i].Role, list[i].ArkId));
			return new JsonObject { ["Rival_List"] = rows };
		}

		JsonNode GetRivalGhosts(JsonNode d)
		{
			string table = Str(d, "autodrome");
			int week = Week(DateTime.Now);
			JsonArray rows = new JsonArray();
			JsonArray rivals = d["rivals"] as JsonArray ?? new JsonArray();
			foreach (JsonNode rival in rivals)
			{
				string arkId = Str(rival, "ark_id");
				Record r = m_Records.FirstOrDefault(x => x.Table == table && x.Week == week && x.ArkId == arkId && x.Dat != null);
				// Each row is [ark_id, grade, nick_name, ghost data URL, ghost header URL].
				if (r != null)
					rows.Add(new JsonArray(r.ArkId, r.Grade, r.Nick, GhostUrl(r.Dat), GhostUrl(r.Header)));
			}
			return new JsonObject { ["Rival_List"] = rows };
		}

		JsonNode MonthGift(Player p)
		{
			DateTime now = DateTime.Now;
			// Without a running card there is nothing to receive.
			if (p.CardExpire <= now)
				return new JsonObject { ["received"] = true, ["expire_date"] = p.CardExpire == DateTime.MinValue ? "" : TimeStr(p.CardExpire) };
			bool received = p.CardGiftDay == now.Date;
			p.CardGiftDay = now.Date;
			return new JsonObject { ["received"] = received, ["expire_date"] = TimeStr(p.CardExpire) };
		}

		JsonNode CheckVersion(JsonNode d)
		{
			double version = Num(d, "version");
			// Ver is compared as a number; the client version is a float such as 1.41.
			if (LatestVer > 0 && Math.Round(version, 4) < Math.Round(LatestVer, 4))
				return new JsonObject { ["Ver"] = LatestVer, ["UpdateURL"] = BaseUrl + "/download/update.apk" };
			return new JsonObject { ["Ver"] = version };
		}

		// Best record per player, fastest first; week null takes every week.
		List<Record> Ranking(string table, int? week)
		{
			return m_Records.Where(r => r.Table == table && (week == null || r.Week == week))
				.GroupBy(r => r.ArkId)
				.Select(g => g.OrderBy(r => r.Grade).ThenBy(r => r.Time).First())
				.OrderBy(r => r.Grade).ThenBy(r => r.Time).ToList();
		}

		bool IsBlack(Player p)
		{
			return m_Black.Contains(p.Name) || m_Black.Contains(p.ArkId);
		}

		string GhostUrl(string name)
		{
			return BaseUrl + "/ghost/" + name;
		}

		// Weeks start on Monday; 1970-01-01 was a Thursday.
		static int Week(DateTime t)
		{
			return (int)Math.Floor(((t - new DateTime(1970, 1, 1)).TotalDays + 3) / 7);
		}

		static long UnixTime(DateTime t)
		{
			return (long)(t - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		static string TimeStr(DateTime t)
		{
			return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static DateTime ParseTime(string s)
		{
			DateTime t;
			DateTime.TryParseExact(s, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
			return t;
		}

		// A field as text ("" when absent); numbers and objects as their JSON.
		static string Str(JsonNode o, string name)
		{
			JsonNode v = o is JsonObject ? o[name] : null;
			if (v == null)
				return "";
			return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
		}

		static double Num(JsonNode o, string name)
		{
			JsonNode v = o is JsonObject ? o[name] : null;
			double n;
			if (v != null && v.GetValueKind() == JsonValueKind.Number)
				return v.GetValue<double>();
			return double.TryParse(Str(o, name), NumberStyles.Float, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		static bool Bool(JsonNode o, string name)
		{
			JsonNode v = o is JsonObject ? o[name] : null;
			return v != null && v.GetValueKind() == JsonValueKind.True;
		}
	}
}
