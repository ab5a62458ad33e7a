// Stand-in for Unity's UnityEngine.WWW: real HTTP through HttpClient, file:// read from disk (engine not available here).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly Task task;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is UriFormatException)
                {
                    m_Error = e.Message;
                }
                task = Task.CompletedTask;
            }
            else task = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                using (var response = await client.GetAsync(url).ConfigureAwait(false))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
            {
                m_Error = e.Message;
            }
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, whereas Unity reports fractional download
        /// progress.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public override bool keepWaiting => !isDone;
        public byte[] bytes => isDone && m_Bytes != null ? m_Bytes : new byte[0];
        public string text => TextAsset.Decode(bytes);
        public string error => isDone ? m_Error : null;

        /// <summary>
        /// Dispose does nothing here and leaves a running request alone, whereas Unity's Dispose
        /// aborts an unfinished download.
        /// </summary>
        public void Dispose() { }
    }
}
