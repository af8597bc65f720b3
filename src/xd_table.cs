using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reads the game's table text. One row a line, ended by CR LF (a bare LF also ends a line); the
/// cells of a row are separated by TAB (byte 9), the way patcher.dump writes index.txt. A cell is
/// taken as it stands: no quoting, no trimming, so a cell may hold commas, quotes or a JSON text.
/// A UTF-8 byte order mark at the start is skipped. Empty lines are skipped.
/// The table comes back by column: table[col][row]. table[0].Length is the number of rows, so
/// callers loop "for (int i = 0; i &lt; table[0].Length; ++i)" and read table[c][i] for each
/// column c. Rows shorter than the widest row are padded with string.Empty.
/// </summary>
public static class xd_table
{
	/// <summary>
	/// The bytes of the line that starts at offset, its line end (CR LF or LF) included, so that a
	/// copy written back keeps the line apart from what follows. An offset at or past the end gives
	/// an empty array; the last line of a text with no line end comes back as it is.
	/// patcher reads the version comment of index.txt this way (the line "2014-9-19 20:16:52").
	/// </summary>
	public static byte[] readLine( byte[] bytes, int offset )
	{
		if ( offset >= bytes.Length )
		{
			return new byte[0];
		}
		int end = Array.IndexOf( bytes, (byte)10, offset );
		end = ( end < 0 ) ? bytes.Length : end + 1;
		byte[] line = new byte[end - offset];
		Array.Copy( bytes, offset, line, 0, line.Length );
		return line;
	}

	/// <summary>
	/// Splits the table text into columns (see the class summary).
	/// bUnicode: the text is UTF-16 (little endian), as a spreadsheet's "Unicode text" export
	/// writes it; false for UTF-8, which is what the game's tables and index.txt are.
	/// bComment: the first line is a comment (the version line of index.txt) and is left out.
	/// A table with no rows gives one empty column, so table[0].Length is 0.
	/// </summary>
	public static string[][] readFromBytes( byte[] bytes, bool bUnicode, bool bComment )
	{
		string text = bUnicode ? Encoding.Unicode.GetString( bytes ) : Encoding.UTF8.GetString( bytes );
		// 去掉BOM
		if ( text.Length > 0 && text[0] == '\uFEFF' )
		{
			text = text.Substring( 1 );
		}
		string[] lines = text.Split( '\n' );
		List<string[]> rows = new List<string[]>( lines.Length );
		int nCols = 1;
		for ( int i = bComment ? 1 : 0; i < lines.Length; ++i )
		{
			string line = lines[i];
			if ( line.Length > 0 && line[line.Length - 1] == '\r' )
			{
				line = line.Substring( 0, line.Length - 1 );
			}
			if ( line.Length == 0 )
			{
				continue;
			}
			string[] cells = line.Split( '\t' );
			nCols = Math.Max( nCols, cells.Length );
			rows.Add( cells );
		}
		string[][] table = new string[nCols][];
		for ( int c = 0; c < nCols; ++c )
		{
			string[] col = new string[rows.Count];
			for ( int r = 0; r < rows.Count; ++r )
			{
				string[] cells = rows[r];
				col[r] = ( c < cells.Length ) ? cells[c] : string.Empty;
			}
			table[c] = col;
		}
		return table;
	}
}
