/*
 * Tests the static LogManager, whose state lasts between calls, so each test starts by redirecting
 * Console.Out to a StringWriter. Dispose puts the console back and closes the log if the test left
 * it open. The tests cover console and file output chosen per call, counts of ERROR and WARNING
 * messages, holding lines until an interval flush or Close, refusal to log after Close, and
 * exception logging.
 */
using System;
using System.IO;
using Xunit;

namespace GallaVia.Tests
{
    public class LogManagerTests : TemporaryFolderTests
    {
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter standardOut = Console.Out;

        public LogManagerTests() => Console.SetOut(console);

        public override void Dispose()
        {
            Console.SetOut(standardOut);
            // The log is closed only if still initialized, because the second test closes it
            // itself.
            if (LogManager.IsInitialized) LogManager.Close();
            base.Dispose();
        }

        private string LogFile => Path.Combine(folder, "logs", "app.log");

        [Fact]
        public void WritesToConsoleAndFileAndCountsProblems()
        {
            LogManager.Initialize(LogFile);
            LogManager.WriteLine("started");
            // Write adds no newline, so "ERROR: disk" and the next console text run together in
            // the expected output.
            LogManager.Write("ERROR: disk", writeToFile: false);
            LogManager.WriteLine("WARNING: slow", ConsoleColor.Yellow);
            LogManager.Write("quiet", writeToConsole: false);
            LogManager.Write("ERROR: again", ConsoleColor.Red, writeToFile: false);

            var newLine = Environment.NewLine;
            Assert.Equal($"started{newLine}ERROR: disk" + $"WARNING: slow{newLine}ERROR: again", console.ToString());
            // Writes with writeToFile false are missing from the file, and the write with
            // writeToConsole false is missing from the console.
            Assert.Equal($"started{newLine}WARNING: slow{newLine}quiet", File.ReadAllText(LogManager.Filepath));
            // Messages kept out of the file still count, so both ERROR writes are counted.
            Assert.Equal((2, 1), (LogManager.Errors, LogManager.Warnings));
            Assert.True(LogManager.HadErrors && LogManager.HadWarnings);

            // Initializing again resets both counts.
            LogManager.Initialize(LogFile);
            Assert.False(LogManager.HadErrors || LogManager.HadWarnings);
        }

        [Fact]
        public void FlushIntervalHoldsLinesUntilFlushAndCloseEndsLogging()
        {
            // A one-hour interval keeps the timer from flushing during the test, so only Flush and
            // Close write the file.
            LogManager.Initialize(LogFile, TimeSpan.FromHours(1), verifyWhenFlushing: true);
            LogManager.WriteLine("held", writeToConsole: false);
            Assert.Equal("", File.ReadAllText(LogFile));

            LogManager.Flush();
            Assert.Equal("held" + Environment.NewLine, File.ReadAllText(LogFile));

            LogManager.Write("last", writeToConsole: false);
            LogManager.Close();
            // Close writes out the held text before logging ends.
            Assert.EndsWith("last", File.ReadAllText(LogFile));
            Assert.False(LogManager.IsInitialized);
            // Both overloads throw InvalidOperationException once the log is closed.
            Assert.Throws<InvalidOperationException>(() => LogManager.WriteLine("too late"));
            Assert.Throws<InvalidOperationException>(() => LogManager.Write("too late", ConsoleColor.Red));
        }

        [Fact]
        public void LogsAnExceptionWithItsInnerException()
        {
            LogManager.Initialize(LogFile);
            LogManager.LogException(new InvalidOperationException("outer failure", new ArgumentException("inner failure")));

            var log = File.ReadAllText(LogFile);
            Assert.Contains("Exception: System.InvalidOperationException", log);
            Assert.Contains("Message: outer failure", log);
            Assert.Contains("Inner Exception", log);
            Assert.Contains("Message: inner failure", log);
            // The outer exception is written before its inner exception.
            Assert.True(log.IndexOf("outer failure") < log.IndexOf("inner failure"));
        }
    }
}
