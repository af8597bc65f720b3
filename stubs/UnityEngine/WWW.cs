// Stand-in for the Unity engine: WWW and WWWForm, a real HTTP request made in the background and polled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Fetches a URL (GET, or POST with data) through HttpClient; isDone turns true when the answer is in.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		byte[] m_bytes = new byte[0];
		string m_error;
		long m_received;
		long m_length = -1;
		Dictionary<string, string> m_headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_url = url;
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
				req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else
						req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			Task.Run(() => Fetch(req));
		}

		async Task Fetch(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage resp = await s_client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
				{
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers)
						headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					m_headers = headers;
					m_length = resp.Content.Headers.ContentLength ?? -1;
					MemoryStream ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync(m_cancel.Token))
					{
						byte[] buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length, m_cancel.Token)) > 0)
						{
							ms.Write(buf, 0, n);
							Interlocked.Add(ref m_received, n);
						}
					}
					m_bytes = ms.ToArray();
					if (!resp.IsSuccessStatusCode)
						m_error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_done = true;
		}

		public string url { get { return m_url; } }

		public bool isDone { get { return m_done; } }

		/// <summary>The error, or null when the request went well (or is still running).</summary>
		public string error { get { return m_done ? m_error : null; } }

		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public int size { get { return bytes.Length; } }

		public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_received); } }

		public float progress
		{
			get
			{
				if (m_done)
					return 1f;
				long len = m_length;
				return len > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref m_received) / len) : 0f;
			}
		}

		/// <summary>
		/// Unlike Unity, where this reports the fraction of the body uploaded so far, this stub
		/// only ever gives 0 or 1: it turns 1 once response headers arrive or the request ends.
		/// </summary>
		public float uploadProgress { get { return m_done || m_length >= 0 ? 1f : 0f; } }

		public Dictionary<string, string> responseHeaders { get { return m_headers; } }

		public void Dispose() { m_cancel.Cancel(); }

		/// <summary>
		/// Uri.EscapeDataString writes a space as %20, and UnEscapeURL leaves a plus sign as it is,
		/// while Unity's WWW turns spaces into plus signs and back.
		/// </summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}

	/// <summary>Form fields sent as application/x-www-form-urlencoded, or multipart/form-data when it holds binary data.</summary>
	public class WWWForm
	{
		readonly List<string> m_names = new List<string>();
		readonly List<byte[]> m_values = new List<byte[]>();
		readonly List<string> m_fileNames = new List<string>();
		readonly List<string> m_types = new List<string>();
		readonly string m_boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool m_multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			m_names.Add(fieldName);
			m_values.Add(e.GetBytes(value ?? ""));
			m_fileNames.Add(null);
			// The part type always names utf-8 whatever encoding e is, where Unity's WWWForm names
			// e's web name.
			m_types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_multipart = true;
			m_names.Add(fieldName);
			m_values.Add(contents);
			m_fileNames.Add(fileName ?? fieldName + ".dat");
			m_types.Add(mimeType ?? "application/octet-stream");
		}

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_multipart ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!m_multipart)
				{
					for (int i = 0; i < m_names.Count; i++)
					{
						string part = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_values[i]));
						byte[] b = Encoding.UTF8.GetBytes(part);
						ms.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < m_names.Count; i++)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("--").Append(m_boundary).Append("\r\n");
					sb.Append("Content-Disposition: form-data; name=\"").Append(m_names[i]).Append('"');
					if (m_fileNames[i] != null)
						sb.Append("; filename=\"").Append(m_fileNames[i]).Append('"');
					sb.Append("\r\nContent-Type: ").Append(m_types[i]).Append("\r\n\r\n");
					byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
					ms.Write(head, 0, head.Length);
					ms.Write(m_values[i], 0, m_values[i].Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}
}
