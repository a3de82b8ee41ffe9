// Stand-in for the Unity engine: WWW requests, sent for real over HTTP; file:// URLs are read
// from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        internal static int inFlight;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        string body;
        string failure;

        public WWW(string url)
        {
            Start(url, () => new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            FormUrlEncodedContent content = new FormUrlEncodedContent(form.fields);
            Start(url, () => new HttpRequestMessage(HttpMethod.Post, url) { Content = content });
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Start(url, () =>
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                return request;
            });
        }

        public bool isDone
        {
            get { return done; }
        }

        public string text
        {
            get { return done ? body ?? "" : ""; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        void Start(string url, Func<HttpRequestMessage> makeRequest)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    body = File.ReadAllText(new Uri(url).LocalPath);
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
                return;
            }
            Interlocked.Increment(ref inFlight);
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy)
            {
                handler.Proxy = new WebProxy(proxy);
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient(handler))
                    using (HttpResponseMessage response = await client.SendAsync(makeRequest(), cancel.Token))
                    {
                        body = await response.Content.ReadAsStringAsync(cancel.Token);
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                finally
                {
                    done = true;
                    Interlocked.Decrement(ref inFlight);
                }
            });
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
