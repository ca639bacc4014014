/*
 * Edits a vendor's general details (name, internal name, rank, description, image and keywords)
 * against VendorInfoModel.Vendor. OnInit fills the rank list from the Rank enum, then copies an
 * existing vendor's values into the controls, or defaults the rank for a new vendor. OnLoad shows
 * either the new-vendor row or the existing-vendor row. Save creates the vendor if none exists and
 * writes the controls back. When name, rank, image flag or keywords change, Save raises the
 * article and product search-modified flags. Keywords sit in a list box and are stored as one
 * '|'-joined string. An uploaded image goes into a temporary file named in the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Helpers;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using System.IO;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorControl : ControlBase
    {
        /// <summary>
        /// Separates keywords both in the stored KeyWords string and in hdnRemovedKeywords. A
        /// keyword that itself contains '|' comes back as two entries when PopulateKeyWordsList
        /// splits it.
        /// </summary>
        private const Char Delimiter = '|';

        protected System.Web.UI.WebControls.Label lblVendorIdText;
        protected System.Web.UI.WebControls.Label lblVendorId;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvVendorName;
        protected System.Web.UI.WebControls.TextBox txtInternalName;
        protected System.Web.UI.WebControls.DropDownList ddlRank;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvRank;
        protected System.Web.UI.HtmlControls.HtmlTableRow trNewVendor;
        protected System.Web.UI.WebControls.CheckBox chkEnabled;
        protected System.Web.UI.HtmlControls.HtmlTableRow trExistingVendor;
        protected System.Web.UI.WebControls.HyperLink lnkEnableDisableVendor;
        protected System.Web.UI.WebControls.CheckBox chkHasImage;
        protected System.Web.UI.WebControls.Image imgVendor;
        protected System.Web.UI.WebControls.FileUpload fuVendorImage;
        protected System.Web.UI.WebControls.CheckBox chkResizeImage;
        protected System.Web.UI.WebControls.ListBox lstKeywords;
        protected System.Web.UI.WebControls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.Button btnAddKeyword;
        protected System.Web.UI.WebControls.Button btnRemoveKeyword;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnKeywords;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnRemovedKeywords;
        protected System.Web.UI.WebControls.TextBox descriptionTextBox;

        #region Private properties

        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        /// <summary>
        /// Returns 0 when "vid" is missing or non-numeric. GetImageUrl then skips the media service
        /// lookup.
        /// </summary>
        private int VendorId
        {
            get
            {
                int vendorId = 0;
                int num;

                if (int.TryParse(Request.QueryString["vid"], out num))
                {
                    vendorId = num;
                }
                return vendorId;
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Compares against item text. Added keywords use the same trimmed string for text and
        /// value, so this also matches stored values.
        /// </summary>
        private static bool IsItemExists(System.Web.UI.WebControls.ListBox listBox, string value)
        {
            return listBox.Items.FindByText(value) != null ? true : false;
        }

        /// <summary>
        /// This runs on every request, postbacks included. The rank items must exist before
        /// SetControlData selects the vendor's rank, so LoadControlData has to come first.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadControlData();
            SetControlData();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetVendorStatusControls();
        }

        #endregion
        
        #region Page Methods

        /// <summary>
        /// Each item's text is the site-specific display name and its value is the enum's integer
        /// as invariant text. That value is what Save parses back with int.Parse.
        /// </summary>
        private void LoadControlData()
        {
            var ranks = Enum.GetValues(typeof(Rank));
            foreach (var rank in ranks)
            {
                ddlRank.Items.Add(new System.Web.UI.WebControls.ListItem(
                    VerticalPlatform.Core.Helpers.EnumHelper.GetRankDisplayName((Rank)rank, AdminContext.Current.Site.Id)
                    , ((int)rank).ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// For an existing vendor the control shows the id and the stored values. A new vendor gets
        /// no id label, and its rank defaults to Rank.Ranked.
        /// </summary>
        private void SetControlData()
        {
            Vendor vendor = VendorInfoModel.Vendor;
            if (vendor != null)
            {
                lblVendorIdText.Visible = true;
                lblVendorId.Visible = true;
                lblVendorId.Text = vendor.Id.ToString(CultureInfo.InvariantCulture);
                txtName.Text = vendor.Name;
                txtInternalName.Text = vendor.InternalName;
                ddlRank.SelectedValue = vendor.Rank.ToString(CultureInfo.InvariantCulture);
                descriptionTextBox.Text = vendor.Description;
                // The image preview is set only for vendors flagged HasImage. Otherwise the
                // checkbox and image keep their markup defaults.
                if (vendor.HasImage)
                {
                    chkHasImage.Checked = true;
                    imgVendor.ImageUrl = GetImageUrl();
                }
                PopulateKeyWordsList(vendor.KeyWords);
            }
            else
            {
                lblVendorIdText.Visible = false;
                lblVendorId.Visible = false;
                ddlRank.SelectedValue = ((int)Rank.Ranked).ToString(CultureInfo.InvariantCulture);                
            }
        }

        /// <summary>
        /// An existing vendor hides the new-vendor row with chkEnabled and shows a popup link
        /// labelled with the opposite of its current state, e.g. "Disable" for an enabled vendor. A
        /// new vendor hides that row instead.
        /// </summary>
        private void SetVendorStatusControls()
        {
            Vendor vendor = VendorInfoModel.Vendor;
            if (vendor != null)
            {
                trNewVendor.Visible = false;
                lnkEnableDisableVendor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EnableDisableVendor, null);
                if (vendor.Enabled)
                {
                    lnkEnableDisableVendor.Text = "Disable";
                }
                else
                {
                    lnkEnableDisableVendor.Text = "Enable";
                }
            }
            else
            {
                trExistingVendor.Visible = false;
            }
        }

        /// <summary>
        /// A temporary file recorded by SaveTempImage takes priority and gets a cache-busted
        /// temporary path. Otherwise the stored image is fetched from the media service when
        /// VendorId is positive. Failing both, the result is an empty string.
        /// </summary>
        private string GetImageUrl()
        {
            string vendorImageUrl = string.Empty;
            if (string.IsNullOrEmpty(VendorInfoModel.VendorImageName))
            {
                if (VendorId > 0)
                {
                    var mediaUri = _mediaService.GetContentImage(AdminContext.Current.Site, ContentType.Vendor, VendorId);
                    vendorImageUrl = PathHelper.CacheBust(mediaUri);
                }
            }
            else
            {
                vendorImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(VendorInfoModel.VendorImageName);
            }
            return vendorImageUrl;
        }
        
        #endregion

        #region Control Methods

        /// <summary>
        /// Both checks run, so one notification can carry both messages: an empty name and no rank
        /// give "Please enter a name. Please select a rank."
        /// </summary>
        public override bool Validate()
        {
            bool result = true;
            StringBuilder message = new StringBuilder();
            if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                result = false;
                message.Append("Please enter a name. ");
            }
            if (string.IsNullOrEmpty(ddlRank.SelectedValue))
            {
                result = false;
                message.Append("Please select a rank.");
            }
            if (!result)
            {
                NotifyHelper.SetMessage(message.ToString(), "error");
            }
            return result;
        }

        public override void Save()
        {
            // SiteId and Enabled are set only when the vendor is first created, so chkEnabled has
            // no effect on an existing vendor.
            if (VendorInfoModel.Vendor == null)
            {
                VendorInfoModel.Vendor = new Vendor();
                VendorInfoModel.Vendor.SiteId = AdminContext.Current.Site.Id;
                VendorInfoModel.Vendor.Enabled = chkEnabled.Checked;
            }
            
            var modifiedName = txtName.Text.Trim();
            // The old value is compared before it is overwritten, or the change would go
            // unnoticed. The flags are only ever set to true here, never cleared.
            if (VendorInfoModel.Vendor.Name != modifiedName)
            {
                VendorInfoModel.ArticleSearchContentModified = true;
                VendorInfoModel.ProductSearchContentModified = true;
            }
            VendorInfoModel.Vendor.Name = modifiedName;

            // SelectedValue is one of the invariant integer strings added in LoadControlData.
            // Validate rejects an empty selection before Save.
            int modifiedRank = int.Parse(ddlRank.SelectedValue, CultureInfo.InvariantCulture);
            if (VendorInfoModel.Vendor.Rank != modifiedRank)
            {
                VendorInfoModel.ProductSearchContentModified = true;
            }
            VendorInfoModel.Vendor.Rank = modifiedRank;

            bool isModifiedImageAvailable = chkHasImage.Checked;
            if (VendorInfoModel.Vendor.HasImage != isModifiedImageAvailable)
            {
                VendorInfoModel.ProductSearchContentModified = true;
            }
            VendorInfoModel.Vendor.HasImage = isModifiedImageAvailable;

            VendorInfoModel.Vendor.InternalName = txtInternalName.Text.Trim();
            // The description is neither trimmed nor compared, so editing it never sets a
            // search-modified flag.
            VendorInfoModel.Vendor.Description = descriptionTextBox.Text;

            // Items "alpha" and "beta" give "alpha|beta". Because the comparison is on the whole
            // string, reordering or removing a keyword also counts as a change.
            string modifiedKeywords = GetKeywordsString();
            if (VendorInfoModel.Vendor.KeyWords != modifiedKeywords)
            {
                VendorInfoModel.ArticleSearchContentModified = true;
                VendorInfoModel.ProductSearchContentModified = true;
            }
            VendorInfoModel.Vendor.KeyWords = modifiedKeywords;

            SaveTempImage();
        }

        private void SaveTempImage()
        {
            // An upload is kept only when the has-image box is checked and the file type is
            // allowed. Disallowed types are passed over without a message.
            if ( VendorInfoModel.Vendor.HasImage && fuVendorImage.HasFile)
            {
                if (PathHelper.IsAllowedImageType(fuVendorImage.FileName))
                {
                    string tempFileName = string.Empty;
                    // The first upload gets a fresh temporary name with the uploaded file's
                    // extension. Later uploads reuse the name already in the model and overwrite
                    // that file.
                    if (string.IsNullOrEmpty(VendorInfoModel.VendorImageName))
                    {
                        string extension = Path.GetExtension(fuVendorImage.FileName);
                        tempFileName = FileUploadHelper.GetTemporaryFileName(extension);
                    }
                    else
                    {
                        tempFileName = VendorInfoModel.VendorImageName ;
                    }
                    FileUploadHelper.SaveTemporaryFile(tempFileName, fuVendorImage.FileBytes);
                    VendorInfoModel.VendorImageName = tempFileName;
                }
            }
            // The resize choice is recorded on every save, whether or not a file was uploaded.
            VendorInfoModel.ResizeVendorImage = chkResizeImage.Checked;
        }
        #endregion

        #region Keywords Methods

        /// <summary>
        /// The emptiness check is on the raw text, while the duplicate check and the added item use
        /// the trimmed text. A duplicate shows an error and clears the box without adding.
        /// </summary>
        protected void btnAddKeyword_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtKeywords.Text))
            {
                if (!IsItemExists(lstKeywords, txtKeywords.Text.Trim()))
                {
                    lstKeywords.Items.Add(new System.Web.UI.WebControls.ListItem(txtKeywords.Text.Trim()
                        , txtKeywords.Text.Trim()));
                    txtKeywords.Text = string.Empty;
                }
                else
                {
                    EvlaRix.Helpers.NotifyHelper.SetMessage("Keyword already added to the list.", "error");
                    txtKeywords.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Each removed value is appended to the hidden field, so removing "alpha" and then "beta"
        /// leaves "alpha|beta". The search flags are set at removal time, before Save runs.
        /// </summary>
        protected void btnRemoveKeyword_Click(object sender, EventArgs e)
        {
            if (lstKeywords.SelectedItem != null)
            {
                if (string.IsNullOrEmpty(hdnRemovedKeywords.Value))
                {
                    hdnRemovedKeywords.Value = lstKeywords.SelectedItem.Value;
                }
                else
                {
                    hdnRemovedKeywords.Value = hdnRemovedKeywords.Value + Delimiter + lstKeywords.SelectedItem.Value;
                }
                lstKeywords.Items.Remove(lstKeywords.SelectedItem);
                VendorInfoModel.ArticleSearchContentModified = true;
                VendorInfoModel.ProductSearchContentModified = true;
            }
        }

        /// <summary>
        /// Joins trimmed item values with the delimiter and puts none before the first item. An
        /// empty list yields an empty string, e.g. items "a" and "b" give "a|b".
        /// </summary>
        private string GetKeywordsString()
        {
            string keywordsStr = string.Empty;
            foreach (System.Web.UI.WebControls.ListItem item in lstKeywords.Items)
            {
                if (string.IsNullOrEmpty(keywordsStr))
                {
                    keywordsStr = item.Value.Trim();
                }
                else
                {
                    keywordsStr = keywordsStr + Delimiter + item.Value.Trim();
                }
            }
            return keywordsStr;
        }

        /// <summary>
        /// Reverses GetKeywordsString: "a|b" adds items "a" and "b". A null or empty string adds
        /// nothing, and items are appended without duplicate checks.
        /// </summary>
        private void PopulateKeyWordsList(string keywordsStr)
        {
            if (!string.IsNullOrEmpty(keywordsStr))
            {
                var keywords = keywordsStr.Split(Delimiter);
                foreach (var keyword in keywords)
                {
                    lstKeywords.Items.Add(new System.Web.UI.WebControls.ListItem(keyword, keyword));
                }
            }
        }

        #endregion
    }
}
