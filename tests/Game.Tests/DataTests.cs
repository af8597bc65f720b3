/*
 * Tests a zlib round trip, the reading of the shipped ship table, and how xd_table splits
 * tab-separated text.
 */
using System.Text;
using Xunit;

public class DataTests : EngineTest
{
	[Fact]
	public void ZlibGivesBackWhatItCompressed()
	{
		byte[] plain = Encoding.UTF8.GetBytes(new string('x', 300) + "the end");
		byte[] packed = new byte[512];
		int n = xd_zlib.compress(ref plain, plain.Length, ref packed, packed.Length);
		// The 307-byte input is 300 repeats of one letter plus a short tail, so its packed size
		// must be above zero and below the input's.
		Assert.InRange(n, 1, plain.Length - 1);

		byte[] back = new byte[512];
		Assert.Equal(plain.Length, xd_zlib.uncompress(ref packed, n, ref back, back.Length));
		Assert.Equal(plain, back[..plain.Length]);
		Assert.Equal(plain.Length, xd_zlib.getplainsize(ref packed, n, 512));
	}

	[Fact]
	public void ShippedTableReadsIntoItsRows()
	{
		mb.getstr = mb.getstr_noencrypt;
		mb.mb_ship_init();
		mb_ship ship = mb.ship_map[1];
		Assert.Equal(1200, ship.nHP);
		Assert.Equal(110, ship.nCapacity);
	}

	[Fact]
	public void TableTextEdgeCases()
	{
		string[][] empty = xd_table.readFromBytes(new byte[0], false, false);
		Assert.Single(empty);
		Assert.Empty(empty[0]);

		byte[] index = Encoding.UTF8.GetBytes("2014-9-19 20:16:52\r\nmb/item\titem\t2\r\nmb/ship\tship\r\n");
		Assert.Equal("2014-9-19 20:16:52\r\n", Encoding.UTF8.GetString(xd_table.readLine(index, 0)));
		// readFromBytes gives columns, not lines: with the first line skipped, rows[0] holds each
		// line's first field, and the ship line, one field short, gets an empty string in column
		// 2.
		string[][] rows = xd_table.readFromBytes(index, false, true);
		Assert.Equal(3, rows.Length);
		Assert.Equal(new[] { "mb/item", "mb/ship" }, rows[0]);
		Assert.Equal(new[] { "2", "" }, rows[2]);

		Assert.Empty(xd_table.readFromBytes(Encoding.UTF8.GetBytes("2014-9-19 20:16:52\r\n"), false, true)[0]);
	}
}
