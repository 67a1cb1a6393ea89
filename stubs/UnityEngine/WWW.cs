// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, so its default proxy (the
// http_proxy and https_proxy settings) applies. The stand-in has no TLS: an https url that goes to a proxy is sent
// to it as plain http.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		MultipartFormDataContent files;

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		/// <summary>
		/// mimeType is ignored in this stub, so the file part goes out with no content type, unlike
		/// Unity, which sends mimeType, or application/octet-stream when it is null.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files = files ?? new MultipartFormDataContent();
			files.Add(new ByteArrayContent(contents), fieldName, fileName ?? fieldName);
		}

		internal HttpContent Content()
		{
			if (files == null) return new FormUrlEncodedContent(fields);
			foreach (KeyValuePair<string, string> field in fields) files.Add(new StringContent(field.Value), field.Key);
			return files;
		}
	}

	public class WWW : IDisposable
	{
		static HttpClient client;
		static IWebProxy clientProxy;
		volatile bool done;
		string failure;
		byte[] data = new byte[0];

		public string url;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Send(form);
		}

		async void Send(WWWForm form)
		{
			try {
				Uri uri = new Uri(url);
				if (client == null || clientProxy != HttpClient.DefaultProxy) {
					clientProxy = HttpClient.DefaultProxy;
					client = new HttpClient(new SocketsHttpHandler { Proxy = clientProxy, UseProxy = true }) { Timeout = TimeSpan.FromSeconds(30) };
				}
				if (uri.Scheme == "https" && clientProxy.GetProxy(uri) != null) uri = new UriBuilder(uri) { Scheme = "http", Port = -1 }.Uri;
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (form != null) request.Content = form.Content();
				HttpResponseMessage response = await client.SendAsync(request);
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				failure = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }

		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture {
			get {
				Texture2D picture = new Texture2D(8, 8);
				picture.LoadImage(bytes);
				return picture;
			}
		}

		// Drops the answer, as the engine's Dispose frees the request's memory.
		public void Dispose()
		{
			data = new byte[0];
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
