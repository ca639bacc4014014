/*
 * Reads and maintains spider-management data in PostgreSQL through DataAccess: a traffic report
 * built from logged page views, known IP addresses, IP groups with per-group settings, and user
 * agents. Read methods send SQL with an anonymous parameter object and map each row with a lambda
 * or one of the Read* mappers, which take columns by name from the shared column lists. Save
 * methods run UPDATE when Id is positive, and otherwise INSERT ... RETURNING, writing the new key
 * back onto the passed object. Paged queries turn a 1-based page index into an OFFSET.
 * CreateSpiderDetailExcelReport writes a TrafficAnalysisDto, the shape GetSpiderInformation
 * returns, to a spreadsheet file.
 */
using System;
using System.Collections.Generic;
using System.Data;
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
        /// Shared SELECT prefix for every full IP address read; callers append WHERE or ORDER BY
        /// text, and ReadIPAddress reads these same column names, so the two must be changed
        /// together.
        /// </summary>
        private const string IPAddressColumns =
            "SELECT request_ip_address_id, ip_address, request_ip_group_id, description, blocked_status, owner, country, access_code, enabled FROM request_ip_address";

        /// <summary>
        /// Shared SELECT prefix for group reads, matched by name in ReadIPGroup.
        /// </summary>
        private const string IPGroupColumns = "SELECT request_ip_group_id, group_name, description, enabled FROM request_ip_group";

        /// <summary>
        /// Shared SELECT prefix for user agent reads, matched by name in ReadUserAgent.
        /// </summary>
        private const string UserAgentColumns = "SELECT user_agent_id, user_agent_name, description, full_name_match, blocked, enabled FROM user_agent";

        /// <summary>
        /// The logged page views by IP address, and by fixed URL within each with the user agents that made them.
        /// </summary>
        public TrafficAnalysisDto GetSpiderInformation()
        {
            // The database does the grouping: one row per IP and fixed URL pair, with its view
            // count and its distinct user agents. count(*) is bigint in PostgreSQL, so it is read
            // as long and narrowed. array_agg keeps a null user agent as an element, and those are
            // filtered out below.
            var views = DataAccess.Query(
                "SELECT ip_address, fixed_url, count(*) AS views, array_agg(DISTINCT user_agent) AS user_agents FROM spider_page_view " +
                "GROUP BY ip_address, fixed_url ORDER BY ip_address, fixed_url",
                null,
                r => new { IPAddress = r.Get<string>("ip_address"), FixedUrl = r.Get<string>("fixed_url"), Count = (int)r.Get<long>("views"), UserAgents = r.Get<string[]>("user_agents") });

            // GroupBy keeps the order in which keys first appear, so the SQL ORDER BY also orders
            // Requests by IP address. An IP's Count is the sum of its URL rows: /a with 3 views
            // and /b with 2 gives Count 5 and two FixedUrlInfo entries.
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
            // Exact text match on the stored address; unlike GetIPAddress, the lookup is by
            // address rather than by id.
            return DataAccess.QuerySingle(IPAddressColumns + " WHERE ip_address = @ipAddress", new { ipAddress }, ReadIPAddress);
        }

        /// <summary>
        /// The group, or null.
        /// </summary>
        public RequestIPGroup GetRequestIPGroup(int requestIPGroupId)
        {
            return DataAccess.QuerySingle(IPGroupColumns + " WHERE request_ip_group_id = @requestIPGroupId", new { requestIPGroupId }, ReadIPGroup);
        }

        /// <summary>
        /// Writes the traffic to a spreadsheet in the temporary folder (one row per IP address and fixed URL) and gives its path.
        /// </summary>
        public string CreateSpiderDetailExcelReport(ExcelDownloadInformation downloadInformation, TrafficAnalysisDto analysisData)
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so repeat
            // calls are fine.
            string folder = Path.Combine(Path.GetTempPath(), "evlarix-reports");
            Directory.CreateDirectory(folder);
            // The name joins site id, user id and the UTC time to the second. For example, site 5,
            // user 12 and the xlsx format give SpiderDetails_5_12_20240101093000.xlsx, where the
            // time part is only illustrative. Any format other than Excel2003 gets the xlsx
            // extension.
            string filePath = Path.Combine(folder, string.Format(
                CultureInfo.InvariantCulture, "SpiderDetails_{0}_{1}_{2:yyyyMMddHHmmss}.{3}",
                downloadInformation.SiteId, downloadInformation.UserId, DateTime.UtcNow, downloadInformation.ExcelFormat == ExcelFormat.Excel2003 ? "xls" : "xlsx"));

            // Disposing the engine releases its resources even if writing fails; the workbook is
            // saved and closed before that.
            using (ExcelEngine engine = new ExcelEngine())
            {
                IWorkbook workbook = engine.Excel.Workbooks.Create(1);
                // The workbook version is set from the same format check as the file extension, so
                // the two always agree.
                workbook.Version = downloadInformation.ExcelFormat == ExcelFormat.Excel2003 ? ExcelVersion.Excel97to2003 : ExcelVersion.Excel2007;
                IWorksheet sheet = workbook.Worksheets[0];
                sheet.Name = "Spider details";
                string[] headers = { "IP address", "Page views", "Fixed URL", "URL page views", "User agents" };
                // XlsIO ranges are 1-based, so the headers fill row 1, columns 1 to 5.
                for (int column = 0; column < headers.Length; column++)
                {
                    sheet.Range[1, column + 1].Value = headers[column];
                    sheet.Range[1, column + 1].CellStyle.Font.Bold = true;
                }

                // Data starts under the header row.
                int row = 2;
                // One row is written per IP and URL pair, so an IP with no FixedUrlInfo entries
                // gets no row.
                foreach (RequestInformationDto request in analysisData.Requests)
                {
                    // Within each IP the busiest URLs come first; the IP order is the order of
                    // analysisData.Requests.
                    foreach (KeyValuePair<string, RequestFixedUrlInformation> url in request.FixedUrlInfo.OrderByDescending(u => u.Value.Count))
                    {
                        sheet.Range[row, 1].Value = request.IPAddress;
                        // The IP's total is repeated on each of its rows. The counts are written
                        // as invariant-culture strings, so the cells hold text rather than
                        // numbers.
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

        #region IP addresses, groups and user agents (spider management)

        /// <summary>
        /// The known IP address, or null.
        /// </summary>
        public RequestIPAddress GetIPAddress(int ipAddressId)
        {
            // Same column list and mapper as GetRequestIPAddress, but looked up by primary key.
            return DataAccess.QuerySingle(IPAddressColumns + " WHERE request_ip_address_id = @ipAddressId", new { ipAddressId }, ReadIPAddress);
        }

        /// <summary>
        /// Adds (Id 0) or updates the IP address; an address that is known already fails (ConstraintException).
        /// </summary>
        public void SaveIPAddress(RequestIPAddress ipAddress)
        {
            // One parameter object serves both statements. The enum is cast to int to match the
            // blocked_status column, and ReadIPAddress casts it back.
            object args = new
            {
                ipAddress.Id,
                ipAddress.IPAddress,
                ipAddress.RequestIPGroupId,
                ipAddress.Description,
                status = (int)ipAddress.BlockedStatus,
                ipAddress.Owner,
                ipAddress.Country,
                ipAddress.AccessCode,
                ipAddress.Enabled
            };
            // Any Id of zero or below takes the insert branch. Only the update stamps modified,
            // which the paged status query filters on.
            if (ipAddress.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE request_ip_address SET ip_address = @IPAddress, request_ip_group_id = @RequestIPGroupId, description = @Description, blocked_status = @status, " +
                    "owner = @Owner, country = @Country, access_code = @AccessCode, enabled = @Enabled, modified = LOCALTIMESTAMP WHERE request_ip_address_id = @Id",
                    args);
            }
            else
            {
                // RETURNING gives the new key in the same statement, and it is written back so the
                // caller's object now refers to the stored row.
                ipAddress.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO request_ip_address (ip_address, request_ip_group_id, description, blocked_status, owner, country, access_code, enabled) " +
                    "VALUES (@IPAddress, @RequestIPGroupId, @Description, @status, @Owner, @Country, @AccessCode, @Enabled) RETURNING request_ip_address_id",
                    args);
            }
        }

        public void DeleteIPAddressById(int ipAddressId)
        {
            DataAccess.Execute("DELETE FROM request_ip_address WHERE request_ip_address_id = @ipAddressId", new { ipAddressId });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the IP addresses by address, of the status (None: any), group (-1: any) and period
        /// (saved from startDate, none: any, to endDate), whose address starts as ipAddress's pattern (ipAddress ends in %; empty:
        /// any) or, when ipNumeric is not 0, is the IPv4 address of that number; with the count of all in TotalCount.
        /// </summary>
        public IPAddressCollection GetIPCollectionByStatusDateGroupWithPaging(
            BlockedStatus blockedStatus, int ipGroupId, DateTime? startDate, DateTime endDate, int pageIndex, int pageSize, string ipAddress, long ipNumeric)
        {
            // The offset is clamped so that pageIndex 0 or 1 both give offset 0; pageIndex 3 with
            // pageSize 20 gives 40. A null ipAddress becomes empty, which turns the address filter
            // off.
            var args = new
            {
                status = (int)blockedStatus,
                ipGroupId,
                startDate,
                endDate,
                ipAddress = ipAddress ?? string.Empty,
                ipNumeric,
                offset = Math.Max(pageIndex - 1, 0) * pageSize,
                pageSize
            };
            const string Where = " WHERE (@status = 0 OR blocked_status = @status) AND (@ipGroupId = -1 OR request_ip_group_id = @ipGroupId) " +
                "AND (@startDate::timestamp IS NULL OR modified >= @startDate::timestamp) AND modified <= @endDate AND (@ipAddress = '' OR ip_address LIKE @ipAddress) " +
                "AND CASE WHEN @ipNumeric = 0 THEN TRUE WHEN ip_address ~ '^[0-9]+\\.[0-9]+\\.[0-9]+\\.[0-9]+$' THEN ip_address::inet - '0.0.0.0'::inet = @ipNumeric ELSE FALSE END";

            IPAddressCollection ipAddresses = new IPAddressCollection();
            // The total comes from a separate count over the same filter, so TotalCount covers
            // every match and not just this page.
            ipAddresses.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM request_ip_address" + Where, args));
            ipAddresses.AddRange(DataAccess.Query(IPAddressColumns + Where + " ORDER BY ip_address OFFSET @offset LIMIT @pageSize", args, ReadIPAddress));
            return ipAddresses;
        }

        /// <summary>
        /// The code that a public site shows when it denies the IP address's request for the reason, on the site: the reason's
        /// number, the site's id and the address's bytes in hex.
        /// </summary>
        public string GetAccessDeniedErrorCode(BlockedCategory blockedCategory, string ipAddress, int siteId)
        {
            return string.Format(
                CultureInfo.InvariantCulture, "{0}-{1}-{2}", (int)blockedCategory, siteId,
                BitConverter.ToString(System.Net.IPAddress.Parse(ipAddress).GetAddressBytes()).Replace("-", string.Empty));
        }

        public RequestIPGroupCollection GetAllIPAddressGroups()
        {
            RequestIPGroupCollection groups = new RequestIPGroupCollection();
            // Every group is returned, sorted by name, with no paging.
            groups.AddRange(DataAccess.Query(IPGroupColumns + " ORDER BY group_name", null, ReadIPGroup));
            return groups;
        }

        /// <summary>
        /// One page (1-based pageIndex) of the groups by name with the count of their IP addresses; the first page begins with
        /// the addresses in no group (GroupId -1).
        /// </summary>
        public IPAddressGroupCountCollection GetIPAddressesGroupCountWithPaging(int pageSize, int pageIndex)
        {
            IPAddressGroupCountCollection groups = new IPAddressGroupCountCollection();
            // Only a pageIndex of 1 or below adds the ungrouped entry, so the first page can hold
            // pageSize + 1 items. The offset below counts real groups only and is not shifted by
            // this entry.
            if (pageIndex <= 1)
            {
                groups.Add(new IPAddressGroupCount
                {
                    GroupId = -1,
                    GroupName = "Ungrouped",
                    Description = "IP addresses in no group",
                    IPCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM request_ip_address WHERE request_ip_group_id IS NULL", null))
                });
            }

            // The correlated subquery counts each group's addresses, giving 0 for an empty group.
            // coalesce turns a null description into an empty string.
            groups.AddRange(DataAccess.Query(
                "SELECT g.request_ip_group_id, g.group_name, coalesce(g.description, '') AS description, " +
                "(SELECT count(*) FROM request_ip_address a WHERE a.request_ip_group_id = g.request_ip_group_id) AS ip_count " +
                "FROM request_ip_group g ORDER BY g.group_name OFFSET @offset LIMIT @pageSize",
                new { offset = Math.Max(pageIndex - 1, 0) * pageSize, pageSize },
                r => new IPAddressGroupCount
                {
                    GroupId = r.Get<int>("request_ip_group_id"),
                    GroupName = r.Get<string>("group_name"),
                    Description = r.Get<string>("description"),
                    IPCount = (int)r.Get<long>("ip_count")
                }));
            return groups;
        }

        /// <summary>
        /// Adds (Id 0) or updates the group, and adds or updates its settings; a name that another group has fails (ConstraintException).
        /// </summary>
        public void SaveIPAddressGroup(RequestIPGroup ipGroup, SpiderSettingCollection spiderSettings)
        {
            // Same rule as SaveIPAddress: a positive Id updates, anything else inserts. The group
            // object itself is the parameter source, so its property names must match the @ names.
            if (ipGroup.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE request_ip_group SET group_name = @Name, description = @Description, enabled = @Enabled WHERE request_ip_group_id = @Id", ipGroup);
            }
            else
            {
                // The new Id is stored before the settings loop, which needs it as their foreign
                // key.
                ipGroup.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO request_ip_group (group_name, description, enabled) VALUES (@Name, @Description, @Enabled) RETURNING request_ip_group_id", ipGroup);
            }

            // Each setting is upserted on the group and setting name pair: an existing name gets
            // the new value and enabled flag, and a new name is inserted. Settings not in the
            // collection are left as they are.
            foreach (SpiderSetting setting in spiderSettings)
            {
                // The group's Id overrides any RequestIPGroupId the caller set on the setting.
                setting.RequestIPGroupId = ipGroup.Id;
                // RETURNING gives the id of the row inserted or updated, so setting.Id holds the
                // stored row's key either way.
                setting.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO spider_setting (request_ip_group_id, setting_name, setting_value, enabled) VALUES (@RequestIPGroupId, @Name, @Value, @Enabled) " +
                    "ON CONFLICT (request_ip_group_id, setting_name) DO UPDATE SET setting_value = EXCLUDED.setting_value, enabled = EXCLUDED.enabled RETURNING spider_setting_id",
                    setting);
            }
        }

        /// <summary>
        /// Deletes the group with its settings; a group that still holds IP addresses fails (ConstraintException).
        /// </summary>
        public void DeleteRequestIPGroupById(int requestIPGroupId)
        {
            DataAccess.Execute("DELETE FROM request_ip_group WHERE request_ip_group_id = @requestIPGroupId", new { requestIPGroupId });
        }

        public SpiderSettingCollection GetSpiderSettingByGroupId(int requestIPGroupId)
        {
            SpiderSettingCollection settings = new SpiderSettingCollection();
            // A group with no settings gives an empty collection, not null.
            settings.AddRange(DataAccess.Query(
                "SELECT spider_setting_id, request_ip_group_id, setting_name, setting_value, enabled FROM spider_setting WHERE request_ip_group_id = @requestIPGroupId ORDER BY setting_name",
                new { requestIPGroupId },
                r => new SpiderSetting
                {
                    Id = r.Get<int>("spider_setting_id"),
                    RequestIPGroupId = r.Get<int>("request_ip_group_id"),
                    Name = r.Get<string>("setting_name"),
                    Value = r.Get<string>("setting_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return settings;
        }

        public UserAgentCollection GetAllUserAgents()
        {
            UserAgentCollection userAgents = new UserAgentCollection();
            // Every user agent is returned, sorted by name.
            userAgents.AddRange(DataAccess.Query(UserAgentColumns + " ORDER BY user_agent_name", null, ReadUserAgent));
            return userAgents;
        }

        /// <summary>
        /// The user agent, or null.
        /// </summary>
        public UserAgent GetUserAgent(int userAgentId)
        {
            return DataAccess.QuerySingle(UserAgentColumns + " WHERE user_agent_id = @userAgentId", new { userAgentId }, ReadUserAgent);
        }

        /// <summary>
        /// Adds (Id 0) or updates the user agent; a name that another one has fails (ConstraintException).
        /// </summary>
        public void SaveUserAgent(UserAgent userAgent)
        {
            // A positive Id updates the row; anything else inserts it and takes the new key from
            // RETURNING, as with the other Save methods.
            if (userAgent.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE user_agent SET user_agent_name = @Name, description = @Description, full_name_match = @FullNameMatch, blocked = @Blocked, enabled = @Enabled " +
                    "WHERE user_agent_id = @Id",
                    userAgent);
            }
            else
            {
                userAgent.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO user_agent (user_agent_name, description, full_name_match, blocked, enabled) VALUES (@Name, @Description, @FullNameMatch, @Blocked, @Enabled) " +
                    "RETURNING user_agent_id",
                    userAgent);
            }
        }

        public void DeleteUserAgentById(int userAgentId)
        {
            DataAccess.Execute("DELETE FROM user_agent WHERE user_agent_id = @userAgentId", new { userAgentId });
        }

        private static RequestIPAddress ReadIPAddress(IDataRecord record)
        {
            // A null request_ip_group_id is read as int? and stays null, which marks an ungrouped
            // address.
            return new RequestIPAddress
            {
                Id = record.Get<int>("request_ip_address_id"),
                IPAddress = record.Get<string>("ip_address"),
                RequestIPGroupId = record.Get<int?>("request_ip_group_id"),
                Description = record.Get<string>("description"),
                BlockedStatus = (BlockedStatus)record.Get<int>("blocked_status"),
                Owner = record.Get<string>("owner"),
                Country = record.Get<string>("country"),
                AccessCode = record.Get<string>("access_code"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static RequestIPGroup ReadIPGroup(IDataRecord record)
        {
            return new RequestIPGroup
            {
                Id = record.Get<int>("request_ip_group_id"),
                Name = record.Get<string>("group_name"),
                Description = record.Get<string>("description"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static UserAgent ReadUserAgent(IDataRecord record)
        {
            return new UserAgent
            {
                Id = record.Get<int>("user_agent_id"),
                Name = record.Get<string>("user_agent_name"),
                Description = record.Get<string>("description"),
                FullNameMatch = record.Get<bool>("full_name_match"),
                Blocked = record.Get<bool>("blocked"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        #region IP address lists

        /// <summary>
        /// One page (1-based pageIndex) of the IP addresses of the group by address, with the count of all in TotalCount.
        /// </summary>
        public IPAddressCollection GetIPCollectionByGroupWithPaging(int groupId, int pageSize, int pageIndex)
        {
            // The skip and take names must match the @skip and @take placeholders in
            // QueryIPAddressPage; groupId fills the @groupId placeholder in the condition.
            return QueryIPAddressPage("request_ip_group_id = @groupId", new { groupId, skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the IP addresses in no group by address, with the count of all in TotalCount.
        /// </summary>
        public IPAddressCollection GetIPAddressesUngroupedWithPaging(int pageSize, int pageIndex)
        {
            // This condition has no placeholders, so only skip and take are passed.
            return QueryIPAddressPage("request_ip_group_id IS NULL", new { skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
        }

        /// <summary>
        /// The where text is inserted into the SQL as is; values go through args. Only four columns
        /// are read, so the returned addresses leave their status, owner, country, access code and
        /// enabled fields at their defaults.
        /// </summary>
        private static IPAddressCollection QueryIPAddressPage(string where, object args)
        {
            // TotalCount starts at 0 and is set only from returned rows, so an empty page,
            // including one past the end, reports 0.
            IPAddressCollection addresses = new IPAddressCollection { TotalCount = 0 };
            addresses.AddRange(DataAccess.Query(
                "SELECT request_ip_address_id, ip_address, request_ip_group_id, description, count(*) OVER () AS total_count FROM request_ip_address " +
                "WHERE " + where + " ORDER BY ip_address OFFSET @skip LIMIT @take",
                args,
                r =>
                {
                    // count(*) OVER () is counted before OFFSET and LIMIT, so every row carries
                    // the full match count. The last row read sets TotalCount, which saves a
                    // second query.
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
