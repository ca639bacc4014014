/*
 * Builds the request information module's settings dialog. It fills two drop-downs with fixed
 * lists of five thumbnail sizes and three button choices, then selects the stored image size and
 * display button by setting name, keeping their ids in hidden fields. The lead form popup check
 * box is handled apart from the loop: ShowCheckBoxSetting loads it with the default "False", and
 * AddCheckBoxSetting saves it. OnSave writes all three settings with no validation.
 */
namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using System;

    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;

    public class RequestInformationSettings : DialogSettingBase
    {
        protected System.Web.UI.WebControls.DropDownList ddlSizeExtension;
        protected System.Web.UI.WebControls.HiddenField hdnSizeExtension;
        protected System.Web.UI.WebControls.DropDownList ddlActionButton;
        protected System.Web.UI.WebControls.HiddenField hdnActionButton;
        protected System.Web.UI.WebControls.CheckBox chkLeadFormPopup;
        protected System.Web.UI.WebControls.HiddenField hdnLeadFormPopup;

        public override string Title
        {
            get
            {
                return "Request Information";
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Both lists are filled before the loop so that the stored values can be matched
            // against existing items when SelectedValue is set.
            PopulateImageSizeExtensionDropDownList();

            PopulateActionButtonDropDownList();

            if (Settings != null)
            {
                foreach (VerticalPlatform.Core.Data.Entities.ModuleInstanceSetting setting in Settings)
                {
                    // Because of the else-if, each setting fills at most one control.
                    if (setting.Name == "RequestInformationModuleImageSizeExtension")
                    {
                        ddlSizeExtension.SelectedValue = setting.Value;
                        hdnSizeExtension.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (setting.Name == "RequestInformationModuleDisplayButton")
                    {
                        ddlActionButton.SelectedValue = setting.Value;
                        hdnActionButton.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            // This runs after the loop and outside the null check, so the check box is set up even
            // when Settings is null. The "False" argument is passed as the default.
            ShowCheckBoxSetting("RequestInformationOpenLeadFormPopup", chkLeadFormPopup, hdnLeadFormPopup, "False");
        }
        public override void OnSave()
        {
            AddModuleSettingToCollection(hdnSizeExtension.Value, "RequestInformationModuleImageSizeExtension", ddlSizeExtension.SelectedValue);
            AddModuleSettingToCollection(hdnActionButton.Value, "RequestInformationModuleDisplayButton", ddlActionButton.SelectedValue);
            // The check box is saved by name through AddCheckBoxSetting, which receives the hidden
            // field itself rather than its id value.
            AddCheckBoxSetting("RequestInformationOpenLeadFormPopup", chkLeadFormPopup, hdnLeadFormPopup);
            base.OnSave();
        }
        private void PopulateImageSizeExtensionDropDownList()
        {
            // These five sizes form a fixed list. Each item's value is the integer of its
            // ThumbImagesSize as an invariant string, and that string is what gets stored and
            // later matched in OnInit.
            ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(ThumbImagesSize.Size30X30), ((int)ThumbImagesSize.Size30X30).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(ThumbImagesSize.Size200X200), ((int)ThumbImagesSize.Size200X200).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(ThumbImagesSize.Size500X500), ((int)ThumbImagesSize.Size500X500).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(ThumbImagesSize.Size960X720), ((int)ThumbImagesSize.Size960X720).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(ThumbImagesSize.Size2048X1080), ((int)ThumbImagesSize.Size2048X1080).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
        private void PopulateActionButtonDropDownList()
        {
            // The "All" item carries string.Empty as its value. OnSave stores that value when this
            // item is chosen, and a stored empty value selects it again on load.
            ddlActionButton.Items.Add(new System.Web.UI.WebControls.ListItem("All", string.Empty));
            ddlActionButton.Items.Add(new System.Web.UI.WebControls.ListItem("Lead Button", "LeadButton"));
            ddlActionButton.Items.Add(new System.Web.UI.WebControls.ListItem("Click Through Button", "ClickThroughButton"));
        }
    }
}
