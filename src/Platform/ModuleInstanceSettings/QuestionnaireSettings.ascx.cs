/*
 * Stores a single checkbox setting, QuestionnaireOpenLeadFormPopup, loading it in OnInit and
 * saving it in OnSave.
 */
using VerticalPlatform.Core.Data.Entities;
using System;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class QuestionnaireSettings : DialogSettingBase
    {
        public override string Title => "Ask a Question";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ShowCheckBoxSetting("QuestionnaireOpenLeadFormPopup", chkLeadFormPopup, hdnLeadFormPopup, Boolean.FalseString);
        }

        public override void OnSave()
        {
            // Uses the same setting name and hidden field as OnInit, so the two calls must stay in
            // step.
            AddCheckBoxSetting("QuestionnaireOpenLeadFormPopup", chkLeadFormPopup, hdnLeadFormPopup);

            base.OnSave();
        }
    }
}
