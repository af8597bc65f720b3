/*
 * Holds one activity's id, status, end time and sort key.
 */
using UnityEngine;

public class ActivitySCard
{
	public int byID1 = 0;
	public byte byStatus2 = ActivityItem.k_status_close;
	public byte byData3 = 0;
	public int nTimeout4 = 0;
	public int bySortId5 = 0;
}
