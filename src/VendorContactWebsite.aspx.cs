/*
 * Edits the website entries of one vendor contact, picked by the "index" query value from
 * VendorInfoModel.ContactInformationList. On the first request the type drop-down and the grid of
 * existing entries are filled. The add button validates the inputs, appends an entry, clears the
 * inputs and rebinds the grid. OnSave appends an entry from the current inputs and raises the
 * Saved dialog event. A remove command in the grid deletes the entry at the row index that
 * RowDataBound stored on the row's link.
 */
using System;
using System.Linq;
using System.Text;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Services;
using System.Globalization;
using VerticalPlatform.Core.Data.CompositeEntities;


namespace EvlaRix.ModuleAdmin.Vendors
{
    /// <summary>
    /// Dialog page whose add, save and remove actions all go through WebsiteInformationList.
    /// </summary>
    public class VendorContactWebsite : DialogBase
    {
        protected DropDownList DdlWebsiteTypeList;
        protected TextBox txtWebsiteDisplayName;
        protected RequiredFieldValidator rfvWebsiteDisplayName;
        protected TextBox txtWebsite;
        protected RequiredFieldValidator rfvWebsite;
        protected RegularExpressionValidator revWebsite;
        protected Button BtnAddWebsite;
        protected GridView GVWebsites;

        #region Private Properties

        /// <summary>
        /// Falls back to 0 when "index" is missing or not an integer: "?index=2" gives 2 and
        /// "?index=abc" gives 0. Negative numbers are passed through unchanged.
        /// </summary>
        private int CurrentIndex
        {
            get
            {
                int index = 0;
                int num;

                if (int.TryParse(Request.QueryString["index"], out num))
                {
                    index = num;
                }
                return index;
            }
        }

        /// <summary>
        /// Any non-empty "n" value counts as new, so "n=0" is also true. Only Title reads it.
        /// </summary>
        private bool NewWebSite
        {
            get
            {
                bool isNew = false;
                if (!string.IsNullOrEmpty(Request.QueryString["n"]))
                {
                    isNew = true;
                }
                return isNew;
            }
        }

        #endregion

        #region Public Properties

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Save;
            }
        }

        /// <summary>
        /// Re-read on every access, so the grid, add and remove all act on the Websites of the
        /// contact at CurrentIndex.
        /// </summary>
        private WebsiteInformationCollection WebsiteInformationList
        {
            get
            {
                return VendorInfoModel.ContactInformationList[CurrentIndex].Websites;
            }
        }

        public override string Title
        {
            get
            {
                string title = "Edit Website";
                if (NewWebSite)
                {
                    title = "Add Website";
                }
                return title;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Binding happens only on the first request. On postbacks the drop-down items and grid
        /// rows come back from view state, which keeps the user's selection.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {
                LoadWebsiteTypeDropDownList();
                ShowWebsites();
            }
        }

        /// <summary>
        /// The type value parses cleanly because every item in the drop-down has an integer value.
        /// The URL text and name are trimmed and assigned after the Add call.
        /// </summary>
        public override void OnSave()
        {
            WebsiteInformationCollection websiteInfoes = WebsiteInformationList;
            WebsiteInformation newWebsite = new WebsiteInformation();
            newWebsite.Website = new Website()
            {
                ContactType = (ContactType)int.Parse(DdlWebsiteTypeList.SelectedValue, CultureInfo.InvariantCulture)
            };
            newWebsite.Website.Enabled = true;
            newWebsite.ContactWebsite = new ContactWebsite()
            {
                IsPrimary = true
            };
            newWebsite.ContactWebsite.Enabled = true;
            newWebsite.Url = new Url()
            {
                UrlTypeId = UrlType.DefaulUrl
            };
            newWebsite.Url.Enabled = true;
            websiteInfoes.Add(newWebsite);
            newWebsite.Url.UrlText = txtWebsite.Text.Trim();
            newWebsite.Url.UrlName = txtWebsiteDisplayName.Text.Trim();
            OnDialogEvent(this, DialogEventResult.Saved, "Website information added successfully.", true);
        }

        /// <summary>
        /// Every check runs, even after one fails, so all messages go out in one error notice. For
        /// example, a blank display name with no type chosen gives "Please enter a display name.
        /// Please select a website type."
        /// </summary>
        public override bool Validate()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();
            if (string.IsNullOrEmpty(txtWebsiteDisplayName.Text.Trim()))
            {
                result = false;
                message.Append("Please enter a display name. ");
            }
            if (string.IsNullOrEmpty(txtWebsite.Text.Trim()))
            {
                result = false;
                message.Append("Please enter a url.");
            }
            // "-1" is the value of the "Select" item added by LoadWebsiteTypeDropDownList.
            if (DdlWebsiteTypeList.SelectedValue == "-1")
            {
                result = false;
                message.Append("Please select a website type.");
            }
            if (!result)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
            return result;
        }

        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }

        /// <summary>
        /// The command argument is the row index set in RowDataBound. That index matches the list
        /// position because the grid is bound straight to the list in order. Rebinding after
        /// RemoveAt renumbers the remaining rows.
        /// </summary>
        protected void GVWebsites_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveWebsite")
            {
                int i = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                WebsiteInformationList.RemoveAt(i);
                ShowWebsites();
            }
        }

        protected void GVWebsites_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no DataItem, so the cast gives null and those rows are
            // skipped.
            WebsiteInformation webInfo = e.Row.DataItem as WebsiteInformation;
            if (webInfo != null)
            {
                Label lblWebsiteType = e.Row.FindControl("lblWebsiteType") as Label;
                if (lblWebsiteType != null)
                {
                    // Shows the enum member name, for example "SalesWebsite".
                    lblWebsiteType.Text = webInfo.Website.ContactType.ToString();
                }

                Label lblWebsiteDisplayName = e.Row.FindControl("lblWebsiteDisplayName") as Label;
                if (lblWebsiteDisplayName != null)
                {
                    lblWebsiteDisplayName.Text = webInfo.Url.UrlName;
                }

                Label lblWebsite = e.Row.FindControl("lblWebsite") as Label;
                if (lblWebsite != null)
                {
                    lblWebsite.Text = webInfo.Url.UrlText;
                }

                LinkButton lnkRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lnkRemove != null)
                {
                    lnkRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        #endregion

        #region Private Methods

        private void ShowWebsites()
        {
            GVWebsites.DataSource = WebsiteInformationList;
            GVWebsites.DataBind();
        }

        private void LoadWebsiteTypeDropDownList()
        {
            // Clearing first keeps the items from repeating if this runs more than once.
            DdlWebsiteTypeList.Items.Clear();
            // Placeholder entry that Validate rejects.
            DdlWebsiteTypeList.Items.Add(new ListItem("Select", "-1"));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.WebSite.ToString(), ((int)ContactType.WebSite).ToString(CultureInfo.InvariantCulture)));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.SalesWebsite.ToString(), ((int)ContactType.SalesWebsite).ToString(CultureInfo.InvariantCulture)));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.ManufacturerWebsite.ToString(), ((int)ContactType.ManufacturerWebsite).ToString(CultureInfo.InvariantCulture)));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.TwitterWebsite.ToString(), ((int)ContactType.TwitterWebsite).ToString(CultureInfo.InvariantCulture)));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.FacebookWebsite.ToString(), ((int)ContactType.FacebookWebsite).ToString(CultureInfo.InvariantCulture)));
            DdlWebsiteTypeList.Items.Add(new ListItem(ContactType.BlogWebsite.ToString(), ((int)ContactType.BlogWebsite).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Adds one entry without closing the dialog, so several websites can be entered in a row.
        /// </summary>
        protected void BtnAddWebsite_Click(object sender, EventArgs e)
        {
            if (Validate())
            {
                WebsiteInformation newWebsite = new WebsiteInformation();
                newWebsite.Website = new Website();
                newWebsite.Website.Enabled = true;
                // Validate has already rejected "-1", so only the real website types reach this
                // cast.
                newWebsite.Website.ContactType = (ContactType)int.Parse(DdlWebsiteTypeList.SelectedValue, CultureInfo.InvariantCulture);
                newWebsite.ContactWebsite = new ContactWebsite()
                {
                    IsPrimary = true
                };
                newWebsite.ContactWebsite.Enabled = true;
                newWebsite.Url = new Url();
                // Unlike OnSave, the text is stored as typed, not trimmed, although Validate
                // checked the trimmed value.
                newWebsite.Url.UrlName = txtWebsiteDisplayName.Text;
                newWebsite.Url.UrlText = txtWebsite.Text;
                newWebsite.Url.UrlTypeId = UrlType.DefaulUrl;
                newWebsite.Url.Enabled = true;
                WebsiteInformationList.Add(newWebsite);
                // Passes false as the last argument, where OnSave passes true.
                OnDialogEvent(this, DialogEventResult.Saved, "Website information added successfully.", false);
                // Resetting to the placeholder and empty boxes makes the next entry start blank.
                DdlWebsiteTypeList.SelectedIndex = 0;
                txtWebsite.Text = string.Empty;
                txtWebsiteDisplayName.Text = string.Empty;
                ShowWebsites();
            }
        }

        #endregion
    }
}
