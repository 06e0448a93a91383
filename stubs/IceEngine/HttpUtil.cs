// Stand-in for IceEngine.Utils.HttpUtil (in-house framework): HTTP form post on a background task, answer handed back on the next frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace IceEngine.Utils
{
    public static class HttpUtil
    {
        // Proxy URL for the posts ("http://host:port"); null/empty means none. Defaults to env http_proxy / HTTP_PROXY.
        public static string Proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");

        static HttpClient client;
        static string clientProxy;
        static readonly object gate = new object();

        static HttpClient Client()
        {
            lock (gate)
            {
                string p = string.IsNullOrEmpty(Proxy) ? null : Proxy;
                if (client == null || clientProxy != p)
                {
                    client = p == null ? new HttpClient()
                        : new HttpClient(new HttpClientHandler { Proxy = new WebProxy(p), UseProxy = true });
                    clientProxy = p;
                }
                return client;
            }
        }

        public static void POST(string url, Dictionary<string, string> form, Action<string> onSuccess, Action<string> onFail)
        {
            HttpClient c = Client();
            var content = new FormUrlEncodedContent(new Dictionary<string, string>(form ?? new Dictionary<string, string>()));
            EngineLoop.BeginOutside();
            Task.Run(async () =>
            {
                bool ok; string text;
                try
                {
                    using (HttpResponseMessage r = await c.PostAsync(url, content))
                    {
                        ok = r.IsSuccessStatusCode;
                        text = await r.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e) { ok = false; text = e.Message; }
                EngineLoop.EndOutside(() =>
                {
                    if (ok) { if (onSuccess != null) onSuccess(text); }
                    else if (onFail != null) onFail(text);
                });
            });
        }
    }
}
