using UnityEngine;

/// <summary>
/// Random character names for the dice buttons of the create and rename screens, drawn from the
/// player-name table that mb_autoname_sp.init reads (a column a list: the first for male looks, the
/// second, when there is one, for female looks).
/// </summary>
public static class TidyAutoNamed
{
	/// <summary>
	/// True while there is no name to draw: the table was not read, or it holds no name.
	/// </summary>
	public static bool IsNull()
	{
		string[][] na = mb_autoname_sp.m_na;
		if (na == null || na.Length < 1)
		{
			return true;
		}
		for (int c = 0; c < na.Length; ++c)
		{
			if (na[c] != null && na[c].Length > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// One name drawn at random from the male column (bMale) or the female one; a table with a
	/// single column serves both. Empty cells are skipped; an empty string when there is no name.
	/// </summary>
	public static string Get1(bool bMale)
	{
		if (IsNull())
		{
			return string.Empty;
		}
		string[][] na = mb_autoname_sp.m_na;
		int col = (bMale || na.Length < 2) ? 0 : 1;
		string[] names = na[col];
		if (names == null || names.Length < 1)
		{
			names = na[0];
		}

		int count = 0;
		for (int i = 0; i < names.Length; ++i)
		{
			if (!string.IsNullOrEmpty(names[i]))
			{
				++count;
			}
		}
		if (count < 1)
		{
			return string.Empty;
		}

		int pick = Random.Range(0, count);
		for (int i = 0; i < names.Length; ++i)
		{
			if (string.IsNullOrEmpty(names[i]))
			{
				continue;
			}
			if (pick == 0)
			{
				return names[i].Trim();
			}
			--pick;
		}
		return string.Empty;
	}
}
