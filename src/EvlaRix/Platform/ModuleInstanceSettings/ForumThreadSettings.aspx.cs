/*
 * Loads and saves the page size and the paging-on-top flag of a thread list. Stored values go into
 * a text box and a check box during OnInit, and each setting's Id goes into a hidden field. OnSave
 * sends each hidden Id with its setting name and current value to AddModuleSettingToCollection,
 * then calls the base save.
 */
#region

using System;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ForumThreadSettings
        : DialogSettingBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ForumThreadPageSize":

                            txtNumberOfThreadsPerPage.Text = setting.Value;
                            // The Id travels in the hidden field so that OnSave can pass it back
                            // with the new page size.
                            hdnNoOfThreadsPerPage.Value = setting.Id.ToString(CultureInfo.InvariantCulture);

                            break;

                        case "ForumThreadPagingOnTop":

                            SetCheckBoxState(chkEnablePagingOnTop, hdnEnablePagingOnTop, setting);

                            break;
                    }
                }
            }
        }

        public override String Title
        {
            get { return "Forum Threads"; }
        }

        public override void OnSave()
        {
            // The page size is passed as typed, with no trimming or range check in this class.
            AddModuleSettingToCollection(hdnNoOfThreadsPerPage.Value, "ForumThreadPageSize",
                txtNumberOfThreadsPerPage.Text);

            AddModuleSettingToCollection(hdnEnablePagingOnTop.Value, "ForumThreadPagingOnTop",
                GetCheckBoxState(chkEnablePagingOnTop));

            base.OnSave();
        }
    }
}
