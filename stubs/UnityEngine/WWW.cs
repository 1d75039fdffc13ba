// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP with HttpClient (GET, or POST of a form
// or bytes with headers). A coroutine that yields a WWW resumes once the request is complete.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			_task = Send(request);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception ex) { _error = ex.InnerException?.Message ?? ex.Message; }
		}

		public bool isDone { get { return _task.IsCompleted; } }
		/// <summary>Waits for the request, so a yielding coroutine resumes the next time it is polled.</summary>
		public override bool keepWaiting { get { _task.Wait(); return false; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return isDone ? new System.IO.StreamReader(new System.IO.MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd() : ""; } }
		public Texture2D texture
		{
			get
			{
				if (_texture == null && isDone && _error == null)
				{
					_texture = new Texture2D();
					_texture.LoadImage(_bytes);
				}
				return _texture;
			}
		}
		/// <summary>
		/// Dispose is empty in this stub, so the request keeps running; Unity's WWW releases its
		/// request here.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly StringBuilder _body = new StringBuilder();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value)
		{
			if (_body.Length > 0) _body.Append('&');
			_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }
	}
}
