/*
 * Dialog that adds or edits an Action of the current site, either a lead type or a clickthrough
 * type. Two query values drive it. acttype picks the kind, which sets the title, labels and
 * validator messages and decides whether the landing-page box shows. actid picks the record, and 0
 * means a new one. On the first request of an edit the record is loaded, and three built-in names
 * keep their name, title and landing page locked. The Validate override blocks a name already used
 * by another action of the same site and kind; OnSave builds a fresh Action from the form, keyed
 * by actid, and saves it.
 */
using System;
using System.Linq;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using Action = VerticalPlatform.Core.Data.Entities.Action;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Summary description for AddLeadType
    /// </summary>
    public class AddLeadType : DialogBase
    {
        #region Private Variables
        /// <summary>
        /// The lead service loads, lists and saves actions; the page service is used only to check
        /// that a typed landing page id names an existing page.
        /// </summary>
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private PageService _pageService = ServiceFactory.CreateService<PageService>();
        #endregion

        #region Protected Controls
        protected System.Web.UI.WebControls.Literal ltlActionName;
        protected System.Web.UI.WebControls.TextBox txtActionName;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvActionName;
        protected System.Web.UI.WebControls.Literal ltlActionTitle;
        protected System.Web.UI.WebControls.TextBox txtActionTypeTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvActionTypeTitle;
        protected System.Web.UI.WebControls.Literal ltlLandingPage;
        protected System.Web.UI.WebControls.TextBox txtLandingPage;
        protected System.Web.UI.WebControls.TextBox txtAlternativeLinkText;
        protected System.Web.UI.WebControls.Label lblMessage;
        #endregion

        #region Public Methods
        public override string Title
        {
            get
            {
                // Four titles: clickthrough or any other kind, which is titled as a lead, each in
                // an add form (actid 0) or an edit form.
                if (SelectedActionType == (int)ActionType.Clickthrough)
                {
                    if (ActionId != 0)
                        return "Edit Clickthrough Type";
                    else
                        return "Add Clickthrough Type";
                }
                else if (ActionId != 0)
                {
                    return "Edit Lead Type";
                }
                else
                {
                    return "Add Lead Type";
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Parsed from actid on every access; a missing or empty value gives 0, the add-mode value,
        /// and a non-numeric one makes int.Parse throw.
        /// </summary>
        private int ActionId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["actid"]))
                    return int.Parse(Request.QueryString["actid"], System.Globalization.CultureInfo.InvariantCulture);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Parsed from acttype on every access and cast to ActionType where used; a missing value
        /// gives 0.
        /// </summary>
        private int SelectedActionType
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["acttype"]))
                    return int.Parse(Request.QueryString["acttype"], System.Globalization.CultureInfo.InvariantCulture);
                else
                    return 0;
            }
        }       
        #endregion

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Form values are loaded only on the first request so a postback keeps what the
                // user typed.
                if (ActionId != 0)
                {
                     LoadActionData();
                }
                
            }
            // Runs on every request, postbacks included, so the labels and validator messages
            // always follow acttype.
            PopulatePopupdata();          
        }

        private void LoadActionData()
        {
            Action action = _leadService.GetActionByActionId(ActionId);
            if (action != null)
            {
                txtActionName.Text = action.Name;
                txtActionTypeTitle.Text = action.Title;
                // LandingPageId is nullable (OnSave assigns null to it), and a null value shows as
                // an empty box.
                txtLandingPage.Text = action.LandingPageId.ToString();
                txtAlternativeLinkText.Text = action.AlternateLinkText;
                // These three built-in lead forms keep their name, title and landing page fixed,
                // and only the alternate link text stays editable; any other name re-enables the
                // three boxes.
                if (action.Name == "PrimaryLeadForm" ||action.Name=="SecondaryLeadForm" || action.Name== "CategoryLeadForm")
                {
                    txtActionName.Enabled = false;
                    txtActionTypeTitle.Enabled = false;
                    txtLandingPage.Enabled = false;
                }
                else
                {
                    txtActionName.Enabled = true;
                    txtActionTypeTitle.Enabled =true;
                    txtLandingPage.Enabled = true;
                }


            }
        }

        private void PopulatePopupdata()
        {
            // Only the lead kind shows the landing-page box. Every other acttype hides it and
            // leaves ltlLandingPage's text unset.
            if (SelectedActionType == (int)ActionType.Lead)
            {
                txtLandingPage.Visible = true;
                ltlActionName.Text = "Lead Type ";
                ltlActionTitle.Text = "Lead Title ";
                ltlLandingPage.Text = "Lead Form Landing Page ";
                rfvActionName.ErrorMessage = "Please enter a Lead Type. ";
                rfvActionTypeTitle.ErrorMessage = "Please enter title for the Lead Type.";
            }
            else
            {
                txtLandingPage.Visible = false;
                ltlActionName.Text = "Clickthrough Type ";
                ltlActionTitle.Text = "Clickthrough Title ";
                rfvActionName.ErrorMessage = "Please enter a Click through Type. ";
                rfvActionTypeTitle.ErrorMessage = "Please enter title for the Click through Type.";
            }
        }

        #region Dialog events
        public override void OnSave()
        {
            Action action = new Action();
            int landingPage = 0;
            action.Name = txtActionName.Text.Trim();
            action.Title = txtActionTypeTitle.Text.Trim();
            action.Enabled = true;
            action.ActionType = (ActionType)SelectedActionType;
            action.AlternateLinkText = txtAlternativeLinkText.Text.Trim();
            // Three outcomes. A number naming an existing page is stored, so '42' with page 42
            // present gives 42. A number with no such page leaves LandingPageId as the new Action
            // holds it. Empty or non-numeric text stores null.
            if (int.TryParse(txtLandingPage.Text, out landingPage))
            {
                VerticalPlatform.Core.Data.Entities.Page page = _pageService.GetPage(landingPage);
                if (page != null)
                {
                    action.LandingPageId = landingPage;
                }
            }
            else
            {
                action.LandingPageId = null;
            }

            action.SiteId = AdminContext.Current.Site.Id;
            // The id comes from actid, where 0 marks the add case throughout this dialog.
            action.Id = ActionId;
            _leadService.SaveAction(action);
            string message = string.Empty;
            // Only an acttype of 1 gets the lead wording; every other value, 0 included, gets the
            // clickthrough wording.
            if (SelectedActionType == 1)
            {
                message = "Lead type '" + action.Title + "' saved.";
            }
            else
            {
                message = "Clickthrough type '" + action.Title + "' saved.";
            }
            OnDialogEvent(sender: this,
                   result: DialogEventResult.OK,
                   message: message,
                   closeDialog: true);
        }

        public override bool Validate()
        {
            // The duplicate-name lookup runs only when the base checks pass, so invalid input
            // costs no service call.
            bool isValidated = base.Validate();
            if (isValidated)
            {
                ActionType actionType = (ActionType)SelectedActionType;
                ActionCollection actions = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, actionType);
                // Compares the trimmed name exactly against actions of the same site and kind; the
                // same name under the other kind is allowed.
                Action existingAction = actions.SingleOrDefault(a => a.Name == txtActionName.Text.Trim());
                // A match carrying this record's own id is the action being edited, so saving it
                // with its name unchanged passes.
                if (existingAction != null && existingAction.Id != ActionId)
                {
                    Helpers.NotifyHelper.SetMessage("A Lead Type/Clickthrough Type with the same name is already exist.", "error");
                    isValidated = false;
                }

            }
            return isValidated;
        }
        #endregion
    }
}
