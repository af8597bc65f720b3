// Stand-in for BestHTTP (the HTTP client plug-in for Unity): HTTPResponse, the answer to an HTTPRequest.
namespace BestHTTP
{
	public sealed class HTTPResponse
	{
		private readonly int statusCode;
		private readonly byte[] data;

		internal HTTPResponse(int statusCode, byte[] data)
		{
			this.statusCode = statusCode;
			this.data = data;
		}

		/// <summary>
		/// The whole body.
		/// </summary>
		public byte[] Data
		{
			get { return data; }
		}

		/// <summary>
		/// A 2xx status, or 304 (not modified), as BestHTTP counts it.
		/// </summary>
		public bool IsSuccess
		{
			get { return (statusCode >= 200 && statusCode < 300) || statusCode == 304; }
		}
	}
}
