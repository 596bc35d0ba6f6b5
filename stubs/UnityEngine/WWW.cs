// Stand-in for Unity's WWW and WWWForm (UnityEngine is the host and is not on this machine): real HTTP through
// .NET's HttpClient, GET or multipart POST. A failed request is done, with an error and no bytes.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly string url;
		readonly Task task;
		byte[] data = Array.Empty<byte>();
		long received, total;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Interlocked.Increment(ref PlayerLoop.downloads);
			task = Fetch(form);
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = form?.content };
				using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
				total = response.Content.Headers.ContentLength ?? 0;
				using var stream = await response.Content.ReadAsStreamAsync();
				var buffer = new MemoryStream();
				var chunk = new byte[8192];
				for (int n; (n = await stream.ReadAsync(chunk)) > 0; received += n) buffer.Write(chunk, 0, n);
				data = buffer.ToArray();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref PlayerLoop.downloads);
			}
		}

		public bool isDone => task.IsCompleted;
		public string error { get; private set; }
		public byte[] bytes => data;
		public string text => Encoding.UTF8.GetString(data);
		public float progress => isDone ? 1f : total > 0 ? (float)received / total : 0f;

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2) { name = url };
				t.LoadImage(data);
				return t;
			}
		}

		/// <summary>The downloaded sound; a WAV's length is read from its header.</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => new AudioClip
		{
			name = url,
			data = data,
			length = data.Length > 44 && data[0] == 'R' ? (data.Length - 44f) / BitConverter.ToInt32(data, 28) : 0f,
		};

		/// <summary>Lets go of the downloaded bytes.</summary>
		public void Dispose() => data = Array.Empty<byte>();

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
	}

	public class WWWForm
	{
		internal readonly MultipartFormDataContent content = new MultipartFormDataContent();

		public void AddBinaryData(string fieldName, byte[] contents) => content.Add(new ByteArrayContent(contents), fieldName, fieldName);
	}
}
