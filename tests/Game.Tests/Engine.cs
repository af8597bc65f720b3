using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a clean engine with its own data folder.</summary>
public abstract class EngineTest : System.IDisposable
{
	protected EngineTest()
	{
		Player.Reset();
		Player.DataFolder = Directory.CreateTempSubdirectory("game-test").FullName;
	}

	public void Dispose()
	{
		Player.Reset();
	}
}
