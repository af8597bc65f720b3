using UnityEngine;

//服务器分区SCard
public class WorldKingSCard
{
	public int byWorldID;			//服务器ID
	public string szKingName;		//王位名字
	public int byCharNum;			//角色数量
	public int byOnlineStatus5;		//是否在线 0，在线，1：离线
	public int byLoadStatus6;		//是否加载完成 0：正常 1：紧急维护 
	public string szHordeNick;		//王位联盟名字
	public int byFlag;				//国家/联盟旗帜
}

//公开的瓦片信息
public class TileServerSCard
{
	/// <summary>
	/// Seven slots.
	/// </summary>
	public int nID;
	public int[] bySixPos = new int[7];
}

//特定瓦片 相邻坐标
public class NeighourSCard
{
	public const int x1 = 0;
	public const int up = 1;
	public const int x2 = 2;
	public const int down = 3;
	
	public int nID;
	public int TileID;
	/// <summary>
	/// Order follows the index constants above: x1, up, x2, down.
	/// </summary>
	public int[] edge = new int[4]; //x1,up,x2,down
}
