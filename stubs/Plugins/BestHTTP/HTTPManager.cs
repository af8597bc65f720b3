// Stand-in for BestHTTP (the HTTP client plug-in for Unity): HTTPManager, which runs the requests on .NET's HttpClient
// and finishes them on the game's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
	/// <summary>
	/// Downloads run on pool threads; OnUpdate, called once a frame by HTTPUpdateDelegator from the
	/// player loop, hands each finished download to its request, so that Response is set on the
	/// game's thread.
	/// </summary>
	public static class HTTPManager
	{
		private static readonly HttpClient client = new HttpClient();
		private static readonly List<KeyValuePair<HTTPRequest, Task<HTTPResponse>>> active = new List<KeyValuePair<HTTPRequest, Task<HTTPResponse>>>();

		internal static void SendRequest(HTTPRequest request)
		{
			HTTPUpdateDelegator.CheckInstance();
			active.Add(new KeyValuePair<HTTPRequest, Task<HTTPResponse>>(request, Task.Run(() => Download(request))));
		}

		private static async Task<HTTPResponse> Download(HTTPRequest request)
		{
			using (HttpResponseMessage message = await client.GetAsync(request.Uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
			using (Stream body = await message.Content.ReadAsStreamAsync().ConfigureAwait(false))
			{
				MemoryStream data = new MemoryStream();
				byte[] buffer = new byte[16 * 1024];
				int n;
				while ((n = await body.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
				{
					data.Write(buffer, 0, n);
					request.AddDownloaded(n);
				}
				return new HTTPResponse((int)message.StatusCode, data.ToArray());
			}
		}

		/// <summary>
		/// Finishes the requests whose download is over: with its response, or with none when it failed.
		/// </summary>
		public static void OnUpdate()
		{
			for (int i = 0; i < active.Count; )
			{
				Task<HTTPResponse> task = active[i].Value;
				if (!task.IsCompleted)
				{
					i++;
					continue;
				}
				HTTPRequest request = active[i].Key;
				active.RemoveAt(i);
				request.Finish(task.Status == TaskStatus.RanToCompletion ? task.Result : null);
			}
		}
	}
}
