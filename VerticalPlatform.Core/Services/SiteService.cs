using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Sites, site types and the sites' HTTP aliases.
    /// </summary>
    public class SiteService
    {
        private const string SiteColumns = "SELECT site_id, site_name, site_type_id, is_https FROM site";

        public SiteCollection GetSiteList()
        {
            SiteCollection sites = new SiteCollection();
            sites.AddRange(DataAccess.Query(SiteColumns + " ORDER BY site_name", null, ReadSite));
            return sites;
        }

        /// <summary>
        /// The site, or null.
        /// </summary>
        public Site GetSite(int siteId)
        {
            return DataAccess.QuerySingle(SiteColumns + " WHERE site_id = @siteId", new { siteId }, ReadSite);
        }

        public SiteTypeCollection GetSiteTypeList()
        {
            SiteTypeCollection siteTypes = new SiteTypeCollection();
            siteTypes.AddRange(DataAccess.Query(
                "SELECT site_type_id, site_type_name FROM site_type ORDER BY site_type_name",
                null,
                r => new SiteType { Id = r.Get<int>("site_type_id"), SiteTypeName = r.Get<string>("site_type_name") }));
            return siteTypes;
        }

        /// <summary>
        /// The site's enabled primary HTTP alias, or null.
        /// </summary>
        public HttpAlias GetPrimaryHttpAlias(int siteId)
        {
            return DataAccess.QuerySingle(
                "SELECT http_alias_name FROM http_alias WHERE site_id = @siteId AND is_primary AND enabled ORDER BY http_alias_id",
                new { siteId },
                r => new HttpAlias { HttpAliasName = r.Get<string>("http_alias_name") });
        }

        private static Site ReadSite(IDataRecord record)
        {
            return new Site
            {
                Id = record.Get<int>("site_id"),
                Name = record.Get<string>("site_name"),
                SiteTypeId = record.Get<int>("site_type_id"),
                IsHttps = record.Get<bool>("is_https")
            };
        }

        /// <summary>
        /// The site's parameter of the type, or null.
        /// </summary>
        public SiteParameter GetSiteParameter(int siteId, ParameterType parameterType)
        {
            return DataAccess.QuerySingle(
                "SELECT site_parameter_id, site_id, parameter_type_id, parameter_value FROM site_parameter WHERE site_id = @siteId AND parameter_type_id = @parameterType",
                new { siteId, parameterType = (int)parameterType },
                r => new SiteParameter
                {
                    Id = r.Get<int>("site_parameter_id"),
                    SiteId = r.Get<int>("site_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value"),
                    Enabled = true
                });
        }

        /// <summary>
        /// Adds or updates the site's parameter of its type.
        /// </summary>
        public void SaveSiteParameter(SiteParameter parameter)
        {
            parameter.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO site_parameter (site_id, parameter_type_id, parameter_value) VALUES (@siteId, @parameterType, @value) " +
                "ON CONFLICT (site_id, parameter_type_id) DO UPDATE SET parameter_value = EXCLUDED.parameter_value RETURNING site_parameter_id",
                new { siteId = parameter.SiteId, parameterType = (int)parameter.ParameterType, value = parameter.ParameterValue });
        }
    }
}
