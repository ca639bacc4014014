/*
 * Edits the PasswordResetExpireDates module setting together with this page's meta description,
 * keywords and referrer policy, which are kept as ContentMetadata through ContentService. OnInit
 * reads the setting value and its Id from Settings. It then fills the referrer-policy list from
 * the enum and loads any stored metadata for the page. OnSave writes the metadata back, creating a
 * record when none exists, and then adds the setting before calling base.OnSave.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class PasswordResetSettings : DialogSettingBase
    {
        #region Variables
        /// <summary>
        /// Shared by LoadMetaTagData and OnSave; both look metadata up by the Password content type
        /// and PageId.
        /// </summary>
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        #endregion

        #region Override Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting item in Settings)
                {
                    // If Settings has this name more than once, the last entry wins. The Id goes
                    // into the hidden field so that OnSave can pass it back with the edited value.
                    if (item.Name == "PasswordResetExpireDates")
                    {
                        txtNoOfDates.Text = item.Value;
                        hdnNoOfDates.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }

            // Must run before LoadMetaTagData, which sets SelectedIndex and needs the items to be
            // there.
            SetReferrelTypes();

            LoadMetaTagData();
        }

        /// <summary>
        /// Sets the referrel types.
        /// </summary>
        private void SetReferrelTypes()
        {
            // The list index is used as the enum value both here and in OnSave. For example, index
            // 2 maps to (MetaReferrerPolicyType)2, which holds while the enum's values run 0, 1, 2
            // in order.
            foreach (int enumItem in Enum.GetValues(typeof(MetaReferrerPolicyType)))
            {
                ddlReferrelPolicy.Items.Add(new ListItem(Enum.GetName(typeof(MetaReferrerPolicyType), enumItem), enumItem.ToString()));
            }
        }

        /// <summary>
        /// Loads the meta tag data.
        /// </summary>
        private void LoadMetaTagData()
        {
            ContentMetadata item = _contentService.GetContentMetadata((int)ContentType.Password, PageId);

            if (item != null)
            {
                txtDescription.Text = item.Description;
                txtKeywords.Text = item.Keywords;
                ddlReferrelPolicy.SelectedIndex = (int)item.ReferrerType;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Password Reset";
            }
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            ContentMetadata item = _contentService.GetContentMetadata((int)ContentType.Password, PageId);

            // Without a record, the new one is tied to the current admin site, the Password type
            // and PageId, so the same lookup finds it next time.
            if (item == null)
            {
                item = new ContentMetadata();
                item.SiteId = AdminContext.Current.Site.Id;
                item.ContentType = ContentType.Password;
                item.ContentId = PageId;
            }

            // Saving always enables the record.
            item.Enabled = true;
            item.Description = txtDescription.Text.Trim();
            item.Keywords = txtKeywords.Text.Trim();
            item.ReferrerType = (MetaReferrerPolicyType)ddlReferrelPolicy.SelectedIndex;

            _contentService.SaveContentMetadata(item);

            // A blank box adds nothing for this setting. base.OnSave runs last, after the setting
            // has been added.
            if (!string.IsNullOrEmpty(txtNoOfDates.Text.Trim()))
            {
                AddModuleSettingToCollection(hdnNoOfDates.Value, "PasswordResetExpireDates", txtNoOfDates.Text.Trim());
            }
            base.OnSave();
        }
        #endregion
    }
}
