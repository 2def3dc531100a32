// Stand-in for UnityEngine.WWW (Unity engine): real HTTP through HttpClient; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>
        /// Every request here gives up after 30 seconds, and error then carries the exception
        /// message. Unity's WWW has no such timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        string err, body;
        byte[] data;

        readonly string url;

        public WWW(string url, byte[] postData = null, Dictionary<string, string> headers = null)
        {
            this.url = url;
            task = Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                HttpResponseMessage response = await client.SendAsync(request);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = e.GetBaseException().Message;
                data = new byte[0];
            }
            body = Encoding.UTF8.GetString(data);
        }

        internal void WaitDone()
        {
            task.Wait(TimeSpan.FromSeconds(35));
        }

        public string error
        {
            // If the task has not ended after the 35-second wait, this gives "timeout". Reading
            // error or text here blocks the caller until then, and Unity gives no "timeout"
            // string.
            get { WaitDone(); return task.IsCompleted ? err : "timeout"; }
        }

        public string text
        {
            get { WaitDone(); return body ?? ""; }
        }
    }
}
