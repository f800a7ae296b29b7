/*
 * Checks that Log.Write appends an exception's message with its level tag and its stack trace to
 * log.txt in the base directory.
 */
using System;
using System.IO;
using CalabashTools;
using Xunit;

namespace CalabashDialog.Tests
{
    public class LogTests
    {
        [Fact]
        public void WritePutsTheMessageInTheLogFile()
        {
            string message = "字体设置出错 " + Guid.NewGuid();
            try
            {
                // The exception is thrown and caught, not just created, so it has a stack trace
                // naming this method for the check below.
                throw new InvalidOperationException(message);
            }
            catch (Exception e)
            {
                Log.Write(e, Log.LogType.Error);
            }

            // The file may hold lines from earlier runs, so the GUID in the message makes the
            // Contains check match only this run.
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"));
            Assert.Contains("[Error] " + message, log);
            Assert.Contains(nameof(WritePutsTheMessageInTheLogFile), log);
        }
    }
}
