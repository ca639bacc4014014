/*
 * An admin page that lists form fields in a grid for one of several field categories: user
 * registration fields, review form fields, or lead-type fields for the site or for a content item.
 * Query string values set the field category and content type in OnInit. On the first request it
 * also fills the lead type drop-down and binds the grid. On every request OnLoad points the
 * designer links and title at the selected lead type, and OnPreRender emits a startup script that
 * passes IDs and the form service URL to client script. Grid commands toggle or delete a field and
 * then rebind, as do a lead type change and the hidden button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using System.Globalization;
namespace EvlaRix.Platform
{
    public class Field : PageBase
    {
        /// <summary>
        /// Content type of the item that owns the fields. It is Site when fctid is supplied, and
        /// ctid overrides it; with neither it keeps the enum's default value.
        /// </summary>
        private ContentType _contentType;
        /// <summary>
        /// Category of fields being listed; it defaults to LeadType when fctid is absent and drives
        /// every switch on this page.
        /// </summary>
        private ContentType _fieldContentType;
        /// <summary>
        /// Cache of all predefined fields, filled on first use by GetPredefinedField so that rows
        /// bound in the same request share one service call.
        /// </summary>
        private PredefinedFieldCollection _predefinedFields;
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();
        protected ScriptManagerProxy ScriptManagerProxy1;
        protected Label lblTitle;
        protected Literal ltlLeadType;
        protected DropDownList ddlLeadType;
        protected GridView gvField;
        protected Button btnHidden;
        protected HyperLink lnkDesign;
        protected HyperLink lnkDesignForLoggedInUser;
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.LeadFields;
            }
        }
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }
        /// <summary>
        /// On init
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Runs on postbacks too, because OnLoad, OnPreRender and the event handlers all read
            // the two content type fields.
            PopulatePropertiesFromQueryString();
            if (!Page.IsPostBack)
            {
                Page.Title = "Add New Fields";
                // Must run before LoadFields, because the Site and lead type branches there parse
                // ddlLeadType.SelectedValue, which only has a value once the list is bound.
                this.ShowHideControlsForContentType(this._fieldContentType);
                LoadFields();
            }
        }

        /// <summary>
        /// Populate page properties from query string.
        /// </summary>
        private void PopulatePropertiesFromQueryString()
        {
            string fieldContentTypeId = Request.QueryString["fctid"];
            if (!string.IsNullOrEmpty(fieldContentTypeId))
            {
                // int.Parse throws on non-numeric text, and the cast does not check that the
                // number is a defined ContentType.
                this._fieldContentType = (ContentType)int.Parse(fieldContentTypeId, CultureInfo.InvariantCulture);
                this._contentType = ContentType.Site;
            }
            else
            {
                this._fieldContentType = ContentType.LeadType;
            }

            // Applied after the fctid branch so that ctid replaces the Site value set there.
            string contentTypeId = Request.QueryString["ctid"];
            if (!string.IsNullOrEmpty(contentTypeId))
            {
                this._contentType = (ContentType)int.Parse(contentTypeId, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        ///  Show or hide controls for specific content type.
        /// </summary>
        /// <param name="contentType"></param>
        private void ShowHideControlsForContentType(ContentType contentType)
        {
            switch (contentType)
            {
                case ContentType.RegistrationPageFields:
                case ContentType.ReviewPageFields:
                    this.ltlLeadType.Visible = false;
                    this.ddlLeadType.Visible = false;
                    break;

                case ContentType.Site:
                case ContentType.LeadType:
                    // Loads the current site's lead types; when there are none, the list stays
                    // unbound.
                    ActionCollection leadTypes = this._leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.LeadType);
                    if (leadTypes.Count > 0)
                    {
                        this.ddlLeadType.DataTextField = "Title";
                        this.ddlLeadType.DataValueField = "Id";
                        this.ddlLeadType.DataSource = leadTypes;
                        this.ddlLeadType.DataBind();

                        string leadTypeId = Request.QueryString["ltid"];
                        // Preselects the lead type named by ltid so the page opens on the caller's
                        // lead type.
                        this.ddlLeadType.SelectedValue = leadTypeId;                        
                    }

                    break;
            }
        }
        /// <summary>
        /// Set navigation URLs for specific content type,
        /// </summary>
        /// <param name="contentType"></param>
        private void SetNavigationUrlsForContentType(ContentType contentType)
        {
            // Called from OnLoad on every request, after posted values are restored, so links and
            // title follow the lead type currently chosen. The default branch covers Site,
            // LeadType and any other value.
            switch (contentType)
            {
                case ContentType.RegistrationPageFields:
                    this.lnkDesign.Text = "Design Registration Form";
                    this.lnkDesign.NavigateUrl = Navigation.GetUserRegistrationFormDesignerUrl();
                    this.lblTitle.Text = "User Fields";

                    // Remove design for logged in user.
                    lnkDesignForLoggedInUser.Visible = false;
                    break;

                case ContentType.ReviewPageFields:
                    this.lnkDesign.Visible = false; // No design
                    this.lnkDesignForLoggedInUser.Visible = false;
                    this.lblTitle.Text = "Review Form Fields";
                    break;

                default:
                    // Zero is passed to the designer URL when cid or ctid is missing.
                    int contentTypeId = 0;
                    int contentId = 0;
                    if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                    {
                        contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                    }
                    if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
                    {
                        contentTypeId = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                    }

                    // Both designer links use the same content and lead type and differ only in
                    // the final flag: false here, true for the logged-in-user design.
                    this.lnkDesign.NavigateUrl = Navigation.GetLeadFormDesignerPageUrl((ContentType)contentTypeId, contentId, int.Parse(this.ddlLeadType.SelectedValue, CultureInfo.InvariantCulture), false);
                    this.lnkDesign.ToolTip = "Design lead form.";

                    this.lnkDesignForLoggedInUser.NavigateUrl = Navigation.GetLeadFormDesignerPageUrl((ContentType)contentTypeId, contentId, int.Parse(this.ddlLeadType.SelectedValue, CultureInfo.InvariantCulture), true);
                    this.lnkDesignForLoggedInUser.ToolTip = "Design lead form for logged in user";

                    // For example, a selected lead type titled "Quote" gives "Lead Fields (Lead
                    // Type : Quote)".
                    this.lblTitle.Text = "Lead Fields (Lead Type : " + this.ddlLeadType.SelectedItem.Text + ")";
                    break;
            }
        }
        /// <summary>
        /// On load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.SetNavigationUrlsForContentType(this._fieldContentType);
        }
        /// <summary>
        /// On pre-render
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!this.Page.ClientScript.IsStartupScriptRegistered("SetClientIds"))
            {

                string leadTypeId = string.Empty;

                int contentId = 0;
                // For site-level fields the content is the current site itself; otherwise cid is
                // required and parsed here.
                if (this._contentType == ContentType.Site)
                {
                    contentId = AdminContext.Current.Site.Id;
                }
                else
                {
                    contentId = int.Parse(this.Request.QueryString["cid"], CultureInfo.InvariantCulture);
                }
                // For registration fields the lead type stays empty. For review fields the list
                // was hidden and never bound, so its SelectedValue is also empty.
                if (this._fieldContentType != ContentType.RegistrationPageFields)
                {
                    leadTypeId = ddlLeadType.SelectedValue;

                }
                // Lead type, site ID, service URL and field category are written as quoted
                // strings, while ContentId and ContentTypeId are bare numbers. For example, site
                // 12 with a Site content type gives ContentId = 12. Only numbers and the resolved
                // URL are concatenated into the script.
                string script = "<script>VP.Forms.Field.SelectedLeadTypeId = '" + leadTypeId + "';VP.Forms.Field.SiteId = '" + AdminContext.Current.Site.Id.ToString() + "';VP.Forms.Field.ContentId = " + contentId.ToString() + ";VP.Forms.Field.ContentTypeId = " + ((int)_contentType).ToString() + ";VP.Forms.Field.WebServiceUrl = '" + Page.ResolveUrl("~/Services/FormService.asmx") + "';VP.Forms.Field.FieldContentType = '" + ((int)this._fieldContentType).ToString() + "';</script>";
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "VP.Forms.Field.SetClientIds", script);
            }
        }

        /// <summary>
        /// Load Fields
        /// </summary>
        private void LoadFields()
        {
            // Stays null only if the chosen service call returns null; the grid is then left with
            // its previous rows.
            FieldCollection fields = null;
            switch (this._fieldContentType)
            {
                case ContentType.RegistrationPageFields:
                    fields = this._fieldService.GetUserFields(AdminContext.Current.Site.Id, FieldType.All);
                    break;

                // Site-level lead fields come from the current site and the selected lead type.
                case ContentType.Site:
                    fields = this._fieldService.GetSiteLeadTypeFields(AdminContext.Current.Site.Id, int.Parse(ddlLeadType.SelectedValue, CultureInfo.InvariantCulture), FieldType.All);
                    break;

                case ContentType.ReviewPageFields:
                    fields = this._fieldService.RetrieveFields(AdminContext.Current.Site.Id, ContentType.ReviewPageFields);
                    break;

                default:
                    // Content-level lead fields need cid, and they pass the numeric content type
                    // together with the selected lead type.
                    int contentId = int.Parse(this.Request.QueryString["cid"], CultureInfo.InvariantCulture);
                    fields = this._fieldService.GetContentLeadTypeFields((int)this._contentType, contentId, int.Parse(ddlLeadType.SelectedValue, CultureInfo.InvariantCulture), FieldType.All);
                    break;
            }

            if (fields != null)
            {
                gvField.DataSource = fields;
                gvField.DataBind();
            }
        }

        protected void gvField_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped; only data rows carry a Field entity.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.Field row = (VerticalPlatform.Core.Data.Entities.Field)e.Row.DataItem;
                //set id
                Literal ltlFieldId = (Literal)e.Row.FindControl("ltlFieldId");
                ltlFieldId.Text = row.Id.ToString(CultureInfo.InvariantCulture);

                // set enable image and hidden symbol
                Image imgEnable = (Image)e.Row.FindControl("imgEnable");
                LinkButton lbtnEnable = (LinkButton)e.Row.FindControl("lbtnEnable");
                // The image shows the current state, and its tooltip names the action a click will
                // take.
                if (row.Enabled)
                {
                    imgEnable.ImageUrl = "~/Images/Enabled.gif";
                    imgEnable.ToolTip = "Disable Field";
                }
                else
                {
                    imgEnable.ImageUrl = "~/Images/Disabled.gif";
                    imgEnable.ToolTip = "Enable Field";
                }
                // The invariant-culture ID is parsed back by gvField_RowCommand.
                lbtnEnable.CommandArgument = row.Id.ToString(CultureInfo.InvariantCulture);

                // Set field type
                Literal ltlFieldType = (Literal)e.Row.FindControl("ltlFieldType");
                ltlFieldType.Text = row.FieldType.ToString();

                // Shows the raw action ID, not a lead type title.
                if (row.ActionId != null)
                {
                    Literal ltlLeadType = (Literal)e.Row.FindControl("ltlLeadType");
                    ltlLeadType.Text = row.ActionId.ToString();
                }

                if (row.PredefinedFieldId != null)
                {
                    Literal ltlPredefinedField = (Literal)e.Row.FindControl("ltlPredefinedField");
                    // The nullable ID is converted to int and resolved to the predefined field's
                    // text through the cached list.
                    ltlPredefinedField.Text = GetPredefinedField(Convert.ToInt32(row.PredefinedFieldId, CultureInfo.InvariantCulture));
                }

                Literal ltlFieldText = (Literal)e.Row.FindControl("ltlFieldText");
                // User-entered texts are HTML-encoded before they go into Literal controls, which
                // do not encode by default.
                ltlFieldText.Text = Server.HtmlEncode(row.FieldText);

                Literal ltlFieldTextAbbreviation = (Literal)e.Row.FindControl("ltlFieldTextAbbreviation");
                ltlFieldTextAbbreviation.Text = Server.HtmlEncode(row.FieldTextAbbreviation);

                Literal ltlFieldDescription = (Literal)e.Row.FindControl("ltlFieldDescription");
                ltlFieldDescription.Text = Server.HtmlEncode(row.FieldDescription);

                CheckBox chkEnabled = (CheckBox)e.Row.FindControl("chkEnabled");
                chkEnabled.Checked = row.Enabled;
                // Display only; enabling is toggled through lbtnEnable instead.
                chkEnabled.Enabled = false;

                // Uses as-casts with null checks so that templates without edit or delete controls
                // still bind.
                Literal ltlEdit = e.Row.FindControl("ltlEdit") as Literal;
                if (ltlEdit != null)
                {
                    // Editing happens on the client through VP.Forms.Field.Edit with the row's
                    // field ID, without a server postback.
                    ltlEdit.Text = "<a class='grid_icon_link edit' title='Edit' href='#' onclick='VP.Forms.Field.Edit(\"" + row.Id.ToString() + "\")' >Edit</a>";
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // If the browser confirm returns false, the delete postback is cancelled.
                    lbtnDelete.Attributes.Add("onclick", "return confirm('Are you sure to delete this field')");
                    lbtnDelete.CommandArgument = row.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Get predefine field by id.
        /// </summary>
        /// <param name="predefinedFieldId"></param>
        /// <returns></returns>
        private string GetPredefinedField(int predefinedFieldId)
        {
            // Loaded once per page instance, so a grid with many predefined-field rows calls the
            // service only once.
            if (_predefinedFields == null)
            {
                _predefinedFields = this._fieldService.GetAllPredefinedFields();
            }

            IEnumerable<string> query = from item in _predefinedFields
                                        where item.Id == predefinedFieldId
                                        select item.FieldText;

            // Returns the first matching field text, or an empty string when the ID is unknown.
            // For example, ID 5 absent from the list gives "".
            if (query.Count() > 0)
            {
                return query.ElementAt(0);
            }

            return string.Empty;
        }

        protected void gvField_RowCommand(object sender, CommandEventArgs e)
        {
            // Toggles the stored state: a field with Enabled true is saved as false, and the
            // reverse.
            if (e.CommandName == "EnableField")
            {
                int fieldId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.Field field = this._fieldService.GetField(fieldId);

                field.Enabled = !field.Enabled;
                this._fieldService.SaveField(field);

                // Rebinds so the row's image and checkbox show the saved state.
                LoadFields();
            }
            else if (e.CommandName == "DeleteField")
            {
                // A ConstraintException is reported as a page message instead of failing the
                // request.
                try
                {
                    this._fieldService.DeleteField(int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture));
                }
                catch (ConstraintException)
                {
                    EvlaRix.Helpers.NotifyHelper.SetMessage("The field is in use (filled in by users or mapped) and can not be deleted.", "error");
                }

                // Rebinds whether or not the delete succeeded, so the grid matches stored data.
                LoadFields();
            }
        }
        /// <summary>
        /// Only the grid needs reloading here: OnLoad has already pointed the links and title at
        /// the new selection before this handler runs.
        /// </summary>
        protected void ddlLeadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadFields();
        }

        /// <summary>
        /// Reloads the grid from the service using the current content type and lead type
        /// selection.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            LoadFields();
        }

    }
}
