// Stand-in for Unity's WWW: file:// URLs are read from disk at once; http:// URLs are read from
// the folder Host.WebFolder names (the file server's stand-in) at Host.WebBytesPerSecond of game
// time; with no such folder, or no network, the request ends in an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        byte[] data;
        string m_error;
        float startedAt;
        Texture2D m_texture;

        public WWW(string url)
        {
            this.url = url;
            startedAt = Time.time;
            string path = null;
            if (url.StartsWith("file://")) path = url.Substring(7);
            else if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                if (Host.WebFolder == null || Host.Reachability == NetworkReachability.NotReachable) { m_error = "Cannot resolve destination host"; return; }
                path = Path.Combine(Host.WebFolder, url.Substring(url.IndexOf("//") + 2).Split(new[] { '/' }, 2)[1]);
            }
            else path = url;
            if (path.StartsWith("//")) path = path.Substring(1);
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else m_error = url.StartsWith("http") ? "404 Not Found" : "Couldn't open file " + path;
        }

        bool Remote { get { return url.StartsWith("http"); } }
        public float progress
        {
            get
            {
                if (data == null || !Remote || data.Length == 0) return 1;
                return Math.Min(1f, (Time.time - startedAt) * Host.WebBytesPerSecond / data.Length);
            }
        }
        public bool isDone { get { return progress >= 1; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    if (data != null && isDone) m_texture.LoadImage(data);
                }
                return m_texture;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (data != null && isDone) tex.LoadImage(data); }
        /// <summary>
        /// Empty here; Unity's Dispose aborts an unfinished request.
        /// </summary>
        public void Dispose() { }
    }
}
