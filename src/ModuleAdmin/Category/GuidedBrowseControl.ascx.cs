/*
 * Lists and edits the guided browses held in CategoryInfoModel.GuidedBrowses. A repeater shows one
 * item per guided browse, and each item holds a nested grid of that browse's search groups. Every
 * load rebuilds the add link and rebinds the repeater. Binding fills labels and builds popup URLs
 * keyed by colIndx (guided browse position) and chiIndx (search group position). Each nested grid
 * is renamed with its repeater index so its row handler can tell which guided browse it belongs
 * to. Delete commands remove entries by list position from the shared model and then rebind.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using EvlaRix.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class GuidedBrowseControl : ControlBase
    {
        /// <summary>
        /// Handles the Load event of the Control control.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs the base Load handling first, so anything subscribed to Load sees the control
            // before links and data are rebuilt.
            base.OnLoad(e);

            // Both steps run on first requests and on postbacks alike, so the add link and
            // repeater contents are rebuilt on every round trip.
            this.InitializeLinks();
            this.SetControlData();
        }

        /// <summary>
        /// Initializes the links.
        /// </summary>
        private void InitializeLinks()
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            // Passes -1 as the guided browse position, which matches no list entry. The per-item
            // edit link opens the same AddGuidedBrowse popup but passes a real index.
            args.Add("colIndx", "-1");
            this.lnkAddGuidedBrowse.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowse, args);
        }

        /// <summary>
        /// Sets the control data.
        /// </summary>
        private void SetControlData()
        {
            // The repeater binds straight to the model list, so each repeater ItemIndex equals the
            // entry's list position. The delete argument, popup links and nested grid IDs all rely
            // on that match.
            this.rptGuidedBrowse.DataSource = CategoryInfoModel.GuidedBrowses;
            this.rptGuidedBrowse.DataBind();
        }

        /// <summary>
        /// Handles the ItemDataBound event of the rptGuidedBrowse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Web.UI.WebControls.RepeaterItemEventArgs"/> instance containing the event data.</param>
        protected void rptGuidedBrowse_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only items whose DataItem is a GuidedBrowseInformation are filled. Header and footer
            // items carry no data item, so they fall through untouched.
            var controlInformation = e.Item.DataItem as GuidedBrowseInformation;

            if (controlInformation != null)
            {
                VerticalPlatform.Core.Data.Entities.GuidedBrowse guidedBrowse = controlInformation.GuidedBrowse;

                // id
                Label lblId = e.Item.FindControl("lblId") as Label;
                if (lblId != null)
                {
                    // Invariant culture keeps numeric text free of culture-specific formatting,
                    // matching the index strings built below.
                    lblId.Text = guidedBrowse.Id.ToString(CultureInfo.InvariantCulture);
                }

                // name
                Label lblName = e.Item.FindControl("lblName") as Label;
                if (lblName != null)
                {
                    lblName.Text = guidedBrowse.Name;
                }

                // prefix
                Label lblPrefix = e.Item.FindControl("lblPrefix") as Label;
                if (lblPrefix != null)
                {
                    lblPrefix.Text = guidedBrowse.Prefix;
                }

                // suffix
                Label lblSuffix = e.Item.FindControl("lblSuffix") as Label;
                if (lblSuffix != null)
                {
                    lblSuffix.Text = guidedBrowse.Suffix;
                }

                // naming rule
                Label lblNamingRule = e.Item.FindControl("lblNamingRule") as Label;
                if (lblNamingRule != null)
                {
                    lblNamingRule.Text = guidedBrowse.NamingRule;
                }

                // page size
                Label lblPageSize = e.Item.FindControl("lblPageSize") as Label;
                if (lblPageSize != null)
                {
                    lblPageSize.Text = guidedBrowse.PageSize.ToString(CultureInfo.InvariantCulture);
                }

                // sort order
                Label lblSortOrder = e.Item.FindControl("lblSortOrder") as Label;
                if (lblSortOrder != null)
                {
                    lblSortOrder.Text = guidedBrowse.SortOrder.ToString(CultureInfo.InvariantCulture);
                }

                // starting method
                Label lblStartingMethod = e.Item.FindControl("lblStartingMethod") as Label;
                if (lblStartingMethod != null)
                {
                    // The starting method is shown through the helper's display name rather than
                    // the raw enum value.
                    lblStartingMethod.Text = EnumHelper.GetGuidedBrowseStartingMethodName(guidedBrowse.StartingMethod);
                }

                // search groups
                GridView gvSearchGroup = e.Item.FindControl("gvSearchGroup") as GridView;
                // The item index is formatted once and reused for the grid ID, the delete argument
                // and every popup link of this item.
                string controlItemIndex = e.Item.ItemIndex.ToString(CultureInfo.InvariantCulture);
                if (gvSearchGroup != null)
                {
                    // The third item, for example, gets the ID "gv_2". The ID must be set before
                    // DataBind, because rows bind during DataBind and gvSearchGroup_RowDataBound
                    // reads the index back from the sender's ID.
                    gvSearchGroup.ID = "gv_" + controlItemIndex;
                    gvSearchGroup.DataSource = controlInformation.GuidedBrowseSearchGroups;
                    gvSearchGroup.DataBind();
                }

                // delete
                LinkButton lbtnDelete = e.Item.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // ItemCommand converts this position back to an int and removes that list
                    // entry.
                    lbtnDelete.CommandArgument = controlItemIndex;
                }

                // guided browse setting
                HyperLink guidedBrowseSetting = e.Item.FindControl("guidedBrowseSetting") as HyperLink;
                if (guidedBrowseSetting != null)
                {
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    // The settings popup gets only the guided browse position. No search group
                    // index is passed.
                    args.Add("colIndx", controlItemIndex);
                    guidedBrowseSetting.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.GuidedBrowseSetting, args);
                }

                // edit
                HyperLink lnkEdit = e.Item.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    // A real index here, against -1 in the header link, is what separates editing
                    // an existing guided browse from adding one.
                    args.Add("colIndx", controlItemIndex);
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowse, args);
                }

                // add search group
                HyperLink lnkAddSearchGroup = e.Item.FindControl("lnkAddSearchGroup") as HyperLink;
                if (lnkAddSearchGroup != null)
                {
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    args.Add("colIndx", controlItemIndex);
                    // chiIndx -1 selects no existing search group. gbtype is always MultipleChoice
                    // in every link this control builds.
                    args.Add("chiIndx", "-1");
                    args.Add("gbtype", ((int)GuidedBrowseType.MultipleChoice).ToString(CultureInfo.InvariantCulture));
                    lnkAddSearchGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroup, args);
                }
            }
        }

        /// <summary>
        /// Handles the ItemCommand event of the rptGuidedBrowse control.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void rptGuidedBrowse_ItemCommand(object source, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteGuidedBrowse")
            {
                // Convert.ToInt32 throws on a non-numeric argument. RemoveAt throws
                // ArgumentOutOfRangeException when the position is outside the list.
                int guidedBrowseInfoIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CategoryInfoModel.GuidedBrowses.RemoveAt(guidedBrowseInfoIndex);
                // The message is set before rebinding, so it is in place when the page renders.
                NotifyHelper.SetMessage("Guided browse removed successfully.", "ok");
                // The repeater was already bound in OnLoad from the list as it stood before
                // removal, so it must be bound again to drop the deleted item.
                this.SetControlData();
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvSearchGroup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvSearchGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no data item and are skipped by this cast check.
            GuidedBrowseSearchGroupInformation controlInformation = e.Row.DataItem as GuidedBrowseSearchGroupInformation;

            if (controlInformation != null)
            {
                var guidedBrowseSearchGroup = controlInformation.GuidedBrowseSearchGroup;

                // id
                Label lblSearchGroupId = e.Row.FindControl("lblSearchGroupId") as Label;
                if (lblSearchGroupId != null)
                {
                    lblSearchGroupId.Text = guidedBrowseSearchGroup.SearchGroupId.ToString(CultureInfo.InvariantCulture);
                }

                // name
                Label lblGroupName = e.Row.FindControl("lblGroupName") as Label;
                if (lblGroupName != null)
                {
                    lblGroupName.Text = guidedBrowseSearchGroup.Name;
                }

                // description
                Label lblGroupDescription = e.Row.FindControl("lblGroupDescription") as Label;
                if (lblGroupDescription != null)
                {
                    lblGroupDescription.Text = guidedBrowseSearchGroup.Description;
                }

                // prefix
                Label lblGroupPrefix = e.Row.FindControl("lblGroupPrefix") as Label;
                if (lblGroupPrefix != null)
                {
                    lblGroupPrefix.Text = guidedBrowseSearchGroup.Prefix;
                }

                // suffix
                Label lblGroupSuffix = e.Row.FindControl("lblGroupSuffix") as Label;
                if (lblGroupSuffix != null)
                {
                    lblGroupSuffix.Text = guidedBrowseSearchGroup.Suffix;
                }

                // sort order
                Label lblGroupSortOrder = e.Row.FindControl("lblGroupSortOrder") as Label;
                if (lblGroupSortOrder != null)
                {
                    lblGroupSortOrder.Text = guidedBrowseSearchGroup.SortOrder.ToString(CultureInfo.InvariantCulture);
                }

                // include all options
                CheckBox chkIncludeAll = e.Row.FindControl("chkIncludeAll") as CheckBox;
                if (chkIncludeAll != null)
                {
                    chkIncludeAll.Checked = guidedBrowseSearchGroup.IncludeAllOptions;
                }

                // check box options
                GridView gvSearchGroup = sender as GridView;
                // Stays "-1" when the grid ID carries no underscore, so the guided browse position
                // cannot be recovered.
                string guidedBrowseSearchGroupIndex = "-1";
                // RowIndex counts rows within this one grid, so it equals the search group's
                // position in that guided browse's GuidedBrowseSearchGroups list.
                string guidedBrowseSearchGroupInfoIndex = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);

                // Contains with a char argument resolves to the LINQ Enumerable.Contains over the
                // string's characters. An ID of "gv_2" splits into ["gv", "2"], giving the
                // position "2".
                if (gvSearchGroup.ID.Contains('_'))
                {
                    guidedBrowseSearchGroupIndex = gvSearchGroup.ID.Split('_')[1];
                }

                HyperLink lnkSearchOptions = e.Row.FindControl("lnkSearchOptions") as HyperLink;
                if (lnkSearchOptions != null)
                {
                    // When all options are included, the options link is disabled and no URL is
                    // built, since there is no subset of options to pick.
                    if (guidedBrowseSearchGroup.IncludeAllOptions)
                    {
                        lnkSearchOptions.Enabled = false;
                    }
                    else
                    {
                        Dictionary<string, string> args = new Dictionary<string, string>();
                        // colIndx and chiIndx together locate the search group: guided browse
                        // position, then position within that browse's list.
                        args.Add("colIndx", guidedBrowseSearchGroupIndex);
                        args.Add("chiIndx", guidedBrowseSearchGroupInfoIndex);
                        args.Add("gbtype", ((int)GuidedBrowseType.MultipleChoice).ToString(CultureInfo.InvariantCulture));
                        lnkSearchOptions.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroupOptions, args);
                    }
                }

                // remove search group
                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // Both positions are packed into one argument, for example "2_1" for the
                    // second search group of the third guided browse. gvSearchGroup_RowCommand
                    // splits it on the underscore.
                    lbtnRemove.CommandArgument = guidedBrowseSearchGroupIndex + "_" + guidedBrowseSearchGroupInfoIndex;
                }

                // edit search group
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    args.Add("colIndx", guidedBrowseSearchGroupIndex);
                    args.Add("chiIndx", guidedBrowseSearchGroupInfoIndex);
                    args.Add("gbtype", ((int)GuidedBrowseType.MultipleChoice).ToString(CultureInfo.InvariantCulture));
                    // This link opens the same popup as the add search group link on the repeater
                    // item, but with a real chiIndx, so an existing group is targeted.
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddGuidedBrowseSearchGroup, args);
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvSearchGroup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvSearchGroup_RowCommand(object sender, CommandEventArgs e)
        {
            // The grid is rebound after any DeleteSearchGroup command, even when nothing was
            // removed, so the display matches the model.
            if (e.CommandName == "DeleteSearchGroup")
            {
                int guidedBrowseInfoIndex = 0;
                int guidedBrowseSearchGroupInfoIndex = 0;
                // An argument of "2_1" splits into ["2", "1"]. Both parts are read without a
                // length check.
                string[] commandArgument = e.CommandArgument.ToString().Split('_');

                // Removal happens only when both parts parse as integers. A first part of "-1",
                // left by a grid ID without an underscore, parses, and indexing the list with it
                // throws ArgumentOutOfRangeException.
                if (int.TryParse(commandArgument[0], out guidedBrowseInfoIndex) && int.TryParse(commandArgument[1], out guidedBrowseSearchGroupInfoIndex))
                {
                    // The search group is removed from the nested list inside the shared model
                    // entry, so later binds and popups see the shorter list and positions after it
                    // shift down by one.
                    CategoryInfoModel.GuidedBrowses[guidedBrowseInfoIndex].GuidedBrowseSearchGroups.RemoveAt(guidedBrowseSearchGroupInfoIndex);
                }

                // rebind
                this.SetControlData();
            }
        }
    }
}
