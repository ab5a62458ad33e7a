/*
 * Sends one HTTP request synchronously through a shared HttpClient and reports the result to a
 * callback. Headers and an optional body are set first. Start then builds the message, waits for
 * the reply and its body under one timeout, and wraps status, body and error text in an
 * HTTPResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace RenteNor.Net
{
    /// <summary>
    /// Start blocks until the answer or the timeout, then calls the callback on the same thread. A
    /// failed request gives a response with no body and Error set.
    /// </summary>
    public class HTTPRequest
    {
        /// <summary>
        /// The client's own timeout is infinite, so only the per-request token limits a call.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly string url;
        private readonly string method;
        /// <summary>
        /// Milliseconds, given to CancellationTokenSource; one token covers both sending and
        /// reading the body.
        /// </summary>
        private readonly int timeout;
        private readonly Action<HTTPResponse> onResponse;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private byte[] postBytes;

        public HTTPRequest(string url, string method, int timeout, Action<HTTPResponse> onResponse)
        {
            this.url = url;
            this.method = method;
            this.timeout = timeout;
            this.onResponse = onResponse;
        }

        public void AddHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void SetPostBytes(byte[] bytes)
        {
            postBytes = bytes;
        }

        public void Start()
        {
            HTTPResponse response;
            try
            {
                using (var cts = new CancellationTokenSource(timeout))
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (postBytes != null)
                    {
                        request.Content = new ByteArrayContent(postBytes);
                    }
                    foreach (var pair in headers)
                    {
                        request.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                    }
                    using (var answer = client.SendAsync(request, cts.Token).GetAwaiter().GetResult())
                    {
                        response = new HTTPResponse(answer.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult());
                        response.StatusCode = (int)answer.StatusCode;
                        // A non-2xx reply keeps its body and status code, and Error also holds the
                        // reason phrase.
                        if (!answer.IsSuccessStatusCode)
                        {
                            response.Error = answer.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Timeouts come here as cancellation exceptions, and a malformed URL or method
                // throws while the message is built; in these cases only Error is set.
                response = new HTTPResponse();
                response.Error = e.Message;
            }
            // Runs on the thread that called Start, after everything is disposed.
            if (onResponse != null)
            {
                onResponse(response);
            }
        }
    }
}
