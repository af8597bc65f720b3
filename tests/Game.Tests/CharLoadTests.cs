using System.Collections.Generic;
using Xunit;

/// <summary>The character load reply (the rules that what a player does shows up on the next load rests on).</summary>
public class CharLoadTests : EngineTest
{
	//! A load reply as the dispatcher hands it on: the reply code, the header, the CharData, then the records (in a
	//! full load the defence fleet's slots after the ships).
	static byte[] Reply(cts_char_load_t.mode mode, Build[] builds, Ship[] ships)
	{
		stc_char_load_rst_t head = new stc_char_load_rst_t
		{
			byCmd1 = (byte)stc.stc_char_load_rst,
			byMode3 = (byte)mode,
			byBuildNum5 = (byte)builds.Length,
			byShipNum7 = (byte)ships.Length,
		};
		List<byte> data = new List<byte> { 21 };
		data.AddRange(xd_pack.StructToByte(head));
		data.AddRange(xd_pack.StructToByte(new CharData { nGold14 = 5000 }));
		foreach (Build b in builds)
			data.AddRange(xd_pack.StructToByte(b));
		foreach (Ship s in ships)
			data.AddRange(xd_pack.StructToByte(s));
		if (mode == cts_char_load_t.mode.full)
			data.AddRange(new byte[DefendList.IDs.Length * xd_gameware.getsize<Defense>()]);	// the defence fleet's empty slots
		return data.ToArray();
	}

	[Fact]
	public void AKindIsReplacedOnlyByALoadThatCarriesIt()
	{
		new UnityEngine.GameObject("LowMemoryManager").AddComponent<LowMemoryManager>();
		mb.getstr = mb.getstr_noencrypt;
		mb.init();
		Build centre = new Build { byBuildID1 = 1, byPos2 = 1, byLevel3 = 5 };
		UpgradeData.AckChaLoadRst(Reply(cts_char_load_t.mode.full, new[] { centre },
			new[] { new Ship { wShipID1 = 101, wNum2 = 20 } }));
		Assert.Equal(5000u, ChaID.sData.nGold14);
		Assert.Equal(20, ShipData.s_ShipMap[101].wNum2);
		Assert.Single(BuildData.s_BuildingMap);

		// a ship load: the ships it carries replace the client's, the buildings stay
		UpgradeData.AckChaLoadRst(Reply(cts_char_load_t.mode.ship, new Build[0], new[] { new Ship { wShipID1 = 205, wNum2 = 3 } }));
		Assert.False(ShipData.s_ShipMap.ContainsKey(101));
		Assert.Equal(3, ShipData.s_ShipMap[205].wNum2);
		Assert.Equal(5, BuildData.s_BuildingMap[mb.PosAndIDToU16(1, 1)].byLevel3);

		// a building load with none empties them
		UpgradeData.AckChaLoadRst(Reply(cts_char_load_t.mode.build, new Build[0], new Ship[0]));
		Assert.Empty(BuildData.s_BuildingMap);
		Assert.True(ShipData.s_ShipMap.ContainsKey(205));
	}
}
