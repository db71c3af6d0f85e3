/*
 * Sends a GET, reads the body as text, and queues the callback for the main thread. The callback
 * runs only once MainThread's Update drains the queue.
 */
using System;
using System.Net.Http;
using com.zalrotor.airong.threads;

namespace com.zalrotor.airong.http {
    /// <summary>HTTP GET whose callback runs on the main thread: (error, text), an empty error on success.</summary>
    public static class HttpRetriever {
        /// <summary>
        /// One client is shared by every request. A request that takes longer than 15 seconds fails
        /// and lands in the catch.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public static void retrieve(string url, Action<string, string> callback) {
            client.GetAsync(url).ContinueWith(async task => {
                // The empty error stands for success. text stays null only when the request or the
                // body read throws.
                string error = "", text = null;
                try {
                    var response = task.Result;
                    text = await response.Content.ReadAsStringAsync();
                    // On a failing status the body text is still handed over, along with the code
                    // and reason, for example "404 Not Found".
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                } catch (Exception e) {
                    // task.Result wraps failures in an AggregateException, so the base exception's
                    // message is what gets reported.
                    error = e.GetBaseException().Message;
                }
                MainThread.invoke(() => callback(error, text));
            });
        }
    }
}
