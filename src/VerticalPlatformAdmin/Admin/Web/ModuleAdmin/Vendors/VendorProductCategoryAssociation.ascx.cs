/*
 * A dialog for adding a manual product-category association to the vendor being edited, or for
 * changing the sort order of an existing one when a catid query value is given. Associations are
 * kept in VendorInfoModel.ManualProductCategories. After each change, the vendor's manual-category
 * parameter is rewritten as a serialized string of all of them. Results are reported through
 * OnDialogEvent rather than return values.
 */
using System;
using System.Globalization;
using System.Text;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorProductCategoryAssociation : DialogBase
    {
        #region Public Properties

        /// <summary>
        /// Any non-empty catid value selects the edit title.
        /// </summary>
        public override string Title
        {
            get
            {
                if(string.IsNullOrEmpty(Request.QueryString["catid"]))
                    return "Add Category Association";
                else
                   return "Edit Category Association";
            }
        }

        public override DialogButtons Buttons
        {
            get { return DialogButtons.SaveCancel; }
        }

        public override string SaveButtonCaption
        {
            get { return "Associate"; }
        }
        #endregion
        #region Event Handling

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            int catId;
            // In edit mode the category id is shown but locked, so only the sort order can change.
            if (int.TryParse(Request.QueryString["catid"], out catId))
            {
                var contentToContent = VendorInfoModel.GetContentToContentByAssociatedId(VendorInfoModel.ManualProductCategories, catId);
                associatedCategoryId.Enabled = false;
                associatedCategoryId.Text = catId.ToString(CultureInfo.InvariantCulture);
                sortOrderInput.Text = contentToContent.SortOrder.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Public Methods

        public override void OnSave()
        {
            // The category id box must hold an integer; int.Parse throws otherwise.
            var associatedCategoryIdVal = int.Parse(associatedCategoryId.Text.Trim(), CultureInfo.InvariantCulture);

            var contentToContent = VendorInfoModel.GetContentToContentByAssociatedId(VendorInfoModel.ManualProductCategories,  associatedCategoryIdVal);
           
            VendorParameter categoryAssociations = VendorInfoModel.GetVendorParameter(ParameterType.VendorManualContentCategoryAssociation);
            
            // When no association exists for this id, a new enabled Vendor-to-Site link is created
            // with the current site as its associated site.
            if (contentToContent == null)
            {
                contentToContent = new ContentToContent();
                contentToContent.AssociatedContentType = ContentType.Site;
                contentToContent.ContentType = ContentType.Vendor; 
                contentToContent.ContentId = VendorInfoModel.Vendor.Id;
                contentToContent.AssociatedContentId = int.Parse(associatedCategoryId.Text.Trim(), CultureInfo.InvariantCulture);
                contentToContent.AssociatedSiteId = AdminContext.Current.Site.Id;
                contentToContent.Enabled = true;
                contentToContent.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                VendorInfoModel.ManualProductCategories.Add(contentToContent);
                associatedCategoryId.Text = string.Empty;
                categoryAssociations.ParameterValue = GetManualCategoryIds();
                OnDialogEvent(this, DialogEventResult.Success, "Category added successfully", true);
            }
            else if(int.TryParse(Request.QueryString["catid"], out associatedCategoryIdVal))
            {
                contentToContent.SortOrder = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);
                categoryAssociations.ParameterValue = GetManualCategoryIds();
                OnDialogEvent(this, DialogEventResult.Success, "Category updated successfully", true);
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Confirm, "Category already added", true);
            }
            // Both inputs are cleared whichever branch ran, leaving the dialog blank for the next
            // entry.
            sortOrderInput.Text = string.Empty;
            associatedCategoryId.Text = string.Empty;
        }

        /// <summary>
        /// Serializes every association as id,sortOrder pairs separated by pipes. For categories 12
        /// (order 1) and 40 (order 2), the builder holds "12,1|40,2|" before RemoveEndingPipeline
        /// is applied. An empty list yields an empty builder string.
        /// </summary>
        private string GetManualCategoryIds()
        {
            var ids = new StringBuilder();
            foreach (var content in VendorInfoModel.ManualProductCategories)
            {
                ids.Append(content.AssociatedContentId);
                ids.Append(',');
                ids.Append(content.SortOrder);
                ids.Append('|');
            }
            return ids.ToString().RemoveEndingPipeline();
        }

        #endregion
    }
}
