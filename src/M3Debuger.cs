/// <summary>
/// Sends each message and its arguments unformatted to the GM tool as a Note or Error. When
/// EnableLog is set, it also writes the message to the Unity console, running string.Format only
/// when arguments are given.
/// </summary>
public class M3Debuger
{
	public static bool EnableLog = true;

	public static void Log(string msg, params object[] args)
	{
		GM_TOOL.TcpClient.fprintf(GM_TOOL.LOG_TYPE.Note, msg, args);
		if (EnableLog)
		{
			string s = null;
			if (args == null || args.Length == 0)
			{
				s = msg;
			}
			else
			{
				s = string.Format(msg, args);
			}
			UnityEngine.Debug.Log(s);
		}
	}
	
	public static void LogError(string msg, params object[] args)
	{
		GM_TOOL.TcpClient.fprintf(GM_TOOL.LOG_TYPE.Error, msg, args);
		if (EnableLog)
		{
			string s = null;
			if (args == null || args.Length == 0)
			{
				s = msg;
			} else 
			{
				s = string.Format(msg, args);
			}
			UnityEngine.Debug.LogError(s);
		}
	}
}
