/*
 * Writes log text to the console and, through one shared FileManager, to a file, while counting
 * lines that begin with "ERROR" or "WARNING". An Initialize overload must run first: it resets the
 * counters, creates the file manager, forwards its save-failure event to this class's own event
 * and sets IsInitialized, which every Write and WriteLine checks first. LogException formats an
 * exception and its inner chain through WriteLine, and Close disposes the file manager and returns
 * the class to the uninitialized state.
 */
using GallaVia.Files;
using System;
using static System.Console;

namespace GallaVia
{
    public static class LogManager
    {
        /// <summary>
        /// Shared by every member; null until Initialize and again after Close.
        /// </summary>
        private static FileManager fm;

        /// <summary>
        /// Derived from the counters below, which only the Write and WriteLine overloads raise and
        /// only Initialize resets.
        /// </summary>
        public static bool HadErrors => Errors > 0;
        public static bool HadWarnings => Warnings > 0;

        public static int Errors { get; private set; }
        public static int Warnings { get; private set; }

        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Reads through fm, so it is usable only between Initialize and Close.
        /// </summary>
        public static string Filepath => fm.Filepath;

        /// <summary>
        /// Raised with the bytes the file manager reports as failed to save; both Initialize
        /// overloads forward the file manager's own event here.
        /// </summary>
        public static event Action<byte[]> OnSaveFailed;

        /// <summary>
        /// Forwards to fm, which is why both Initialize overloads assign it only after creating the
        /// file manager.
        /// </summary>
        public static bool VerifyWhenFlushing { get => fm.VerifyWhenFlushing; set => fm.VerifyWhenFlushing = value; }

        public static void Initialize(string filePath, bool autoFlush = true, bool verifyWhenFlushing = false)
        {
            Errors = Warnings = 0;

            fm = FileManager.Create(filePath, true);
            fm.AutoFlush = autoFlush;
            // A zero interval pairs with AutoFlush in this overload; the other overload turns
            // AutoFlush off and supplies the interval instead.
            fm.FlushInterval = TimeSpan.Zero;

            VerifyWhenFlushing = verifyWhenFlushing;
            fm.OnSaveFailed += bytes => OnSaveFailed?.Invoke(bytes);

            IsInitialized = true;
        }

        public static void Initialize(string filePath, TimeSpan flushInterval, bool verifyWhenFlushing = false)
        {
            Errors = Warnings = 0;

            fm = FileManager.Create(filePath, true);
            fm.AutoFlush = false;
            fm.FlushInterval = flushInterval;

            VerifyWhenFlushing = verifyWhenFlushing;
            fm.OnSaveFailed += Fm_OnSaveFailed;

            IsInitialized = true;
        }

        private static void Fm_OnSaveFailed(byte[] bytes) => OnSaveFailed?.Invoke(bytes);

        public static void Write(string text, bool writeToConsole = true, bool writeToFile = true)
        {
            if (IsInitialized)
            {
                // A line counts as an error or a warning only by its prefix, never as both; text
                // must be non-null because StartsWith is called on it before anything is written.
                if (text.StartsWith("ERROR")) Errors++;
                else if (text.StartsWith("WARNING")) Warnings++;

                if (writeToConsole) Console.Write(text);
                if (writeToFile) fm.Write(text);
            }
            else
                throw NotInitializedException;
        }

        public static void Write(string text, ConsoleColor fColor, bool writeToFile = true)
        {
            // The previous colour is saved so the console is restored after the coloured write;
            // this overload always writes to the console.
            var bakColor = Console.ForegroundColor;

            if (IsInitialized)
            {
                if (text.StartsWith("ERROR")) Errors++;
                else if (text.StartsWith("WARNING")) Warnings++;

                Console.ForegroundColor = fColor;
                Console.Write(text);
                Console.ForegroundColor = bakColor;

                if (writeToFile) fm.Write(text);
            }
            else
                throw NotInitializedException;
        }

        public static void WriteLine(string text, bool writeToConsole = true, bool writeToFile = true)
        {
            if (IsInitialized)
            {
                if (text.StartsWith("ERROR")) Errors++;
                else if (text.StartsWith("WARNING")) Warnings++;
                if (writeToConsole) Console.WriteLine(text);
                if (writeToFile) fm.WriteLine(text);
            }
            else
                throw NotInitializedException;
        }

        public static void WriteLine(string text, ConsoleColor fColor, bool writeToFile = true)
        {
            var bakColor = Console.ForegroundColor;

            if (IsInitialized)
            {
                if (text.StartsWith("ERROR")) Errors++;
                else if (text.StartsWith("WARNING")) Warnings++;

                Console.ForegroundColor = fColor;
                Console.WriteLine(text);
                Console.ForegroundColor = bakColor;

                if (writeToFile) fm.WriteLine(text);
            }
            else
                throw NotInitializedException;
        }

        public static void LogException(Exception e)
        {
            if (IsInitialized)
            {
                // Every line goes through WriteLine, so the block reaches both console and file; a
                // call made before Initialize writes nothing and does not throw.
                LogManager.WriteLine("");
                LogManager.WriteLine("------------------------------------");
                LogManager.WriteLine("----------Exception Thrown----------");
                LogManager.WriteLine("------------------------------------");
                LogManager.WriteLine("Exception: " + e.GetType());
                LogManager.WriteLine("Message: " + e.Message);
                LogManager.WriteLine("Source: " + e.Source);
                LogManager.WriteLine("Target Site: " + e.TargetSite);
                LogManager.WriteLine("At: " + e.StackTrace);

                // Inner exceptions are logged recursively, each under its own header, until
                // InnerException is null.
                if (e.InnerException != null)
                    LogInnerException(e.InnerException);

                LogManager.WriteLine("------------------------------------");
            }
        }

        public static void Flush() => fm.Flush(false);

        public static void Close()
        {
            // After disposal fm is cleared and IsInitialized is false, so later Write calls throw
            // until Initialize runs again.
            fm.Dispose();
            fm = null;

            IsInitialized = false;
        }

        private static void LogInnerException(Exception e)
        {
            LogManager.WriteLine("");
            LogManager.WriteLine("------------------------------------");
            LogManager.WriteLine("----------Inner Exception----------");
            LogManager.WriteLine("------------------------------------");
            LogManager.WriteLine("Exception: " + e.GetType());
            LogManager.WriteLine("Message: " + e.Message);
            LogManager.WriteLine("Source: " + e.Source);
            LogManager.WriteLine("Target Site: " + e.TargetSite);
            LogManager.WriteLine("At: " + e.StackTrace);

            if (e.InnerException != null)
                LogInnerException(e.InnerException);
        }

        /// <summary>
        /// A new exception instance is built on each access, so every throw gets its own stack
        /// trace.
        /// </summary>
        private static InvalidOperationException NotInitializedException =>
            new InvalidOperationException("Class was not initialized");
    }
}
