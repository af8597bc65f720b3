/// <summary>
/// Turns a count of seconds into the text the countdown labels show. The formats are built in and
/// may be replaced by localized ones from the text table (InitLocal, once the tables are read).
/// </summary>
public static class StringTime
{
	// {0} days, {1} hours, {2} minutes, {3} seconds
	static string sf_dhms	= "{0}d {1:D2}:{2:D2}:{3:D2}";
	// {0} hours, {1} minutes, {2} seconds
	static string sf_hms	= "{0:D2}:{1:D2}:{2:D2}";

	/// <summary>
	/// Takes the localized formats from the text table; a tag the table doesn't hold keeps the
	/// built-in format (mb.GetLangByTag gives the tag itself back then).
	/// </summary>
	public static void InitLocal()
	{
		sf_dhms = GetFormat( "time_format_dhms", sf_dhms );
		sf_hms = GetFormat( "time_format_hms", sf_hms );
	}

	static string GetFormat( string szTag, string szDefault )
	{
		string s = mb.GetLangByTag( szTag );
		if ( s == szTag )
		{
			return szDefault;
		}
		return s;
	}

	/// <summary>
	/// A day or more shows the days first: 90061 gives "1d 01:01:01"; less than a day shows
	/// "HH:MM:SS": 3725 gives "01:02:05". A negative count shows as 0.
	/// </summary>
	public static string getStringFromSecs( int secs )
	{
		if ( secs < 0 )
		{
			secs = 0;
		}
		int d = secs / 86400;
		int h = ( secs % 86400 ) / 3600;
		int m = ( secs % 3600 ) / 60;
		int s = secs % 60;
		if ( d > 0 )
		{
			return string.Format( sf_dhms, d, h, m, s );
		}
		return string.Format( sf_hms, h, m, s );
	}

	/// <summary>
	/// Always "HH:MM:SS", the hours not folded into days: 90061 gives "25:01:01". A negative count
	/// shows as 0.
	/// </summary>
	public static string HMS_getStringFromSecs( int secs )
	{
		if ( secs < 0 )
		{
			secs = 0;
		}
		int h = secs / 3600;
		int m = ( secs % 3600 ) / 60;
		int s = secs % 60;
		return string.Format( sf_hms, h, m, s );
	}
}
