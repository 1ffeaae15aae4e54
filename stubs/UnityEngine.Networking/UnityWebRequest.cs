// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest with its upload and download handlers.
// SendWebRequest starts a real transfer (see WebFetch); `yield return request.SendWebRequest()` waits until it is done.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second send here hands back the first operation, whereas Unity throws
            // InvalidOperationException.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            var sendHeaders = new Dictionary<string, string>(headers);
            byte[] body = uploadHandler?.data;
            if (body != null && !sendHeaders.ContainsKey("Content-Type") && uploadHandler.contentType != null)
                sendHeaders["Content-Type"] = uploadHandler.contentType;
            WebFetch.Start(url, method, body, sendHeaders, Finish);
            return operation;
        }

        void Finish(WebResult r)
        {
            responseCode = r.responseCode;
            error = r.error;
            // Any failure not flagged as a network error counts as a protocol error, so
            // DataProcessingError never occurs in this stub.
            result = r.error == null ? Result.Success : r.networkError ? Result.ConnectionError : Result.ProtocolError;
            downloadHandler?.Receive(r.data);
            isDone = true;
            operation.Complete();
        }

        /// <summary>
        /// Empty in this stub, so the handlers are not disposed, whereas Unity's Dispose frees the
        /// request and, by default, its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        internal void Complete() => SetDone();
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] bytes) => data = bytes;
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
