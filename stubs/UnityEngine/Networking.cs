// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest.Post sends the form (application/x-www-form-urlencoded) through HttpClient on a background task.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly WWWForm form;
        UnityWebRequestAsyncOperation operation;

        UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public string url { get; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the first operation in this stub, unlike Unity, which throws
            // InvalidOperationException when a request is sent again.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            Interlocked.Increment(ref Engine.inFlight);
            Task.Run(async () =>
            {
                try
                {
                    using var response = await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        result = Result.Success;
                    }
                    else
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                finally
                {
                    operation.done = true;
                    Engine.RequestDone();
                }
            });
            return operation;
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it frees the request's native
        /// resources and handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
