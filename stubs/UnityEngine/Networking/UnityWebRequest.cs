// Stand-in for UnityEngine.Networking's UnityWebRequest (the Unity 5.6 API: Send, isError) and its
// download handlers, over the player's network layer. isError is true on a network error or an
// HTTP status of 400 or more.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly string target;
		WebCall call;
		AsyncOperation operation;

		UnityWebRequest(string url, DownloadHandler handler) {
			target = url;
			downloadHandler = handler;
		}

		public static UnityWebRequest Get(string uri) {
			return new UnityWebRequest(uri, new DownloadHandler());
		}

		public static UnityWebRequest GetTexture(string uri) {
			return new UnityWebRequest(uri, new DownloadHandlerTexture());
		}

		public DownloadHandler downloadHandler { get; set; }

		public AsyncOperation Send() {
			operation = new AsyncOperation();
			call = new WebCall(HttpMethod.Get, target, null);
			Player.AddPoll(() => {
				call.Wait();
				if (downloadHandler != null)
					downloadHandler.Receive(call.data);
				operation.Finish();
				return true;
			});
			return operation;
		}

		public bool isDone { get { return operation != null && operation.isDone; } }

		public bool isError { get { return isDone && call.error != null; } }

		// Lets go of the response; the request is not read after this.
		public void Dispose() {
			call = null;
			downloadHandler = null;
		}
	}

	public class DownloadHandler
	{
		byte[] received;

		internal virtual void Receive(byte[] data) {
			received = data;
		}

		public byte[] data { get { return received; } }

		public string text { get { return received == null ? null : Encoding.UTF8.GetString(received); } }
	}

	public class DownloadHandlerTexture : DownloadHandler
	{
		Texture2D made;

		public Texture2D texture {
			get {
				if (made == null && data != null) {
					made = new Texture2D(2, 2);
					made.LoadImage(data);
				}
				return made;
			}
		}
	}
}
