/*
 * Points Api's URL properties at a one-shot local HTTP server and checks the success flag and
 * value that each callback delivers. Serve answers a single request with a fixed body, and Wait
 * turns a callback-style call into a blocking result.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ObroVia.Tests
{
    public class ApiTests
    {
        // Serves one request with the given body on 127.0.0.1 and returns its address.
        private static string Serve(string body)
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so
            // HttpListener can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string url = $"http://127.0.0.1:{port}/";

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Only the first request is answered, and the listener then stops, so each Serve call
            // is good for one Api call.
            listener.GetContextAsync().ContinueWith(t =>
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
                t.Result.Response.Close();
                listener.Stop();
            });
            return url;
        }

        private static (bool, T) Wait<T>(Action<Action<bool, T>> call)
        {
            TaskCompletionSource<(bool, T)> done = new TaskCompletionSource<(bool, T)>();
            call((success, value) => done.SetResult((success, value)));
            // A callback that never fires fails here with "no callback" after 10 seconds instead
            // of hanging the test run.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(10)), "no callback");
            return done.Task.Result;
        }

        [Theory]
        [InlineData("{\"total\": 1234567}", true, 1234567)]
        [InlineData("{\"count\": 5}", false, 0)]
        public void GetTotalBlacklistHostsReportsTotal(string body, bool success, long total)
        {
            Api api = new Api { UrlGetTotalBlacklistHosts = Serve(body) };

            Assert.Equal((success, total), Wait<long>(api.GetTotalBlacklistHosts));
        }

        [Fact]
        public void GetBottomBannerReportsImageAndLink()
        {
            // The banner sits under "windowsBottom", with "image" and "link" string fields.
            Api api = new Api { UrlGetBanners = Serve("{\"windowsBottom\": {\"image\": \"http://img/b.png\", \"link\": \"http://go/b\"}}") };

            (bool success, Banner banner) = Wait<Banner>(api.GetBottomBanner);

            Assert.True(success);
            Assert.Equal(("http://img/b.png", "http://go/b"), (banner.Image, banner.Link));
        }

        [Fact]
        public void GetBottomBannerFailsWithoutWindowsBottom()
        {
            Api api = new Api { UrlGetBanners = Serve("{\"other\": {}}") };

            // Without "windowsBottom" the callback must report failure with a null banner.
            Assert.Equal((false, (Banner)null), Wait<Banner>(api.GetBottomBanner));
        }
    }
}
