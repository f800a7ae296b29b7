/*
 * Appends exception reports to log.txt in the application's base directory, one timestamped entry
 * per call.
 */
using System;
using System.IO;
using System.Text;

namespace CalabashTools
{
    public class Log
    {
        public enum LogType
        {
            Error
        }

        // 日志文件, 在程序目录下
        private static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        /*
         * 写入日志
         * 时间, 类型, 信息与堆栈
         */
        public static void Write(Exception e, LogType type)
        {
            // Each entry has the local time, the type name in brackets and the message, then the
            // stack trace on the following lines. An exception that was never thrown has a null
            // StackTrace, which concatenates as empty.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + e.Message + Environment.NewLine + e.StackTrace + Environment.NewLine;
            File.AppendAllText(LogPath, line, Encoding.UTF8);
        }
    }
}
