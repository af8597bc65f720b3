// Stand-in for SimpleJSON (the small JSON tree for Unity, the version with JSONClass): JSONData, a single value.
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A string, number, true, false or null, held as its text. Set from a string it is written as
	/// a JSON string; set through AsInt/AsBool or read from a bare token it is written bare.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;
		private bool m_Bare;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
			set
			{
				m_Data = value;
				m_Bare = false;
			}
		}

		internal override void SetBare()
		{
			m_Bare = true;
		}

		internal override void WriteTo(StringBuilder sb)
		{
			if (m_Bare)
				sb.Append(m_Data);
			else
				WriteString(sb, m_Data);
		}
	}
}
