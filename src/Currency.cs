/*
 * Turns int amounts into short display strings with a K, M or G suffix by dividing by 1000,
 * 1000000 or 1000000000 and applying a format pattern. The twelve patterns start as static
 * defaults, and InitLocal replaces them with localized ones when GetGovAppCheck() returns 1.
 * InitLocal must therefore run before formatting for the localized patterns to apply.
 * getCurrencyFormat picks a pattern from the size and the remainder, while get_dot_2 and get_dot_1
 * show two or one decimals.
 */
using UnityEngine;

public static class Currency
{
    /// <summary>
    /// '#' digits drop trailing zeros and '0' digits keep them; string.Format also uses the current
    /// culture's decimal separator.
    /// </summary>
    static string cf_000_0K 	= "{0:###.#}K";
	static string cf_00_00K 	= "{0:##.##}K";
	static string cf_000_0M 	= "{0:###.#}M";
	static string cf_00_00M 	= "{0:##.##}M";
	static string cf_000_0G 	= "{0:###.#}G";
	static string cf_00_00G 	= "{0:##.##}G";
	static string cf_0_00K 	= "{0:0.00}K";
	static string cf_0_00M 	= "{0:0.00}M";
	static string cf_0_00G 	= "{0:0.00}G";
	static string cf_0_0K 	= "{0:0.0}K";
	static string cf_0_0M 	= "{0:0.0}M";
	static string cf_0_0G 	= "{0:0.0}G";

	public static void InitLocal()
	{
		int AppCheck 	= xd_gameware.GetGovAppCheck();
		if( AppCheck == 1 )
		{
			cf_000_0K  	= mb.GetLangByTag("money_format_000_0K");
			cf_00_00K 	= mb.GetLangByTag("money_format_00_00K");
			cf_000_0M 	= mb.GetLangByTag("money_format_000_0M");
			cf_00_00M 	= mb.GetLangByTag("money_format_00_00M");
			cf_000_0G 	= mb.GetLangByTag("money_format_000_0G");
			cf_00_00G 	= mb.GetLangByTag("money_format_00_00G");
			cf_0_00K 	= mb.GetLangByTag("money_format_0_00K");
			cf_0_00M 	= mb.GetLangByTag("money_format_0_00M");
			cf_0_00G 	= mb.GetLangByTag("money_format_0_00G");
			cf_0_0K 	= mb.GetLangByTag("money_format_0_0K");
			cf_0_0M 	= mb.GetLangByTag("money_format_0_0M");
			cf_0_0G 	= mb.GetLangByTag("money_format_0_0G");
		}
	}

	public static string getCurrencyFormat(int num)
	{
		string str 			= string.Empty;
		// Negative values land here too and print unscaled.
		if( num < 1000 )//小于K
		{
			str 			= string.Format("{0}",  num);
		}
		else if( num >= 1000 && num < 1000000 )//大于K,小于M
		{
			// The remainder decides the pattern. 123456 has remainder 456 > 10 and 123 whole
			// thousands > 99, so it gives "123.5K". 2000 has remainder 0, so it gives "2.00K".
			double G		= (num)%1000;
			if ( G > 10)		//XX.XXK
			{
				int _C  	= num/1000;
				if ( _C > 99)	//XXX.XK
				{
					str = string.Format(cf_000_0K,  num/1000.0);
				}
				else
				{
					str = string.Format(cf_00_00K,  num/1000.0);
				}
			}
			else
			{
				str = string.Format(cf_0_00K,  num/1000.0);
			}
			
		}
		else if ( num >= 1000000 && num < 1000000000) //大于M,小于B
		{
			double G		= (num)%1000000;
			if ( G > 10000)		//XX.XXM
			{
				int _C  	= num/1000000;
				if ( _C > 99)	//XXX.XM
				{
					str = string.Format(cf_000_0M,  num/1000000.0);
				}
				else
				{
					str = string.Format(cf_00_00M,  num/1000000.0);
				}
			}
			else
			{
				str = string.Format(cf_0_00M,  num/1000000.0);
			}
		}
		else // num >= 1000000000  大于B, G
		{
			double G		= (num)%1000000000;
			if ( G > 10000000)		//XX.XXG
			{
				int _C  	= num/1000000000;
				if ( _C > 99)	//XXX.XG
				{
					str = string.Format(cf_000_0G,  num/1000000000.0);
				}
				else
				{
					str = string.Format(cf_00_00G,  num/1000000000.0);
				}
			}
			else
			{
				str = string.Format(cf_0_00G,  num/1000000000.0);
			}
		}
		return str;
	}

	public static string get_dot_2(int num)
	{
		string str 			= string.Empty;
		if( num < 1000 )//小于K
		{
			// Below 1000 the number prints plain; above it, 1500 gives "1.50K".
			str 			= string.Format("{0}",  num*1.0);
		}
		else if( num >= 1000 && num < 1000000 )//大于K,小于M
		{
			str = string.Format(cf_0_00K,  num/1000.0);
		}
		else if ( num >= 1000000 && num < 1000000000) //大于M,小于B
		{
			str = string.Format(cf_0_00M,  num/1000000.0);
		}
		else // num >= 1000000000  大于B, G
		{
			str = string.Format(cf_0_00G,  num/1000000000.0);
		}
		return str;
	}

	public static string get_dot_1(int num)
	{
		string str 			= string.Empty;
		if( num < 1000 )//小于K
		{
			// Uses the same ranges as get_dot_2 but with one decimal, so 1500 gives "1.5K".
			str 			= string.Format("{0}",  num*1.0);
		}
		else if( num >= 1000 && num < 1000000 )//大于K,小于M
		{
			str = string.Format(cf_0_0K,  num/1000.0);
		}
		else if ( num >= 1000000 && num < 1000000000) //大于M,小于B
		{
			str = string.Format(cf_0_0M,  num/1000000.0);
		}
		else // num >= 1000000000  大于B, G
		{
			str = string.Format(cf_0_0G,  num/1000000000.0);
		}
		return str;
	}
}
