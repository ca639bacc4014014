using System.Collections.Generic;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Web.UI
{
    /// <summary>
    /// A template (layout) of the public sites' pages (table page_template); a page keeps its template's virtual path.
    /// </summary>
    public class PageTemplate
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string VirtualPath { get; set; }

        public static IList<PageTemplate> Templates
        {
            get
            {
                return DataAccess.Query(
                    "SELECT page_template_id, template_name, virtual_path FROM page_template ORDER BY template_name",
                    null,
                    r => new PageTemplate { Id = r.Get<int>("page_template_id"), Name = r.Get<string>("template_name"), VirtualPath = r.Get<string>("virtual_path") });
            }
        }
    }
}
