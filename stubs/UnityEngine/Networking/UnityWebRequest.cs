// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (the real engine cannot be had here): a GET that answers
// file:// URLs from the file and other URLs with a real HTTP GET on a background task.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A GET request. <see cref="SendWebRequest"/> starts it and returns an operation a coroutine can yield on; it is done
    /// once the answer is there. A missing file, a refused connection or an unknown host is a network error, an HTTP answer
    /// other than 2xx an HTTP error; <see cref="error"/> then says what went wrong.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly string m_url;
        private UnityWebRequestAsyncOperation m_operation;

        private UnityWebRequest(string url)
        {
            m_url = url;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public bool isDone
        {
            get { return m_operation != null && m_operation.isDone; }
        }

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_operation = new UnityWebRequestAsyncOperation();
            Uri uri;
            if (!Uri.TryCreate(m_url, UriKind.Absolute, out uri))
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
                Finish();
            }
            else if (uri.IsFile)
            {
                try
                {
                    downloadHandler.text = File.ReadAllText(uri.LocalPath);
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = "Cannot connect to destination host (" + e.Message + ")";
                }
                Finish();
            }
            else
            {
                Task.Run(() => Fetch(uri));
            }
            return m_operation;
        }

        public void Dispose()
        {
        }

        private async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.GetAsync(uri))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host (" + e.Message + ")";
            }
            Finish();
        }

        /// <summary>Marks the request done, after its results are written (it may finish on a background thread).</summary>
        private void Finish()
        {
            Thread.MemoryBarrier();
            m_operation.m_done = true;
        }
    }

    /// <summary>The running request, to yield on in a coroutine.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    /// <summary>The body of the answer.</summary>
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }
}
