// Stand-in for SimpleJSON (the small JSON tree for Unity, the version with JSONClass): JSONNode, the base of every node,
// with the text parser.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a JSON tree: a JSONClass (object), a JSONArray or a JSONData (string, number, true,
	/// false, null). Reading a key that an object lacks gives a JSONLazyCreator, which adds the key
	/// once something is set on it, so json["a"].AsInt = 1 works on a new object.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return null; }
			set { }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return null; }
			set { }
		}

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(JSONNode aItem)
		{
		}

		/// <summary>
		/// The value as a whole number; 0 where it is none.
		/// </summary>
		public virtual int AsInt
		{
			get
			{
				int v;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					return v;
				return 0;
			}
			set
			{
				Value = value.ToString(CultureInfo.InvariantCulture);
				SetBare();
			}
		}

		/// <summary>
		/// "true"/"false" as they read; any other non-empty value counts as true.
		/// </summary>
		public virtual bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
					return v;
				return !string.IsNullOrEmpty(Value);
			}
			set
			{
				Value = value ? "true" : "false";
				SetBare();
			}
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		//! a number or true/false is written without quotes
		internal virtual void SetBare()
		{
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			WriteTo(sb);
			return sb.ToString();
		}

		internal virtual void WriteTo(StringBuilder sb)
		{
			sb.Append("null");
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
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
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		/// <summary>
		/// Reads JSON text into a tree. Throws on text that is not JSON.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			JSONNode node = ParseValue(aJSON, ref i);
			SkipSpace(aJSON, ref i);
			if (i != aJSON.Length)
				throw new Exception("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
			return node;
		}

		private static void SkipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		private static Exception Fail(string s, int i)
		{
			if (i >= s.Length)
				return new Exception("JSON Parse: unexpected end");
			return new Exception("JSON Parse: unexpected '" + s[i] + "' at " + i);
		}

		private static JSONNode ParseValue(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length)
				throw Fail(s, i);
			char c = s[i];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == '}')
				{
					i++;
					return obj;
				}
				while (true)
				{
					SkipSpace(s, ref i);
					if (i >= s.Length || s[i] != '"')
						throw Fail(s, i);
					string key = ParseString(s, ref i);
					SkipSpace(s, ref i);
					if (i >= s.Length || s[i] != ':')
						throw Fail(s, i);
					i++;
					obj[key] = ParseValue(s, ref i);
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',')
					{
						i++;
						continue;
					}
					if (i < s.Length && s[i] == '}')
					{
						i++;
						return obj;
					}
					throw Fail(s, i);
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ']')
				{
					i++;
					return arr;
				}
				while (true)
				{
					arr.Add(ParseValue(s, ref i));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',')
					{
						i++;
						continue;
					}
					if (i < s.Length && s[i] == ']')
					{
						i++;
						return arr;
					}
					throw Fail(s, i);
				}
			}
			if (c == '"')
				return new JSONData(ParseString(s, ref i));

			//! number, true, false or null: kept as its text, written back bare
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
				i++;
			if (i == start)
				throw Fail(s, i);
			JSONData data = new JSONData(s.Substring(start, i - start));
			data.SetBare();
			return data;
		}

		private static string ParseString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			i++;
			while (true)
			{
				if (i >= s.Length)
					throw Fail(s, i);
				char c = s[i++];
				if (c == '"')
					return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (i >= s.Length)
					throw Fail(s, i);
				char e = s[i++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (i + 4 > s.Length)
							throw Fail(s, s.Length);
						sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						i += 4;
						break;
					default: sb.Append(e); break;
				}
			}
		}
	}
}
