/*
 * Report page that hosts a ReportViewer, site and content type filter drop-downs, and a
 * ReportPager. On first load it fills both drop-downs, each headed by an "- All -" item with an
 * empty value, and preselects the admin's current site; the site filter is shown only to super
 * users. Every load refreshes the local report and walks the viewer's controls to take the PDF
 * option out of its drop-downs. When the data source finishes selecting, its totalRecords output
 * feeds the pager. Changing either filter sends the pager back to row 1.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Reporting;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Report
{
    public partial class ContentMetadataReport : PageBase
    {
        #region Properties
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Reports;
            }
        }        

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }
        #endregion

        #region Event handlers
        protected override void OnLoad(EventArgs e)
        {
            Title = "Content Metadata View";
            
            if (!IsPostBack)
            {
                SiteService siteService = ServiceFactory.CreateService<SiteService>();
                var siteCollection = siteService.GetSiteList();
                
                ddlVertical.DataSource = siteCollection;
                ddlVertical.DataBind();
                // The empty value matches the empty-string case in ContentMetadataManager, which
                // turns it into a null site id.
                ddlVertical.Items.Insert(0, new ListItem("- All -", string.Empty));

                LoadContentTypes();

                // The list is filled for everyone but made visible only to super users; other
                // admins still get their own site selected below.
                if (AdminContext.IsSuperUser)
                {
                    lblVertical.Visible = true;
                    ddlVertical.Visible = true;
                }

                // Runs after the "- All -" insert, so the admin's current site, not All, is
                // selected by default. The site is found by its invariant id string.
                ddlVertical.Items.FindByValue(AdminContext.Current.Site.Id.ToString(CultureInfo.InvariantCulture)).Selected = true;
            }

            // Refreshed on every request, postbacks included, so the viewer reflects the current
            // filters and pager position.
            rvContentMetadataReportViewer.LocalReport.Refresh();

            CustomizeReportViwer(rvContentMetadataReportViewer);
        }

        private void LoadContentTypes()
        {
            // Each item shows the enum name as its text and the enum's integer value as its value
            // string.
            ddlContentType.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.ContentType.News.ToString(), Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.News, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.ContentType.Article.ToString(), Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.Article, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.ContentType.ShortArticle.ToString(), Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.ShortArticle, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.ContentType.Blog.ToString(), Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.Blog, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(VerticalPlatform.Core.Data.Entities.ContentType.Event.ToString(), Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.Event, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
            // Inserted after the five types and placed at index 0, so it heads the list.
            ddlContentType.Items.Insert(0, new ListItem("- All -", string.Empty));
        }

        /// <summary>
        /// The key "totalRecords" must match the out parameter name of
        /// ContentMetadataManager.GetContentMetadata. Updating the pager here keeps the Next and
        /// Previous links in step with the fetched count.
        /// </summary>
        protected void ContentDataSource_Selected(object sender, ObjectDataSourceStatusEventArgs e)
        {
            var totalRecords = e.OutputParameters["totalRecords"];
            if (totalRecords != null)
            {
                rpReportPager.TotalRecords = Convert.ToInt32(totalRecords, CultureInfo.InvariantCulture);
                rpReportPager.UpdatePager();
            }
        }

        /// <summary>
        /// Recurses through the whole control tree under the viewer. It hooks ddList_PreRender onto
        /// every control whose type is exactly DropDownList; subclasses fail the exact type check.
        /// </summary>
        private void CustomizeReportViwer(System.Web.UI.Control reportControl)
        {
            foreach (System.Web.UI.Control control in reportControl.Controls)
            {
                if (control.GetType() == typeof(DropDownList))
                {
                    DropDownList ddList = (DropDownList)control;
                    ddList.PreRender +=
                      new EventHandler(ddList_PreRender);

                }

                if (control.Controls.Count > 0)
                {
                    CustomizeReportViwer(control);
                }
            }
        }

        void ddList_PreRender(object sender, EventArgs e)
        {
            // Items with exactly this text are disabled just before rendering, so the export list
            // no longer offers them.
            string remItem = "Acrobat (PDF) file";
            if(sender.GetType() == typeof(DropDownList))
            {
                DropDownList ddl = (DropDownList)sender;
                ListItemCollection collection = ddl.Items;
                if (collection != null && collection.Count > 0 && collection.FindByText(remItem) != null)
                {
                    foreach (ListItem item in collection)
                    {
                        if (item.Text.Equals(remItem))
                        {
                            item.Enabled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new filter can shrink the result, so paging restarts at row 1 instead of pointing past
        /// the new end.
        /// </summary>
        protected void ddlVertical_SelectedIndexChanged(object sender, EventArgs e)
        {
            rpReportPager.StartingRowNumber = 1;
        }

        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            rpReportPager.StartingRowNumber = 1;
        }
        #endregion        
    }
}
