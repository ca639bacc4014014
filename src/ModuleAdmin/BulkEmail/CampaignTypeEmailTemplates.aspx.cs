/*
 * Lets an admin choose which enabled email templates of the current site belong to one campaign
 * type, and mark each chosen template as a default HTML and/or default text template. On the first
 * request it reads the campaign type id from the query string, fetches the templates sorted by the
 * stored column and direction, keeps only the enabled ones and binds them to the grid. The grid's
 * DataBound handler then ticks the rows already assigned. Sort column and direction live in
 * ViewState so they survive postbacks. Saving reads the row checkboxes and passes the selection to
 * the service; when the query string carries "n", save-and-continue moves on to the next workflow
 * step.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;
using System.Linq;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class CampaignTypeEmailTemplates : DialogBase
    {
        
        /// <summary>
        /// One service instance per page instance, used to look up the campaign type, list
        /// templates, read current assignments and save the selection.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// ViewState key for the direction string, "asc" or "desc"; when it is absent, ascending is
        /// assumed.
        /// </summary>
        private const string SortByKey = "SortBy";
        private const string SortExpressionKey = "SortExpression";
        private const string AscendingSortOrderKey = "asc";
        private const string DescendingSortOrderKey = "desc";
        /// <summary>
        /// Stays 0 when "cmptypeid" is missing or not an integer, and every lookup and save then
        /// uses 0.
        /// </summary>
        private int _campaignTypeId;
        private string _title;
        private CampaignType _campaignType;
        /// <summary>
        /// Set in OnInit and read by Buttons, SaveAndContinueButtonCaption and
        /// DialogContainerCssClass to switch them to their workflow variants.
        /// </summary>
        private bool _newCampaignType;

        /// <summary>
        /// Read-only view of the stored direction, used on a plain reload so the order is not
        /// flipped.
        /// </summary>
        private string CurrentSortOrder
        {
            get 
            {
                if (ViewState[SortByKey] == null)
                {
                    return AscendingSortOrderKey;
                }
                else
                {
                    return (string)ViewState[SortByKey];
                }
            }
        }

        /// <summary>
        /// Reading this property changes state: it stores the flipped direction and returns it, so
        /// read it once per sort click. Null becomes "desc" because the unsorted default shows
        /// ascending; "asc" becomes "desc" and "desc" becomes "asc". Any other stored value returns
        /// "asc" but leaves the stored value as it was.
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
                    string currentSortOrder = (string)ViewState[SortByKey];

                    if (currentSortOrder == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if (currentSortOrder == DescendingSortOrderKey)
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

        /// <summary>
        /// Defaults to the "name" column until the Sorting handler stores the clicked column's
        /// expression.
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return "name";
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
        
        #region Event handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Any non-empty value of "n" marks the new-campaign-type flow; the value itself is not
            // inspected.
            if (!string.IsNullOrEmpty(Request.QueryString["n"]))
            {
                this._newCampaignType = true;
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string campaignTypeIdStr = Request.QueryString["cmptypeid"];

            int campaignTypeId = 0;
            // Both checks must pass, so a value such as "abc" leaves the id at 0.
            if (!string.IsNullOrEmpty(campaignTypeIdStr) && int.TryParse(campaignTypeIdStr, out campaignTypeId))
            {
                this._campaignTypeId = campaignTypeId;
            }
            
            // Runs on postbacks too, because _campaignType and _title are plain fields and are
            // empty on each new request, while Title and the save messages need them.
            SetTitle();

            // Binding only on the first request keeps the user's posted ticks. Rebinding on a
            // postback would run the DataBound handler and overwrite the ticks with the stored
            // assignments before OnSave reads them.
            if (!IsPostBack)
            {
                this.LoadCampaignTypeEmailTemplates(false);
            }
        }

        private void SetTitle()
        {
            this._campaignType = this._bulkEmailService.GetCampaignType(this._campaignTypeId);
            this._title = "Select Email templates - " + this._campaignType.Name;
        }

        /// <summary>
        /// isSorting selects between flipping the direction (a header click) and reusing the stored
        /// one (initial load).
        /// </summary>
        private void LoadCampaignTypeEmailTemplates(bool isSorting)
        {
            string sortExpression = string.Empty;
            string sortOrder = string.Empty;
            sortExpression = CurrentSortExpression;
            if (isSorting)
            {
                sortOrder = NextSortOrder;
            }
            else
            {
                sortOrder = CurrentSortOrder;
            }
            // The service does the sorting, and the enabled filter below keeps that order.
            EmailTemplateCollection list = this._bulkEmailService.GetEmailTemplatesWithSorting(AdminContext.Current.Site.Id, sortExpression, sortOrder);
            // Only enabled templates are offered
            EmailTemplateCollection filteredList = new EmailTemplateCollection();
            foreach (EmailTemplate item in list)
            {
                if (item.Enabled)
                {
                    filteredList.Add(item);
                }
            }
            // DataBind raises the grid's DataBound event, which restores the assignment checkboxes
            // for the new rows.
            this.gvEmailTemplate.DataSource = filteredList;
            this.gvEmailTemplate.DataBind();
        }

        public override string Title
        {
            get
            {
                return this._title;
            }
        }

        /// <summary>
        /// Only DataException is caught and reported as an error event; the success event carries
        /// the campaign type name from SetTitle.
        /// </summary>
        public override void OnSave()
        {
            try
            {
                this.SaveCampaignTypeEmailTemplates();
                OnDialogEvent(this, DialogEventResult.Save, "Email templates saved for campaign type '" + this._campaignType.Name + "'", true);
            }
            catch (DataException exception)
            {
                OnDialogEvent(this, DialogEventResult.Error, exception.Message);
            }
        }
        
        /// <summary>
        /// Only checked rows are collected, so default HTML or text ticks on unchecked rows are
        /// dropped. Nothing here limits how many rows can be marked as default.
        /// </summary>
        private void SaveCampaignTypeEmailTemplates()
        {
            CampaignTypeEmailTemplateCollection campaignTypeEmailTemplates = new CampaignTypeEmailTemplateCollection();

            // get checked items
            foreach (GridViewRow row in this.gvEmailTemplate.Rows)
            {
                CheckBox chkSelect = row.FindControl("chkSelect") as CheckBox;
                CheckBox defaultHtmlTemplateCheckBox = row.FindControl("defaultHtmlCheckBox") as CheckBox;
                CheckBox defaultTextTemplateCheckBox = row.FindControl("defaultTextCheckBox") as CheckBox;

                int emailTemplateId = 0;
                // The template id is read from the first cell's text; a row whose text does not
                // parse as an integer is skipped without error.
                if (int.TryParse(row.Cells[0].Text, out emailTemplateId))
                {                    
                    if (chkSelect.Checked)
                    {
                        CampaignTypeEmailTemplate campaignTypeEmailTemplate = new CampaignTypeEmailTemplate();
                        campaignTypeEmailTemplate.CampaignTypeId = this._campaignTypeId;
                        campaignTypeEmailTemplate.EmailTemplateId = emailTemplateId;
                        campaignTypeEmailTemplate.Enabled = true;
                        campaignTypeEmailTemplate.DefaultHtmlTemplate = defaultHtmlTemplateCheckBox.Checked;
                        campaignTypeEmailTemplate.DefaultTextTemplate = defaultTextTemplateCheckBox.Checked;
                        campaignTypeEmailTemplates.Add(campaignTypeEmailTemplate);
                    }
                }
            }
            this._bulkEmailService.SaveCampaignTypeEmailTemplates(this._campaignTypeId, campaignTypeEmailTemplates);

        }

        /// <summary>
        /// Stops at the first checked row. Rows without a "chkSelect" control are ignored, and an
        /// empty grid fails validation and raises the error event.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = false;

            // at least one should be selected
            foreach (GridViewRow row in this.gvEmailTemplate.Rows)
            {
                CheckBox chkSelect = row.FindControl("chkSelect") as CheckBox;

                if (chkSelect != null)
                {
                    if (chkSelect.Checked)
                    {
                        isValid = true;
                        break;
                    }
                }                
            }

            if (!isValid)
            {
                OnDialogEvent(this, DialogEventResult.Error, "Please select at least one email template.");
            }

            return isValid;
        }

        /// <summary>
        /// Fetches the current assignments once per bind and matches each row to them by template
        /// id.
        /// </summary>
        protected void gvEmailTemplate_DataBound(object sender, EventArgs e)
        {
            // select the already assigned templates

            CampaignTypeEmailTemplateCollection campaignTypeEmailTemplates = this._bulkEmailService.GetCampaignTypeEmailTemplates(this._campaignTypeId);

            foreach (GridViewRow row in this.gvEmailTemplate.Rows)
            {
                int emailTemplateId = 0;

                if (int.TryParse(row.Cells[0].Text, out emailTemplateId))
                {
                    CheckBox chkSelect = (row.FindControl("chkSelect") as CheckBox);
                    CheckBox defaultHtmlTemplateCheckBox = (row.FindControl("defaultHtmlCheckBox") as CheckBox);
                    CheckBox defaultTextTemplateCheckBox = (row.FindControl("defaultTextCheckBox") as CheckBox);

                    // If the id appears more than once, FirstOrDefault takes the first match.
                    CampaignTypeEmailTemplate campaignTypeEmailTemplate = campaignTypeEmailTemplates.FirstOrDefault(c => c.EmailTemplateId == emailTemplateId);
                    if (campaignTypeEmailTemplate != null)
                    {
                        chkSelect.Checked = true;
                        defaultHtmlTemplateCheckBox.Checked = campaignTypeEmailTemplate.DefaultHtmlTemplate;
                        defaultTextTemplateCheckBox.Checked = campaignTypeEmailTemplate.DefaultTextTemplate;
                    }
                    else
                    {
                        // Clearing unassigned rows explicitly matters after a sort rebind, when
                        // rows may show checkbox states left from the previous order.
                        chkSelect.Checked = false;
                        defaultHtmlTemplateCheckBox.Checked = false;
                        defaultTextTemplateCheckBox.Checked = false;
                    }
                }                               
            }
        }

        /// <summary>
        /// The new expression is stored before reloading. The direction flips on every click, even
        /// when a different column is clicked, rather than resetting to ascending.
        /// </summary>
        protected void gvEmailTemplate_Sorting(object sender, GridViewSortEventArgs e)
        {
            this.CurrentSortExpression = e.SortExpression;
            this.LoadCampaignTypeEmailTemplates(true);
        }

        /// <summary>
        /// Always true, whichever button closed the dialog.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// In the new-campaign-type flow, the dialog offers save-and-continue instead of the base
        /// class's default buttons.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                if (_newCampaignType)
                {
                    return DialogButtons.SaveAndContinue;
                }
                else
                {
                    return base.Buttons;
                }
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                if (_newCampaignType)
                {
                    return "Save and Create Schedule";
                }
                else
                {
                    return base.SaveAndContinueButtonCaption;
                }
            }
        }

        /// <summary>
        /// The saved flag keeps navigation out of the try block, so the redirect or finish happens
        /// only after a successful save. On a DataException the user stays on the dialog with the
        /// error message.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            bool saved = false;
            try
            {
                this.SaveCampaignTypeEmailTemplates();
                OnDialogEvent(this, DialogEventResult.Save, "Email templates saved for campaign type '" + this._campaignType.Name + "'");
                saved = true;
            }
            catch (DataException exception)
            {
                OnDialogEvent(this, DialogEventResult.Error, exception.Message);
            }

            if (saved)
            {
                // The next step is looked up from this popup's identity and the current query
                // string; an empty result means there is no further step, so a Finished event is
                // raised instead.
                string nextStepUrl = NavigationFlow.GetCampaignTypeWorkFlowUrl(PopupControl.CampaignTypeEmailTemplates, Request.QueryString);

                if (!string.IsNullOrEmpty(nextStepUrl))
                {
                    Response.Redirect(nextStepUrl);
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.Finished, string.Empty, true);
                }
            }
        }

        /// <summary>
        /// Applies the workflow container style only in the new-campaign-type flow.
        /// </summary>
        public override string DialogContainerCssClass
        {
            get
            {
                if (this._newCampaignType)
                {
                    return "campaignTypeWorkFlow";
                }
                else
                {
                    return base.DialogContainerCssClass;
                }
            }
        }

        #endregion

    }
}
