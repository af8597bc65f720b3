using System.Collections.Generic;

/// <summary>
/// The alliance buildings on the world map near the view, from the map reply's BuildDesc records.
/// Each is a TiledName of type 5 (TILE_HORDEBUILD) in the tile cache too, with bySubtype4 the
/// building and bySitePos its site; the list is what the tiles read to draw the territory borders.
/// </summary>
public static class TiledBuildData
{
	public static List<TiledName> s_BuildSList = new List<TiledName>();

	public static void Clear()
	{
		s_BuildSList.Clear();
	}

	/// <summary>
	/// Replaces the list with the num buildings of a map reply and puts each in the tile cache.
	/// </summary>
	public static void AckTiledBuildDescRst_get(ref BuildDesc[] card_array, int num)
	{
		s_BuildSList.Clear();
		int now = xd_gameware.GetCurTime();
		for (int i = 0; i < num; i++)
		{
			BuildDesc d = card_array[i];
			int X_Y = TiledStorgeCacheData.XYToInt32(d.wPosX1, d.wPosY2);
			TiledName floorcard = new TiledName();
			floorcard.byType = (byte)TILE_TYPE.TILE_HORDEBUILD;
			floorcard.bySubtype4 = d.byBuildID3;
			floorcard.bySitePos = d.byPos4;
			floorcard.PosX = d.wPosX1;
			floorcard.PosY = d.wPosY2;
			floorcard.gID = X_Y;
			floorcard.byLevel3 = d.byLevel5;
			floorcard.qwHordeID11 = d.qwHordeID11;
			floorcard.szHordeName = xd_gameware.BytesToStr(d.szHordeName13);
			floorcard.szHordeNick = xd_gameware.BytesToStr(d.szHordeNick15);
			floorcard.byIconColor = d.byIconColor16;
			floorcard.byIconShape = d.byIconShape17;
			floorcard.byIconPat = d.byIconPat18;
			floorcard.name = string.Empty;
			floorcard.HordeBuildVal = d.nVal7;
			floorcard.HordeBuildCurVal = d.nCurVal8;
			floorcard.HordeBuildStatus = d.byStatus6;
			floorcard.HordeBuildSpeed = d.nSpeed9;
			floorcard.HordeResType = d.byType10;
			floorcard.HordeBuildEndTimeSecs = TiledStorgeCacheData.GetTimeEndSecs(ref floorcard, now);
			TiledStorgeCacheData.SetTiledName(X_Y, floorcard);
			s_BuildSList.Add(floorcard);
		}
	}

	/// <summary>
	/// The building of alliance qwHordeID at site byPos, or null when it is not near the view.
	/// </summary>
	public static TiledName GetHordeBuild(ulong qwHordeID, int byBuildID, int byPos)
	{
		int num = s_BuildSList.Count;
		for (int i = 0; i < num; i++)
		{
			TiledName entry = s_BuildSList[i];
			if (entry.qwHordeID11 == qwHordeID && entry.bySubtype4 == byBuildID && entry.bySitePos == byPos)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// A destroyed building leaves the list, so its territory border is no longer drawn.
	/// </summary>
	public static void SafeRemoveFortress(TiledName entry)
	{
		if (entry == null)
		{
			return;
		}
		s_BuildSList.Remove(entry);
	}
}
