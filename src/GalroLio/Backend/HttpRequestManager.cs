/*
 * Runs HTTP requests on one background worker thread and hands the answers back on whichever
 * thread calls DoUpdate. SendRequest queues a request and signals the wait handle. The worker
 * takes queued requests one at a time in arrival order and fetches each answer through either the
 * native DLLInterface call or the network. It then moves the request to the finished list, which
 * DoUpdate drains by logging any error and calling each request's receiver. The worker keeps
 * running, sleeping on the wait handle when idle, until Shutdown stops it.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace GalroLio.Backend
{
    public class HttpRequestManager
    {
        public delegate void Receiver(string text);

        class HttpRequest
        {
            public volatile bool IsDone = false;
            public string Url;
            public string Error;
            /// <summary>
            /// Starts empty so a receiver gets an empty string rather than null when the native
            /// call returns a null pointer or the request throws.
            /// </summary>
            public string Answer = string.Empty;
            public Receiver Receiver; 

            public HttpRequest(string url, Receiver receiver)
            {
                Url = url;
                Receiver = receiver;
                IsDone = false;
            }
        }

        /// <summary>
        /// Fixed at construction: true sends every request through the native library instead of
        /// the network.
        /// </summary>
        bool _localHttpRequests = false;

        /// <summary>
        /// Each list is locked on itself; SendRequest fills this one and the worker drains it,
        /// while the worker fills _finishedRequests and DoUpdate drains it.
        /// </summary>
        List<HttpRequest> _inProgressRequests = null;
        List<HttpRequest> _finishedRequests = null;

        /// <summary>
        /// Auto-reset, so one Set wakes the worker once; a Set that arrives while the worker is
        /// busy is kept and makes the next WaitOne return at once, so a request added after the
        /// empty check still gets handled.
        /// </summary>
        AutoResetEvent _requestThreadWaitHandle = new AutoResetEvent(false);
        Thread _requestThread = null;
        volatile bool _endThread = false;

        public HttpRequestManager(bool localHttpRequests)
        {
            _localHttpRequests = localHttpRequests;
            _inProgressRequests = new List<HttpRequest>();
            _finishedRequests = new List<HttpRequest>();

            _endThread = false;
            // The worker starts immediately, which is why both lists are created before this
            // point.
            _requestThread = new Thread(new ThreadStart(RequestThreadLoop));
            _requestThread.Start();
        }

        public void Shutdown()
        {
            if (_requestThread != null && _requestThread.IsAlive)
            {
                // The flag is set before the signal so the woken worker sees it on its loop check;
                // the loop only checks between requests, so Join also waits for any request
                // already in flight.
                _endThread = true;
                _requestThreadWaitHandle.Set();
                _requestThread.Join();
                _requestThread = null;
            }
        }

        void RequestThreadLoop()
        {
            while (!_endThread)
            {
                HttpRequest request = null;
                lock (_inProgressRequests)
                {
                    if (_inProgressRequests.Count > 0)
                    {
                        request = _inProgressRequests[0];
                        _inProgressRequests.RemoveAt(0);
                    }
                }
                if (request != null)
                {
                    try
                    {
                        if (_localHttpRequests)
                        {
                            // The native answer is read as an ANSI string; a null pointer leaves
                            // Answer empty.
                            IntPtr answerPtr = DLLInterface.HandleLocalHttpRequest(request.Url);
                            if (answerPtr != IntPtr.Zero)
                            {
                                request.Answer = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(answerPtr);
                            }
                        }
                        else
                        {
                            string url;
                            if (!request.Url.StartsWith("http"))
                            {
                                url = "http://" + request.Url;
                            }
                            else
                            {
                                url = request.Url;
                            }

                            WebRequest getRequest = WebRequest.Create(url);
                            WebResponse response = getRequest.GetResponse();
                            using (Stream dataStream = response.GetResponseStream())
                            {
                                StreamReader reader = new StreamReader(dataStream);
                                request.Answer = reader.ReadToEnd();
                            }
                            response.Close();
                        }

                        lock (_finishedRequests)
                        {
                            _finishedRequests.Add(request);
                        }
                    }
                    catch(Exception e)
                    {
                        // Logging is pushed to the next frame because this catch runs on the
                        // worker thread; a failed request still reaches _finishedRequests with its
                        // Error set, so its receiver is called.
                        request.Error = e.Message;
                        lock (_finishedRequests)
                        {
                            _finishedRequests.Add(request);
                        }
                        GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() =>
                        {
                            UnityEngine.Debug.LogError("exception while handling an http request: " + e);
                        });
                    }
                }
                else
                {
                    // Sleeps only when the queue was empty; after handling a request the loop
                    // checks the queue again at once.
                    _requestThreadWaitHandle.WaitOne();
                }
            }
        }

        public void SendRequest(string requestText, Receiver receiver)
        {
            // The request text is used as the URL.
            HttpRequest request = new HttpRequest(requestText, receiver);
            lock (_inProgressRequests)
            {
                _inProgressRequests.Add(request);
            }
            _requestThreadWaitHandle.Set();
        }

        public void DoUpdate()
        {
            lock (_finishedRequests)
            {
                // Finished requests are reported oldest first and removed once called; receivers
                // run on the caller's thread while this lock is held, so the worker waits to add
                // results until they return.
                while (_finishedRequests.Count > 0)
                {
                    if (!string.IsNullOrEmpty(_finishedRequests[0].Error))
                    {
                        UnityEngine.Debug.LogError("HttpRequestError: " + _finishedRequests[0].Error);
                    }

                    Receiver r = _finishedRequests[0].Receiver;
                    r(_finishedRequests[0].Answer);
                    _finishedRequests.RemoveAt(0);
                }
            }
        }
    }
}
