/*
 * A dialog that lists the click-through actions for one piece of content, chosen by the "ctid"
 * (content type) and "cid" (content id) query values, and stores one URL per action. On the first
 * request it fetches the actions for the current site from the lead service and binds them to the
 * grid. gvClickthrough_RowDataBound then fills each row's title, hidden action id and any URL
 * already stored. OnSave walks the posted rows, turns each one into an ActionUrl and saves it,
 * then reports success if at least one row was saved.
 */
namespace EvlaRix.ModuleAdmin.Product
{
    using System;
    using System.Globalization;
    using System.Web.UI.WebControls;

    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;

    public class AddEditClickthrough : DialogBase
    {
        /// <summary>
        /// The same service instance loads the grid's data and saves each row.
        /// </summary>
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Set during row binding when any action already has a stored URL, which switches Title to
        /// the edit wording; it is not kept in ViewState, so it only holds for the request that
        /// bound the grid.
        /// </summary>
        private bool _editClickthrough;

        protected System.Web.UI.WebControls.GridView gvClickthrough;

        public override string Title
        {
            get
            {
                if (_editClickthrough)
                {
                    return "Edit Click Through Url";
                }
                return "Add Click Through Url";
            }
        }

        /// <summary>
        /// Null when "ctid" is missing or not numeric, for example "ctid=abc". Every caller reads
        /// .Value, so a valid ctid is a precondition; a null here would throw
        /// InvalidOperationException.
        /// </summary>
        private ContentType? ContentType
        {
            get
            {
                ContentType? result = null;
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
                {
                    var value = 0;
                    if (int.TryParse(Request.QueryString["ctid"], out value))
                    {
                        result = (ContentType)value;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Falls back to 0 when "cid" is missing or does not parse as an int.
        /// </summary>
        private int ContentId
        {
            get
            {
                var contentId = Request.QueryString["cid"];
                var result = 0;
                var value = 0;
                if (!string.IsNullOrEmpty(contentId) && int.TryParse(contentId, out value))
                {
                    result = value;
                }

                return result;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binding only on the first request lets the grid's rows come back from view state on
            // postback, so the values the user typed reach SaveActionUrl instead of being
            // overwritten by a rebind.
            if (!this.Page.IsPostBack)
            {
                LoadProductClickthroughTypes();
            }
        }

        private void LoadProductClickthroughTypes()
        {
            // Each item is one action for this site and content, together with any URLs already
            // stored for it.
            ContentActionUrlInformationCollection urls = _leadService.GetContentActionUrlInformationList(AdminContext.Current.Site.Id, this.ContentType.Value, ContentId);
            gvClickthrough.DataSource = urls;
            gvClickthrough.DataBind();
        }

        public override void OnSave()
        {
            // Nothing is reported when the grid has no data rows, because SaveActionUrl then
            // returns false.
            if (SaveActionUrl())
            {
                OnDialogEvent(this, DialogEventResult.Ok, "Model Click Through saved.", true);
            }
        }

        private bool SaveActionUrl()
        {
            bool result = false;
            // Every data row produces one SaveActionUrl call, even when its URL box is left empty.
            foreach (GridViewRow row in gvClickthrough.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    ActionUrl actionUrl = new ActionUrl();

                    HiddenField hdnActionId = row.FindControl("hdnActionId") as HiddenField;
                    // An empty hidden value leaves ActionId at its default.
                    if (!string.IsNullOrEmpty(hdnActionId.Value))
                    {
                        actionUrl.ActionId = int.Parse(hdnActionId.Value, CultureInfo.InvariantCulture);
                    }

                    HiddenField hdnActionUrlId = row.FindControl("hdnActionUrlId") as HiddenField;
                    // Rows with no stored URL have an empty hidden id, so Id keeps its default;
                    // rows that had a URL carry its Id back into the save.
                    if (!string.IsNullOrEmpty(hdnActionUrlId.Value))
                    {
                        actionUrl.Id = int.Parse(hdnActionUrlId.Value, CultureInfo.InvariantCulture);
                    }

                    TextBox txtActionUrl = row.FindControl("txtActionUrl") as TextBox;
                    // The URL is trimmed and may be an empty string.
                    actionUrl.Url = txtActionUrl.Text.Trim();
                    actionUrl.ContentTypeId = (int)this.ContentType.Value;
                    actionUrl.ContentId = this.ContentId;

                    CheckBox chkNewWindow = row.FindControl("chkNewWindow") as CheckBox;
                    // The checkbox is optional in the row template; when it is missing, NewWindow
                    // keeps its default.
                    if (chkNewWindow != null)
                    {
                        actionUrl.NewWindow = chkNewWindow.Checked;
                    }

                    _leadService.SaveActionUrl(actionUrl);
                    // Becomes true as soon as any one data row has been saved.
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Copies each bound item into its row's controls, setting the hidden ids that
        /// SaveActionUrl later reads back on postback.
        /// </summary>
        protected void gvClickthrough_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var result = (ContentActionUrlInformation)e.Row.DataItem;
                if (result != null)
                {
                    Literal ltlActionTitle = (Literal)e.Row.FindControl("ltlActionTitle");
                    if (ltlActionTitle != null)
                    {
                        ltlActionTitle.Text = result.Action.Title;
                    }

                    HiddenField hdnActionId = e.Row.FindControl("hdnActionId") as HiddenField;
                    // Always written so the save can link the row back to its action, even when no
                    // URL is stored yet.
                    hdnActionId.Value = result.Action.Id.ToString(CultureInfo.InvariantCulture);

                    // Only the first stored URL is used. If an action has two URLs, only item [0]
                    // is shown, and only its Id is sent back in the save.
                    if (result.ActionUrlInformationList != null && result.ActionUrlInformationList.Count > 0)
                    {
                        TextBox txtActionUrl = (TextBox)e.Row.FindControl("txtActionUrl");
                        if (txtActionUrl != null)
                        {
                            txtActionUrl.Text = result.ActionUrlInformationList[0].ActionUrl.Url;
                            // Any single row with a stored URL is enough to make the dialog title
                            // read "Edit".
                            _editClickthrough = true;
                        }

                        CheckBox chkNewWindow = e.Row.FindControl("chkNewWindow") as CheckBox;
                        if (chkNewWindow != null)
                        {
                            chkNewWindow.Checked = result.ActionUrlInformationList[0].ActionUrl.NewWindow;
                        }

                        HiddenField hdnActionUrlId = e.Row.FindControl("hdnActionUrlId") as HiddenField;
                        // This id makes the later save update the existing URL instead of leaving
                        // Id unset.
                        hdnActionUrlId.Value = result.ActionUrlInformationList[0].ActionUrl.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}
