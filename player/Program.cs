// Plays the Unity player's part: loads the game's first scene and runs the player loop in real time, with the phone's
// screen and touch in text on the console (see Scenes.cs for the scenes).
//
//	dotnet run --project player -- [--data FOLDER] [--server HOST:PORT] [--log]
//
// --data: the folder kept between runs (Application.persistentDataPath), by default "data" beside the build.
// --server: the server the game asks first (its update service, which names the game server), by default 127.0.0.1:45501
// as stubs/GameServer. --log: the game's own log on (login.enablelog).
// Commands, one a line on standard input: show, tap PATH, drag PATH VALUE (a slider, 0 to 1), type PATH TEXT,
// wait SECONDS, quit (also at the end).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start of the game: what the Unity player does with the build, and a person's hands and eyes on the phone.
/// </summary>
public static class Program
{
	//! Lines read from standard input, handed to the game's thread between frames.
	static readonly ConcurrentQueue<string>	s_input		= new ConcurrentQueue<string>();

	//! Game time (unscaled) before which the next commands wait (wait).
	static float							s_resume	= 0f;

	public static int	Main(string[] args)
	{
		string data		= Path.Combine(AppContext.BaseDirectory, "data");
		string host		= Scenes.k_HOST;
		int port		= Scenes.k_PORT;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else if (args[i] == "--server" && i + 1 < args.Length)
			{
				string[] hp = args[++i].Split(':');
				host = hp[0];
				port = int.Parse(hp[1]);
			}
			else if (args[i] == "--log")
				login.enablelog = true;
			else
			{
				Console.Error.WriteLine("usage: player [--data FOLDER] [--server HOST:PORT] [--log]");
				return 2;
			}
		}

		// the player's settings: where the game keeps its files, and a portrait phone's screen
		Player.DataFolder = data;
		Screen.SetResolution(M3UI2DParent.MANUAL_WIDTH, M3UI2DParent.MANUAL_HEIGHT, true);
		Scenes.SetServer(host, port);

		Scenes.Register();
		M3GlueRoot.Bind(M3GlueRoot.k_lanucher);
		Application.LoadLevel("LoginScene");

		Thread reader = new Thread(ReadInput);
		reader.IsBackground = true;
		reader.Start();

		// One frame of game time after another, each when its time has come on the clock.
		Stopwatch clock = Stopwatch.StartNew();
		double due = 0.0;
		while (Application.isPlaying)
		{
			Player.Frame();

			string line;
			while (Time.unscaledTime >= s_resume && s_input.TryDequeue(out line))
			{
				try
				{
					Command(line);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}

			due += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			int ms = (int)((due - clock.Elapsed.TotalSeconds) * 1000.0);
			if (ms > 0)
				Thread.Sleep(ms);
		}
		return 0;
	}

	static void	ReadInput()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
			s_input.Enqueue(line);
		s_input.Enqueue("quit");
	}

	//! Runs one command on the game's thread; a wrong path or number is told and the game goes on.
	static void	Command(string line)
	{
		line = line.Trim();
		int sp = line.IndexOf(' ');
		string verb = sp < 0 ? line : line.Substring(0, sp);
		string rest = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
		switch (verb)
		{
			case "":
				break;
			case "show":
				Console.Write(Scenes.Show());
				break;
			case "tap":
			{
				string failed = Scenes.Tap(rest);
				if (failed != null)
					Console.WriteLine(failed);
				break;
			}
			case "drag":
			{
				int end = rest.IndexOf(' ');
				float value;
				if (end < 0 || !float.TryParse(rest.Substring(end + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					Console.WriteLine("drag PATH VALUE");
				else
				{
					string failed = Scenes.Drag(rest.Substring(0, end), value);
					if (failed != null)
						Console.WriteLine(failed);
				}
				break;
			}
			case "type":
			{
				int end = rest.IndexOf(' ');
				string path = end < 0 ? rest : rest.Substring(0, end);
				GameObject go = Scenes.Find(path);
				if (go == null)
					Console.WriteLine("no object at " + path);
				else if (!UICamera.SimulateInput(go, end < 0 ? string.Empty : rest.Substring(end + 1), true))
					Console.WriteLine("no input at " + path);
				break;
			}
			case "wait":
			{
				float seconds;
				if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					s_resume = Time.unscaledTime + seconds;
				else
					Console.WriteLine("wait SECONDS");
				break;
			}
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("commands: show, tap PATH, drag PATH VALUE, type PATH TEXT, wait SECONDS, quit");
				break;
		}
	}
}
