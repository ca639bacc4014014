/*
 * Admin page that lists the current site's menu actions in a grid, with a link to a popup for
 * adding one and per-row edit and delete controls. OnLoad sets up the add link on first load, then
 * fetches the list for SiteId and binds the grid on every request. As each row binds,
 * menuActionList_RowDataBound fills its texts and wires edit and delete according to the user's
 * permissions. menuActionList_RowCommand performs a delete and rebinds, so the grid shows the list
 * after the change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Extensions;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    public partial class AddMenuAction : PageBase
    {
        #region private members
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Replaced with the service result on every LoadMenuActionList call; the empty collection
        /// exists only until the first load.
        /// </summary>
        private MenuActionCollection _menuActionCollection = new MenuActionCollection();
        #endregion private members

        #region pagebase members
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Sites; }
        }
        /// <summary>
        /// The page needs only View permission; Create, Edit and Delete are checked separately for
        /// each control.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }
        #endregion pagebase members

        #region page events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The add link is set up only on the first request; postbacks keep the state it had
            // then.
            if (!IsPostBack)
            {
                // Create button
                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Create))
                {
                    addMenuAction.Enabled = false;
                    addMenuAction.CssClass += " disabled";
                }
                else
                {
                    addMenuAction.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditMenuAction, null);
                }
            }

            // Runs on postbacks too; RowCommand binds the grid again afterwards, so a delete
            // appears in the same response.
            LoadMenuActionList();
        }

        private void LoadMenuActionList()
        {
            _menuActionCollection = _siteService.GetMenuActionListBySiteId(SiteId);
            menuActionGrid.DataSource = _menuActionCollection;
            menuActionGrid.DataBind();
        }

        protected void menuActionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var menuAction = (MenuAction)e.Row.DataItem;

            // GridView header and footer rows carry no DataItem, so only data rows are filled.
            if (menuAction != null)
            {
                // Bind text values

                // Menu Action Type
                Literal menuActionType = (Literal)e.Row.FindControl("menuActionType");
                menuActionType.Text = menuAction.MenuActionType.DisplayName();

                // Menu Action Display Label
                Literal displayText = (Literal)e.Row.FindControl("displayText");
                displayText.Text = menuAction.MenuActionText;

                // Menu Action Custom CSS
                Literal customCssClass = (Literal)e.Row.FindControl("customCssClass");
                customCssClass.Text = menuAction.MenuActionCustomCss;

                CheckBox enabledCheckbox = (CheckBox)e.Row.FindControl("enabledCheckBox");
                enabledCheckbox.Checked = menuAction.Enabled;
                // The checkbox only displays the stored flag and cannot be changed in the grid.
                enabledCheckbox.Enabled = false;

                // Hookup path for Edit action
                HyperLink editMenuAction = (HyperLink)e.Row.FindControl("editMenuAction");
                if (AdminContext.IsAuthorized(Subsystem, AdminOperation.Edit))
                {
                    Dictionary<string, string> p = new Dictionary<string, string>();
                    // The popup receives the row's id as the mnactid parameter; the add link
                    // passes no parameters.
                    p["mnactid"] = menuAction.Id.ToString();
                    editMenuAction.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditMenuAction, p);
                }
                else
                {
                    editMenuAction.Enabled = false;
                }

                // Hookup path for Delete action
                LinkButton deleteMenuActionButton = (LinkButton)e.Row.FindControl("deleteMenuAction");
                if (AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
                {
                    // Clicking Cancel in the confirm dialog returns false and stops the postback
                    // that would delete the row.
                    var confirmationMessage = "return confirm(\"Are you sure to remove the menu action '" + menuAction.MenuActionType.DisplayName() + "' ?\");";
                    deleteMenuActionButton.Attributes.Add("onclick", confirmationMessage);
                    // Written with the invariant culture so that int.TryParse in RowCommand reads
                    // it back as the same id.
                    deleteMenuActionButton.CommandArgument = menuAction.Id.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    deleteMenuActionButton.Enabled = false;
                }
            }
        }
        #endregion page events

        #region menu action list
        protected void menuActionList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Delete permission is checked again here, not only when the row was bound; a command
            // name or argument that fails these checks skips straight to the rebind.
            if ((e.CommandName == "DeleteMenuAction") && (int.TryParse(e.CommandArgument.ToString(), out int actionId)) && AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
            {
                // Looking the action up first gives a missing id its own message instead of a
                // failed delete.
                MenuAction actionToDelete = _siteService.GetMenuAction(actionId);
                if (actionToDelete != null)
                {
                    try
                    {
                        _siteService.DeleteMenuAction(actionId);
                        NotifyHelper.SetMessage("Successfully deleted the action type", "ok");
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        NotifyHelper.SetMessage("Error deleting action type.", "error");
                        Log.Error(ex);
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Menu Action doesn't exist.", "error");
                }
            }

            LoadMenuActionList();
        }
        #endregion menu action list
    }
}
