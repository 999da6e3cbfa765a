/*
 * An in-game tool screen that gathers the settings of a race event across tabbed panels and sends
 * them to a backend. The panels are drawn with Unity's immediate-mode GUI, and every edit is kept
 * in a field so it survives the per-frame redraw. CreateEvent reads those fields and wraps them as
 * {"cmd","data"} JSON. It Base64-encodes that JSON, posts it as the form field "ark_data" to the
 * "gmtool" path of BackEndURL, and clears every collected list once a reply arrives. Rewards are
 * built in two stages: single gifts first go into a staging list, and a prize then wraps that list
 * together with a rank range.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using ICSharpCode.SharpZipLib.BZip2;

public class BackendEventTest : MonoBehaviour {
	/// <summary>
	/// SelectServer overwrites both URLs in Start, and again on every frame the server panel is
	/// drawn, so values set in the Inspector are replaced.
	/// </summary>
	public string URL = "http://127.0.0.1:8080/";
	public string BackEndURL  = "http://127.0.0.1:8080/";
	public string gameCode    = "ArkSample";

	string Account        = "tester001";
	string Password       = "PASSWORD_PLACEHOLDER";
	string role           = string.Empty;
	string time           = string.Empty;
	string car_model      = string.Empty;
	string nickName       = string.Empty;
	string email          = string.Empty;
	string ark_id         = string.Empty;
	string ghostNo        = string.Empty;
	string stageNo        = string.Empty;
	string robotNum       = string.Empty;

	string cmdSerialNum;
	int Counter=0;
	string fileName="";
    string data_id="";
	int orderNumber = 0;

	ArkClient arkClient;

	/// <summary>
	/// Each index here matches a case in SelectServer, and the four entries fill the single row of
	/// four columns in DrawLoginSever.
	/// </summary>
	string[] servers = new string[] { "Local_Dev", "Test_Server", "DALVEREX_Test_Server", "PokerServer"};
	/// <summary>
	/// The selected index, not the track name, is sent as "stage_track". For example, picking the
	/// third entry sends 2.
	/// </summary>
	string[] tracks = new string[] { "GreatDam", "GreatDamA", "Taipei", "TaipeiA", "HeyLong", "HeyLongA", "ShangHai", "ShangHaiA", "Beijin"};
	string[] c_type = new string[] { "指定", "限定"};
	/// <summary>
	/// Only the selected index is sent, as "table".
	/// </summary>
	string[] tables = new string[] { "table1", "table2", "table3", "table4", "table5", "table6" };
	/// <summary>
	/// rule_type starts at 1, so the second entry is selected until the user changes it.
	/// </summary>
	string[] rules = new string[] { "排名賽", "限時賽" };

	int m_selectedServer = 0;
	bool m_bBackend = false;

	/// <summary>
	/// -1 matches no case in OnGUI's switch, so no panel is shown until one of the tab buttons is
	/// pressed.
	/// </summary>
	int m_draw_what = -1;

	int stage_track = 0;
	bool cycle_loop;
	string stage_name = string.Empty;
	/// <summary>
	/// Both times start as the moment this component was created, in the format the cycle panel
	/// asks for. They are sent as text and are not checked anywhere in this class.
	/// </summary>
	string cycle_start_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	string cycle_end_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	string cycle_interval = "0";
	string cycle_times = "0";
	int constrain_type = 0;
	/// <summary>
	/// Entries build up across frames as the add buttons are pressed. There is no per-entry
	/// removal; only the reset at the end of CreateEvent empties these lists.
	/// </summary>
	JSONObject constrain_motors = new JSONObject(JSONObject.Type.ARRAY);
	JSONObject constrain_items = new JSONObject(JSONObject.Type.ARRAY);
	string constrain_star = "0";
	string cost_heart = "0";
	string cost_coin = "0";
	string cost_diamond = "0";
	string priority = "0";
	string constrain_motor = "0";
	string constrain_item = "0";
	int table = 0;
	int rule_type = 1;
	string rule_lap = "0";
	string rule_boost = "0";
	string rule_time = "0";
	JSONObject season_reward = new JSONObject(JSONObject.Type.ARRAY);
	JSONObject instant_reward = new JSONObject(JSONObject.Type.ARRAY);
	string season_reward_start_rank = "0";
	string season_reward_end_rank = "0";
	JSONObject season_reward_content = new JSONObject(JSONObject.Type.ARRAY);
	string instant_reward_type = "0";
	string instant_reward_start_rank = "0";
	string instant_reward_end_rank = "0";
	string instant_reward_rankUP = "0";
	string instant_reward_score = "0";
	JSONObject instant_reward_content = new JSONObject(JSONObject.Type.ARRAY);

	string s_reward_type = "0";
	string s_reward_amount = "0";
	string s_reward_name = string.Empty;
	string s_reward_pic = string.Empty;

	string i_reward_type = "0";
	string i_reward_amount = "0";
	string i_reward_name = string.Empty;
	string i_reward_pic = string.Empty;

	string m_server_return_info = string.Empty;

	/// <summary>
	/// Staging lists for the gifts of the next season or instant prize. The draw code caps them at
	/// two and four entries.
	/// </summary>
	JSONObject s_list = new JSONObject(JSONObject.Type.ARRAY);
	JSONObject i_list = new JSONObject(JSONObject.Type.ARRAY);

	void Start () {
		UnityEngine.Random.seed = (int)Time.time;
		SelectServer();
	}

	void GUIMessageText(string str) {
	}

	/// <summary>
	/// TextField returns the edited text on every frame, and the ref parameter writes it back to
	/// the caller's field. Without ref, typing would be lost on the next redraw.
	/// </summary>
	void labelAndTextField(string label, ref string text, int maxWidth = 150) {
		GUILayout.BeginHorizontal("box");
		GUILayout.Label(label, GUILayout.MaxWidth(maxWidth));
		text = GUILayout.TextField(text);

		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Builds both addresses from one host. URL gets port 6610. BackEndURL gets 1234 for servers 0
	/// and 2, and 65034 for servers 1 and 3. For example, index 2 gives the host plus "1234/" and
	/// "6610/". Each case sets URL from scratch, so the final append does not pile up when this
	/// runs on every frame.
	/// </summary>
	void SelectServer() {
		switch( m_selectedServer ) {
			case 0:
			URL = "http://192.168.131.47:";
			break;
			case 1:
			URL = "http://203.0.113.52:";
			break;
			case 2:
			URL = "http://10.2.192.51:";
			break;
			case 3:
			URL = "http://203.0.113.59:";
			break;
		}

		if( m_selectedServer == 0 || m_selectedServer == 2 ) {
			BackEndURL = URL+"1234/";
		}
		else {
			BackEndURL = URL+"65034/";
		}
		URL += "6610/";
	}

	void DrawLoginSever() {
		GUILayout.BeginHorizontal("box");
		GUILayout.Label("Server: ", GUILayout.MaxWidth(50));
		m_selectedServer = GUILayout.SelectionGrid(m_selectedServer, servers, 4);
		GUILayout.EndHorizontal();

		// This runs on every frame the panel is open, so the URLs always match the highlighted
		// server.
		SelectServer();
	}

	void DrawStage() {
		GUILayout.BeginVertical("box");
		labelAndTextField("關卡名稱: ", ref stage_name, 100);
		stage_track = GUILayout.SelectionGrid(stage_track, tracks, 9);
		GUILayout.EndVertical();
	}

	void DrawCycle() {
		GUILayout.BeginVertical("box");
		labelAndTextField("開始時間 (YYYY-MM-DD hh:mm:ss): ", ref cycle_start_time, 500);
		labelAndTextField("結束時間 (YYYY-MM-DD hh:mm:ss): ", ref cycle_end_time, 500);
		// The cycle values are kept as text and parsed with int.Parse only in CreateEvent, so text
		// that is not a number fails there and not here.
		labelAndTextField("循環時間(小時): ", ref cycle_interval, 100);
		labelAndTextField("循環次數: ", ref cycle_times, 100);
		GUILayout.EndVertical();
	}

	void DrawConstrain() {
		GUILayout.BeginVertical("box");
		GUILayout.Label("限制車輛條件類型: ");
		// The selected index, 0 or 1, is sent as "constrain_type".
		constrain_type = GUILayout.SelectionGrid(constrain_type, c_type, 2, GUILayout.MaxWidth(200));
		labelAndTextField("限制車輛(編號): ", ref constrain_motor, 100);
		// Each click appends {"id": n} without checking for duplicates. If the field does not hold
		// an integer, int.Parse throws and ends that OnGUI call.
		if (button("新增車輛", 100, 20)) {
			JSONObject json_constrain_motor = new JSONObject(JSONObject.Type.OBJECT);
			json_constrain_motor.AddField("id", int.Parse(constrain_motor));
			constrain_motors.Add(json_constrain_motor);
		}
		labelAndTextField("限制道具(編號): ", ref constrain_item, 100);
		if (button("新增道具", 100, 20)) {
			JSONObject json_constrain_item = new JSONObject(JSONObject.Type.OBJECT);
			json_constrain_item.AddField("id", int.Parse(constrain_item));
			constrain_items.Add(json_constrain_item);
		}
		// Only the counts are shown. The lists themselves go into the request unchanged.
		GUILayout.Label("已選擇車輛: " + constrain_motors.list.Count.ToString()+ "  已選擇道具: " + constrain_items.list.Count.ToString());
		labelAndTextField("限制星等: ", ref constrain_star, 100);
		GUILayout.EndVertical();
	}

	void DrawCost() {
		GUILayout.BeginVertical("box");
		GUILayout.BeginHorizontal("box");
		labelAndTextField("花費愛心: ", ref cost_heart, 100);
		labelAndTextField("花費金幣: ", ref cost_coin, 100);
		labelAndTextField("花費鑽石: ", ref cost_diamond, 100);
		GUILayout.EndHorizontal();
		GUILayout.Label("選擇資料庫: ");
		table = GUILayout.SelectionGrid(table, tables, 6);
		labelAndTextField("優先權: ", ref priority, 100);
		GUILayout.EndVertical();
	}

	void DrawRule() {
		GUILayout.BeginVertical("box");
		GUILayout.Label("遊戲規則: ");
		// There are four columns but only two rules, so the grid fills half a row.
		rule_type = GUILayout.SelectionGrid(rule_type, rules, 4);
		labelAndTextField("指定圈數: ", ref rule_lap, 100);
		labelAndTextField("氮氣數量: ", ref rule_boost, 100);
		labelAndTextField("限時時間: ", ref rule_time, 100);
		GUILayout.EndVertical();
	}

	/// <summary>
	/// The left column builds season (leaderboard) prizes and the right column builds instant
	/// prizes. In both, gift buttons fill the staging list, and the prize button needs at least one
	/// gift. It stores the staging list as that prize's "reward_content" and then starts a new
	/// empty staging list.
	/// </summary>
	void DrawReward() {
		GUILayout.BeginHorizontal("box");
		GUILayout.BeginVertical("box");
		GUILayout.Label("榜單領獎: ");
		labelAndTextField("獎品類型(編號): ", ref s_reward_type, 100);
		labelAndTextField("獎品數量: ", ref s_reward_amount, 100);
		if (GUILayout.Button("新增禮物")) {
			// A season prize holds at most two gifts. A third click only sets the on-screen
			// message.
			if (s_list.list.Count < 2) {
				JSONObject json_reward_content = new JSONObject(JSONObject.Type.OBJECT);
				json_reward_content.AddField("type", int.Parse(s_reward_type));
				json_reward_content.AddField("amount", int.Parse(s_reward_amount));
				// Nothing in this class assigns the name or pic fields, so each gift carries them
				// as empty strings.
				json_reward_content.AddField("name", s_reward_name);
				json_reward_content.AddField("pic", s_reward_pic);
				s_list.Add(json_reward_content);
			}
			else {
				m_server_return_info = "禮物數量已超過上限";
			} 
		}
		if (GUILayout.Button("清空禮物")) {
			// This clears only the staging gifts. Prizes already added keep their own gifts.
			s_list.list.Clear();
		}
		labelAndTextField("開始名次: ", ref season_reward_start_rank, 100);
		labelAndTextField("結束名次: ", ref season_reward_end_rank, 100);
		if (GUILayout.Button("新增獎品")) {
			// The start and end ranks are parsed but not compared with each other, so a start
			// above the end is accepted.
			if (s_list.list.Count > 0) {
				JSONObject json_season_reward = new JSONObject(JSONObject.Type.OBJECT);
				json_season_reward.AddField("start_rank", int.Parse(season_reward_start_rank));
				json_season_reward.AddField("end_rank", int.Parse(season_reward_end_rank));
				json_season_reward.AddField("reward_content", s_list);
				season_reward.Add(json_season_reward);
				s_list = new JSONObject(JSONObject.Type.ARRAY);
			}
			else {
				m_server_return_info = "你尚未加入禮物 無法新增";
			}
		}
		if (GUILayout.Button("清空獎品")) {
			season_reward.list.Clear();
		}
		GUILayout.Label("目前禮物數: " + s_list.list.Count.ToString());
		GUILayout.Label("目前獎品數: " + season_reward.list.Count.ToString());
		GUILayout.EndVertical();

		GUILayout.BeginVertical("box");
		GUILayout.Label("立即領獎: ");
		labelAndTextField("獎品類型(編號): ", ref i_reward_type, 100);
		labelAndTextField("獎品數量: ", ref i_reward_amount, 100);
		if (GUILayout.Button("新增禮物")) {
			// An instant prize holds up to four gifts, twice the season limit.
			if (i_list.list.Count < 4) {
				JSONObject json_reward_content = new JSONObject(JSONObject.Type.OBJECT);
				json_reward_content.AddField("type", int.Parse(i_reward_type));
				json_reward_content.AddField("amount", int.Parse(i_reward_amount));
				json_reward_content.AddField("name", i_reward_name);
				json_reward_content.AddField("pic", i_reward_pic);
				i_list.Add(json_reward_content);
			}
			else {
				m_server_return_info = "禮物數量已超過上限";
			}
		}
		if (GUILayout.Button("清空禮物")) {
			i_list.list.Clear();
		}
		labelAndTextField("給獎條件類型(編號): ", ref instant_reward_type, 100);
		labelAndTextField("開始名次: ", ref instant_reward_start_rank, 100);
		labelAndTextField("結束名次: ", ref instant_reward_end_rank, 100);
		labelAndTextField("名次上昇: ", ref instant_reward_rankUP, 100);
		labelAndTextField("分數: ", ref instant_reward_score, 100);
		if (GUILayout.Button("新增獎品")) {
			if (i_list.list.Count > 0) {
				JSONObject json_instant_reward = new JSONObject(JSONObject.Type.OBJECT);
				json_instant_reward.AddField("type", int.Parse(instant_reward_type));
				json_instant_reward.AddField("start_rank", int.Parse(instant_reward_start_rank));
				json_instant_reward.AddField("end_rank", int.Parse(instant_reward_end_rank));
				json_instant_reward.AddField("rank_up", int.Parse(instant_reward_rankUP));
				// Unlike the other fields, the score is parsed as a float, using the current
				// culture's decimal separator.
				json_instant_reward.AddField("score", float.Parse(instant_reward_score));
				json_instant_reward.AddField("reward_content", i_list);
				instant_reward.Add(json_instant_reward);
				i_list = new JSONObject(JSONObject.Type.ARRAY);
			}
			else {
				m_server_return_info = "你尚未加入禮物 無法新增";
			}
		}
		// Clearing the prizes leaves any gifts already staged in i_list.
		if (GUILayout.Button("清空獎品")) {
			instant_reward.list.Clear();
		}
		GUILayout.Label("目前禮物數: " + i_list.list.Count.ToString());
		GUILayout.Label("目前獎品數: " + instant_reward.list.Count.ToString());
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

	}

	/// <summary>
	/// Caps the button's size without fixing it. Like GUILayout.Button, it returns true only on the
	/// GUI event in which it was clicked.
	/// </summary>
	bool button(string _text, float _width, float _height) {
		return GUILayout.Button(_text, GUILayout.MaxWidth(_width), GUILayout.MaxHeight(_height));
	}

	/// <summary>
	/// OnGUI runs for every GUI event. The tab buttons only set m_draw_what, which persists, so the
	/// chosen panel stays open until another tab is pressed. Everything is laid out inside a fixed
	/// 1000×1080 area.
	/// </summary>
	void OnGUI() {
		GUILayout.BeginArea(new Rect(0, 0, 1000, 1080));
		GUILayout.BeginHorizontal("box");
		GUILayout.BeginVertical("box", GUILayout.MaxWidth(120));
		if (button("伺服器", 100, 50)) {
			m_draw_what = 0;
		}
		if (button("賽道", 100, 50)) {
			m_draw_what = 1;
		}
		if (button("循環起始時間", 100, 50)) {
			m_draw_what = 2;
		}
		if (button("限制條件", 100, 50)) {
			m_draw_what = 3;
		}
		if (button("賽事花費", 100, 50)) {
			m_draw_what = 4;
		}
		if (button("賽事規則", 100, 50)) {
			m_draw_what = 5;
		}
		if (button("獎勵", 100, 50)) {
			m_draw_what = 6;
		}
		GUILayout.EndVertical();
		switch( m_draw_what ) {
			case 0:
			DrawLoginSever();
			break;
			case 1:
			DrawStage();
			break;
			case 2:
			DrawCycle();
			break;
			case 3:
			DrawConstrain();
			break;
			case 4:
			DrawCost();
			break;
			case 5:
			DrawRule();
			break;
			case 6:
			DrawReward();
			break;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("box");
		// The red tint applies only to the create button. It is set back to white straight after,
		// so later controls are drawn normally.
		GUI.backgroundColor = Color.red;
		if (button("建立賽事", 100, 50)) {
			StartCoroutine(CreateEvent());
		}
		GUI.backgroundColor = Color.white;
		if (button("取得榜單", 100, 50)) {
			// A new client is made on each click. Its key request and the rank-list post are
			// started side by side, and GmGetRankList posts through BackEndURL without waiting for
			// the key result.
			arkClient = new ArkClient(URL, true, true, null);
			StartCoroutine(arkClient.getKey(dataHandlerFunGetKeyResult));
			Debug.LogWarning(URL);
			StartCoroutine(GmGetRankList());
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal("box");
		GUILayout.Label("回傳結果: ", GUILayout.MaxWidth(80));
		GUILayout.Label(m_server_return_info);
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Reads every panel field at once, so a field on a tab never opened is sent with its default.
	/// Any text that fails int.Parse or float.Parse throws here, which ends the coroutine before
	/// the request is made and before the lists are reset.
	/// </summary>
	IEnumerator CreateEvent() {
		arkClient = new ArkClient(URL, true, true, null);
		// The key request runs on its own; the post below does not wait for its callback.
		StartCoroutine(arkClient.getKey(dataHandlerFunGetKeyResult));
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("stage_name", stage_name);
		data.AddField("stage_track", stage_track);
		data.AddField("cycle_start_time",cycle_start_time);
		data.AddField("cycle_end_time", cycle_end_time);
		data.AddField("cycle_interval", int.Parse(cycle_interval));
		data.AddField("cycle_times", int.Parse(cycle_times));
		data.AddField("constrain_type", constrain_type);
		data.AddField("constrain_motors", constrain_motors);
		data.AddField("constrain_items", constrain_items);
		data.AddField("constrain_star", int.Parse(constrain_star));
		data.AddField("cost_heart", int.Parse(cost_heart));
		data.AddField("cost_coin", int.Parse(cost_coin));
		data.AddField("cost_diamond", int.Parse(cost_diamond));
		data.AddField("table", table);
		data.AddField("priority", int.Parse(priority));
		data.AddField("rule_type", rule_type);
		data.AddField("rule_lap", int.Parse(rule_lap));
		data.AddField("rule_boost", int.Parse(rule_boost));
		data.AddField("rule_time", float.Parse(rule_time));
		JSONObject json_null_data = new JSONObject(JSONObject.Type.NULL);
		// An empty list is sent as an array holding one JSON null rather than as an empty array.
		// The same null object may be shared by several lists. This comes after every Parse, so a
		// field that does not parse leaves no null in the lists; data holds the lists themselves.
		if (constrain_motors.list.Count == 0) {
			constrain_motors.Add(json_null_data);
		}
		if (constrain_items.list.Count == 0) {
			constrain_items.Add(json_null_data);
		}
		if (season_reward.list.Count == 0) {
			season_reward.Add(json_null_data);
		}
		if (instant_reward.list.Count == 0) {
			instant_reward.Add(json_null_data);
		}
		data.AddField("season_reward",season_reward);
		data.AddField("instant_reward", instant_reward);
		Debug.Log(data.ToString());
		string cmd = "CreateEvent";
		string ark_type = "gmtool";
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		json_data.AddField("cmd", cmd);
		json_data.AddField("data", data);
		Debug.LogWarning(json_data.print());
		// The printed envelope is turned into UTF-8 bytes and then Base64. The reply is decoded
		// the same way further down.
		string ark_data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json_data.print()));
		WWWForm form = new WWWForm();
		form.AddField("ark_data", ark_data);
		// BackEndURL already ends in "/", so the path has the form "<host>:1234//gmtool/" when
		// server 0 is selected.
		string strUrl = string.Format("{0}/{1}/", BackEndURL, ark_type);
		WWW www = new WWW(strUrl, form);
		yield return www;
		string strErrorCode = www.error;
		// A null error means the request succeeded. On failure, the body is still decoded and
		// shown below.
		if (strErrorCode == null) {
			strErrorCode = "SUCCESS";
		}
		// If the body is not valid Base64, FromBase64String throws. This ends the coroutine before
		// the reset, and the collected lists are kept.
		string jsonString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(www.text));
		Debug.Log("gmtool ret: " + strErrorCode + ", " + jsonString);
		m_server_return_info = jsonString;
		// The reset follows every decoded reply, successful or not, so the next event starts with
		// no motors, items, gifts or prizes. Text fields and grid selections keep their values.
		i_list = new JSONObject(JSONObject.Type.ARRAY);
		s_list = new JSONObject(JSONObject.Type.ARRAY);
		season_reward = new JSONObject(JSONObject.Type.ARRAY);
		instant_reward = new JSONObject(JSONObject.Type.ARRAY);
		constrain_motors = new JSONObject(JSONObject.Type.ARRAY);
		constrain_items = new JSONObject(JSONObject.Type.ARRAY);
	}
	
	void dataHandlerFunGetKeyResult(bool isGetKeySuccessful)
	{
		GUIMessageText("isGetKeySuccessful: " + isGetKeySuccessful.ToString());
	}

	/// <summary>
	/// Always asks for the "GreatDam" leaderboard, whatever track is selected. The decoded reply is
	/// only logged and is not shown in m_server_return_info.
	/// </summary>
	IEnumerator GmGetRankList() {
		string cmd = "GetRankList";
		string ark_type = "gmtool";
		JSONObject json_data = new JSONObject(JSONObject.Type.OBJECT);
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("autodrome", "GreatDam");
		json_data.AddField("cmd", cmd);
		json_data.AddField("data", data);
		Debuger.LogWarning(json_data.print());
		string ark_data = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json_data.print()));
		WWWForm form = new WWWForm();
		form.AddField("ark_data", ark_data);
		string strUrl = string.Format("{0}/{1}/", BackEndURL, ark_type);
		WWW www = new WWW(strUrl, form);
		yield return www;
		string strErrorCode = www.error;
		if (strErrorCode == null) {
			strErrorCode = "SUCCESS";
		}
		string jsonString = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(www.text));
		Debug.Log("gmtool ret: " + strErrorCode + ", " + jsonString);
	}
}
