// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient (engine not available here).
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        byte[] body;
        Task task;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => task != null && task.IsCompleted;

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        // As in Unity, the string is URL-encoded and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST") { body = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData)) };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Send();
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Send()
        {
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (var response = await WWW.client.SendAsync(request).ConfigureAwait(false))
                    {
                        responseCode = (long)response.StatusCode;
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : TextAsset.Decode(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            doneWhen = () => request.isDone;
        }

        public UnityWebRequest webRequest { get; }
    }
}
