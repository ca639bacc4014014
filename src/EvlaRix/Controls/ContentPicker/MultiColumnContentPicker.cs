/*
 * Picks a result builder by content type name, hands it the options and returns whatever the
 * builder produces. Search and browse look at options.ContentType, where Article is the one mapped
 * name. The drop-down call looks at its separate contentType argument and maps Site and
 * ArticleType. A new builder is created on every call, so nothing carries over between requests
 * except the changes a builder makes to the options instance.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Controls.ContentPicker.QueryBuilders;

namespace EvlaRix.Controls.ContentPicker
{
    public class MultiColumnContentPicker
    {
        #region Public Methods

        public ContentPickerResultsList GetContentPickerSearchResults(ContentPickerOptions options)
        {
            // use the right query builder
            BaseResultsBuilder builder = null;
            // Only the Article name is matched here, and the match is exact and case-sensitive.
            switch (options.ContentType)
            {
                case "Article":
                    builder = new ArticleResultsBuilder();
                    break;
            }

            return builder.GetSearchResults(options);
        }

        public ContentPickerResultsList GetContentPickerBrowseResults(ContentPickerOptions options)
        {
            // use the right query builder
            BaseResultsBuilder builder = null;
            switch (options.ContentType)
            {
                case "Article":
                    builder = new ArticleResultsBuilder();
                    break;
            }

            return builder.GetBrowseResults(options);
        }

        public ContentPickerDropDownResultsList GetContentPickerDropDownValues(ContentPickerOptions options, string contentType)
        {
            // use the right query builder
            BaseResultsBuilder builder = null;
            // Unlike the other two methods, the choice comes from the argument and not from
            // options.ContentType, so one options instance can feed both drop-downs.
            switch (contentType)
            {
                case "Site":
                    builder = new SiteResultsBuilder();
                    break;

                case "ArticleType":
                    builder = new ArticleTypeResultsBuilder();
                    break;
            }

            return builder.GetDropDownResults(options);
        }

        #endregion
    }
}
