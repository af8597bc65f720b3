using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a clean engine with its own data folder, and keeps what the game logs as errors.</summary>
public abstract class EngineTest : System.IDisposable
{
	readonly StringWriter errors = new StringWriter();
	readonly TextWriter stderr = System.Console.Error;

	protected EngineTest()
	{
		Player.Reset();
		Player.DataFolder = Directory.CreateTempSubdirectory("game-test").FullName;
		System.Console.SetError(errors);
	}

	//! The engine logs a script's exception instead of throwing it, as Unity does.
	protected string Errors { get { return errors.ToString(); } }

	protected void AssertNoScriptException()
	{
		string log = errors.ToString();
		Assert.False(log.Contains("Exception:"), log);
	}

	public virtual void Dispose()
	{
		Player.Reset();
		System.Console.SetError(stderr);
	}
}
