/*
 * Forwards Unity log output to the GM tool's TCP client. RegisterVerboseLogs installs LogHandler
 * as Unity's log callback, and LogHandler turns each Unity LogType into a LOG_TYPE before passing
 * the text to TcpClient.fprintf. For errors, asserts and exceptions it adds a prefix and the stack
 * trace. The init1st flag makes register and unregister act only on a state change, so repeated
 * calls do nothing.
 */
using System;
using UnityEngine;

namespace GM_TOOL
{
    public class LogTool
    {
        static bool init1st = false;
	    public LogTool () {}
	    private static volatile int g_MainThreadId = 0;
	
	    /// <summary>
	    /// Error, Assert and Exception all become VerboseError, Log becomes Verbose and Warning
	    /// becomes VerboseWarning; any other value falls back to Note.
	    /// </summary>
	    private static LOG_TYPE SystemLogType2GMLogType(LogType type)
	    {
		    switch (type) {
		    case LogType.Error:
                return LOG_TYPE.VerboseError;
            case LogType.Assert:
                return LOG_TYPE.VerboseError;
            case LogType.Exception:
                return LOG_TYPE.VerboseError;
		    case LogType.Log:
            	return LOG_TYPE.Verbose;
            case LogType.Warning:
                return LOG_TYPE.VerboseWarning;
            default:
                return LOG_TYPE.Note;
		    }
	    }
    
	    /// <summary>
	    /// Only Exception gets its own tag; Error, Assert and any other type share "&lt;Error&gt;".
	    /// </summary>
	    public static string GetErrorPrefix (LogType type)
	    {
            switch (type)
            {
            case LogType.Error:
                return "<Error>";
            case LogType.Exception:
                return "<UncaughtException>";
		    }
		    return "<Error>";
	    }
    
        public static void LogHandler(string condition, string stack, LogType type)
	    {
                LOG_TYPE t = SystemLogType2GMLogType (type);
		        switch (type)
                {
                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:
				    TcpClient.fprintf (t, string.Format("{0}: {1}\nStackTrack:\n{2}", GetErrorPrefix(type), condition, stack));
				    break;
			    default:
				    // No format arguments are passed, so fprintf sends the text as is and braces
				    // inside the condition or stack trace are never read as format items.
				    TcpClient.fprintf (t, condition);
				    break;
		        }
	    }

	    public static void RegisterVerboseLogs()
        {
		    // A second call returns here, so the callback is installed once and g_MainThreadId
		    // keeps the id of the thread that first registered.
		    if (init1st) {
			    return ;
		    }
		    init1st = true;
		    g_MainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
		    Application.RegisterLogCallback(LogHandler);
		}
    
        public static void UnregisterVerboseLogs()
        {
		    if (init1st == false) {
			    return ;
		    }
		    init1st = false;
		    // Passing null removes the handler from Unity's log callback.
		    Application.RegisterLogCallback (null);
	    }
    }
}
