/*
 * A settings dialog with one option: on init it sets the author-user checkbox from the stored
 * setting of that name, and on save it adds the checkbox back as a setting before calling the base
 * save.
 */
using System;

using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ReviewFormSettings : DialogSettingBase
    {
        public override void OnSave()
        {
            AddCheckBoxSetting("CreateRegisteredUserForAuthor", createUserForAuthorCheckbox, hiddenCreateUserForAuthor);
            base.OnSave();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // When Settings is null the loop is skipped and the checkbox keeps its markup default.
            if (Settings != null)
                foreach (var setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "CreateRegisteredUserForAuthor":
                            SetCheckBoxState(createUserForAuthorCheckbox, hiddenCreateUserForAuthor, setting);
                            break;
                    }
                }
        }

        public override string Title
        {
            get { return "Review Form"; }
        }

    }
}
