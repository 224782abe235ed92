// Engine stand-in: a real GET through HttpClient, which follows http_proxy.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
    public sealed class WWW : IDisposable {
        readonly HttpClient _client = new HttpClient ();

        readonly Task _get;

        public WWW (string url, byte[] postData, Dictionary<string, string> headers) {
            foreach (var header in headers) {
                _client.DefaultRequestHeaders.Add (header.Key, header.Value);
            }
            // postData is ignored and a GET is sent; Unity's WWW posts when postData is given.
            _get = Get (url);
        }

        public bool isDone { get { return _get.IsCompleted; } }

        public string error { get; private set; }

        public string text { get; private set; }

        async Task Get (string url) {
            try {
                var response = await _client.GetAsync (url);
                text = await response.Content.ReadAsStringAsync ();
                response.EnsureSuccessStatusCode ();
            } catch (Exception e) {
                error = e.Message;
            }
        }

        public void Dispose () {
            _client.Dispose ();
        }
    }
}
