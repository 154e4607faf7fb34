// Stand-in for UnityEngine.WWW and WWWForm: a form POST over the player's network layer; a coroutine
// that yields the WWW resumes once the response is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		WebCall call;
		bool done;

		public WWW(string url, WWWForm form) {
			call = new WebCall(HttpMethod.Post, url, form.Encode());
			Player.AddPoll(() => {
				if (call != null)
					call.Wait();
				done = true;
				return true;
			});
		}

		public bool isDone { get { return done; } }

		public string error { get { return done && call != null ? call.error : null; } }

		public string text {
			get {
				if (!done || call == null || call.data == null)
					return string.Empty;
				return Encoding.UTF8.GetString(call.data);
			}
		}

		// Drops the request; its answer is no longer read.
		public void Dispose() {
			call = null;
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString());
		}

		internal HttpContent Encode() {
			return new FormUrlEncodedContent(fields);
		}
	}
}
