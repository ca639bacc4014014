/*
 * Builds the related-product module's settings dialog. On init it fills the image size drop-down
 * from the media service, then loads six stored settings by name into text boxes, the drop-down
 * and check boxes, keeping each setting's id in a paired hidden field. OnSave rejects the input
 * when paging is enabled but no page size is given, showing an error through NotifyHelper.
 * Otherwise it adds all six settings and calls base.OnSave. The drop-down is filled before the
 * stored value is selected, so that value has to match one of the listed items.
 */
namespace EvlaRix.Platform.ModuleInstanceSettings
{
    using System;
    using System.Linq;

    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;

    public class RelatedProductSettings : DialogSettingBase
    {
        /// <summary>
        /// Each dialog instance gets its own service from ServiceFactory. It is used only to list
        /// the image sizes offered in the drop-down.
        /// </summary>
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        protected System.Web.UI.WebControls.TextBox txtPageSize;
        protected System.Web.UI.WebControls.HiddenField hdnPageSize;
        protected System.Web.UI.WebControls.RegularExpressionValidator revPageSize;
        protected System.Web.UI.WebControls.DropDownList ddlSizeExtension;
        protected System.Web.UI.WebControls.HiddenField hdnSizeExtension;
        protected System.Web.UI.WebControls.TextBox txtCompareItems;
        protected System.Web.UI.WebControls.HiddenField hdnCompareItems;
        protected System.Web.UI.WebControls.RegularExpressionValidator revCompareItems;
        protected System.Web.UI.WebControls.CheckBox chkHideWhenEmpty;
        protected System.Web.UI.WebControls.HiddenField hdnHideWhenEmpty;
        protected System.Web.UI.WebControls.CheckBox chkDisablePaging;
        protected System.Web.UI.WebControls.HiddenField hdnDisablePaging;
        protected System.Web.UI.WebControls.CheckBox chkHideWhenNavigatedFromSearch;
        protected System.Web.UI.WebControls.HiddenField hdnHideWhenNavigatedFromSearch;

        public override string Title
        {
            get
            {
                return "Related product";
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // This has to run before the loop below, because setting SelectedValue relies on the
            // items already being present.
            PopulateImageSizeExtensionDropDownList();

            if (Settings != null)
            {
                // Every setting is checked against each name with separate ifs. If a name occurs
                // twice, the later entry overwrites the control.
                foreach (VerticalPlatform.Core.Data.Entities.ModuleInstanceSetting setting in Settings)
                {
                    if (setting.Name == "RelatedProductModulePageSize")
                    {
                        txtPageSize.Text = setting.Value;
                        hdnPageSize.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                 

                    if (setting.Name == "RelatedProductModuleImageSizeExtension")
                    {
                        ddlSizeExtension.SelectedValue = setting.Value;
                        hdnSizeExtension.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (setting.Name == "RelatedProductModuleCompareItemCount")
                    {
                        txtCompareItems.Text = setting.Value;
                        hdnCompareItems.Value = setting.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                    if (setting.Name == "RelatedProductModuleHideWhenEmpty")
                    {

                        SetCheckBoxState(chkHideWhenEmpty, hdnHideWhenEmpty, setting);
                    }

                    if (setting.Name == "RelatedProductModuleDisablePaging")
                    {
                        SetCheckBoxState(chkDisablePaging, hdnDisablePaging, setting);
                    }

                    if (setting.Name == "RelatedProductModuleHideWhenNavigatedFromSeachCategory")
                    {
                        SetCheckBoxState(chkHideWhenNavigatedFromSearch, hdnHideWhenNavigatedFromSearch, setting);
                    }
                }


            }
        }
        public override void OnSave()
        {

            // A blank page size is only an error while paging stays enabled. For example, if
            // chkDisablePaging is unchecked and the box holds "  ", Trim leaves an empty string,
            // the message is shown, and nothing is added or saved. With paging disabled, an empty
            // page size is accepted.
            if ((chkDisablePaging.Checked == false) && (string.IsNullOrEmpty(txtPageSize.Text.Trim())))
            {
                EvlaRix.Helpers.NotifyHelper.SetMessage("Please enter the page size", "error");
            }
            else
            {
                // All six settings are added together, and only when validation passes, so a
                // rejected save leaves none of them queued.
                AddModuleSettingToCollection(hdnPageSize.Value, "RelatedProductModulePageSize", txtPageSize.Text.Trim());
                AddModuleSettingToCollection(hdnSizeExtension.Value, "RelatedProductModuleImageSizeExtension", ddlSizeExtension.SelectedValue);
                AddModuleSettingToCollection(hdnCompareItems.Value, "RelatedProductModuleCompareItemCount", txtCompareItems.Text.Trim());
                AddModuleSettingToCollection(hdnHideWhenEmpty.Value, "RelatedProductModuleHideWhenEmpty", GetCheckBoxState(chkHideWhenEmpty));
                AddModuleSettingToCollection(hdnDisablePaging.Value, "RelatedProductModuleDisablePaging", GetCheckBoxState(chkDisablePaging));
                AddModuleSettingToCollection(hdnHideWhenNavigatedFromSearch.Value, "RelatedProductModuleHideWhenNavigatedFromSeachCategory", GetCheckBoxState(chkHideWhenNavigatedFromSearch));
                base.OnSave();
            }
        }

        private void PopulateImageSizeExtensionDropDownList()
        {
            // ToList is needed to reach List.ForEach. Each size becomes an item whose text comes
            // from EnumHelper and whose value is the enum's integer as an invariant string, the
            // same form the stored setting value is matched against in OnInit.
            _mediaService.GetImageSizesForContentType(ContentType.Image).ToList().ForEach(size =>
           {
               ddlSizeExtension.Items.Add(new System.Web.UI.WebControls.ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(System.Globalization.CultureInfo.InvariantCulture)));
           });
        }
    }
}
