// Stand-in for BestHTTP (the HTTP client plug-in for Unity): HTTPRequest, a GET request sent through .NET's HttpClient.
using System;
using System.Collections;
using System.Threading;

namespace BestHTTP
{
	/// <summary>
	/// One GET request. Send starts it; it finishes on the game's thread (HTTPManager.OnUpdate, from
	/// the player loop), where Response is set: null when no answer came. As in BestHTTP the request
	/// is an IEnumerator that runs while the request is on, so a coroutine can wait for it with
	/// yield return StartCoroutine(req).
	/// </summary>
	public sealed class HTTPRequest : IEnumerator
	{
		private readonly Uri uri;
		private HTTPResponse response;
		private bool finished;
		private int downloaded;

		public HTTPRequest(Uri uri)
		{
			this.uri = uri;
		}

		public Uri Uri
		{
			get { return uri; }
		}

		/// <summary>
		/// The answer, once finished; null while on, or when the request failed without an answer.
		/// </summary>
		public HTTPResponse Response
		{
			get { return response; }
		}

		/// <summary>
		/// Bytes of the body received so far.
		/// </summary>
		public int Downloaded
		{
			get { return Volatile.Read(ref downloaded); }
		}

		public HTTPRequest Send()
		{
			HTTPManager.SendRequest(this);
			return this;
		}

		internal void AddDownloaded(int n)
		{
			Interlocked.Add(ref downloaded, n);
		}

		//! called on the game's thread only
		internal void Finish(HTTPResponse r)
		{
			response = r;
			finished = true;
		}

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return !finished;
		}

		public void Reset()
		{
			throw new NotImplementedException();
		}
	}
}
