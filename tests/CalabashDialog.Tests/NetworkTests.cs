/*
 * Tests the GET helpers Network.HttpGetConnectToServer and Contact.HttpGetConnectToServerForQQ
 * against a local HttpListener that answers once on a free loopback port. Serve returns a task
 * that yields the decoded query string it received, so a test can check both the reply body and
 * what reached the server. A port with no listener checks the failure path.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalabashTools;
using Xunit;

namespace CalabashDialog.Tests
{
    public class NetworkTests
    {
        // 在本机起一个只答一次的 HTTP 服务, 返回收到的查询串
        private static Task<string> Serve(string prefix, string body)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            // The listener starts before Serve returns, so the request sent next cannot arrive
            // before anything is listening.
            listener.Start();
            return Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                // WebUtility.UrlDecode turns a bare + into a space, so the + in the mail address
                // survives only because the client escaped it as %2B.
                string query = WebUtility.UrlDecode(context.Request.Url.Query);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                listener.Stop();
                return query;
            });
        }

        private static string FreePrefix()
        {
            // Port 0 lets the OS pick a free port, which Stop releases for the HttpListener or the
            // no-server test to use.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public async Task FeedbackGetReturnsTheBodyAndSendsChineseIntact()
        {
            string prefix = FreePrefix();
            Task<string> server = Serve(prefix, "收到反馈");

            // 与 DialogFeedback 一样转义用户输入, & # + 不会截断或改变参数
            string reply = Network.HttpGetConnectToServer(String.Format("{0}recv_tip.php?a={1}&b={2}&c={3}&d={4}", prefix, "effectpro", Uri.EscapeDataString("a+b@b.example"), Uri.EscapeDataString("葫芦"), Uri.EscapeDataString("字体太小 & 颜色#1")));

            Assert.Equal("收到反馈", reply);
            Assert.Equal("?a=effectpro&b=a+b@b.example&c=葫芦&d=字体太小 & 颜色#1", await server);
        }

        [Fact]
        public async Task QQAnswerIsTrimmed()
        {
            string prefix = FreePrefix();
            // The leading space and trailing CRLF must be stripped by HttpGetConnectToServerForQQ
            // to give "123456".
            Task<string> server = Serve(prefix, " 123456\r\n");

            Assert.Equal("123456", Contact.HttpGetConnectToServerForQQ(prefix + "qq.php?key=1"));
            await server;
        }

        [Fact]
        public void UnreachableServerThrows()
        {
            // Nothing listens on the new free port, so the request fails. ThrowsAny also accepts
            // subclasses of WebException.
            Assert.ThrowsAny<WebException>(() => Network.HttpGetConnectToServer(FreePrefix() + "qq.php?key=1"));
        }
    }
}
