/*
 * Dialog that edits one "Html" setting of a static HTML module instance. It loads the stored
 * markup and its Id on first display and saves the text through the shared settings collection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class StaticHtmlSettings : DialogSettingBase
    {
        protected Label lblHtml;
        protected TextBox txtHtml;
        protected HiddenField hdnHtml;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The controls are filled only on first load, so on postback the edited text is kept
            // rather than overwritten.
            if (!IsPostBack)
            {
                if (Settings != null)
                {
                    foreach (var item in Settings)
                    {
                        if (item.Name == "Html")
                        {
                            txtHtml.Text = item.Value;
                            hdnHtml.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        public override void OnSave()
        {
            // The Html value is always saved, even when it is empty, unlike the blank-skipping
            // used in other settings dialogs.
            AddModuleSettingToCollection(hdnHtml.Value, "Html", txtHtml.Text);
            base.OnSave();
        }

        public override string Title { get { return "Static Html"; } }
    }
}
