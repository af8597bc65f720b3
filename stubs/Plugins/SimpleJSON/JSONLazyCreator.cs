// Stand-in for SimpleJSON (the small JSON tree for Unity, the version with JSONClass): JSONLazyCreator, what a missing
// key reads as.
namespace SimpleJSON
{
	/// <summary>
	/// Stands for a key its object does not have. Reads give the empty value (0, false, ""); setting
	/// a value adds the key to the object. AsArray/AsObject add an empty array/object under the key
	/// and give it back.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;
		private string m_Key;

		public JSONLazyCreator(JSONNode aNode, string aKey)
		{
			m_Node = aNode;
			m_Key = aKey;
		}

		private JSONData m_Data;

		//! the value set through this node, added to the object the first time
		private JSONData Data()
		{
			if (m_Data == null)
			{
				m_Data = new JSONData("");
				m_Node[m_Key] = m_Data;
			}
			return m_Data;
		}

		public override string Value
		{
			get { return m_Data == null ? "" : m_Data.Value; }
			set { Data().Value = value; }
		}

		internal override void SetBare()
		{
			Data().SetBare();
		}

		public override JSONArray AsArray
		{
			get
			{
				JSONArray arr = new JSONArray();
				m_Node[m_Key] = arr;
				return arr;
			}
		}

		public override JSONClass AsObject
		{
			get
			{
				JSONClass obj = new JSONClass();
				m_Node[m_Key] = obj;
				return obj;
			}
		}
	}
}
