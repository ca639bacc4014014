/*
 * Loads and saves three settings of a post list: the page size as text, and paging on top and
 * sorting as check box states. OnInit walks the stored settings and fills each control, putting
 * the setting's Id into the hidden field paired with that control. OnSave reads each pair back and
 * hands Id, name and value to AddModuleSettingToCollection before the base save.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadPostListSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    // Names not matched here are skipped, so each name must be spelled exactly as
                    // in OnSave for a stored value to reach its control.
                    switch (setting.Name)
                    {
                        case "ForumPostPageSize":

                            txtNumberOfPostsPerPage.Text = setting.Value;
                            hdnNoOfPostsPerPage.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            break;

                        case "ForumPostListPagingOnTop":

                            SetCheckBoxState(chkEnablePagingOnTop, hdnEnablePagingOnTop, setting);

                            break;

                        case "ForumPostListSorting":
                            SetCheckBoxState(chkSorting, hdnSorting, setting);
                            break;
                    }
                }
            }
        }

        public override String Title
        {
            get { return "Forum Post List"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnNoOfPostsPerPage.Value, "ForumPostPageSize", txtNumberOfPostsPerPage.Text);

            AddModuleSettingToCollection(hdnEnablePagingOnTop.Value, "ForumPostListPagingOnTop",
                GetCheckBoxState(chkEnablePagingOnTop));

            // Sorting is stored as check box state, so it goes through the same GetCheckBoxState
            // path as paging on top.
            AddModuleSettingToCollection(hdnSorting.Value, "ForumPostListSorting", GetCheckBoxState(chkSorting));

            base.OnSave();
        }
    }
}
