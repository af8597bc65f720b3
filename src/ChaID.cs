/// <summary>
/// Static state shared across the program: server ids, the account strings, the selected
/// character's id, name and data, and guest flags. isSelf compares a name with szCharName,
/// case-sensitive and culture-aware.
/// </summary>
public static class ChaID
{
    public static int sServerId;
    public static int sServerRecentId;
    public static string szAcctName;
    public static string szPwd;
    public static ulong qwCharID;
    public static string szCharName;
    public static CharData sData;

    public const int gps_mode_player = 1;
    public const int gps_mode_guest = 2;
    public static int sGuestServerId = 0;
    public static bool isGuest = false;

    public static bool isSelf(string n) {
        return (string.Compare(n, ChaID.szCharName, false) == 0);
    }
}
