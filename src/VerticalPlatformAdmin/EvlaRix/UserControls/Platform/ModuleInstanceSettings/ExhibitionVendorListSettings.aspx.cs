/*
 * Edits one checkbox setting, ExhibitionVendorListCustomSorting. OnInit shows the stored value in
 * chkCustomSorting with hdnCustomSorting as its paired field, and OnSave adds it to the collection
 * before base.OnSave persists it.
 */
using System;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ExhibitionVendorListSettings : DialogSettingBase
    {
        protected CheckBox chkCustomSorting;
        protected HiddenField hdnCustomSorting;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            ShowCheckBoxSetting("ExhibitionVendorListCustomSorting", chkCustomSorting, hdnCustomSorting);
        }

        public override string Title
        {
            get { return "Exhibition vendpr list settings"; }
        }

        public override void OnSave()
        {
            AddCheckBoxSetting("ExhibitionVendorListCustomSorting", chkCustomSorting, hdnCustomSorting);

            base.OnSave();
        }
    }
}
