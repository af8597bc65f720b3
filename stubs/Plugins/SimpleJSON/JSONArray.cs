// Stand-in for SimpleJSON (the small JSON tree for Unity, the version with JSONClass): JSONArray, a JSON array.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON array. An index out of range reads as null.
	/// </summary>
	public class JSONArray : JSONNode
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
					return null;
				return m_List[aIndex];
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		public override int Count
		{
			get { return m_List.Count; }
		}

		public override void Add(JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		internal override void WriteTo(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				if (m_List[i] == null)
					sb.Append("null");
				else
					m_List[i].WriteTo(sb);
			}
			sb.Append(']');
		}
	}
}
