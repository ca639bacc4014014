/*
 * Edits the list of absolute URLs allowed for product tracking, stored as one comma-separated
 * setting. OnInit splits the stored value into the list box and keeps the setting's Id in a hidden
 * field. The add and remove buttons edit the list, and OnSave joins the items back with commas and
 * saves them with that Id.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class ProductTrackingSettings : DialogSettingBase
    {
        protected TextBox txtAllowedUrl;
        protected Button btnAddUrl;
        protected ListBox lstUrls;
        protected Button btnRemoveUrl;
        protected HiddenField hdnAllowedUrls;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    switch (setting.Name)
                    {
                        case "ProductTrackingAllowedUrls":
                            hdnAllowedUrls.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                            SetAllowedUrList(setting.Value);
                            break;

                    }
                }
            }
        }

        private void SetAllowedUrList(string allowedUrls)
        {
            // Empty pieces from doubled or trailing commas are skipped, so "u1,,u2," gives two
            // items.
            string[] urls = allowedUrls.Split(',');
            for (int i = 0; i < urls.Length; i++)
            {
                string url = urls[i];
                if (!string.IsNullOrEmpty(url))
                {
                    lstUrls.Items.Add(new ListItem(url, url));
                }
            }
        }
        
        private string GetAllowedUrlList()
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (ListItem listbox in lstUrls.Items)
            {
                stringBuilder.Append(listbox.Value);
                stringBuilder.Append(",");
            }

            // Every item is followed by a comma, so the last character is dropped: items u1 and u2
            // give "u1,u2". An empty list yields an empty string.
            string urlString = stringBuilder.ToString();

            if ((urlString.Length) > 1)
            {
                urlString = urlString.Remove(urlString.Length - 1, 1);
            }


            return urlString;
        }

        protected void btnRemoveUrl_Click(object sender, EventArgs e)
        {
            if (lstUrls.SelectedIndex != -1)
                lstUrls.Items.RemoveAt(lstUrls.SelectedIndex);

        }

        protected void btnAddUrl_Click(object sender, EventArgs e)
        {
            var url = txtAllowedUrl.Text.Trim();

            if (!string.IsNullOrEmpty(url))
            {
                Uri myUri;
                // Only absolute URIs are accepted, and an entry that IsContainListItem already
                // finds in the list is not added again. An invalid entry shows an error and
                // returns before the text box is cleared, leaving the text for correction.
                if (Uri.TryCreate(url, UriKind.Absolute, out myUri))
                {
                    if (!IsContainListItem(lstUrls, url))
                    {
                        lstUrls.Items.Add(new ListItem(url, url));
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Please Select Valid Url", "error");
                    return;
                }
            }

            // Reached for empty input and for valid entries, whether or not they were added.
            txtAllowedUrl.Text = string.Empty;
        }

       private bool ValidateSettings()
        {
            return true;
        }

        public override string Title
        {
            get
            {
                return "Product Tracking";
            }
        }
    
        public override void OnSave()
        {
            // ValidateSettings returns true, so the URL list is stored on every save.
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(hdnAllowedUrls.Value, "ProductTrackingAllowedUrls", GetAllowedUrlList());
             
                base.OnSave();
            }
        }
    }
}
