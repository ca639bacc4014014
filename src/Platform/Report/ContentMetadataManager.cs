/*
 * Turns the report's string filters into nullable ids and fetches one page of content metadata
 * records. It returns the record collection and reports the overall row count through the out
 * parameter totalRecords, the name the report page reads from its data source's output parameters.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Reporting;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.Platform.Report
{
    public class ContentMetadataManager
    {
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        /// <summary>
        /// pageStart is a 1-based row number, and the service gets the range from pageStart to
        /// pageStart + recordsPerPage - 1. For example, pageStart 11 with 10 per page requests rows
        /// 11 to 20.
        /// </summary>
        public ContentMetadataRecordCollection GetContentMetadata(string siteId, string contentTypeId, out int totalRecords, int pageStart, int recordsPerPage)
        {
            int? siteIdValue = null;
            int? contentTypeIdValue = null;            
            
            // A null or empty filter leaves the id null, so the service receives no value for that
            // filter.
            if (!String.IsNullOrEmpty(siteId))
            {
                siteIdValue = Convert.ToInt32(siteId, CultureInfo.InvariantCulture);
            }

            if (!String.IsNullOrEmpty(contentTypeId))
            {
                contentTypeIdValue = Convert.ToInt32(contentTypeId, CultureInfo.InvariantCulture);
            }

            ContentMetadataRecordCollection content = _contentService.GetContentMetadataInformation(siteIdValue, contentTypeIdValue, pageStart, pageStart + recordsPerPage - 1);

            // A missing total count is reported as 0 rather than left unset.
            if (content.TotalCount != null)
            {
                totalRecords = content.TotalCount.Value;
            }
            else
            {
                totalRecords = 0;
            }

            return content;
        }
    }
}
