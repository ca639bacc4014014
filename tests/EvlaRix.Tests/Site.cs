/*
 * Finds the running test site and reads from its files and database: Url and Root come from
 * environment variables, with fallbacks. Root is then used to find web/Web.config, which gives the
 * log file path, and web/connectionStrings.config, which gives the psql connection settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace EvlaRix.Tests
{
    /// <summary>Where the started site is: ./evlarix.sh test sets EVLARIX_URL and EVLARIX_ROOT.</summary>
    public static class Site
    {
        public static Uri Url
        {
            // When EVLARIX_URL is unset, the local address on port 8085 is used.
            get { return new Uri(Environment.GetEnvironmentVariable("EVLARIX_URL") ?? "http://127.0.0.1:8085/"); }
        }

        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("EVLARIX_ROOT");
                if (!string.IsNullOrEmpty(root))
                {
                    return root;
                }

                // Walks up from the test binary's directory to the first folder that holds
                // evlarix.sh; if none is found, the current directory is used.
                DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "evlarix.sh")))
                {
                    dir = dir.Parent;
                }

                return dir == null ? Directory.GetCurrentDirectory() : dir.FullName;
            }
        }

        /// <summary>The file that Log writes: the LogFilePath setting of web/Web.config (~/ is web/).</summary>
        public static string LogFile
        {
            get
            {
                string web = Path.Combine(Root, "web");
                string config = File.ReadAllText(Path.Combine(web, "Web.config"));
                string path = Regex.Match(config, @"key=""LogFilePath""[^>]*value=""([^""]*)""").Groups[1].Value;
                // A relative value such as "~/logs/site.log" loses its leading ~ and / and becomes
                // web/logs/site.log under Root.
                return Path.IsPathRooted(path) ? path : Path.Combine(web, path.TrimStart('~', '/'));
            }
        }

        /// <summary>
        /// The first column of the first row of the query, run by psql on the started site's database (web/connectionStrings.config).
        /// </summary>
        public static string Sql(string query)
        {
            string config = File.ReadAllText(Path.Combine(Root, "web", "connectionStrings.config"));
            // Takes the text after "Key=" up to the next semicolon or quote, so "Port=5432;"
            // yields 5432.
            Func<string, string> part = key => Regex.Match(config, key + @"=([^;""]*)").Groups[1].Value;
            // -X skips psqlrc, while -A and -t print unaligned rows with no headers, so the output
            // holds only bare values.
            ProcessStartInfo start = new ProcessStartInfo("psql", "-X -A -t -h " + part("Host") + " -p " + part("Port") + " -U " + part("Username") + " -d " + part("Initial Catalog") + " -c \"" + query + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // The password goes to psql through its environment rather than its arguments.
            start.EnvironmentVariables["PGPASSWORD"] = part("Password");
            using (Process psql = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot stall psql.
                string output = psql.StandardOutput.ReadToEnd();
                psql.WaitForExit();
                return output.Split('\n')[0].Trim();
            }
        }
    }
}
