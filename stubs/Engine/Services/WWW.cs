// Stand-in for UnityEngine's WWW and WWWForm (engine not available here): real HTTP requests through HttpClient on a background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

        internal HttpContent Content()
        {
            if (files.Count == 0)
                return new FormUrlEncodedContent(fields);
            var multipart = new MultipartFormDataContent();
            foreach (var f in fields)
                multipart.Add(new StringContent(f.Value), f.Key);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.Value);
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                multipart.Add(part, f.Key, f.Key + ".dat");
            }
            return multipart;
        }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static int pending;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data = new byte[0];
        string failure;

        /// <summary>
        /// Unity's WWW has no such member; it counts requests not yet finished.
        /// </summary>
        public static int Pending => pending;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                try
                {
                    using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                    request.Content = form?.Content();
                    using var response = await client.SendAsync(request, cancel.Token);
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                finally
                {
                    done = true;
                    Interlocked.Decrement(ref pending);
                }
            });
        }

        public string url { get; }

        public bool isDone => done;

        public string error => done ? failure : null;

        public byte[] bytes => done ? data : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// The pixels stay blank, as LoadImage here reads only a PNG's size; Unity decodes the
        /// image.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose() { cancel.Cancel(); }
    }
}
