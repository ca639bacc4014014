/*
 * Appends lines tagged with a timestamp and a level to one log file. Each public method formats
 * its text and passes it to Write. Write resolves the path again on every call, from the
 * LogFilePath appSetting or a default under App_Data, and creates the folder before appending.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Web.Hosting;

namespace VerticalPlatform.Core
{
    /// <summary>
    /// Writes the platform's log entries to the file that the appSetting LogFilePath names.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Shared by every call to Write, so that concurrent calls append whole lines; it only
        /// guards writers in this AppDomain.
        /// </summary>
        private static readonly object _fileLock = new object();

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception.ToString());
        }

        public static void Error(Exception exception, string message)
        {
            Write("ERROR", message + Environment.NewLine + exception);
        }

        public static void Warn(string message)
        {
            Write("WARN", message);
        }

        private static void Write(string level, string message)
        {
            string path = GetFilePath();
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine);
            lock (_fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, line);
            }
        }

        private static string GetFilePath()
        {
            string path = ConfigurationManager.AppSettings["LogFilePath"];
            if (string.IsNullOrEmpty(path))
            {
                path = "~/App_Data/logs/evlarix.log";
            }

            if (path.StartsWith("~/", StringComparison.Ordinal))
            {
                // A leading "~/" is stripped so the rest combines as a path relative to the
                // application root, e.g. "~/App_Data/x.log" becomes "App_Data/x.log".
                path = path.Substring(2);
            }

            if (!Path.IsPathRooted(path))
            {
                // Outside a hosted web application ApplicationPhysicalPath is null, so the app
                // domain's base directory serves as the root.
                string root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
                path = Path.GetFullPath(Path.Combine(root, path));
            }

            return path;
        }

        public static void Information(string message)
        {
            Write("INFO", message);
        }

        /// <summary>
        /// An error with a title that tells where it arose.
        /// </summary>
        public static void Error(string message, string title)
        {
            Write("ERROR", title + ": " + message);
        }
    }
}
