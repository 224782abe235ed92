// Update server stand-in.
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace UpdateServer {
    public static class Server {
        public static HttpListener Start (string folder) {
            var listener = new HttpListener ();
            listener.Prefixes.Add ("http://+:8081/");
            listener.Start ();
            Task.Run (() => Serve (listener, folder));
            return listener;
        }

        static void Serve (HttpListener listener, string folder) {
            while (true) {
                var context = listener.GetContext ();
                var file = Path.Combine (folder, context.Request.Url.AbsolutePath.TrimStart ('/'));
                var found = File.Exists (file);
                context.Response.StatusCode = found ? 200 : 404;
                context.Response.Close (found ? File.ReadAllBytes (file) : new byte[0], true);
            }
        }

        static void Main (string[] args) {
            Start (args[0]);
            Thread.Sleep (Timeout.Infinite);
        }
    }
}
