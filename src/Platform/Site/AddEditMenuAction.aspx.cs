/*
 * Adds a navigation menu action for the current admin site, or edits the one named by the
 * "mnactid" query value. On first load, OnLoad fills the type drop-down and then
 * ProcessQueryString loads any stored action into the form and locks its type. OnSave reads the
 * query value again because a postback builds a new page instance. It then refuses an add whose
 * type the site already has, builds or updates the entity, saves it and reports the outcome
 * through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Extensions;

namespace EvlaRix.Platform.Site
{
    public partial class AddEditMenuAction : DialogBase
    {
        #region private members
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Set only by ProcessQueryString and left at 0 when "mnactid" is missing or not an
        /// integer. OnSave passes it to GetMenuAction and treats a null result as an add.
        /// </summary>
        private int _actionId;
        #endregion private members

        #region public members
        public override string Title
        {
            get { return "Add/Edit Navigation Menu Action"; }
        }
        #endregion public members

        #region page events
        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // List items and field values come back from view state on postback, so filling them
            // again here would add the drop-down items a second time.
            if (!IsPostBack)
            {
                LoadMenuActionType();
                // The list must be filled before this call, because PopulateContent selects an
                // item by value and that item has to exist.
                ProcessQueryString();
            }
        }

        private void LoadMenuActionType()
        {
            // The placeholder carries "-1". Each other item carries its enum's integer value as
            // invariant text, which OnSave parses back with int.Parse and casts to MenuActionType.
            menuActionTypeList.Items.Add(new System.Web.UI.WebControls.ListItem("--Select--", "-1"));
            menuActionTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(MenuActionType.Google.DisplayName(), ((int)MenuActionType.Google).ToString(CultureInfo.InvariantCulture)));
            menuActionTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(MenuActionType.LinkedIn.DisplayName(), ((int)MenuActionType.LinkedIn).ToString(CultureInfo.InvariantCulture)));
            menuActionTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(MenuActionType.Facebook.DisplayName(), ((int)MenuActionType.Facebook).ToString(CultureInfo.InvariantCulture)));
            menuActionTypeList.Items.Add(new System.Web.UI.WebControls.ListItem(MenuActionType.Twitter.DisplayName(), ((int)MenuActionType.Twitter).ToString(CultureInfo.InvariantCulture)));
        }

        private void ProcessQueryString()
        {
            // On a failed parse TryParse writes 0 into _actionId.
            if (int.TryParse(Request.QueryString["mnactid"], out _actionId))
            {
                // When OnSave calls this on a postback, the check skips PopulateContent, so only
                // _actionId is refreshed and the user's edits stay in the form.
                if (!IsPostBack)
                {
                    // Load information of the action to be updated.
                    PopulateContent();
                }
            }
        }

        private void PopulateContent()
        {
            MenuAction action = _siteService.GetMenuAction(_actionId);
            // When no action is found the form keeps its defaults and the list stays enabled, so
            // saving goes down the add path.
            if (action != null)
            {
                // Enabled = false below is kept in view state, and OnSave reads it to recognise an
                // edit of an existing action.
                menuActionTypeList.SelectedValue = ((int)action.MenuActionType).ToString();

                // Changing the action type of an existing action is not allowed
                menuActionTypeList.Enabled = false;

                menuActionText.Text = action.MenuActionText;
                cssClassCustomText.Text = action.MenuActionCustomCss;
                enabledCheckbox.Checked = action.Enabled;
            }
        }

        #endregion page events

        #region Save Action
        public override void OnSave()
        {
            ProcessQueryString();
            MenuAction menuAction = _siteService.GetMenuAction(_actionId);
            MenuActionCollection menuActionCollection = _siteService.GetMenuActionListBySiteId(AdminContext.Current.Site.Id);
            MenuActionType selectedActionType = (MenuActionType)int.Parse(menuActionTypeList.SelectedItem.Value);
            // A blank or whitespace text falls back to the type's display name. For example, an
            // empty box with Twitter selected saves Twitter's DisplayName() as the text.
            string menuActionText = string.IsNullOrWhiteSpace(this.menuActionText.Text) ? selectedActionType.DisplayName() : this.menuActionText.Text;
            DialogEventResult result;
            string resultMessage;

            // Proceeds when no action of the chosen type exists for the site, or when the list is
            // locked for an edit. Example: if the site already has a LinkedIn action, adding
            // LinkedIn again takes the error branch, but editing that LinkedIn action passes
            // because the list is disabled.
            if (menuActionCollection.All(d => d.MenuActionType != selectedActionType) || !menuActionTypeList.Enabled)
            {
                if (menuAction == null)
                {
                    // It means this is an ADD action

                    // Create a new menu action
                    menuAction = new MenuAction
                    {
                        MenuActionType = selectedActionType,
                        MenuActionText = menuActionText,
                        MenuActionCustomCss = cssClassCustomText.Text,
                        SiteId = AdminContext.Current.Site.Id,
                        Enabled = enabledCheckbox.Checked
                    };
                    resultMessage = "Successfully added a new " + selectedActionType.DisplayName() + " Navigation Menu Action.";
                }
                else
                {
                    // The type is not assigned on update, so an existing action keeps its stored
                    // MenuActionType.
                    menuAction.MenuActionText = menuActionText;
                    menuAction.MenuActionCustomCss = cssClassCustomText.Text;
                    menuAction.Enabled = enabledCheckbox.Checked;
                    resultMessage = "Successfully updated the " + selectedActionType.DisplayName() + " Navigation Menu action.";
                }

                // Only DataException is caught here; any other exception leaves the method before
                // OnDialogEvent is called.
                try
                {
                    _siteService.SaveMenuAction(menuAction);
                    result = DialogEventResult.Ok;
                }
                catch (VerticalPlatform.Core.Data.DataException ex)
                {
                    resultMessage = "An error occured while saving the Navigation Menu Action.";
                    result = DialogEventResult.Error;
                    Log.Error(ex);
                }
            }
            else
            {
                resultMessage = selectedActionType.DisplayName() + " Navigation Menu Action already exists for this site.";
                result = DialogEventResult.Error;
            }

            // Reached with a result and a message from every branch above, including the
            // duplicate-type refusal.
            OnDialogEvent(this, result, resultMessage, true);
        }

        #endregion Save Action
    }
}
