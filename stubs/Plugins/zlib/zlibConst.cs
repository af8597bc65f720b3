// Stand-in for ComponentAce zlib (zlib.net, ComponentAce.Compression.Libs.zlib): the zlib return and flush codes.
namespace ComponentAce.Compression.Libs.zlib
{
	/// <summary>
	/// zlib's flush values and return codes, with zlib's own numbers.
	/// </summary>
	public sealed class zlibConst
	{
		public const int Z_NO_FLUSH = 0;
		public const int Z_FINISH = 4;

		public const int Z_OK = 0;
		public const int Z_STREAM_END = 1;
		public const int Z_DATA_ERROR = -3;
		public const int Z_BUF_ERROR = -5;
	}
}
