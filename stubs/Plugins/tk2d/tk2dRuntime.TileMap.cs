// Stand-in for 2D Toolkit's tk2dRuntime.TileMap namespace (the tile map runtime). The game only
// names the namespace; it holds the tile flags.
namespace tk2dRuntime.TileMap
{
	[System.Flags]
	public enum TileFlags
	{
		None = 0x00000000,
		FlipX = 0x01000000,
		FlipY = 0x02000000,
		Rot90 = 0x04000000,
	}
}
