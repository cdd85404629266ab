// Replacement for BestHTTP's HTTPRequest: one request sent over the shared HttpClient; its callback runs on the main thread during a frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest req, HTTPResponse resp);

    public class HTTPRequest : IDisposable
    {
        private readonly Uri _uri;
        private readonly HTTPMethods _method;
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly CancellationTokenSource _abort = new CancellationTokenSource();
        private volatile bool _aborted;
        private HTTPRequestStates _resultState;
        private HTTPResponse _resultResponse;

        internal OnRequestFinishedDelegate Callback;
        internal volatile bool ConnectTimedOut;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _method = methodType;
            Callback = callback;
        }

        /// <summary>
        /// Time allowed for the whole request, counted from Send.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public HTTPRequestStates State { get; private set; }

        /// <summary>
        /// A form field, sent url-encoded as the request's body whatever its method.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            HTTPManager.Register(this);

            Uri target = _uri;
            string baseUrl = HTTPManager.ServerBaseUrl;
            if (!string.IsNullOrEmpty(baseUrl) && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                target = target.WithBase(baseUrl);
            Task.Run(() => Run(target));
            return this;
        }

        /// <summary>
        /// The request ends as Aborted; its callback still runs, with a null response, during the next frame.
        /// </summary>
        public void Abort()
        {
            _aborted = true;
            _abort.Cancel();
        }

        /// <summary>
        /// The game disposes a request only in its callback, once it has finished: nothing is left to release.
        /// </summary>
        public void Dispose()
        {
        }

        private async Task Run(Uri target)
        {
            State = HTTPRequestStates.Processing;
            HTTPRequestStates state;
            HTTPResponse response = null;
            using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
            using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(_abort.Token, timeout.Token))
            {
                try
                {
                    using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(_method.ToString().ToUpperInvariant()), target))
                    {
                        if (_fields.Count > 0)
                            message.Content = new FormUrlEncodedContent(_fields);
                        message.Options.Set(HTTPManager.RequestKey, this);
                        using (HttpResponseMessage reply = await HTTPManager.Client.SendAsync(message, linked.Token))
                        {
                            byte[] data = await reply.Content.ReadAsByteArrayAsync(linked.Token);
                            response = new HTTPResponse((int)reply.StatusCode, data);
                        }
                    }
                    state = HTTPRequestStates.Finished;
                }
                catch (Exception)
                {
                    state = _aborted ? HTTPRequestStates.Aborted
                        : ConnectTimedOut ? HTTPRequestStates.ConnectionTimedOut
                        : timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut
                        : HTTPRequestStates.Error;
                }
            }
            _resultState = state;
            _resultResponse = response;
            HTTPManager.Complete(this);
        }

        /// <summary>
        /// On the main thread: publishes the outcome and runs the callback.
        /// </summary>
        internal void Finish()
        {
            State = _aborted ? HTTPRequestStates.Aborted : _resultState;
            if (Callback == null)
                return;
            try
            {
                Callback(this, _aborted ? null : _resultResponse);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
