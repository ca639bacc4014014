/*
 * Admin page that searches tags with a single semicolon-separated text query and lists them with
 * edit and delete actions. DisplayTags parses the query, picks a TagService lookup by content type
 * and binds the grid, turning parse and lookup failures into notifications. Row binding shows who
 * created each tag, wires the edit popup, and adds a delete confirmation that writes the tag id
 * into a hidden field. The delete command reads that field, deletes the tag and reruns the same
 * search to refresh the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Tag
{
    public partial class TagManagement : PageBase
    {
        private TagService _tagService = ServiceFactory.CreateService<TagService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        /// <summary>
        /// Access to this page is declared under the Category subsystem with read access.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Category;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.ReadAccess;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Tag Management";
            // Cleared on every request; search feedback in this file goes through NotifyHelper
            // instead.
            lblMessage.Text = string.Empty;
        }

        protected void btnTags_Click(object source, EventArgs e)
        {
            DisplayTags();
        }

        private void DisplayTags()
        {
            string tagsSearch = txtSearch.Text.Trim();

            if (!string.IsNullOrEmpty(tagsSearch))
            {
                try
                {
                    // The query must have exactly three key=value segments, in this order: content
                    // type, tag name, content id. An example is type=Tag;name=red;id=0. Keys are
                    // not checked; only the value after each first equals sign is used. Any other
                    // segment count does nothing and shows no message.
                    string[] criteria = tagsSearch.Split(";".ToCharArray());
                    if (criteria.Length == 3)
                    {
                        // Enum.Parse accepts a ContentType name (case-sensitive) or a number. An
                        // unknown name throws ArgumentException, which is handled below.
                        VerticalPlatform.Core.Data.Entities.ContentType contentType = (VerticalPlatform.Core.Data.Entities.ContentType)Enum.Parse(typeof(VerticalPlatform.Core.Data.Entities.ContentType), GetItemValue(criteria[0]));
                        string tagName = GetItemValue(criteria[1]);
                        string contentId = GetItemValue(criteria[2]);

                        TagCollection tagCollection = null;

                        // Category and Content look up the tags attached to that item, so the id
                        // must parse as an integer. Tag searches by name and ignores the id. Any
                        // other content type leaves the collection null, which binds an empty
                        // grid.
                        switch (contentType)
                        {
                            case VerticalPlatform.Core.Data.Entities.ContentType.Category:
                            case VerticalPlatform.Core.Data.Entities.ContentType.Content:
                                tagCollection = _tagService.GetTags(contentType, int.Parse(contentId, CultureInfo.InvariantCulture));
                                break;
                            case VerticalPlatform.Core.Data.Entities.ContentType.Tag:
                                tagCollection = _tagService.GetTagsByTagName(tagName);
                                break;
                        }

                        gvTag.DataSource = tagCollection;
                        gvTag.DataBind();
                    }
                }
                catch (DataException)
                {
                    NotifyHelper.SetMessage("No results found for the search.", "info");
                }
                catch (IndexOutOfRangeException)
                {
                    NotifyHelper.SetMessage("Please enter a valid search criteria.", "error");
                }
                catch (ArgumentException)
                {
                    NotifyHelper.SetMessage("Please enter a valid search criteria.", "error");
                }
                catch (FormatException)
                {
                    NotifyHelper.SetMessage("Please enter a valid search criteria.", "error");
                }
                catch (OverflowException)
                {
                    NotifyHelper.SetMessage("Please enter a valid search criteria.", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Please enter a search criteria.", "error");
            }
        }


        /// <summary>
        /// Returns the text between the first and second '='; for name=red that is red. Throws
        /// IndexOutOfRangeException when the segment has no '='.
        /// </summary>
        private string GetItemValue(string item)
        {
            string[] temp = item.Split("=".ToCharArray());
            return temp[1];
        }

        protected void gvTag_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.Tag contentTag = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.Tag;
            if (contentTag != null)
            {
                Label lblUser = e.Row.FindControl("lblUser") as Label;
                if (lblUser != null)
                {
                    // Tags not from a public user show Admin. Public ones show the user's first
                    // name when UserId is positive and the user exists, otherwise the label is
                    // left unchanged. A UserId of 0 or less shows Anonymous.
                    if (contentTag.IsPublicUser)
                    {
                        if (contentTag.UserId > 0)
                        {
                            User user = _userService.GetUser(contentTag.UserId);
                            if (user != null)
                            {
                                lblUser.Text = user.FirstName;
                            }
                        }
                        else
                        {
                            lblUser.Text = "Anonymous";
                        }
                    }
                    else
                    {
                        lblUser.Text = "Admin";
                    }
                }

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    // The Tag popup receives both the tag id and the content-tag id.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("tgid", contentTag.Id.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("cntid", contentTag.ContentTagId.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.Tag, parameters);
                }

                LinkButton lnkDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lnkDelete != null)
                {
                    // The client script uses jQuery to store this row's tag id in hdnTagId before
                    // asking for confirmation. gvTag_RowCommand reads the id from that field
                    // rather than from a command argument.
                    string onClientClick = "$('#" + hdnTagId.ClientID + "').val('" + contentTag.Id + "');return confirm('Are you sure to delete?');";
                    lnkDelete.Attributes.Add("onclick", onClientClick);
                }
            }
        }

        protected void gvTag_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteTag")
            {
                // int.Parse throws if the hidden field is empty. DisplayTags then reruns the
                // search from the current search box text, so the grid reflects the deletion.
                _tagService.DeleteTag(int.Parse(hdnTagId.Value, CultureInfo.InvariantCulture));
                DisplayTags();
            }
        }
    }
}
