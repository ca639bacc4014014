/*
 * Edits the URL attached to the category held in CategoryInfoModel. OnInit copies the stored URL
 * into the text box and checkbox, and Save writes the form back, creating, updating or removing
 * the Url.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class UrlControl : ControlBase
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SetControlData();
        }

        private void SetControlData()
        {
            if (CategoryInfoModel.CategoryUrl != null)
            {
                txtUrl.Text = CategoryInfoModel.CategoryUrl.UrlText;
                chkOpeninNewWindow.Checked = CategoryInfoModel.CategoryUrl.NewWindow;
            }
        }

        /// <summary>
        /// Blank text with no stored URL leaves it null. Non-blank text with no stored URL creates
        /// a Category-type Url with an empty name. With a stored URL, blank text sets it to null
        /// and non-blank text overwrites its text and new-window flag. The second block also runs
        /// right after creation and writes the same values again.
        /// </summary>
        public override void Save()
        {
            if (CategoryInfoModel.CategoryUrl == null && !string.IsNullOrWhiteSpace(txtUrl.Text.Trim()))
            {
                CategoryInfoModel.CategoryUrl = new Url();
                CategoryInfoModel.CategoryUrl.UrlName = string.Empty;
                CategoryInfoModel.CategoryUrl.UrlText = txtUrl.Text.Trim();
                CategoryInfoModel.CategoryUrl.UrlTypeId = UrlType.Category;
                CategoryInfoModel.CategoryUrl.NewWindow = chkOpeninNewWindow.Checked;
            }

            if (CategoryInfoModel.CategoryUrl != null)
            {
                if (string.IsNullOrWhiteSpace(txtUrl.Text.Trim()))
                {
                    CategoryInfoModel.CategoryUrl = null;
                }
                else
                {
                    CategoryInfoModel.CategoryUrl.UrlText = txtUrl.Text.Trim();
                    CategoryInfoModel.CategoryUrl.NewWindow = chkOpeninNewWindow.Checked;
                }
            }
        }
    }
}
