using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The update check and the patch download: a table the update service offers is downloaded by the
/// patcher into the cache folder, and the game reads it on to the login screen.</summary>
public class PatchTests : JobTest
{
	[Fact]
	public void OfferedPatchIsDownloadedAndRead()
	{
		// the server table with its worlds under other names
		string folder = Directory.CreateTempSubdirectory("game-patch").FullName;
		string table = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/mb/server.txt"));
		File.WriteAllText(Path.Combine(folder, "server.txt"), table.Replace("server_area_", "patched_area_"));
		server.PatchFolder = folder;

		Assert.True(RunUntil(() => M3UI2DParent.Find<M3UIGlue>() != null, 20));
		Assert.Equal(1, patcher.m_neednum);
		Assert.Equal(1, patcher.m_donenum);
		Assert.True(File.Exists(patcher.m_path + "server.txt"));
		RunUntilShown("serverLabel  \"patched_area_", 5);
		AssertNoScriptException();
	}
}
