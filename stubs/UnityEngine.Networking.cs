// Stand-in for Unity's web requests: http(s) addresses go through HttpClient, and file:// addresses
// or rooted local paths read the file. The completed callbacks fire in the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string source;
        internal byte[] data;

        public string text
        {
            get { return data == null ? "" : Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        // Nothing is decoded; the texture is named after the file it came from.
        public Texture2D texture
        {
            get { return data == null ? null : new Texture2D { name = Path.GetFileName(source) }; }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerTexture();
            return request;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public AsyncOperation SendWebRequest()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.task = Task.Run(Send);
            EngineLoop.operations.Add(operation);
            return operation;
        }

        async Task Send()
        {
            byte[] data;
            try
            {
                if (url.StartsWith("file://") || Path.IsPathRooted(url))
                {
                    data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                else
                {
                    HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    HttpResponseMessage response = await client.SendAsync(request);
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        result = Result.ProtocolError;
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                error = exception.Message;
                result = Result.ConnectionError;
                return;
            }
            if (downloadHandler != null)
            {
                downloadHandler.source = url;
                downloadHandler.data = data;
            }
            result = Result.Success;
        }

        public void Dispose()
        {
        }
    }
}
