/*
 * Edits two display flags of a product rating module, one for showing the rating and one for the
 * citation count link, each as a check box paired with a hidden field. OnInit applies each stored
 * setting to its pair through SetCheckBoxState. OnSave reads each check box with GetCheckBoxState
 * and passes the hidden field value, the setting name and that state to
 * AddModuleSettingToCollection before the base save.
 */
#region

using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web;

#endregion

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductRatingSettings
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
                        case "ProductRatingDisplayStatus":

                            // The paired hidden field is the one OnSave passes as the first
                            // argument, so each check box must stay paired with the same hidden
                            // field in both methods.
                            SetCheckBoxState(displayProductRating, hdnDisplayProductRating, setting);

                            break;

                        case "ProductRatingDisplayCitationCountLink":

                            SetCheckBoxState(citationCountCheck, citationCountHidden, setting);

                            break;
                    }
                }
            }
        }

        public override string Title
        {
            get { return "Product Rating Settings"; }
        }

        public override void OnSave()
        {
            String displayRatingStatus = GetCheckBoxState(displayProductRating);

            AddModuleSettingToCollection(hdnDisplayProductRating.Value, "ProductRatingDisplayStatus",
                displayRatingStatus);

            String citationCountCheckBox = GetCheckBoxState(citationCountCheck);

            // The setting name here has to match the case label in OnInit, or a saved value would
            // not be shown again when the dialog opens.
            AddModuleSettingToCollection(citationCountHidden.Value, "ProductRatingDisplayCitationCountLink",
                citationCountCheckBox);

            base.OnSave();
        }
    }
}
