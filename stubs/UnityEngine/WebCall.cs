// Stand-in for the player's network layer behind WWW and UnityWebRequest: one HttpClient; the start
// of each URL is rewritten by the host map setting (UNITY_HOST_MAP) before the request goes out.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class WebCall
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task task;
		internal byte[] data;
		internal long status;
		internal string error;

		internal WebCall(HttpMethod method, string url, HttpContent content) {
			HttpRequestMessage request = new HttpRequestMessage(method, Settings.MapUrl(url));
			request.Content = content;
			task = Run(request);
		}

		async Task Run(HttpRequestMessage request) {
			try {
				using (HttpResponseMessage response = await client.SendAsync(request)) {
					data = await response.Content.ReadAsByteArrayAsync();
					status = (long)response.StatusCode;
					if (status >= 400)
						error = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
				}
			}
			catch (TaskCanceledException) {
				error = "Request timeout";
			}
			catch (Exception) {
				error = "Cannot connect to destination host";
			}
		}

		// Called by the player loop on the frame after the request went out: it waits for the
		// response there, as a phone on a quick network has it by then (at most the 30 s timeout).
		internal void Wait() {
			task.Wait();
		}
	}
}
