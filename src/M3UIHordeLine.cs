/*
 * Holds shared fixed-size pools: twelve HordeBuildState markers and fifty-eight HordeLineState
 * entries. CheckEdgeMode classifies a cell by its offset from a centre within a box of half-sizes
 * x_len and y_len.
 */
using UnityEngine;

public static class TiledHordeBuild
{
	public const int hordebuild_maxnum = 12;

	/// <summary>
	/// The size matches hordebuild_maxnum and the twelve-step loop in HordeBuildState.GetFree.
	/// </summary>
	public static HordeBuildState[] sStates = new HordeBuildState[12];

	public static Vector3 HordeBuildPos = new Vector3(-5f, 8f, 0f);
}

public static class TiledHordeLine
{
	public const byte edgeTop = 5;

	public const byte edgeLeft = 6;

	public const byte edgeRight = 7;

	public const byte edgeBottom = 8;

	public const byte edgeLeftTop = 1;

	public const byte edgeRightTop = 2;

	public const byte edgeLeftBottom = 3;

	public const byte edgeRightBottom = 4;

	public const int hordeline_maxnum = 58;

	public static Vector3[] corners = new Vector3[]
	{
		Vector3.one,
		new Vector3(-1f, 1f, 1f),
		new Vector3(1f, 1f, 1f),
		new Vector3(-1f, -1f, 1f),
		new Vector3(1f, -1f, 1f)
	};

	public static HordeLineState[] sStates = new HordeLineState[58];

	public static Vector3 HordeBuildPos = new Vector3(-5f, 8f, 0f);

	/// <summary>
	/// Returns 0 for cells outside the box or strictly inside it. Corners return 5 to 8. Other
	/// border cells get 1 to 4, and because the y tests run last they win over the x tests. With
	/// x_len 2 and y_len 2, offset (-2, 0) gives 1, (0, -2) gives 2 and (2, 2) gives 8.
	/// </summary>
	public static byte CheckEdgeMode(int x1, int y1, int DstX, int DstY, int x_len, int y_len)
	{
		int num = x1 - DstX;
		int num2 = y1 - DstY;
		if (Mathf.Abs(num) > x_len || Mathf.Abs(num2) > y_len)
		{
			return 0;
		}
		int num3 = -1 * x_len;
		int num4 = -1 * y_len;
		byte result = 0;
		if (num == num3 && num2 == y_len)
		{
			result = 6;
		}
		else if (num == num3 && num2 == num4)
		{
			result = 5;
		}
		else if (num == x_len && num2 == y_len)
		{
			result = 8;
		}
		else if (num == x_len && num2 == num4)
		{
			result = 7;
		}
		else
		{
			if (num == num3)
			{
				result = 1;
			}
			if (num == x_len)
			{
				result = 4;
			}
			if (num2 == y_len)
			{
				result = 3;
			}
			if (num2 == num4)
			{
				result = 2;
			}
		}
		return result;
	}
}
