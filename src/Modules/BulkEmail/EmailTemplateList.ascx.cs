/*
 * Shows the current admin site's email templates in a sortable grid, with per-row edit, panes,
 * view, delete and clone actions gated by BulkEmail permissions. OnLoad rebinds the grid on every
 * request, postbacks included, using the sort column and direction kept in ViewState. The Sorting
 * handler stores the clicked column and rebinds in sorting mode, which flips the stored direction.
 * RowDataBound writes each template id into links and command arguments. RowCommand parses that id
 * back, checks authorization again, calls the bulk email service and rebinds. The edit permission
 * is looked up once per page instance and cached in a nullable field.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    /// <summary>
    /// This Module is used to list Email Templates 
    /// </summary>
    public class EmailTemplateList : PageBase
    {
        /// <summary>
        /// Sort By Key
        /// </summary>
        private const string SortByKey = "SortBy";
        
        /// <summary>
        /// Sort Expression
        /// </summary>
        private const string SortExpressionKey = "SortExpression";
        
        /// <summary>
        /// Ascending order
        /// </summary>
        private const string AscendingSortOrderKey = "asc";
        
        /// <summary>
        /// Descending order
        /// </summary>
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// Reference to the BulkEmailService
        /// </summary>
        private readonly BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Holds Edit permission status.
        /// </summary>
        private bool? _hasEditPermission = null;

        /// <summary>
        /// Link to add a template.
        /// </summary>
        protected HyperLink lnkAddTemplate;

        /// <summary>
        /// Grid of the email templates.
        /// </summary>
        protected GridView gvEmailTemplate;

        /// <summary>
        /// Gets the Current sort order
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                // When nothing is stored yet the order reads as ascending. This getter never
                // writes ViewState, so it can be read on any load without changing the direction.
                if (this.ViewState[SortByKey] == null)
                {
                    return AscendingSortOrderKey;
                }
                else
                {
                    return this.ViewState[SortByKey].ToString();
                }
            }
        }

        /// <summary>
        /// Gets the Next Sorting Order.
        /// </summary>
        private string NextSortOrder
        {
            // This getter changes state: each read flips the stored direction and returns the new
            // one. It is read only on a sort click, so direction toggles on every click whatever
            // column is clicked. Example: the first click on any column gives desc, and a later
            // click on a different column gives asc.
            get
            {
                if (this.ViewState[SortByKey] == null)
                {
                    // No stored order means the grid was showing the default ascending order, so
                    // the first sort click goes to descending and saves it.
                    this.ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                else
                {
                    string currentSortOrder = (string)this.ViewState[SortByKey];
                    if (currentSortOrder == AscendingSortOrderKey)
                    {
                        this.ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if (currentSortOrder == DescendingSortOrderKey)
                    {
                        this.ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }
                    else
                    {
                        // A stored value that is neither "asc" nor "desc" gives ascending here,
                        // and the stored value is left as it is.
                        return AscendingSortOrderKey;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Current Sort Expression
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (this.ViewState[SortExpressionKey] == null)
                {
                    // Until a column header is clicked, templates are sorted by "id".
                    return "id";
                }
                else
                {
                    return (string)this.ViewState[SortExpressionKey];
                }
            }

            set
            {
                // Stores the grid's SortExpression as given. It is passed straight to the service
                // as the sort column.
                this.ViewState[SortExpressionKey] = value;
            }
        }

        /// <summary>
        /// Obtains edit permission status
        /// </summary>
        private bool EditPermission
        {
            get
            {
                // The authorization check runs at most once per page instance. Every later row
                // reuses the cached answer for its edit and panes links.
                if (!this._hasEditPermission.HasValue)
                {
                    this._hasEditPermission = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Edit);
                }

                return this._hasEditPermission.Value;
            }
        }

        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            // Together with Operation, this tells the PageBase base class that the page belongs to
            // BulkEmail listing.
            get { return AdminSubsystem.BulkEmail; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        protected override  AdminOperation Operation
        {
            get { return AdminOperation.List; }
        }

        /// <summary>
        /// Page load action.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // False keeps the stored direction, so a plain load or postback shows the same order
            // as the last render. Sort clicks and row commands then rebind a second time with
            // their updated state.
            this.LoadEmailTemplateList(false);
            this.SetPermitedActions();
        }

        /// <summary>
        /// Set the permitted actions based on the person's permissions.
        /// </summary>
        private void SetPermitedActions()
        {
            // Without Create permission the add link is hidden entirely, while row actions further
            // down are only disabled.
            if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create))
            {
                this.lnkAddTemplate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EmailTemplate);
            }
            else
            {     
                this.lnkAddTemplate.Visible = false;
            }
        }

        /// <summary>
        /// EmailTemplate Datasource.
        /// </summary>
        /// <param name="isSorting">Parameter to identify its sorting.</param>
        private void LoadEmailTemplateList(bool isSorting)
        {
            string sortExpression = string.Empty;
            string sortOrder = string.Empty;

            // The column always comes from ViewState. The Sorting handler sets it before calling
            // here.
            sortExpression = this.CurrentSortExpression;

            // Only the Sorting handler passes true. Toggling on any other load would reverse the
            // order on every postback.
            if (isSorting)
            {
                sortOrder = this.NextSortOrder;
            }
            else
            {
                sortOrder = this.CurrentSortOrder;
            }

            // Templates are limited to the site of the current admin context. Sorting is done by
            // the service, not by the grid.
            EmailTemplateCollection collection = this._bulkEmailService.GetEmailTemplatesWithSorting(AdminContext.Current.Site.Id, sortExpression, sortOrder);
            this.gvEmailTemplate.DataSource = collection;
            this.gvEmailTemplate.DataBind();
        }

        /// <summary>
        /// GridView traversal.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmailTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Identifying data row
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Header, footer and pager rows are excluded above. A data row's item is cast
                // directly to EmailTemplate.
                EmailTemplate emailTemplate = (EmailTemplate)e.Row.DataItem;

                if (emailTemplate != null)
                {
                    // Identifying Literal row.
                    Literal literal = e.Row.FindControl("ltlId") as Literal;
                    if (literal != null)
                    {
                        literal.Text = emailTemplate.Id.ToString(CultureInfo.InvariantCulture);
                    }
                   
                    literal = e.Row.FindControl("ltlTemplateName") as Literal;
                    if (literal != null)
                    {
                        literal.Text = emailTemplate.TemplateName;
                    }

                    literal = e.Row.FindControl("ltlCreated") as Literal;
                    if (literal != null)
                    {
                        // Created and Modified use invariant-culture formatting, so the text does
                        // not change with the server's culture.
                        literal.Text = emailTemplate.Created.ToString(CultureInfo.InvariantCulture);
                    }

                    literal = e.Row.FindControl("ltlModified") as Literal;
                    if (literal != null)
                    {
                        literal.Text = emailTemplate.Modified.ToString(CultureInfo.InvariantCulture);
                    }
                  
                    // Identifying checkbox
                    CheckBox checkBox = e.Row.FindControl("chkEnabled") as CheckBox;
                    if (checkBox != null)
                    {
                        checkBox.Checked = emailTemplate.Enabled;
                    }

                    // Identifying link button row.
                    HyperLink hyperLink = e.Row.FindControl("lnkEdit") as HyperLink;
                    if (hyperLink != null)
                    {
                        // Without edit permission the link stays visible but is disabled and gets
                        // the disabled CSS class appended.
                        if (EditPermission)
                        {
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            // The popup reads the template id from the "eti" parameter. The panes
                            // link below uses the same parameter.
                            parameters.Add("eti", emailTemplate.Id.ToString(CultureInfo.InvariantCulture));
                            hyperLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EmailTemplate, parameters);
                        }
                        else
                        {
                            hyperLink.Enabled = false;
                            hyperLink.CssClass += " disabled";
                        }
                    }

                    LinkButton linkButton = e.Row.FindControl("lbtnView") as LinkButton;
                    if (linkButton != null)
                    {
                        // The view button gets its id whatever the permissions. RowCommand handles
                        // "templateView" with no authorization check.
                        linkButton.CommandArgument = emailTemplate.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    hyperLink = e.Row.FindControl("lnkPanes") as HyperLink;
                    if (hyperLink != null)
                    {
                        if (EditPermission)
                        {
                            Dictionary<string, string> parameters = new Dictionary<string, string>();
                            parameters.Add("eti", emailTemplate.Id.ToString(CultureInfo.InvariantCulture));
                            hyperLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EmailTemplatePane, parameters);
                        }
                        else
                        {
                            hyperLink.Enabled = false;
                            // In this branch the CSS class is replaced with "disabled", where the
                            // other disabled controls append to the existing class.
                            hyperLink.CssClass = "disabled";
                        }
                    }

                    // Identifying Linkbutton row
                    linkButton = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (linkButton != null)
                    {
                        // Delete permission is checked per row here, not cached like the edit
                        // permission.
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                        {
                            string deleteScript = "return confirm('Are you sure to delete {0}?');";
                            // The template name is escaped for a JavaScript string, so a name such
                            // as O'Brien becomes O\'Brien and cannot close the single-quoted
                            // argument. If the user cancels the confirm, the handler returns false
                            // and no postback happens.
                            string strDeleteScript = string.Format(CultureInfo.InvariantCulture, deleteScript, HttpUtility.JavaScriptStringEncode(emailTemplate.TemplateName));
                            linkButton.Attributes.Add("onclick", strDeleteScript);
                            linkButton.CommandArgument = emailTemplate.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            linkButton.Enabled = false;
                            linkButton.CssClass += " disabled";
                        }
                    }

                    linkButton = e.Row.FindControl("lbtnClone") as LinkButton;
                    if (linkButton != null)
                    {
                        // Cloning creates a template, so it needs Create permission rather than
                        // Edit.
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create))
                        {
                            string deleteScript = "return confirm('Are you sure to clone {0}?');";
                            string strDeleteScript = string.Format(CultureInfo.InvariantCulture, deleteScript, HttpUtility.JavaScriptStringEncode(emailTemplate.TemplateName));
                            linkButton.Attributes.Add("onclick", strDeleteScript);
                            linkButton.CommandArgument = emailTemplate.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            linkButton.Enabled = false;
                            linkButton.CssClass += " disabled";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete and Clone the Email Templates.
        /// </summary>
        /// <param name="sender">are the Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvEmailTemplate_RowCommand(object sender, CommandEventArgs e)
        {
            // Authorization is checked again on the server, because a disabled button only changes
            // how it renders. A command that fails its permission check matches no branch and does
            // nothing.
            if (e.CommandName == "DeleteTemplate" && AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
            {
                int templateId = 0;

                // A command argument that is not an integer is ignored silently.
                if (int.TryParse(e.CommandArgument.ToString(), out templateId))
                {
                    // The template is fetched before deletion so its name is still available for
                    // the confirmation message after the row is gone.
                    EmailTemplate emailTemplate = _bulkEmailService.GetEmailTemplate(templateId);

                    try
                    {
                        // The template and its panes are removed together. A DataException is
                        // reported as the template being in use.
                        _bulkEmailService.DeleteEmailTemplateAndPane(templateId);
                        NotifyHelper.SetMessage("Email template '" + emailTemplate.TemplateName + "' Deleted.", "ok");
                        // The grid is rebound with the current direction, so deleting a row leaves
                        // the sort order unchanged.
                        this.LoadEmailTemplateList(false);
                    }
                    catch (DataException exception)
                    {
                        VerticalPlatform.Core.Log.Error(exception);
                        NotifyHelper.SetMessage("Delete failed. Email Template is in use.", "error");
                    }
                }
            }
            else if (e.CommandName == "CloneTemplate" && AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Create))
            {
                int templateId = 0;

                if (int.TryParse(e.CommandArgument.ToString(), out templateId))
                {
                    try
                    {
                        // The source is read first so the message can show both the source name
                        // and the name the service gave the copy.
                        EmailTemplate fromEmailTemplate = _bulkEmailService.GetEmailTemplate(templateId);
                        // The service builds the copy from the id alone and returns the new
                        // template, whose name goes into the message.
                        EmailTemplate toEmailTemplate = _bulkEmailService.CloneEmailTemplate(templateId);

                        this.LoadEmailTemplateList(false);
                        NotifyHelper.SetMessage("Email Template '" + fromEmailTemplate.TemplateName + "' cloned as '" + toEmailTemplate.TemplateName + "'.", "ok");
                    }
                    catch (DataException exception)
                    {
                        VerticalPlatform.Core.Log.Error(exception);
                        NotifyHelper.SetMessage("Email Template clone failed", "error");
                    }
                }
            }
            else if (e.CommandName == "templateView")
            {
                int templateId = 0;
                // Only a parsed integer is written into the script, so the command argument's raw
                // text never reaches the browser.
                if (int.TryParse(e.CommandArgument.ToString(), out templateId))
                {
                    var viewKey = "View";
                    // Registering under the fixed key "View" means at most one view script runs
                    // per response.
                    if (!this.ClientScript.IsStartupScriptRegistered(viewKey))
                    {
                        // The client-side viewer gets the template id and the name of the query
                        // parameter that carries it.
                        string startUpScript = "VP.EmailTemplate.View('" + templateId.ToString(CultureInfo.InvariantCulture) + "','eti');";
                        this.ClientScript.RegisterStartupScript(typeof(string), viewKey, startUpScript, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sorting
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        protected void gvEmailTemplate_Sorting(object sender, GridViewSortEventArgs e)
        {
            // The clicked column must be stored first, because LoadEmailTemplateList reads it back
            // from ViewState.
            this.CurrentSortExpression = e.SortExpression;
            // Passing true makes the load read NextSortOrder, which flips and saves the direction.
            this.LoadEmailTemplateList(true);
        }
    }
}
