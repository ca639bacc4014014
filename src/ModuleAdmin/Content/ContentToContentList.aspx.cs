/*
 * Shows the current site's content-to-content associations in a grid, filtered by content type, by
 * associated content type and by optional content ids, twenty rows per page. On first load it
 * fills both type dropdowns and may bind from the query string. That is either one association by
 * its id ("ccid") or a packed filter ("ctcp") whose values are copied back into the controls. The
 * Retrieve button, the pager and the delete command all rebuild the filter from the controls
 * through the parameterless GridViewDataBind, with the page number kept in view state. The
 * row-bound handler then fills each row with names, site, featured levels and edit, delete and
 * setting links.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Security;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Web.UI;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.Content
{
    public class ContentToContentList : PageBase
    {
        /// <summary>
        /// Both services are used during row binding for per-row lookups, so each bound row costs
        /// several service calls.
        /// </summary>
        ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Name of the association setting that holds the featured levels as a bit-flag integer. It
        /// is read to tick the row's checkbox list and is deleted before its association.
        /// </summary>
        private const string FeaturedLevelSetting = "FeaturedLevel"; 
        /// <summary>
        /// Position of the featured-level column in gvContentToContent.Columns. It must match the
        /// column order in the markup, because it is shown only when the associated type is
        /// Category.
        /// </summary>
        private const int FeaturedLevelColumn = 7;
        /// <summary>
        /// Passed both to the pager and to the service query, so the pager's page size and the
        /// fetched page size agree.
        /// </summary>
        private const int PageSize = 20;

        protected DropDownList ddlContentType;
        protected DropDownList ddlAssociatedContentType;
        protected TextBox txtContentId;
        protected TextBox txtAssociatedContentId;
        protected HiddenField hdnAssociatedSiteId;
        protected Button btnRetrive;
        protected GridView gvContentToContent;
        protected Pager pgrContentToContent;
        protected Label lblInformation;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Contents; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// 1-based page number that survives postbacks in view state. A missing or empty entry
        /// reads as page 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if ((ViewState["PageIndex"] == null) || string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }

                return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set on every request, before any binding, so the pager always counts pages with the
            // same size as the query.
            pgrContentToContent.RecordsPerPage = PageSize;
            if (!IsPostBack)
            {
                // The main list gets no "-Select-" item, so it always holds a concrete type that
                // Enum.Parse in GridViewDataBind can read.
                BindContentTypes(ddlContentType, false);
                // Must run after the main list is filled, because it reads
                // ddlContentType.SelectedValue. On first load that is the first item, Category, so
                // Page is added as an associated type.
                BindAssociateContentTypes(ddlAssociatedContentType, true);

               string queryString = Request.QueryString["ctcp"];

                string queryString2 = Request.QueryString["ccid"];

                // A numeric "ccid" binds just that one association. A non-numeric value is
                // ignored.
                if (!string.IsNullOrEmpty(queryString2))
                {

                    int ccid = 0;

                    if (int.TryParse(queryString2, out ccid))
                    {
                        GridViewDataBind(ccid);

                    }

                }

                // When both parameters are present, this bind runs second and replaces the
                // single-row data.
                if (!String.IsNullOrEmpty(queryString))
                {
                    ContentToContentParameterHelper ctcParameter =ContentToContentParameterHelper.GetContentToContentParameter(queryString);

                    // The filter is applied only when it carries a content type. Otherwise the
                    // controls keep their defaults and the grid stays unbound.
                    if (ctcParameter.ContentType.HasValue)
                    {

                        GridViewDataBind(ctcParameter.ContentType.Value, ctcParameter.AssociatedContentType, ctcParameter.ContentId, ctcParameter.AssociatedContentId);
                        ddlContentType.SelectedValue = Convert.ToInt32(ctcParameter.ContentType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                        ddlAssociatedContentType.SelectedValue = Convert.ToInt32(ctcParameter.AssociatedContentType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

                        // Same visibility rule as in btnRetrive_Click: the featured-level column
                        // shows only for Category associations.
                        if (ddlAssociatedContentType.SelectedValue == ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture))
                        {
                            gvContentToContent.Columns[FeaturedLevelColumn].Visible = true;
                        }
                        else
                        {
                            gvContentToContent.Columns[FeaturedLevelColumn].Visible = false;
                        }
                        if (ctcParameter.ContentId.HasValue)
                        {
                            txtContentId.Text = ctcParameter.ContentId.Value.ToString(CultureInfo.InvariantCulture);
                        }

                        if (ctcParameter.AssociatedContentId.HasValue)
                        {
                            txtAssociatedContentId.Text = ctcParameter.AssociatedContentId.Value.ToString(CultureInfo.InvariantCulture);
                        }

                    }

                }


            }
        }

        /// <summary>
        /// Header and footer rows have no ContentToContent data item, so the cast yields null and
        /// they are skipped. Each missing named control is simply left out, so the handler
        /// tolerates templates that omit any of them.
        /// </summary>
        protected void gvContentToContent_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ContentToContent contentToContent = e.Row.DataItem as ContentToContent;
            if (contentToContent != null)
            {
                Label lblContentName = e.Row.FindControl("lblContentName") as Label;
                if (lblContentName != null)
                {
                    lblContentName.Text = _contentService.GetContentName(contentToContent.ContentType, contentToContent.ContentId);
                }

                Label lblAssociatedContentName = e.Row.FindControl("lblAssociatedContentName") as Label;
                if (lblAssociatedContentName != null)
                {
                    lblAssociatedContentName.Text = _contentService.GetContentName(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);
                }


                Label lblAssociatedSite = e.Row.FindControl("lblAssociatedSite") as Label;
                if (lblAssociatedSite != null)
                {
                    var associatedSite = _siteService.GetSite(contentToContent.AssociatedSiteId);

                    lblAssociatedSite.Text = associatedSite.Name;
                }



                CheckBoxList chklFeaturedSettings = e.Row.FindControl("chklFeaturedSettings") as CheckBoxList;

                if (chklFeaturedSettings != null)
                {
                    // With a stored FeaturedLevel setting the boxes are ticked from its flags.
                    // Without one the list is disabled and left unticked.
                    var featuredLevelSetting = _contentService.GetContentToContentSetting(contentToContent.Id, FeaturedLevelSetting);

                    if (featuredLevelSetting != null)
                    {
                        // SettingValue must convert to an integer here, or the row binding fails.
                        LoadFeaturedIdentifier(Convert.ToInt32(featuredLevelSetting.SettingValue), chklFeaturedSettings);
                    }
                    else {
                        chklFeaturedSettings.Enabled = false;
                    }
                }

                // for edit
                HyperLink editLinkButton = e.Row.FindControl("lnkEdit") as HyperLink;
                if (editLinkButton != null)
                {
                    ContentType? associatedContentType = default(ContentType?);

                    // Rebuilds the current filter from the controls, with the same parsing as
                    // GridViewDataBind(). The edit URL then carries the search that produced this
                    // list.
                    ContentType contentType = (ContentType)Enum.Parse(typeof(ContentType), ddlContentType.SelectedValue);
                    // "-Select-" has value -1, so it leaves the associated type null, meaning no
                    // filter.
                    if (int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture) > 0)
                    {
                        associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);
                    }

                    int? searchContentId = default(int?);
                    // Blank or non-numeric text leaves the id null. For example " 42 " trims to
                    // "42" and becomes 42.
                    if (int.TryParse(txtContentId.Text.Trim(), out int contentId))
                    {
                        searchContentId = contentId;
                    }


                    int? searchAssociatedContentId = default(int?);
                    if (int.TryParse(txtAssociatedContentId.Text.Trim(), out contentId))
                    {
                        searchAssociatedContentId = contentId;
                    }
                    // Built by the same helper class whose parser OnLoad uses for the "ctcp"
                    // parameter.
                    string ctcParameter = ContentToContentParameterHelper.GetContentToContentParameterString(
                                            searchContentId,
                                            contentType,
                                            associatedContentType,
                                            searchAssociatedContentId);

                    editLinkButton.NavigateUrl = Navigation.GetContentToContentManagementPageUrl(contentToContent.Id, ctcParameter);

                    // Vendor-to-vendor associations keep the link but it is disabled.
                    if (contentToContent.ContentType == ContentType.Vendor && contentToContent.AssociatedContentType == ContentType.Vendor)
                    {
                        editLinkButton.Enabled = false;
                    }
                }

                // For delete
                LinkButton deleteLinkButton = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (deleteLinkButton != null)
                {
                    // The association id travels as the command argument and is parsed back in
                    // gvContentToContent_RowCommand.
                    deleteLinkButton.CommandArgument = contentToContent.Id.ToString(CultureInfo.InvariantCulture);
                }

                //For setting
                HyperLink lnkSetting = e.Row.FindControl("lnkSetting") as HyperLink;

                if (lnkSetting != null)
                {
                    // Only some type pairs have a settings popup. For all other pairs the link is
                    // hidden.
                    if (IsContentTypeAssociationHasSettings(contentToContent))
                    {
                        SetSettingPopupUrl(lnkSetting, contentToContent.Id, contentToContent.ContentType, contentToContent.AssociatedContentType);
                    }
                    else
                    {
                        lnkSetting.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// True only for Category to Content, Category to ContentList, and Content to
        /// ContentCategory. Any other pair, for example Vendor to Vendor, returns false.
        /// </summary>
        private bool IsContentTypeAssociationHasSettings(ContentToContent contentToContent)
        {
            bool hasSettings = false;

            if ((contentToContent.ContentType == ContentType.Category) &&
                (contentToContent.AssociatedContentType == ContentType.Content || contentToContent.AssociatedContentType == ContentType.ContentList))
            {
                hasSettings = true;
            }
            else if (contentToContent.ContentType == ContentType.Content && contentToContent.AssociatedContentType == ContentType.ContentCategory)
            {
                hasSettings = true;
            }

            return hasSettings;
        }

        /// <summary>
        /// A new search resets both the view-state page and the pager to 1, since the new filter
        /// may have fewer pages than the page that was showing.
        /// </summary>
        protected void btnRetrive_Click(object sender, EventArgs e)
        {
            if (ddlAssociatedContentType.SelectedValue == ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture))
            {
                gvContentToContent.Columns[FeaturedLevelColumn].Visible = true;
            }
            else
            {
                gvContentToContent.Columns[FeaturedLevelColumn].Visible = false;
            }

            PageIndex = 1;
            pgrContentToContent.CurrentPageNumber = 1;
            GridViewDataBind();
        }

        /// <summary>
        /// Only the "DeleteContentToContent" command is handled. A non-numeric argument is ignored.
        /// </summary>
        protected void gvContentToContent_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteContentToContent")
            {
                int contentToContentId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out contentToContentId))
                {
                    try
                    {
                        // Only the FeaturedLevel setting is removed before the association itself
                        // is deleted.
                        var contentToContentSetting = _contentService.GetContentToContentSetting(contentToContentId, FeaturedLevelSetting);
                        if (contentToContentSetting != null)
                        {
                            _contentService.DeleteContentToContentSetting(contentToContentSetting);
                        }
                        _contentService.DeleteContentToContentById(contentToContentId);
                        // Rebinds with the controls' filter at the unchanged PageIndex.
                        GridViewDataBind();
                    }
                    catch (DataException de)
                    {
                        lblInformation.Text = de.Message;
                        lblInformation.ForeColor = System.Drawing.Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// The popup URL carries three values: "ccid" holds the association id, while "ctid" and
        /// "actid" hold the two content types as their integer enum values.
        /// </summary>
        private void SetSettingPopupUrl(HyperLink lnkSetting, int contentToContentId, ContentType contentType, ContentType associatedContentType)
        {
            var parameters = new Dictionary<string, string>();

            parameters.Add("ccid", contentToContentId.ToString(CultureInfo.InvariantCulture));
            parameters.Add("ctid", ((int)contentType).ToString(CultureInfo.InvariantCulture));
            parameters.Add("actid", ((int)associatedContentType).ToString(CultureInfo.InvariantCulture));

            lnkSetting.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ContentToContentSetting, parameters);
        }

        /// <summary>
        /// Items are added in a fixed order: Category, ContentList, Content, ContentCategory,
        /// SubCategory, Vendor. When asked, "-Select-" with value -1 comes first.
        /// </summary>
        private void BindContentTypes(DropDownList ddlControl, bool addSelectText)
        {
            if (addSelectText)
            {
                ddlControl.Items.Add(new ListItem("-Select-", "-1"));
            }
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Category), ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ContentList), ((int)ContentType.ContentList).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Content), ((int)ContentType.Content).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ContentCategory), ((int)ContentType.ContentCategory).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.SubCategory), ((int)ContentType.SubCategory).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Vendor), ((int)ContentType.Vendor).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Clearing first keeps repeated calls from ddlContentType_SelectedIndexChanged from
        /// duplicating items. Page is offered only when the main type is Category.
        /// </summary>
        private void BindAssociateContentTypes(DropDownList ddlControl, bool addSelectText)
        {
            ddlControl.Items.Clear();
            BindContentTypes(ddlControl, addSelectText);

            if (ddlContentType.SelectedValue == ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture))
            {
                ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Page), ((int)ContentType.Page).ToString(CultureInfo.InvariantCulture)));
            }
        }

        private void GridViewDataBind()
        {
            // The dropdown values are integer strings, and Enum.Parse accepts those as the
            // underlying enum values.
            ContentType contentType = (ContentType)Enum.Parse(typeof(ContentType), ddlContentType.SelectedValue);
            ContentType? associatedContentType = default(ContentType?);
            if (int.Parse(ddlAssociatedContentType.SelectedValue, CultureInfo.InvariantCulture) > 0)
            {
                associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);
            }

            int? contentId = default(int?);
            if (int.TryParse(txtContentId.Text.Trim(), out int id))
            {
                contentId = id;
            }

            int? associatedContentId = default(int?);
            if (int.TryParse(txtAssociatedContentId.Text.Trim(), out id))
            {
                associatedContentId = id;
            }

            GridViewDataBind(contentType, associatedContentType, contentId, associatedContentId);
        }

        /// <summary>
        /// Queries one page for the current admin site using PageIndex and PageSize. It then sets
        /// the message label and feeds the pager the total count.
        /// </summary>
        private void GridViewDataBind(ContentType targetContentType, ContentType? associatedContentType, int? contentId, int? associatedContentId)
        {
            var contentToContents = _contentService.GetContentToContentByContentTypes(
                                    AdminContext.Current.Site.Id,
                                    targetContentType,
                                    associatedContentType,
                                    contentId,
                                    associatedContentId,
                                    PageIndex,
                                    PageSize);

            gvContentToContent.DataSource = contentToContents;
            gvContentToContent.DataBind();

            // An empty page shows a red "not found" message. A non-empty one clears any earlier
            // message, including a delete error.
            if (contentToContents.Count > 0)
            {
                lblInformation.Text = string.Empty;
            }
            else
            {
                lblInformation.Text = "No content to content association found";
                lblInformation.ForeColor = System.Drawing.Color.Red;
            }
            // TotalCount covers all matching rows, not only the up to 20 rows bound here, so the
            // pager can offer every page.
            pgrContentToContent.TotalRecords = contentToContents.TotalCount.Value;
            pgrContentToContent.CreatePager();
        }

        /// <summary>
        /// Binds exactly one row. The pager totals and the information label are not updated.
        /// </summary>
        private void GridViewDataBind(int contentToContentId)
        {
            var contentToContents = new ContentToContentCollection();
            contentToContents.Add(_contentService.GetContentToContent(contentToContentId));
            gvContentToContent.DataSource = contentToContents;
            gvContentToContent.DataBind();
        }

        /// <summary>
        /// Stores the page the user picked, then rebinds with whatever filter the controls
        /// currently hold.
        /// </summary>
        protected void pgrContentToContent_PageIndexClick()
        {
            PageIndex = pgrContentToContent.CurrentPageNumber;
            GridViewDataBind();
        }

        /// <summary>
        /// Rebuilding the associated list also resets its selection to the first item, "-Select-".
        /// </summary>
        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAssociateContentTypes(ddlAssociatedContentType, true);
        }

        /// <summary>
        /// Decodes the featured-level bit flags by masking. Items 0, 1 and 2 of the list map to
        /// Home, Category and Details, so the list needs at least three items in that order. For
        /// example, a value with the Home and Details bits set ticks items 0 and 2.
        /// </summary>
        private void LoadFeaturedIdentifier(int identifier, CheckBoxList featuredSettingsCheckboxList)
        {
            int homePage = identifier & (int)FeaturedLevelIdentifier.Home;
            int category = identifier & (int)FeaturedLevelIdentifier.Category;
            int detail = identifier & (int)FeaturedLevelIdentifier.Details;
            if (homePage == (int)FeaturedLevelIdentifier.Home)
            {
                featuredSettingsCheckboxList.Items[0].Selected = true;
            }
            if (category == (int)FeaturedLevelIdentifier.Category)
            {
                featuredSettingsCheckboxList.Items[1].Selected = true;
            }
            if (detail == (int)FeaturedLevelIdentifier.Details)
            {
                featuredSettingsCheckboxList.Items[2].Selected = true;
            }

            // The list only displays the stored levels, so it is always disabled after ticking.
            featuredSettingsCheckboxList.Enabled = false;
        }
    }
}
