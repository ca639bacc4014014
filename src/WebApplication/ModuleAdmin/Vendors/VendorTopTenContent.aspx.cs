/*
 * Dialog that adds a content item (product, article or bulk email) to a vendor's top-ten list, or
 * edits an existing item's sort order. The list lives in VendorInfoModel.VendorTopTenContent.
 * After each save, the whole list is re-serialised into the vendor's top-ten parameter. When "cid"
 * parses, the dialog opens in edit mode: content id and type are locked, and the sort order is
 * prefilled from the item whose type matches "ctid". Saving validates the text boxes, adds or
 * updates the item, rebuilds the parameter value and raises the completion event.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using System.Text;
using System.Linq;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorTopTenContent : DialogBase
    {
        #region Private Fields

        ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Holds the "cid" value in edit mode; stays 0 when "cid" is absent.
        /// </summary>
        private int _contentId;

        #endregion

        #region Properties

        /// <summary>
        /// Returns 0 when "vid" is missing or not an integer.
        /// </summary>
        private int VendorId
        {
            get
            {
                int vendorId = 0;

                int id = 0;
                if (int.TryParse(Request.QueryString["vid"], out id))
                {
                    vendorId = id;
                }

                return vendorId;
            }
        }

        #endregion

        #region Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            BindContentTypes(this.contentTypeddl);

            // Content types are bound first, so the matching item exists when SelectedValue is set
            // below.
            if (int.TryParse(Request.QueryString["cid"], out _contentId))
            {
                contentIdText.Enabled = false;
                contentIdText.Text = _contentId.ToString();

                // The type is matched by comparing its invariant-culture number with the raw
                // "ctid" string, so "ctid" must be the plain integer value.
                var contentToContentItem = VendorInfoModel.VendorTopTenContent.FirstOrDefault(c => c.AssociatedContentId == _contentId && ((int)c.AssociatedContentType).ToString(CultureInfo.InvariantCulture) == Request.QueryString["ctid"]);
                contentTypeddl.SelectedValue = ((int)contentToContentItem.AssociatedContentType).ToString(CultureInfo.InvariantCulture);
                contentTypeddl.Enabled = false;
                this.sortOrderText.Text = contentToContentItem.SortOrder.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override string Title
        {
            get
            {
                return string.Format("Associate Top Ten content");
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Save | DialogButtons.Cancel;
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                return "Associate";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override void OnSave()
        {
            Save();
        }
        /// <summary>
        /// ValidateAssociation guarantees both text boxes parse, so the inner TryParse below always
        /// succeeds once validation passes.
        /// </summary>
        private void Save()
        {
            if (ValidateAssociation())
            {
                // The drop-down value is the enum's integer, as written by BindContentTypes.
                int contentType = Convert.ToInt32(this.contentTypeddl.SelectedItem.Value); 

                int contentId = 0;
                if (int.TryParse(this.contentIdText.Text.Trim(), out contentId))
                {
                    // An item is identified by content id plus type, so the same id under two
                    // types gives two entries.
                    var item = VendorInfoModel.VendorTopTenContent.FirstOrDefault(c => c.AssociatedContentId == contentId && (int)c.AssociatedContentType == contentType);
                    if (item == null)
                    {
                        item = new ContentToContent();
                        item.AssociatedContentType = (ContentType)contentType;
                        item.ContentType = ContentType.Vendors;
                        item.ContentId = VendorInfoModel.Vendor.Id;
                        item.AssociatedContentId = int.Parse(this.contentIdText.Text.Trim(), CultureInfo.InvariantCulture);
                        item.AssociatedSiteId = AdminContext.Current.Site.Id;
                        item.Enabled = true;
                        item.SortOrder = int.Parse(this.sortOrderText.Text, CultureInfo.InvariantCulture);

                        VendorInfoModel.VendorTopTenContent.Add(item);
                    }
                    else
                    {
                        // In edit mode, and when a new entry repeats an existing id and type, only
                        // the sort order changes.
                        item.SortOrder = int.Parse(this.sortOrderText.Text, CultureInfo.InvariantCulture);
                    }

                    // Create TopTen content item parameter.
                    VendorParameter vendorParameter = VendorInfoModel.GetVendorParameter(VerticalPlatform.Core.Data.Entities.ParameterType.Vendors_TopTenContentAssociation);
                    // The parameter is rebuilt from the full list on every save, not just from the
                    // changed item.
                    vendorParameter.ParameterValue = GetVendorParameterValue();
                }

                base.OnDialogEvent(this, DialogEventResult.CompletedClientClose, "Top content associated successfully.", true);
            }
        }

        /// <summary>
        /// Each item is written as "contentId,typeNumber,sortOrder|". For example, content 42 with
        /// type value T and sort 3, followed by content 7 with type U and sort 1, gives
        /// "42,T,3|7,U,1|" before RemoveEndingPipeline is applied.
        /// </summary>
        private string GetVendorParameterValue()
        {
            StringBuilder sbValue = new StringBuilder();

            foreach (var contentToContentItem in VendorInfoModel.VendorTopTenContent)
            {
                sbValue.Append(contentToContentItem.AssociatedContentId);
                sbValue.Append(',');
                sbValue.Append(Convert.ToInt32(contentToContentItem.AssociatedContentType).ToString(CultureInfo.InvariantCulture));
                sbValue.Append(',');
                sbValue.Append(contentToContentItem.SortOrder);
                sbValue.Append('|');
            }

            return sbValue.ToString().RemoveEndingPipeline();
        }

        /// <summary>
        /// Only these three types are offered. Each value is the enum's integer in invariant
        /// culture, which Save converts back with Convert.ToInt32.
        /// </summary>
        private void BindContentTypes(DropDownList ddlControl)
        {
            // Products
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Products), ((int)ContentType.Products).ToString(CultureInfo.InvariantCulture)));
            // Articles
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Articles), ((int)ContentType.Articles).ToString(CultureInfo.InvariantCulture)));
            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.BulkEmails), ((int)ContentType.BulkEmails).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Both checks run before reporting, so one notification can list both problems.
        /// </summary>
        private bool ValidateAssociation()
        {
            bool validate = true;

            StringBuilder msgError = new StringBuilder();

            int contentId = 0;
            if (!int.TryParse(this.contentIdText.Text.Trim(), out contentId))
            {
                validate = false;

                msgError.Append("Please enter a valid content id. ");
            }

            int sortOrder = 0;
            // Unlike the content id, the sort order is parsed without trimming.
            if (!int.TryParse(this.sortOrderText.Text, out sortOrder))
            {
                validate = false;

                msgError.Append("Please enter a valid sort order. ");
            }

            if (!validate)
            {
                NotifyHelper.SetMessage(msgError.ToString(), "error");
            }

            return validate;
        }
        #endregion
    }
}
