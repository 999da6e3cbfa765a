// Stand-in for the JSONObject plug-in script: a JSON value tree (null, string, number, object,
// array, bool) parsed from text and printed back. Objects keep their fields in order, with names
// in keys and values in list; numbers are floats. Text may quote with ' as well as ". Text that is
// not JSON gives a NULL object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

[Serializable]
public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public ArrayList list;
	public List<string> keys;
	public string str;
	public float n;
	public bool b;

	public JSONObject() { }

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
			list = new ArrayList();
		if (t == Type.OBJECT)
			keys = new List<string>();
	}

	public JSONObject(float f)
	{
		type = Type.NUMBER;
		n = f;
	}

	public JSONObject(JSONObject other)
	{
		if (other != null)
			CopyFrom(other);
	}

	public JSONObject(string text)
	{
		int pos = 0;
		JSONObject parsed = text == null ? null : ParseValue(text, ref pos);
		if (parsed != null)
		{
			SkipSpace(text, ref pos);
			if (pos == text.Length)
				CopyFrom(parsed);
		}
	}

	public static explicit operator bool(JSONObject o)
	{
		return o != null;
	}

	public int Count { get { return list == null ? 0 : list.Count; } }

	public JSONObject this[int index]
	{
		get { return list != null && index >= 0 && index < list.Count ? (JSONObject)list[index] : null; }
		set { list[index] = value; }
	}

	public JSONObject this[string name]
	{
		get { return GetField(name); }
		set { SetField(name, value); }
	}

	public void Add(JSONObject obj)
	{
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			list = new ArrayList();
			keys = null;
		}
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			list = new ArrayList();
			keys = new List<string>();
		}
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	public void AddField(string name, string val) { AddField(name, new JSONObject { type = Type.STRING, str = val }); }
	public void AddField(string name, int val) { AddField(name, new JSONObject((float)val)); }
	public void AddField(string name, float val) { AddField(name, new JSONObject(val)); }
	public void AddField(string name, bool val) { AddField(name, new JSONObject { type = Type.BOOL, b = val }); }

	public void SetField(string name, JSONObject obj)
	{
		int i = keys == null ? -1 : keys.IndexOf(name);
		if (type == Type.OBJECT && i >= 0)
			list[i] = obj ?? new JSONObject();
		else
			AddField(name, obj);
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	// The first field of that name, or null.
	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i >= 0 ? (JSONObject)list[i] : null;
	}

	// Fields of another object are set on this one (objects met on both sides are merged in
	// turn); a NULL object takes the other's value.
	public void Merge(JSONObject other)
	{
		if (other == null)
			return;
		if (type == Type.NULL)
		{
			CopyFrom(other);
			return;
		}
		if (type != Type.OBJECT || other.type != Type.OBJECT)
			return;
		for (int i = 0; i < other.list.Count; i++)
		{
			JSONObject mine = GetField(other.keys[i]);
			JSONObject theirs = (JSONObject)other.list[i];
			if (mine != null && mine.type == Type.OBJECT && theirs.type == Type.OBJECT)
				mine.Merge(theirs);
			else
				SetField(other.keys[i], theirs);
		}
	}

	public string print()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	public override string ToString()
	{
		return print();
	}

	void CopyFrom(JSONObject o)
	{
		type = o.type;
		str = o.str;
		n = o.n;
		b = o.b;
		keys = o.keys == null ? null : new List<string>(o.keys);
		list = null;
		if (o.list != null)
		{
			list = new ArrayList();
			foreach (JSONObject e in o.list)
				list.Add(new JSONObject(e));
		}
	}

	void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: Quote(sb, str); break;
			case Type.NUMBER: sb.Append(n.ToString(CultureInfo.InvariantCulture)); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.OBJECT:
				sb.Append('{');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					Quote(sb, keys[i]);
					sb.Append(':');
					((JSONObject)list[i]).Print(sb);
				}
				sb.Append('}');
				break;
			case Type.ARRAY:
				sb.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) sb.Append(',');
					((JSONObject)list[i]).Print(sb);
				}
				sb.Append(']');
				break;
			default: sb.Append("null"); break;
		}
	}

	static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s ?? "")
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}

	static void SkipSpace(string s, ref int pos)
	{
		while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
	}

	// One value at pos, or null when the text is not JSON there.
	static JSONObject ParseValue(string s, ref int pos)
	{
		SkipSpace(s, ref pos);
		if (pos >= s.Length)
			return null;
		char c = s[pos];
		if (c == '{' || c == '[')
		{
			bool isObject = c == '{';
			char end = isObject ? '}' : ']';
			JSONObject o = new JSONObject(isObject ? Type.OBJECT : Type.ARRAY);
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == end) { pos++; return o; }
			while (true)
			{
				string name = null;
				if (isObject)
				{
					SkipSpace(s, ref pos);
					name = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					if (name == null || pos >= s.Length || s[pos] != ':') return null;
					pos++;
				}
				JSONObject v = ParseValue(s, ref pos);
				if (v == null) return null;
				if (isObject) o.AddField(name, v); else o.Add(v);
				SkipSpace(s, ref pos);
				if (pos >= s.Length) return null;
				if (s[pos] == ',') { pos++; continue; }
				if (s[pos] == end) { pos++; return o; }
				return null;
			}
		}
		if (c == '"' || c == '\'')
		{
			string str = ParseString(s, ref pos);
			return str == null ? null : new JSONObject { type = Type.STRING, str = str };
		}
		if (Word(s, ref pos, "true")) return new JSONObject { type = Type.BOOL, b = true };
		if (Word(s, ref pos, "false")) return new JSONObject { type = Type.BOOL, b = false };
		if (Word(s, ref pos, "null")) return new JSONObject();
		int start = pos;
		while (pos < s.Length && "+-.0123456789eE".IndexOf(s[pos]) >= 0) pos++;
		float f;
		if (pos > start && float.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return new JSONObject(f);
		return null;
	}

	static bool Word(string s, ref int pos, string word)
	{
		if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
			return false;
		pos += word.Length;
		return true;
	}

	// A string quoted with " or ', unescaped; null when there is none at pos.
	static string ParseString(string s, ref int pos)
	{
		if (pos >= s.Length || (s[pos] != '"' && s[pos] != '\''))
			return null;
		char quote = s[pos++];
		StringBuilder sb = new StringBuilder();
		while (pos < s.Length)
		{
			char c = s[pos++];
			if (c == quote)
				return sb.ToString();
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			if (pos >= s.Length)
				return null;
			c = s[pos++];
			switch (c)
			{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					int code;
					if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						return null;
					sb.Append((char)code);
					pos += 4;
					break;
				default: sb.Append(c); break;
			}
		}
		return null;
	}
}
