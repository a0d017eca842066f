// Stand-in for the maker's logging library (DSSLogger.DebugLogWritter): one line per call
// (time, level, method, message, any exception among the arguments) appended to
// ApplicationData/Minoza/FileDownloader/FileDownloader.log.
namespace DSSLogger
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// デバッグログを書き込みます。例外は投げません。
    /// </summary>
    public static class DebugLogWritter
    {
        private const string LogFileName = "FileDownloader.log";
        private static readonly object writeLock = new object();

        public static void Info(MethodBase method, string message, params object[] args)
        {
            Write("INFO", method, message, args);
        }

        public static void Warn(MethodBase method, string message, params object[] args)
        {
            Write("WARN", method, message, args);
        }

        public static void Error(MethodBase method, string message, params object[] args)
        {
            Write("ERROR", method, message, args);
        }

        private static void Write(string level, MethodBase method, string message, object[] args)
        {
            try
            {
                string text = message ?? string.Empty;
                if (args != null && args.Length > 0)
                {
                    try
                    {
                        text = string.Format(text, args);
                    }
                    catch (FormatException)
                    {
                    }
                    foreach (object arg in args)
                    {
                        Exception exception = arg as Exception;
                        if (exception != null)
                        {
                            text += " " + exception.GetType().FullName + ": " + exception.Message;
                        }
                    }
                }
                string methodName = method == null ? "-" : (method.DeclaringType == null ? "" : method.DeclaringType.FullName + ".") + method.Name;
                string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}", DateTime.Now, level, methodName, text)
                    .Replace("\r", " ").Replace("\n", " ") + Environment.NewLine;
                lock (writeLock)
                {
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Minoza", "FileDownloader");
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, LogFileName), line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
