// Replacement for BestHTTP's HTTPManager: one shared HttpClient, the pending requests, and their callbacks run during a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        internal static readonly HttpRequestOptionsKey<HTTPRequest> RequestKey = new HttpRequestOptionsKey<HTTPRequest>("BestHTTP.Request");

        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            ConnectCallback = Connect
        })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private static readonly List<HTTPRequest> Pending = new List<HTTPRequest>();
        private static readonly ConcurrentQueue<HTTPRequest> Completed = new ConcurrentQueue<HTTPRequest>();
        private static HTTPUpdateDelegator _delegator;

        /// <summary>
        /// When set (e.g. "http://127.0.0.1:5180"), every http/https request goes to this base address
        /// with its own path and query. Initialised from the environment variable SERVER_BASE_URL.
        /// </summary>
        public static string ServerBaseUrl { get; set; } = Environment.GetEnvironmentVariable("SERVER_BASE_URL");

        /// <summary>
        /// Aborts every pending request; each gets state Aborted and its callback with a null response
        /// during the next frame (the game always passes allowCallbacks true).
        /// </summary>
        public static void AbortAllRequests(bool allowCallbacks)
        {
            HTTPRequest[] requests;
            lock (Pending)
            {
                requests = Pending.ToArray();
            }
            foreach (HTTPRequest request in requests)
                request.Abort();
        }

        internal static void Register(HTTPRequest request)
        {
            if (_delegator == null)
            {
                // A new delegator means the old one was destroyed (Engine.Reset): requests sent before
                // it have nobody to report to any more.
                DropAll();
                GameObject go = new GameObject("[HTTPUpdateDelegator]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _delegator = go.AddComponent<HTTPUpdateDelegator>();
            }
            lock (Pending)
            {
                Pending.Add(request);
            }
        }

        internal static void Complete(HTTPRequest request)
        {
            Completed.Enqueue(request);
        }

        internal static void OnUpdate()
        {
            HTTPRequest request;
            while (Completed.TryDequeue(out request))
            {
                lock (Pending)
                {
                    if (!Pending.Remove(request))
                        continue;
                }
                request.Finish();
            }
        }

        private static void DropAll()
        {
            lock (Pending)
            {
                foreach (HTTPRequest request in Pending)
                {
                    request.Callback = null;
                    request.Abort();
                }
                Pending.Clear();
            }
            Completed.Clear();
        }

        private static async System.Threading.Tasks.ValueTask<System.IO.Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
        {
            HTTPRequest request;
            context.InitialRequestMessage.Options.TryGetValue(RequestKey, out request);
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (CancellationTokenSource limit = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                limit.CancelAfter(request.ConnectTimeout);
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, limit.Token);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    socket.Dispose();
                    request.ConnectTimedOut = true;
                    throw new TimeoutException("Connection timed out");
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }
    }
}
