// Stand-in for UnityEngine.WWW: downloads http(s):// addresses with HttpClient and reads file:// addresses;
// the frame waits for the answer, so a coroutine that yields it goes on at the next frame however fast frames run; Dispose lets go of the answer.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IEnumerator, IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool _done;
		string _error;
		byte[] _bytes = new byte[0];

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					var uri = new Uri(url);
					if (uri.IsFile) _bytes = File.ReadAllBytes(uri.LocalPath);
					else
						using (HttpResponseMessage r = await _client.GetAsync(uri))
						{
							_bytes = await r.Content.ReadAsByteArrayAsync();
							if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
						}
				}
				catch (Exception e) { _error = e.InnerException != null ? e.InnerException.Message : e.Message; }
				_done = true;
			}).Wait();
		}

		public bool isDone { get { return _done; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }

		public void Dispose() { _bytes = new byte[0]; }

		object IEnumerator.Current { get { return null; } }
		/// <summary>
		/// Always false, as the constructor already waited; Unity's waits while the download runs.
		/// </summary>
		bool IEnumerator.MoveNext() { return !_done; }
		void IEnumerator.Reset() { }
	}
}
