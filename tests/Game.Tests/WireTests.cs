/*
 * Checks the wire helpers: xd_pack writes struct fields in order with arrays padded to fixed
 * lengths, and xd_csm's encode2 and decode2 undo each other, even on two threads at once.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

public class WireTests
{
	[Fact]
	public void StructPacksInFieldOrderWithArraysSizedByTheirLength()
	{
		stc_gps_gotoworld_rst_t rst = new stc_gps_gotoworld_rst_t
		{
			byCmd1 = 53,
			szIP3 = Encoding.ASCII.GetBytes("host"),
			wPort4 = 0x1234,
			szHello6 = new byte[] { 1, 2, 3 },
		};
		byte[] wire = xd_pack.StructToByte(rst);

		Assert.Equal(1 + stc_gps_gotoworld_rst_t.nLen2 + 2 + stc_gps_gotoworld_rst_t.nLen5, wire.Length);
		Assert.Equal(53, wire[0]);
		Assert.Equal("host\0", Encoding.ASCII.GetString(wire, 1, 5));
		// These offsets make nLen2 64: byCmd1 at 0, the IP in bytes 1 to 64, the port low byte
		// first at 65 and 66, then szHello6 zero-padded from 67.
		Assert.Equal(0x34, wire[65]);
		Assert.Equal(0x12, wire[66]);
		Assert.Equal(new byte[] { 1, 2, 3, 0 }, wire[67..71]);

		stc_gps_gotoworld_rst_t back = xd_pack.ByteToStruct<stc_gps_gotoworld_rst_t>(wire);
		Assert.Equal(0x1234, back.wPort4);
		Assert.Equal(stc_gps_gotoworld_rst_t.nLen2, back.szIP3.Length);
		Assert.Equal("host", xd_gameware.BytesToStr(back.szIP3));
	}

	//! A body sent on the game's thread while one received is decoded on the socket's callback: each comes back whole.
	[Fact]
	public void BodiesCodedOnTwoThreadsAtOnceComeBackWhole()
	{
		Parallel.For(0, 2, side =>
		{
			byte[] body = Enumerable.Range(0, 300 + side).Select(i => (byte)(i * 7 + side)).ToArray();
			for (int round = 0; round < 2000; ++round)
			{
				// Keys start equal each round and must still match afterwards, so encode2 and
				// decode2 change their keys in step.
				byte[] sendkey = Enumerable.Repeat((byte)(side + 1), 32).ToArray(), recvkey = (byte[])sendkey.Clone();
				byte[] coded = (byte[])body.Clone();
				xd_csm.encode2(coded, sendkey);
				xd_csm.decode2(coded, recvkey);
				Assert.Equal(body, coded);
				Assert.Equal(sendkey, recvkey);
			}
		});
	}
}
