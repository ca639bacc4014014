// Stand-in for the DB-IP look-up service (an outside service, not to be had). It listens on 127.0.0.1 at the port given and
// answers GET /?key=<api key>&ip=<IPv4 address> with {"Data": [ { Name, Website, Street, City, ... } ]}: the row of the ranges
// file given (CSV, a header line, then first address, last address and the columns of the answer) whose range holds the
// address; an address in no range, or none, gets 404.
// Usage: mono DbIpService.exe <port> <ranges file>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace EvlaRix.DbIpService
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DbIpService.exe <port> <ranges file>");
                return 2;
            }

            string[] lines = File.ReadAllLines(args[1]).Where(l => l.Trim().Length > 0).ToArray();
            string[] columns = lines[0].Split(',');
            List<string[]> ranges = lines.Skip(1).Select(l => l.Split(',')).ToList();

            string prefix = "http://127.0.0.1:" + int.Parse(args[0], CultureInfo.InvariantCulture) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("DB-IP service stand-in on " + prefix + ", " + ranges.Count + " ranges");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, columns, ranges);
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

        private static void Answer(HttpListenerContext context, string[] columns, List<string[]> ranges)
        {
            IPAddress address;
            string[] range = null;
            if (IPAddress.TryParse(context.Request.QueryString["ip"] ?? string.Empty, out address) && address.GetAddressBytes().Length == 4)
            {
                long number = ToNumber(address);
                range = ranges.FirstOrDefault(r => ToNumber(IPAddress.Parse(r[0])) <= number && number <= ToNumber(IPAddress.Parse(r[1])));
            }

            if (context.Request.HttpMethod != "GET" || range == null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            Dictionary<string, string> data = new Dictionary<string, string>();
            for (int i = 2; i < columns.Length; i++)
            {
                data[columns[i]] = i < range.Length ? range[i] : string.Empty;
            }

            byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(new { Data = new[] { data } }));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static long ToNumber(IPAddress address)
        {
            return address.GetAddressBytes().Aggregate(0L, (n, b) => n * 256 + b);
        }
    }
}
