/*
 * Lists a site's bulk email campaign types in a paged, sortable repeater, optionally narrowed to
 * one bulk email type given by the bemtid query value. OnInit reads that filter, then OnLoad sets
 * the title and add link and fetches one page through LoadCampaignTypes. Binding that page fires
 * rptCampaignTypeList_ItemDataBound for each row, which fills labels, permission-gated links and
 * HTML built by GetEmailTemplateHtml and GetCampaignTypeSummary. Sort column, sort order and page
 * index live in ViewState so they survive postbacks, while permission results and the template
 * list are cached in fields for one request. Header clicks re-sort and reload; row commands delete
 * or clone a campaign type, keep the field options named after it in step, then reload.
 */
using System;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Every request builds a new instance, so the nullable permission caches and the template
    /// collection below are filled at most once per request and never carried across postbacks.
    /// </summary>
    public class CampaignTypeList : PageBase
    {
        /// <summary>
        /// ViewState key holding the sort direction, which is one of the two order keys below and
        /// is passed unchanged to the service as the order argument.
        /// </summary>
        private const string SortByKey = "SortBy";
        /// <summary>
        /// ViewState key holding the sort column name chosen by the header click handlers ("id",
        /// "name", "template", "created" or "modified").
        /// </summary>
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// One service instance per page object, shared by the loading, row-binding and command
        /// methods.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Null means IsAuthorized has not been asked yet; after the first read of EditTemplate it
        /// holds the answer for the rest of the request.
        /// </summary>
        private bool? _editTemplate;
        /// <summary>
        /// Same lazy cache as above, but for the BulkEmail Edit operation; filled by the
        /// EditPermission property.
        /// </summary>
        private bool? _hasEditPermssion;
        /// <summary>
        /// Stays 0 when bemtid is missing or not an integer, and every check below uses "&gt; 0",
        /// so 0 or a negative value means the unfiltered site-wide listing.
        /// </summary>
        private int _bulkEmailTypeId = 0;
        /// <summary>
        /// Loaded on first use by EmailTemplates; row binding only tests whether it is empty, so
        /// one query serves every row.
        /// </summary>
        private EmailTemplateCollection _emailTemplates;

        protected Label lblTitle;
        protected HyperLink lnkAddCampaignType;
        protected Repeater rptCampaignTypeList;
        protected Pager pagerCampaignType;

        /// <summary>
        /// Reads the stored direction without changing it, falling back to "desc" when nothing has
        /// been stored yet.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    return DescendingSortOrderKey;
                }
                else
                {
                    return (string)ViewState[SortByKey];
                }
            }
        }

        /// <summary>
        /// Toggles the stored direction and returns the new value. On first use nothing is stored,
        /// so it stores and returns "desc", the same as the default; the first header click
        /// therefore keeps descending order and the second click gives "asc". Any unexpected stored
        /// string returns "asc" without being overwritten.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;

                    return DescendingSortOrderKey;
                }
                else
                {
                    string currentSortOrderBy = (string)ViewState[SortByKey];
                    if (currentSortOrderBy == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;

                        return DescendingSortOrderKey;
                    }
                    else
                    {
                        if (currentSortOrderBy == DescendingSortOrderKey)
                        {
                            ViewState[SortByKey] = AscendingSortOrderKey;

                            return AscendingSortOrderKey;
                        }
                        else
                        {
                            return AscendingSortOrderKey;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Defaults to "created" so the first load, with no header clicked, is ordered by creation
        /// date, newest first given the "desc" default.
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return "created";
                }
                else
                {
                    return (string)ViewState[SortExpressionKey];
                }
            }

            set
            {
                ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Reports this page to the base class as part of the BulkEmail subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.BulkEmail;
            }
        }

        /// <summary>
        /// Reports the operation this page performs as Browse.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Browse;
            }
        }

        /// <summary>
        /// True when the user may create email templates; gates the per-row template HTML, which
        /// costs one service call per row.
        /// </summary>
        private bool EditTemplate
        {
            get
            {
                if (_editTemplate.HasValue == false)
                {
                    _editTemplate = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.CreateEmailTemplate);
                }

                return _editTemplate.Value;
            }
        }

        /// <summary>
        /// True when the user may edit in BulkEmail; gates the edit, campaigns, schedule, content
        /// group and template links on every row.
        /// </summary>
        private bool EditPermission
        {
            get
            {
                if (_hasEditPermssion.HasValue == false)
                {
                    _hasEditPermssion = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Edit);
                }

                return _hasEditPermssion.Value;
            }
        }

        /// <summary>
        /// Read from configuration on each access; used both for the query size and for the pager's
        /// records per page.
        /// </summary>
        private int PageSize
        {
            get 
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// Defaults to page 1 when ViewState holds nothing or an empty value; the stored value is
        /// parsed with the invariant culture.
        /// </summary>
        private int PageIndex 
        {
            get
            {
                int pageIndex = 1;
                if (ViewState["PageIndex"] != null && String.IsNullOrEmpty(ViewState["PageIndex"].ToString()) == false)
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Every template for the current site, loaded once on first access.
        /// </summary>
        private EmailTemplateCollection EmailTemplates
        {
            get
            {
                if (_emailTemplates == null)
                {
                    _emailTemplates = _bulkEmailService.GetEmailTemplates(AdminContext.Current.Site.Id);
                }

                return _emailTemplates;
            }
        }

        /// <summary>
        /// Static, so it asks AdminContext for permission on every row instead of using a cached
        /// field. JavaScriptStringEncode escapes quotes in the name so the inline script stays
        /// valid, and "return confirm" stops the postback when the user cancels. Without Create
        /// permission no CommandArgument is set and the button is disabled and styled as such.
        /// </summary>
        private static void InitializeCampaignCloneButton(CampaignType campaignType, LinkButton lbtnClone)
        {
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create) == true)
            {
                string confirmScript = "return confirm('Are you sure to clone {0}?');";
                lbtnClone.Attributes.Add("onclick", String.Format(CultureInfo.InvariantCulture, confirmScript, HttpUtility.JavaScriptStringEncode(campaignType.Name)));
                lbtnClone.CommandArgument = campaignType.Id.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                lbtnClone.Enabled = false;
                lbtnClone.CssClass += " disabled";
            }
        }

        /// <summary>
        /// Same pattern as the clone button but gated on the Delete operation; the id in
        /// CommandArgument is what rptCampaignTypeList_ItemCommand parses back.
        /// </summary>
        private static void InitializeCampaignTypeDeleteLink(CampaignType campaignType, LinkButton lbtnDelete)
        {
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete) == true)
            {
                string confirmScript = "return confirm('Are you sure to delete {0}?');";
                lbtnDelete.Attributes.Add("onclick", String.Format(CultureInfo.InvariantCulture, confirmScript, HttpUtility.JavaScriptStringEncode(campaignType.Name)));
                lbtnDelete.CommandArgument = campaignType.Id.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                lbtnDelete.Enabled = false;
                lbtnDelete.CssClass += " disabled";
            }
        }

        /// <summary>
        /// Runs before OnLoad so _bulkEmailTypeId is known when the title, add link and query are
        /// built.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string bulkEmailTypeId = Request.QueryString["bemtid"];
            int bulkEmailTypeIdisID = 0;

            // TryParse failing, for example on "abc", leaves the filter at 0 and the page falls
            // back to listing all campaign types for the site.
            if (String.IsNullOrEmpty(bulkEmailTypeId) == false && Int32.TryParse(bulkEmailTypeId, out bulkEmailTypeIdisID))
            {
                _bulkEmailTypeId = bulkEmailTypeIdisID;
            }

            pagerCampaignType.PostBackPager = false;
        }

        /// <summary>
        /// Loads data on every request, postbacks included; since postback events are raised after
        /// Load, a header click or row command loads once here and again in its handler with the
        /// changed state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            SetTitle();
            SetPermitedActions();
            LoadCampaignTypes(false);

            // Assigned after LoadCampaignTypes has already called CreatePager for this request.
            pagerCampaignType.RecordsPerPage = PageSize;
            pagerCampaignType.PostBackPager = false;
        }

        /// <summary>
        /// With a filter the title gets the bulk email type's name appended, at the cost of one
        /// service lookup.
        /// </summary>
        private void SetTitle()
        {
            if (_bulkEmailTypeId > 0)
            {
                var bulkEmailType = _bulkEmailService.GetBulkEmailType(_bulkEmailTypeId);

                lblTitle.Text = "Campaign type list - " + bulkEmailType.Name;
            }
            else
            {
                lblTitle.Text = "Campaign type list";
            }
        }

        /// <summary>
        /// The add link opens the campaign type popup; when a filter is active bemtid is passed
        /// along so the popup receives the same bulk email type. Without Create permission the link
        /// is hidden instead of disabled.
        /// </summary>
        private void SetPermitedActions()
        {
            bool canAddCampaignType = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create);

            if (canAddCampaignType == true)
            {
                System.Collections.Generic.Dictionary<string, string> parameters = null;

                if (_bulkEmailTypeId > 0)
                {
                    parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("bemtid", _bulkEmailTypeId.ToString(CultureInfo.InvariantCulture));
                }

                lnkAddCampaignType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignType, parameters);
            }
            else
            {
                lnkAddCampaignType.Visible = false;
            }
        }

        /// <summary>
        /// isSorting picks between toggling the direction (header clicks) and keeping it (loads,
        /// paging, after commands). The page number is taken from the pager just before the query,
        /// so the ViewState copy always matches what was fetched. With a filter the query is
        /// limited to that bulk email type; otherwise it covers the whole current site.
        /// </summary>
        private void LoadCampaignTypes(bool isSorting)
        {
            string sortExpression = string.Empty;
            string currentSortOrder = string.Empty;

            sortExpression = this.CurrentSortExpression;

            if (isSorting == true)
            {
                currentSortOrder = this.NextSortOrder;
            }
            else
            {
                currentSortOrder = this.CurrentSortOrder;
            }

            CampaignTypeCollection campaignTypes = null;

            PageIndex = pagerCampaignType.CurrentPageNumber;

            if (_bulkEmailTypeId > 0)
            {
                campaignTypes = _bulkEmailService.GetCampaignTypesForBulkEmailType(_bulkEmailTypeId, PageSize, PageIndex, sortExpression, currentSortOrder);
            }
            else
            {
                campaignTypes = _bulkEmailService.GetCampaignTypes(this.SiteId, PageSize, PageIndex, sortExpression, currentSortOrder);
            }

            rptCampaignTypeList.DataSource = campaignTypes;
            rptCampaignTypeList.DataBind();

            // When the collection carries no total count the pager keeps whatever TotalRecords it
            // already had.
            if (campaignTypes.TotalCount.HasValue)
            {
                pagerCampaignType.TotalRecords = campaignTypes.TotalCount.Value;
            }

            // An empty page only produces an info message; the repeater is still bound and the
            // pager still rebuilt.
            if (campaignTypes.Count < 1)
            {
                NotifyHelper.SetMessage("No Campaign Types found.", "info");
            }

            pagerCampaignType.CreatePager();
        }

        /// <summary>
        /// LoadCampaignTypes also copies the pager's page number into PageIndex, so this assignment
        /// repeats that step before the reload with the current sort direction.
        /// </summary>
        protected void pagerCampaignType_PageIndexClick()
        {
            PageIndex = pagerCampaignType.CurrentPageNumber;
            LoadCampaignTypes(false);
        }
        
        /// <summary>
        /// Builds a ul of links, one per email template attached to the campaign type, for the
        /// content pane editor. The current pager page and, when filtered, the bulk email type id
        /// go into each URL; templates whose URL comes back empty are skipped. With no templates
        /// the result is an empty ul element.
        /// </summary>
        private string GetEmailTemplateHtml(int campaignTypeId)
        {
            EmailTemplateCollection emailTemplates = _bulkEmailService.GetEmailTemplatesByCampaignTypeId(campaignTypeId);
            StringWriter stringWrite = new StringWriter(CultureInfo.InvariantCulture);
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWrite);

            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "CampaignTypeTemplatePaneContent");
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);

            int? bulkEmailTypeId;

            foreach (EmailTemplate emailTemplate in emailTemplates)
            {
                // Reset every pass so the nullable stays null in the unfiltered case and is passed
                // as null to the URL builder.
                bulkEmailTypeId = null;

                if (_bulkEmailTypeId > 0)
                {
                    bulkEmailTypeId = _bulkEmailTypeId;
                }

                string editURL = Navigation.GetCampaignContentPageUrl(ContentType.CmpContentPane, campaignTypeId, campaignTypeId, bulkEmailTypeId, emailTemplate.Id, pagerCampaignType.CurrentPageNumber);

                if (String.IsNullOrEmpty(editURL) == false)
                {
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
                    // HtmlTextWriter applies queued attributes to the next RenderBeginTag, so
                    // adding these after the li has opened makes them land on the a tag, not the
                    // li.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Title, "Content Pane Editor");
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, ResolveUrl(editURL));

                    // Asked per template rather than through EditPermission; without Edit rights
                    // the link still renders but carries a disabled attribute.
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Edit) == false)
                    {
                        htmlWriter.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                    }

                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.A);
                    // The template name is HTML-encoded, so markup in names shows as text.
                    htmlWriter.WriteEncodedText(emailTemplate.TemplateName);
                    htmlWriter.RenderEndTag();

                    htmlWriter.RenderEndTag();
                }
            }

            htmlWriter.RenderEndTag();

            return stringWrite.ToString();
        }

        /// <summary>
        /// Header, footer and separator items carry no CampaignType, so the cast yields null and
        /// they are skipped. Each control is looked up by ID and filled only if the row template
        /// contains it, so removing a control from the markup is safe, except lnkEmailTemplates,
        /// which the else branch below uses without a null check.
        /// </summary>
        protected void rptCampaignTypeList_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            CampaignType campaignType = e.Item.DataItem as CampaignType;

            if (campaignType != null)
            {
                Label lblCampaignTypeId = e.Item.FindControl("lblCampaignTypeId") as Label;

                if (lblCampaignTypeId != null)
                {
                    lblCampaignTypeId.Text = campaignType.Id.ToString(CultureInfo.InvariantCulture);
                }

                Label lblCreated = e.Item.FindControl("lblCreated") as Label;

                if (lblCreated != null)
                {
                    // Dates are formatted with the invariant culture, so their display does not
                    // change with the server's regional settings.
                    lblCreated.Text = campaignType.Created.ToString(CultureInfo.InvariantCulture);
                }

                Label lblModified = e.Item.FindControl("lblModified") as Label;

                if (lblModified != null)
                {
                    lblModified.Text = campaignType.Modified.ToString(CultureInfo.InvariantCulture);
                }

                Label lblCampaignType = e.Item.FindControl("lblCampaignType") as Label;

                if (lblCampaignType != null)
                {
                    lblCampaignType.Text = campaignType.Name;
                }

                // The provider label is only filled together with the bulk email type label,
                // because both come from the same GetBulkEmailType lookup.
                Label lblBulkEmailType = e.Item.FindControl("lblBulkEmailType") as Label;

                if (lblBulkEmailType != null)
                {
                    Label lblEmailProvider = e.Item.FindControl("lblEmailProvider") as Label;
                    SetBulkEmailProviderName(campaignType, lblBulkEmailType, lblEmailProvider);
                }

                HyperLink lnkEdit = e.Item.FindControl("lnkEdit") as HyperLink;

                if (lnkEdit != null)
                {
                    InitializeCampaignTypeEditLink(campaignType, lnkEdit);
                }
                
                HyperLink lnkEmailTemplates = e.Item.FindControl("lnkEmailTemplates") as HyperLink;

                // The templates link is enabled only when the site has at least one template, the
                // control exists and the user may edit; otherwise the else branch disables it and
                // replaces its CSS class with "disabled".
                if ((EmailTemplates.Count != 0) && (lnkEmailTemplates != null) && (EditPermission == true))
                {
                    System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                    parameters.Add("cmptypeid", campaignType.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEmailTemplates.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignTypeEmailTemplates, parameters);
                }
                else
                {
                    lnkEmailTemplates.Enabled = false;
                    lnkEmailTemplates.CssClass = "disabled";
                }

                // Template HTML costs one service call per row, so it is built only for users
                // allowed to create templates.
                if (this.EditTemplate == true)
                {
                    Literal ltrEmailTemplates = e.Item.FindControl("ltrEmailTemplates") as Literal;

                    if (ltrEmailTemplates != null)
                    {
                        string templateDetails = GetEmailTemplateHtml(campaignType.Id);
                        ltrEmailTemplates.Text = templateDetails;
                    }
                }

                HyperLink lnkCampaigns = e.Item.FindControl("lnkCampaigns") as HyperLink;

                if (lnkCampaigns != null)
                {
                    InitializeCampaignLink(campaignType.Id, lnkCampaigns);
                }

                HyperLink lnkContentGroups = e.Item.FindControl("lnkContentGroups") as HyperLink;

                if (lnkContentGroups != null)
                {
                    InitializeContentGroupLink(campaignType.Id, lnkContentGroups);
                }

                CheckBox chkEnable = e.Item.FindControl("chkEnable") as CheckBox;

                if (chkEnable != null)
                {
                    chkEnable.Checked = campaignType.Enabled;
                }

                HyperLink lnkCampaignSchedule = e.Item.FindControl("lnkCampaignSchedule") as HyperLink;

                if (lnkCampaignSchedule != null)
                {
                    InitializeCampaignScheduleLink(campaignType, lnkCampaignSchedule);
                }

                LinkButton lbtnDelete = e.Item.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    InitializeCampaignTypeDeleteLink(campaignType, lbtnDelete);
                }

                LinkButton lbtnClone = e.Item.FindControl("lbtnClone") as LinkButton;

                if (lbtnClone != null)
                {
                    InitializeCampaignCloneButton(campaignType, lbtnClone);
                }

                // The summary makes at least one service call for content groups per row, plus a
                // schedule lookup when a schedule is set.
                Literal ltrlSummary = e.Item.FindControl("ltrlSummary") as Literal;

                if (ltrlSummary != null)
                {
                    ltrlSummary.Text = GetCampaignTypeSummary(campaignType);
                }
            }
        }

        /// <summary>
        /// Looks up the bulk email type for every row, even when several rows share the same type;
        /// the provider label is optional.
        /// </summary>
        private void SetBulkEmailProviderName(CampaignType campaignType, Label lblBulkEmailType, Label lblEmailProvider)
        {
            var bulkEmailType = _bulkEmailService.GetBulkEmailType(campaignType.BulkEmailTypeId);
            lblBulkEmailType.Text = bulkEmailType.Name;

            if (lblEmailProvider != null)
            {
                lblEmailProvider.Text = EnumHelper.GetEmailProviderName(bulkEmailType.EmailProvider);
            }
        }

        /// <summary>
        /// Without Edit permission the link is disabled but keeps its CSS class, unlike the edit
        /// link.
        /// </summary>
        private void InitializeCampaignLink(int campaignTypeId, HyperLink lnkCampaigns)
        {
            if (EditPermission == true)
            {
                lnkCampaigns.NavigateUrl = Navigation.GetCampaignListPageUrl(campaignTypeId, null);
            }
            else
            {
                lnkCampaigns.Enabled = false;
            }
        }

        /// <summary>
        /// The link text shows whether a schedule already exists ("Scheduled") or not ("Schedule"),
        /// whether or not the user may follow the link.
        /// </summary>
        private void InitializeCampaignScheduleLink(CampaignType campaignType, HyperLink lnkCampaignSchedule)
        {
            if (EditPermission == true)
            {
                System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("cmptypeid", campaignType.Id.ToString(CultureInfo.InvariantCulture));

                lnkCampaignSchedule.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignSchedule, parameters);
            }
            else
            {
                lnkCampaignSchedule.Enabled = false;
            }

            if (campaignType.ScheduleId.HasValue == true)
            {
                lnkCampaignSchedule.Text = "Scheduled";
            }
            else
            {
                lnkCampaignSchedule.Text = "Schedule";
            }
        }

        /// <summary>
        /// Opens the content group popup for this campaign type, keyed by cmptypeid; disabled
        /// without Edit permission.
        /// </summary>
        private void InitializeContentGroupLink(int campaignTypeId, HyperLink lnkContentGroups)
        {
            if (EditPermission == true)
            {
                System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("cmptypeid", campaignTypeId.ToString(CultureInfo.InvariantCulture));
                lnkContentGroups.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignTypeContentGroup, parameters);
            }
            else
            {
                lnkContentGroups.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the same popup as the add link, but with cmptypeid so it edits this campaign type
        /// instead of creating one.
        /// </summary>
        private void InitializeCampaignTypeEditLink(CampaignType campaignType, HyperLink lnkEdit)
        {
            if (EditPermission == true)
            {
                System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
                parameters.Add("cmptypeid", campaignType.Id.ToString(CultureInfo.InvariantCulture));

                lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CampaignType, parameters);
            }
            else
            {
                lnkEdit.Enabled = false;
                lnkEdit.CssClass += " disabled";
            }
        }

        /// <summary>
        /// Returns a details div holding a ul, then an optional content groups div. From, name and
        /// subject items appear only when non-empty; provider and scheduled items always appear,
        /// the latter holding the job text from GetScheduleDetail only when a schedule id exists
        /// and the lookup is non-empty. All values are HTML-encoded.
        /// </summary>
        private string GetCampaignTypeSummary(CampaignType campaignType)
        {
            StringWriter stringWrite = new StringWriter(CultureInfo.InvariantCulture);
            HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWrite);

            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block details_div");
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);

            if (String.IsNullOrEmpty(campaignType.FromEmail) == false)
            {
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
                // Queued attribute, applied to the span opened next rather than to the li already
                // open.
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                htmlWriter.WriteEncodedText("From Email : ");
                htmlWriter.RenderEndTag();
                htmlWriter.WriteEncodedText(campaignType.FromEmail);
                htmlWriter.RenderEndTag();
            }

            if (String.IsNullOrEmpty(campaignType.FromName) == false)
            {
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                htmlWriter.WriteEncodedText("From : ");
                htmlWriter.RenderEndTag();
                htmlWriter.WriteEncodedText(campaignType.FromName);
                htmlWriter.RenderEndTag();
            }

            if (String.IsNullOrEmpty(campaignType.EmailSubject) == false)
            {
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
                htmlWriter.WriteEncodedText("Subject : ");
                htmlWriter.RenderEndTag();
                htmlWriter.WriteEncodedText(campaignType.EmailSubject);
                htmlWriter.RenderEndTag();
            }

            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
            htmlWriter.WriteEncodedText("Email Provider : ");
            htmlWriter.RenderEndTag();
            htmlWriter.WriteEncodedText(EnumHelper.GetEmailProviderName(campaignType.EmailProvider));
            htmlWriter.RenderEndTag();

            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);
            htmlWriter.WriteEncodedText("Scheduled : ");
            htmlWriter.RenderEndTag();

            if (campaignType.ScheduleId.HasValue == true)
            {
                string jobId = _bulkEmailService.GetScheduleDetail(campaignType.ScheduleId.Value);

                if (String.IsNullOrEmpty(jobId) == false)
                {
                    htmlWriter.WriteEncodedText(jobId);
                }
            }
            
            // These three RenderEndTag calls close the scheduled li, the ul and the details div,
            // in that order.
            htmlWriter.RenderEndTag();

            htmlWriter.RenderEndTag();

            htmlWriter.RenderEndTag();

            // Open and close of the content groups block are guarded by the same Count > 0 test,
            // so tags stay balanced; with no groups the loop does nothing and only the details div
            // is returned.
            CampaignTypeContentGroupCollection campaignTypeContentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaignType.Id);

            if (campaignTypeContentGroups.Count > 0)
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block content_groups");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "contents");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
                htmlWriter.WriteEncodedText("Content Groups");
                htmlWriter.RenderEndTag();
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);
            }

            foreach (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup in campaignTypeContentGroups)
            {
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
                htmlWriter.WriteEncodedText(campaignTypeContentGroup.Name);
                htmlWriter.RenderEndTag();
            }

            if (campaignTypeContentGroups.Count > 0)
            {
                htmlWriter.RenderEndTag();
                htmlWriter.RenderEndTag();
            }

            return stringWrite.ToString();
        }

        /// <summary>
        /// CommandArgument holds the campaign type id only when the user had the matching
        /// permission at bind time; a disabled button never posts back. The entity is loaded first
        /// so its name is still available for messages and field option cleanup after deletion. A
        /// missing entity gives an error message; an unparsable argument is silently ignored.
        /// </summary>
        protected void rptCampaignTypeList_ItemCommand(object source, CommandEventArgs e)
        {
            int id = 0;

            if (Int32.TryParse(e.CommandArgument.ToString(), out id) == true)
            {
                CampaignType campaignType = _bulkEmailService.GetCampaignType(id);

                if (campaignType != null)
                {
                    if (e.CommandName == "DeleteCampaignType")
                    {
                        try
                        {
                            // The record is deleted before its field options; if this throws a
                            // DataException the option cleanup is never reached and the list is
                            // not reloaded.
                            _bulkEmailService.DeleteCampaignType(id);
                            DeleteFieldOptionForCampaignType(campaignType);
                            // The success message is set before the reload, which sets its own
                            // info message if the page comes back empty.
                            NotifyHelper.SetMessage("Campaign Type '" + campaignType.Name + "' Deleted.", "ok");
                            LoadCampaignTypes(false);
                        }
                        catch (DataException ex)
                        {
                            Log.Error(ex);
                            NotifyHelper.SetMessage("Delete failed. Campaign Type '" + campaignType.Name + "' associated to a campaign.", "error");
                        }
                    }
                    else if (e.CommandName == "CloneCampaignType")
                    {
                        try
                        {
                            // Cloning adds, for each field of the bulk email type marked
                            // CampaignTypeRelated, an enabled field option whose value is the new
                            // campaign type's name; deletion later removes options by that name.
                            FieldService fieldService = ServiceFactory.CreateService<FieldService>();
                            var newCampaignType = _bulkEmailService.CloneCampaignType(id);
                            var bulkEmailTypeFields = this._bulkEmailService.GetBulkEmailTypeFields(newCampaignType.BulkEmailTypeId);

                            foreach (var bulkEmailTypeField in bulkEmailTypeFields)
                            {
                                if (bulkEmailTypeField.CampaignTypeRelated == true)
                                {
                                    FieldOption fieldOption = new FieldOption();
                                    fieldOption.FieldId = bulkEmailTypeField.FieldId;
                                    fieldOption.FieldOptionValue = newCampaignType.Name;
                                    fieldOption.Enabled = true;
                                    fieldService.SaveFieldOption(fieldOption);
                                }
                            }
                            
                            // Reloaded with the current direction so the clone appears in the list
                            // under the existing sort and page.
                            LoadCampaignTypes(false);

                            NotifyHelper.SetMessage("Campaign '" + campaignType.Name + "' cloned as '" + newCampaignType.Name + "'.", "ok");
                        }
                        catch (DataException ex)
                        {
                            Log.Error(ex);
                            NotifyHelper.SetMessage("Campaign '" + campaignType.Name + "' clone failed", "error");
                        }
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Invalid campaign type.", "error");
                }
            }
        }

        /// <summary>
        /// Removes, for each campaign-type-related field of the bulk email type, the first option
        /// whose value equals the campaign type name. The break ends the search in that field
        /// whether or not the delete succeeded, so duplicate names leave later matches in place. A
        /// failed delete is logged and reported, then the next field is processed.
        /// </summary>
        private void DeleteFieldOptionForCampaignType(CampaignType campaignType)
        {
            FieldService fieldService = ServiceFactory.CreateService<FieldService>();
            var bulkEmailTypeFields = this._bulkEmailService.GetBulkEmailTypeFields(campaignType.BulkEmailTypeId);

            foreach (var bulkEmailTypeField in bulkEmailTypeFields)
            {
                if (bulkEmailTypeField.CampaignTypeRelated == true)
                {
                    var fieldOptions = fieldService.GetFieldOptions(bulkEmailTypeField.FieldId);

                    foreach (var fieldOption in fieldOptions)
                    {
                        if (fieldOption.FieldOptionValue == campaignType.Name)
                        {
                            try
                            {
                                fieldService.DeleteFieldOption(fieldOption.Id);
                            }
                            catch (DataException ex)
                            {
                                Log.Error(ex);
                                NotifyHelper.SetMessage("The user field option associated to Campaign Type '" + campaignType.Name + "' could not be deleted since it's in use.", "ok");
                            }

                            break;
                        }
                    }                     
                }
            }

        }

        /// <summary>
        /// Each header handler stores its column and reloads with isSorting true, which toggles the
        /// one shared direction; switching from name ascending to id therefore gives id descending.
        /// </summary>
        protected void lbtnId_Click(object sender, EventArgs e)
        {
            CurrentSortExpression = "id";
            LoadCampaignTypes(true);
        }

        protected void lbtnCampaignType_Click(object sender, EventArgs e)
        {
            CurrentSortExpression = "name";
            LoadCampaignTypes(true);
        }

        /// <summary>
        /// When a bulk email type filter is active this click changes nothing, and the list stays
        /// as OnLoad loaded it.
        /// </summary>
        protected void lbtnEmailTemplate_Click(object sender, EventArgs e)
        {
            if (_bulkEmailTypeId == 0)
            {
                CurrentSortExpression = "template";
                LoadCampaignTypes(true);
            }
        }
        
        /// <summary>
        /// Same toggle as the other headers; "created" is also the default column, so the first
        /// click here keeps descending order.
        /// </summary>
        protected void lbtnCreated_Click(object sender, EventArgs e)
        {
            CurrentSortExpression = "created";
            LoadCampaignTypes(true);
        }

        /// <summary>
        /// Sorts by modification date with the toggled direction.
        /// </summary>
        protected void lbtnModified_Click(object sender, EventArgs e)
        {
            CurrentSortExpression = "modified";
            LoadCampaignTypes(true);
        }
    }
}
