using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Syncfusion.XlsIO;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dto;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Web.Dto.TemplatesDownload;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The spiders' traffic (the page views that the public sites log by IP address) and the known IP addresses and groups.
    /// </summary>
    public class SpiderManagementService
    {
        /// <summary>
        /// The logged page views by IP address, and by fixed URL within each with the user agents that made them.
        /// </summary>
        public TrafficAnalysisDto GetSpiderInformation()
        {
            var views = DataAccess.Query(
                "SELECT ip_address, fixed_url, count(*) AS views, array_agg(DISTINCT user_agent) AS user_agents FROM spider_page_view " +
                "GROUP BY ip_address, fixed_url ORDER BY ip_address, fixed_url",
                null,
                r => new { IPAddress = r.Get<string>("ip_address"), FixedUrl = r.Get<string>("fixed_url"), Count = (int)r.Get<long>("views"), UserAgents = r.Get<string[]>("user_agents") });

            return new TrafficAnalysisDto
            {
                Requests = views.GroupBy(v => v.IPAddress).Select(ip => new RequestInformationDto
                {
                    IPAddress = ip.Key,
                    Count = ip.Sum(v => v.Count),
                    FixedUrlInfo = ip.ToDictionary(
                        v => v.FixedUrl,
                        v => new RequestFixedUrlInformation { Count = v.Count, UserAgents = v.UserAgents.Where(a => a != null).ToList() })
                }).ToArray()
            };
        }

        /// <summary>
        /// The known IP address, or null.
        /// </summary>
        public RequestIPAddress GetRequestIPAddress(string ipAddress)
        {
            return DataAccess.QuerySingle(
                "SELECT request_ip_address_id, ip_address, request_ip_group_id, description FROM request_ip_address WHERE ip_address = @ipAddress",
                new { ipAddress },
                r => new RequestIPAddress
                {
                    Id = r.Get<int>("request_ip_address_id"),
                    IPAddress = r.Get<string>("ip_address"),
                    RequestIPGroupId = r.Get<int?>("request_ip_group_id"),
                    Description = r.Get<string>("description")
                });
        }

        /// <summary>
        /// The group, or null.
        /// </summary>
        public RequestIPGroup GetRequestIPGroup(int requestIPGroupId)
        {
            return DataAccess.QuerySingle(
                "SELECT request_ip_group_id, group_name FROM request_ip_group WHERE request_ip_group_id = @requestIPGroupId",
                new { requestIPGroupId },
                r => new RequestIPGroup { Id = r.Get<int>("request_ip_group_id"), Name = r.Get<string>("group_name") });
        }

        /// <summary>
        /// Writes the traffic to a spreadsheet in the temporary folder (one row per IP address and fixed URL) and gives its path.
        /// </summary>
        public string CreateSpiderDetailExcelReport(ExcelDownloadInformation downloadInformation, TrafficAnalysisDto analysisData)
        {
            string folder = Path.Combine(Path.GetTempPath(), "evlarix-reports");
            Directory.CreateDirectory(folder);
            string filePath = Path.Combine(folder, string.Format(
                CultureInfo.InvariantCulture, "SpiderDetails_{0}_{1}_{2:yyyyMMddHHmmss}.{3}",
                downloadInformation.SiteId, downloadInformation.UserId, DateTime.UtcNow, downloadInformation.ExcelFormat == ExcelFormat.Excel2003 ? "xls" : "xlsx"));

            using (ExcelEngine engine = new ExcelEngine())
            {
                IWorkbook workbook = engine.Excel.Workbooks.Create(1);
                workbook.Version = downloadInformation.ExcelFormat == ExcelFormat.Excel2003 ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007;
                IWorksheet sheet = workbook.Worksheets[0];
                sheet.Name = "Spider details";
                string[] headers = { "IP address", "Page views", "Fixed URL", "URL page views", "User agents" };
                for (int column = 0; column < headers.Length; column++)
                {
                    sheet.Range[1, column + 1].Value = headers[column];
                    sheet.Range[1, column + 1].CellStyle.Font.Bold = true;
                }

                int row = 2;
                foreach (RequestInformationDto request in analysisData.Requests)
                {
                    foreach (KeyValuePair<string, RequestFixedUrlInformation> url in request.FixedUrlInfo.OrderByDescending(u => u.Value.Count))
                    {
                        sheet.Range[row, 1].Value = request.IPAddress;
                        sheet.Range[row, 2].Value = request.Count.ToString(CultureInfo.InvariantCulture);
                        sheet.Range[row, 3].Value = url.Key;
                        sheet.Range[row, 4].Value = url.Value.Count.ToString(CultureInfo.InvariantCulture);
                        sheet.Range[row, 5].Value = string.Join(", ", url.Value.UserAgents);
                        row++;
                    }
                }

                workbook.SaveAs(filePath);
                workbook.Close();
            }

            return filePath;
        }

        #region IP address lists (J33)

        /// <summary>
        /// One page (1-based pageIndex) of the IP addresses of the group by address, with the count of all in TotalCount.
        /// </summary>
        public IPAddressCollection GetIPCollectionByGroupWithPaging(int groupId, int pageSize, int pageIndex)
        {
            return QueryIPAddressPage("request_ip_group_id = @groupId", new { groupId, skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the IP addresses in no group by address, with the count of all in TotalCount.
        /// </summary>
        public IPAddressCollection GetIPAddressesUngroupedWithPaging(int pageSize, int pageIndex)
        {
            return QueryIPAddressPage("request_ip_group_id IS NULL", new { skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
        }

        public void DeleteIPAddressById(int ipAddressId)
        {
            DataAccess.Execute("DELETE FROM request_ip_address WHERE request_ip_address_id = @ipAddressId", new { ipAddressId });
        }

        private static IPAddressCollection QueryIPAddressPage(string where, object args)
        {
            IPAddressCollection addresses = new IPAddressCollection { TotalCount = 0 };
            addresses.AddRange(DataAccess.Query(
                "SELECT request_ip_address_id, ip_address, request_ip_group_id, description, count(*) OVER () AS total_count FROM request_ip_address " +
                "WHERE " + where + " ORDER BY ip_address OFFSET @skip LIMIT @take",
                args,
                r =>
                {
                    addresses.TotalCount = (int)r.Get<long>("total_count");
                    return new RequestIPAddress
                    {
                        Id = r.Get<int>("request_ip_address_id"),
                        IPAddress = r.Get<string>("ip_address"),
                        RequestIPGroupId = r.Get<int?>("request_ip_group_id"),
                        Description = r.Get<string>("description")
                    };
                }));
            return addresses;
        }

        #endregion
    }
}
