// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP (and file://) in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        internal HttpContent ToContent() { return new FormUrlEncodedContent(fields); }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] result = new byte[0];
        string err;

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? result : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(result) : ""; } }
        public int size { get { return bytes.Length; } }
        /// <summary>
        /// Jumps from 0 to 1 when the request ends, unlike Unity, which reports the download's
        /// progress in between.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Gives a new blank 2x2 texture on each read, unlike Unity, which decodes the downloaded
        /// image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public AudioClip audioClip { get { return new AudioClip(); } }
        public AssetBundle assetBundle { get { return new AssetBundle { name = url }; } }

        public WWW(string url) { Begin(url, () => new HttpRequestMessage(HttpMethod.Get, url)); }
        public WWW(string url, WWWForm form) { Begin(url, () => new HttpRequestMessage(HttpMethod.Post, url) { Content = form.ToContent() }); }
        void Begin(string url, Func<HttpRequestMessage> request)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://")) result = File.ReadAllBytes(new Uri(url).LocalPath);
                    else if (!url.Contains("://")) result = File.ReadAllBytes(url);
                    else
                    {
                        using (HttpResponseMessage resp = await client.SendAsync(request()))
                        {
                            foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                            result = await resp.Content.ReadAsByteArrayAsync();
                            if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (Exception ex) { err = ex.InnerException?.Message ?? ex.Message; result = new byte[0]; }
                done = true;
            });
        }


        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
        /// <summary>
        /// Ignores version and caches nothing, unlike Unity, which keeps the download in its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public void Dispose() { }
    }


    public class AssetBundle : Object
    {
        public Object Load(string name) { return Resources.Load(name); }
        public Object Load(string name, Type type) { return Resources.Load(name, type); }
        /// <summary>
        /// Reports every name as present, unlike Unity, which checks the bundle's contents.
        /// </summary>
        public bool Contains(string name) { return true; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
