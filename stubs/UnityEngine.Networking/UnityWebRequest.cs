// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers: a real HTTP request sent with System.Net.Http in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; } = "application/octet-stream";
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        private byte[] received;

        /// <summary>
        /// Always decoded as UTF-8 here, unlike Unity, which takes the charset from the response's
        /// Content-Type and falls back to UTF-8.
        /// </summary>
        public string text { get { return received == null ? null : Encoding.UTF8.GetString(received); } }
        public bool isDone { get; private set; }

        internal void Complete(byte[] body) { received = body; isDone = true; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public Result result { get; private set; } = Result.InProgress;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetRequestHeader(string name)
        {
            foreach (var h in headers) if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) return h.Value;
            return null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation(this);
            Task.Run(Send);
            return operation;
        }

        private async Task Send()
        {
            try
            {
                using (var message = BuildMessage())
                using (var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource())
                using (var response = await client.SendAsync(message, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    responseCode = (long)response.StatusCode;
                    if (downloadHandler != null) downloadHandler.Complete(body);
                    if (responseCode >= 400)
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/" + response.Version.ToString(2) + " " + responseCode + " " + response.ReasonPhrase;
                    }
                    else result = Result.Success;
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = ConnectionError(e);
            }
            operation.progressValue = 1f;
            Volatile.Write(ref operation.done, true);
        }

        private HttpRequestMessage BuildMessage()
        {
            // HttpClient sends only HTTP and HTTPS, so a file URL, which Unity can read, ends here
            // as a ConnectionError.
            var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", GetRequestHeader("Content-Type") ?? uploadHandler.contentType);
            }
            foreach (var h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && message.Content != null) continue;
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        private static string ConnectionError(Exception e)
        {
            if (e is OperationCanceledException) return "Request timeout";
            for (var inner = e; inner != null; inner = inner.InnerException)
                if (inner is SocketException s && s.SocketErrorCode == SocketError.HostNotFound) return "Cannot resolve destination host";
            if (e is UriFormatException || e is InvalidOperationException) return "Malformed URL";
            return "Cannot connect to destination host";
        }

        public void Dispose()
        {
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; private set; }
    }
}
