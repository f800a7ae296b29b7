/*
 * Holds static contact details and offers two helpers. One fetches a trimmed text reply from a URL
 * through Network; the other passes a link to the operating system to open.
 */
using System;
using System.Diagnostics;

namespace CalabashTools
{
    public class Contact
    {
        // QQ群号与加群链接
        public static string qqNumber;
        public static string qqLink;

        /*
         * 从服务器读取QQ群信息
         */
        public static string HttpGetConnectToServerForQQ(string url)
        {
            // Trim removes whitespace or a trailing newline around the reply. Network failures
            // from the GET propagate to the caller.
            return Network.HttpGetConnectToServer(url).Trim();
        }

        /*
         * 用默认浏览器或邮件程序打开链接
         * 失败时抛出异常
         */
        public static void OpenSiteByDefaultBrowser(string link)
        {
            Process.Start(link);
        }
    }
}
