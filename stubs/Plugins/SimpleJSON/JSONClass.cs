// Stand-in for SimpleJSON (the small JSON tree for Unity, the version with JSONClass): JSONClass, a JSON object.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON object: keys in the order they were first set. A missing key reads as a
	/// JSONLazyCreator that adds it when it is given a value.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private List<string> m_Keys = new List<string>();
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (m_Dict.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (!m_Dict.ContainsKey(aKey))
					m_Keys.Add(aKey);
				m_Dict[aKey] = value;
			}
		}

		public override int Count
		{
			get { return m_Keys.Count; }
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < m_Keys.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				WriteString(sb, m_Keys[i]);
				sb.Append(':');
				JSONNode node = m_Dict[m_Keys[i]];
				if (node == null)
					sb.Append("null");
				else
					node.WriteTo(sb);
			}
			sb.Append('}');
		}
	}
}
