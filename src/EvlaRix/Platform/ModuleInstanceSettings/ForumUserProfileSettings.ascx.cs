/*
 * Lets an admin edit a forum user profile module: the number of posts per page and whether paging
 * also appears at the top. OnInit copies each stored value into its control and keeps the
 * setting's Id in a paired hidden field. OnSave passes both values back with those ids and then
 * calls base.OnSave.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ForumUserProfileSettings : DialogSettingBase
    {
        #region Controls

        protected CheckBox chkEnablePagingOnTop;
        protected HiddenField hdnEnablePagingOnTop;
        protected TextBox txtNumberOfPostsPerPage;
        protected HiddenField hdnNoOfPostsPerPage;
        protected CompareValidator cpvNumberOfPostsPerPage;

        #endregion Controls

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // With no settings, the text box and checkbox keep their markup defaults and the
            // hidden fields stay empty.
            if (Settings != null)
            {
                foreach (var setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case ModuleInstanceSettingName.ForumUserProfilePageSize:
                            // The page size is copied as raw text, with no parsing. Posted form
                            // values are applied after Init, so on a postback the admin's input
                            // replaces what is set here.
                            txtNumberOfPostsPerPage.Text = setting.Value;
                            hdnNoOfPostsPerPage.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case ModuleInstanceSettingName.ForumUserProfilePagingOnTop:
                            SetCheckBoxState(chkEnablePagingOnTop, hdnEnablePagingOnTop, setting);
                            break;
                    }
                }
            }
        }

        public override string Title
        {
            get
            {
                return "Forum User Profile";
            }
        }

        public override void OnSave()
        {
            // The text is saved exactly as entered, without trimming.
            AddModuleSettingToCollection(hdnNoOfPostsPerPage.Value,
            ModuleInstanceSettingName.ForumUserProfilePageSize, txtNumberOfPostsPerPage.Text);

            AddModuleSettingToCollection(hdnEnablePagingOnTop.Value,
            ModuleInstanceSettingName.ForumUserProfilePagingOnTop, GetCheckBoxState(chkEnablePagingOnTop));

            base.OnSave();
        }
    }
}
