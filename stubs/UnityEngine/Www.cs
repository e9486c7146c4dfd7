// Stand-in for the Unity engine's WWW: real HTTP requests through HttpClient, finished in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static HttpClient client = new HttpClient();
        static List<Task> pending = new List<Task>();

        public readonly string url;
        volatile bool done;
        byte[] data;
        string err;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task sending = Task.Run(() => Send(postData, headers));
            lock (pending) pending.Add(sending);
        }

        // Lets the requests in flight finish (up to the given time), so a frame sees their answers; true when all are done.
        public static bool WaitPending(int milliseconds)
        {
            Task[] all;
            lock (pending)
            {
                pending.RemoveAll(t => t.IsCompleted);
                all = pending.ToArray();
            }
            return Task.WaitAll(all, milliseconds);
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
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            finally
            {
                done = true;
            }
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // A texture sized from the PNG or JPEG header of the answer; null for anything else.
        public Texture2D texture
        {
            // Data that is not PNG or JPEG gives null here, where Unity's WWW gives a small
            // question-mark texture instead. This stub takes only the width and height from the
            // image header and decodes no pixels, while Unity decodes the whole image.
            get
            {
                byte[] b = bytes;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                    return new Texture2D(BigEndian(b, 16), BigEndian(b, 20));
                if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) return null;
                    int marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new Texture2D((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
                return null;
            }
        }

        static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        public void Dispose() { }
    }
}
