/*
 * Shows every action of the admin site for one content in a grid and saves the grid back through
 * LeadService. OnInit loads the action information on each request, checks chkSpecify when the
 * content already has settings of its own, and binds the grid. gvAction_RowDataBound then fills
 * each row. OnSave reads the rows back into new ActionContent objects, but only while chkSpecify
 * is checked, and hands them with the content's type and id to SaveActionContents.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;

using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Controls
{
    /// <summary>
    /// The actions dialog (PopupControl.ActionList, ~/Controls/Action.ascx) of a content that the query names (ctid, cid: a model, a
    /// category, a vendor or a site): the site's actions, each enabled or not, default or not and in an order on the content, saved
    /// on it; without "Set Settings in ... Level" the content keeps none of its own.
    /// </summary>
    public class ActionList : DialogBase
    {
        #region Fields

        protected CheckBox chkSpecify;
        protected GridView gvAction;

        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        #endregion

        #region Properties

        public override string Title
        {
            get { return "Add/Edit Action List"; }
        }

        /// <summary>
        /// The ctid value is read as an int and cast to ContentType. A missing ctid gives 0 through
        /// Convert.ToInt32, and a non-numeric one throws FormatException. The value also names the
        /// level in the checkbox text.
        /// </summary>
        private ContentType ContentType
        {
            get { return (ContentType)Convert.ToInt32(Request.QueryString["ctid"], CultureInfo.InvariantCulture); }
        }

        private int ContentId
        {
            get { return Convert.ToInt32(Request.QueryString["cid"], CultureInfo.InvariantCulture); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This runs on every request, postbacks included, so the grid rows are rebuilt before
        /// posted values are loaded into them and before OnSave reads them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ActionContentInformationCollection actionContentInformationCollection =
                _leadService.GetActionContentInformation(AdminContext.Current.Site.Id, ContentType, ContentId);
            chkSpecify.Text = string.Format(CultureInfo.CurrentCulture, "Set Settings in {0} Level.", ContentType);
            // The box is checked when at least one action already has an ActionContent on this
            // content. The grid can be edited only while it is checked.
            chkSpecify.Checked = actionContentInformationCollection.Any(a => a.ActionContent != null);
            gvAction.Enabled = chkSpecify.Checked;
            gvAction.DataSource = actionContentInformationCollection;
            gvAction.DataBind();
        }

        protected void chkSpecify_CheckedChanged(object sender, EventArgs e)
        {
            gvAction.Enabled = chkSpecify.Checked;
        }

        protected void gvAction_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no data item, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ActionContentInformation actionContentInformation = (ActionContentInformation)e.Row.DataItem;

                HiddenField hdnActionId = e.Row.FindControl("hdnActionId") as HiddenField;
                // The action id is kept in the row so that OnSave can tell which action each row
                // stands for.
                hdnActionId.Value = actionContentInformation.Action.Id.ToString(CultureInfo.InvariantCulture);

                Literal ltlName = e.Row.FindControl("ltlName") as Literal;
                ltlName.Text = actionContentInformation.Action.Title;

                // An action without settings on this content leaves the row's checkbox, radio
                // button and order box as the markup makes them.
                if (actionContentInformation.ActionContent != null)
                {
                    CheckBox chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                    chkEnabled.Checked = actionContentInformation.ActionContent.Enabled;

                    RadioButton rdbDefault = e.Row.FindControl("rdbDefault") as RadioButton;
                    rdbDefault.Checked = actionContentInformation.ActionContent.DefaultAction;

                    TextBox txtOrder = e.Row.FindControl("txtOrder") as TextBox;
                    txtOrder.Text = actionContentInformation.ActionContent.SortOrder.ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        public override void OnSave()
        {
            ActionContentInformationCollection actionContentInformationCollection = new ActionContentInformationCollection();

            // When the box is unchecked, the collection stays empty and is passed to
            // SaveActionContents as it is.
            if (chkSpecify.Checked)
            {
                foreach (GridViewRow row in gvAction.Rows)
                {
                    ActionContent actionContent = new ActionContent();
                    actionContent.ActionId = int.Parse(((HiddenField)row.FindControl("hdnActionId")).Value, CultureInfo.InvariantCulture);
                    actionContent.Enabled = ((CheckBox)row.FindControl("chkEnabled")).Checked;
                    actionContent.DefaultAction = ((RadioButton)row.FindControl("rdbDefault")).Checked;

                    int sortOrder;
                    // An order that isn't an integer, such as an empty box or "2a", is skipped.
                    // The ActionContent then keeps the sort order it was created with.
                    if (int.TryParse(((TextBox)row.FindControl("txtOrder")).Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out sortOrder))
                    {
                        actionContent.SortOrder = sortOrder;
                    }

                    // A row that is marked default but not enabled stops the whole save. A message
                    // is set, and nothing is passed to SaveActionContents, not even the rows
                    // already read.
                    if (actionContent.DefaultAction && !actionContent.Enabled)
                    {
                        NotifyHelper.SetMessage("Default action can't be disabled", "error");
                        return;
                    }

                    actionContentInformationCollection.Add(new ActionContentInformation { ActionContent = actionContent });
                }
            }

            _leadService.SaveActionContents(ContentType, ContentId, actionContentInformationCollection);
            OnDialogEvent(this, DialogEventResult.OK, "Actions saved successfully.", true);
        }

        #endregion
    }
}
