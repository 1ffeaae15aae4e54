// Stand-in for the Unity engine (UnityEngine): WWW, a download over real HTTP (loopback only) or from a
// file:// URL (a jar:file:// one fails: no packaged archive here). `yield return www` waits until it is done (done in a later frame).
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] data;

        public WWW(string url)
        {
            this.url = url;
            WebFetch.Start(url, "GET", null, null, r =>
            {
                data = r.data;
                error = r.error;
                isDone = true;
            });
        }

        public string url { get; }
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;
        public string error { get; private set; }
        public byte[] bytes => data ?? Array.Empty<byte>();
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);

        // A new texture sized from the image header (8x8 when the bytes are no PNG/JPEG, as Unity's "?" image).
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(data);
                return t;
            }
        }

        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }
}
