// 替身: 作者服务器 (www.quavodex.example 与 service.quavodex.example:7001) 无法访问, 这里用本机的 HttpListener 代替.
// qq.php?key=1|2 答 qq.txt 的第一行或第二行; recv_tip.php 把反馈记入 feedback.txt 并回复;
// 其它路径答 www/ 下的同名文件 (放更新包), 没有则 404.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace QuavodexServer
{
    public class Program
    {
        // 数据目录: qq.txt, feedback.txt, www/
        private static readonly string baseDir = AppContext.BaseDirectory;

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            string[] prefixes = args.Length > 0 ? args : new[] { "http://*:80/", "http://*:7001/" };
            foreach (string prefix in prefixes)
            {
                listener.Prefixes.Add(prefix);
            }
            listener.Start();
            Console.WriteLine("QuavodexServer: " + string.Join(" ", prefixes));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url);
            if (path == "qq.php")
            {
                // key=1 群号, key=2 加群链接
                string[] lines = File.ReadAllLines(Path.Combine(baseDir, "qq.txt"), Encoding.UTF8);
                int line = query["key"] == "2" ? 1 : 0;
                WriteText(context, lines[line]);
            }
            else if (path == "recv_tip.php")
            {
                // a 插件, b 邮箱, c 昵称, d 内容
                string record = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), query["a"], query["b"], query["c"], query["d"]);
                File.AppendAllText(Path.Combine(baseDir, "feedback.txt"), record + Environment.NewLine, Encoding.UTF8);
                WriteText(context, "感谢 " + query["c"] + " 的反馈 (" + query["a"] + "), 将回复到 " + query["b"]);
            }
            else
            {
                string file = Path.Combine(baseDir, "www", path);
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
        }

        private static void WriteText(HttpListenerContext context, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
