/*
 * Performs a blocking HTTP GET and returns the response body decoded as UTF-8 text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CalabashTools
{
    public class Network
    {
        /*
         * GET 请求服务器
         * 返回 UTF-8 文本
         */
        public static string HttpGetConnectToServer(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            // GetResponse throws WebException on connection failures and error status codes, and
            // the exception propagates to the caller. The using blocks release the response and
            // the reader once the body has been read.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
