/*
 * Loads and saves the two settings of a recent-thread list: the page size, typed into a text box,
 * and paging on top, kept as check box state. OnInit puts each stored value into its control and
 * the setting's Id into a paired hidden field. OnSave passes that Id, the setting name and the
 * control's current value to AddModuleSettingToCollection, then calls the base save.
 */
#region

using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumRecentThreadListSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // With no settings, the controls and hidden fields keep whatever the markup gives
            // them.
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ForumRecentThreadPageSize":

                            txtNumberOfThreadsPerPage.Text = setting.Value;
                            // The Id is kept in a hidden field so it returns with the posted form
                            // and reaches OnSave alongside the edited value.
                            hdnNoOfThreadsPerPage.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            break;

                        case "ForumRecentThreadPagingOnTop":

                            SetCheckBoxState(chkEnablePagingOnTop, hdnEnablePagingOnTop, setting);

                            break;
                    }
                }
            }
        }

        public override String Title
        {
            get { return "Forum Recent Threads"; }
        }

        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnNoOfThreadsPerPage.Value, "ForumRecentThreadPageSize",
                txtNumberOfThreadsPerPage.Text);

            AddModuleSettingToCollection(hdnEnablePagingOnTop.Value, "ForumRecentThreadPagingOnTop",
                GetCheckBoxState(chkEnablePagingOnTop));

            base.OnSave();
        }
    }
}
