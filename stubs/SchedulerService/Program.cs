// Stand-in for the platform's scheduler service and its spider service (separate programs, not to be had). It listens on
// 127.0.0.1 at the port given and answers GET /ajax/GetRunningTasks with the tasks whose status is 'Processing' (the
// scheduler's word for a task that runs now), read from the task table of the database that the connection string given
// names: a JSON list of { TaskId, TaskName, TaskType, SiteId, LastRunTime }; and GET /ajax/RetrieveTrafficAnalysisInformation
// with the page views that the public sites logged (spider_page_view) by IP address: { Requests: [{ IPAddress, Count,
// FixedUrlInfo: { <fixed URL>: { Count, UserAgents } } }] }.
// Usage: mono SchedulerService.exe <port> <connection string>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Npgsql;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.SchedulerService
{
    internal static class Program
    {
        private const string TrafficSql = "SELECT ip_address, fixed_url, count(*), array_remove(array_agg(DISTINCT user_agent), NULL) FROM spider_page_view " +
            "GROUP BY ip_address, fixed_url ORDER BY ip_address, fixed_url";

        private const string RunningTasksSql = "SELECT task_id, task_name, task_type_id, site_id, last_run_time FROM task " +
            "WHERE status = 'Processing' ORDER BY task_id";

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SchedulerService.exe <port> <connection string>");
                return 2;
            }

            string prefix = "http://127.0.0.1:" + int.Parse(args[0], CultureInfo.InvariantCulture) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("scheduler service stand-in on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, args[1]);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Answer(HttpListenerContext context, string connectionString)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            if (context.Request.HttpMethod == "GET" && path == "/ajax/RetrieveTrafficAnalysisInformation")
            {
                Write(context, new Dictionary<string, object> { { "Requests", Traffic(connectionString) } });
                return;
            }

            if (context.Request.HttpMethod != "GET" || path != "/ajax/GetRunningTasks")
            {
                context.Response.StatusCode = 404;
                return;
            }

            List<Dictionary<string, object>> tasks = new List<Dictionary<string, object>>();
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(RunningTasksSql, connection))
            {
                connection.Open();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        tasks.Add(new Dictionary<string, object>
                        {
                            { "TaskId", reader.GetInt32(0) },
                            { "TaskName", reader.GetString(1) },
                            { "TaskType", ((TaskType)reader.GetInt32(2)).ToString() },
                            { "SiteId", reader.IsDBNull(3) ? (object)null : reader.GetInt32(3) },
                            { "LastRunTime", reader.IsDBNull(4) ? null : reader.GetDateTime(4).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }
                        });
                    }
                }
            }

            Write(context, tasks);
        }

        private static List<Dictionary<string, object>> Traffic(string connectionString)
        {
            List<Dictionary<string, object>> requests = new List<Dictionary<string, object>>();
            using (NpgsqlConnection connection = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(TrafficSql, connection))
            {
                connection.Open();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (requests.Count == 0 || (string)requests[requests.Count - 1]["IPAddress"] != reader.GetString(0))
                        {
                            requests.Add(new Dictionary<string, object> { { "IPAddress", reader.GetString(0) }, { "Count", 0 }, { "FixedUrlInfo", new Dictionary<string, object>() } });
                        }

                        Dictionary<string, object> request = requests[requests.Count - 1];
                        int views = (int)reader.GetInt64(2);
                        request["Count"] = (int)request["Count"] + views;
                        ((Dictionary<string, object>)request["FixedUrlInfo"])[reader.GetString(1)] =
                            new Dictionary<string, object> { { "Count", views }, { "UserAgents", reader.GetFieldValue<string[]>(3) } };
                    }
                }
            }

            return requests;
        }

        private static void Write(HttpListenerContext context, object answer)
        {
            byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(answer));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
