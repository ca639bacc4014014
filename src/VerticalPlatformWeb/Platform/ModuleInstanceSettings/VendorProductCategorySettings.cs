/*
 * Edits two settings for a vendor product category module: a maximum category count entered as
 * text, and a flag for showing all related categories. OnInit delegates loading both controls and
 * their hidden Id fields to base-class helpers, keyed by setting name. OnSave stores the values
 * only when Validate accepts the count.
 */
using System;
using System.Linq;
using System.Web;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class VendorProductCategorySettings : DialogSettingBase
    {
        protected System.Web.UI.WebControls.HiddenField maxCategoriesHidden;
        protected System.Web.UI.WebControls.TextBox maximumCategories;
        protected System.Web.UI.WebControls.HiddenField displayAllRelatedCateogriesHidden;
        protected System.Web.UI.WebControls.CheckBox displayAllRelatedCateogries;

        #region Page Methods

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            ShowTextBoxSetting("VendorProductCategoryMaxCount", maximumCategories, maxCategoriesHidden);
            ShowCheckBoxSetting("DisplayAllProductCategories", displayAllRelatedCateogries, displayAllRelatedCateogriesHidden);
        }

        #endregion

        #region Methods

        public override string Title
        {
            get { return "Vendor Product Category"; }
        }

        public override void OnSave()
        {
            // If validation fails, nothing is added and the base save is skipped. The error
            // message set in Validate is what the admin sees.
            if (Validate())
            {
                AddModuleSettingToCollection(maxCategoriesHidden.Value, "VendorProductCategoryMaxCount", maximumCategories.Text);
                // Checked.ToString() stores the flag as "True" or "False".
                AddModuleSettingToCollection(displayAllRelatedCateogriesHidden.Value, "DisplayAllProductCategories", displayAllRelatedCateogries.Checked.ToString());

                base.OnSave();
            }
        }

        /// <summary>
        /// The result of the base validation is kept and this check is added on top. The count must
        /// parse as an int and be zero or more. For example, "5" passes, while "-1", "abc" and an
        /// empty box all fail with "Invalid Number.".
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            System.Text.StringBuilder errors = new System.Text.StringBuilder();

            int i = 0;
            if (!(int.TryParse(maximumCategories.Text, out i) && i >= 0))
            {
                valid = false;
                errors.Append("Invalid Number.");
            }

            if (!valid)
            {
                NotifyHelper.SetMessage(errors.ToString(), "error");
            }

            return valid;
        }

        #endregion
    }
}
