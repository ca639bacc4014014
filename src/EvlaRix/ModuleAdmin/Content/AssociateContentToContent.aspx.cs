/*
 * Admin dialog page that lists, adds, edits and deletes associations between one content item and
 * other content. OnLoad takes the content type and id from the ContentType and ContentId
 * properties, or from the "ctid" and "cid" query values when the id is still zero. It then fills
 * the associated-type dropdown on the first request, reads the chosen associated type, shows or
 * hides the vendor, category and two-way rows, binds the paged grid and registers the client
 * content picker script. Because ASP.NET raises control events after Load, every handler can rely
 * on _contentType, _contentId and _associatedContentTypeId having already been set. Saving goes
 * through SaveContentToContent, which also adds library-to-vendor and library-to-category links
 * for library-to-product rows and then rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Content
{
    public partial class AssociateContentToContent : DialogBase
    {
        /// <summary>
        /// Rows per grid page. The pager, the paged service query and the last-page arithmetic in
        /// GridViewDataBind all use this value.
        /// </summary>
        private const int PageSize = 10;

        /// <summary>
        /// The service instances are created once per page instance and are shared by every handler
        /// within a single request.
        /// </summary>
        private readonly ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private readonly CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Identifies the content whose associations are listed. It is set through the properties
        /// or from the query string in OnLoad.
        /// </summary>
        private ContentType _contentType;        
        private int _contentId;
        /// <summary>
        /// Comma-separated numeric type list from GetAssociateContentTypes. It is filled only while
        /// the dropdown is being bound on the first request.
        /// </summary>
        private string _associatedContentTypeIds;
        /// <summary>
        /// Type chosen in the associated-type dropdown, re-read on every load. If the dropdown has
        /// no selection, it keeps the enum's default value.
        /// </summary>
        private ContentType _associatedContentTypeId;

        public override string Title
        {
            // String concatenation uses the enum's ToString, so the title shows the member name,
            // or the number when the value matches no member.
            get { return "Associate " + _contentType + " to content"; }
        }

        /// <summary>
        /// One-based page number kept in ViewState across postbacks. A missing or empty entry reads
        /// as page 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if (ViewState["PageIndex"] == null || string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }
            set { ViewState["PageIndex"] = value; }
        }

        public ContentType ContentType
        { 
            get { return _contentType; } 
            set { _contentType = value; } 
        }

        public int ContentId 
        { 
            get { return _contentId; } 
            set { _contentId = value; } 
        }

        /// <summary>
        /// The order of steps matters here. The type and id must be known before BindContentTypes,
        /// which chooses items by _contentType, and before the grid is bound.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            pgrContentToContent.RecordsPerPage = PageSize;

            // The query string is read only when the host has not already set ContentId. int.Parse
            // throws on a non-numeric value, and "ctid" is cast straight to the enum without a
            // range check.
            if (_contentId == 0)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
                {
                    var value = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                    _contentType = (ContentType)value;
                }

                if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    _contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                }
            }

            if (_contentType == ContentType.Product)
            {
                lblHeader.Visible = true;
            }

            // The dropdown is filled only on the first request. On postbacks its items and the
            // user's selection are restored from view state, so the code below reads the posted
            // choice.
            if (!IsPostBack)
            {
                BindContentTypes(ddlAssociatedContentType);
            }

            if (!string.IsNullOrEmpty(ddlAssociatedContentType.SelectedValue))
            {
                // Item values are numeric strings, and Enum.Parse accepts these and turns them
                // into the matching enum value.
                _associatedContentTypeId = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);
            }

            // The vendor and product-category options apply only when a library is being
            // associated with a product.
            if (ContentType == ContentType.Library && _associatedContentTypeId == ContentType.Product)
            {
                this.trAssociateVendor.Visible = true;
                this.trAssociateProductCategories.Visible = true;
            }
            else
            {
                this.trAssociateVendor.Visible = false;
                this.trAssociateProductCategories.Visible = false;
            }

            // The grid is rebound on every load with the stored PageIndex. Handlers that change
            // the data rebind it again afterwards.
            GridViewDataBind(false);
            EnableTwoWayAssociation();
            InitializeContentPicker();
        }

        /// <summary>
        /// Each entry from GetAssociateContentTypes is parsed back to the enum. Template,
        /// VerityResult, VerityField and HomePage are skipped explicitly, and values without a case
        /// add nothing. Each item's value is the invariant numeric id that OnLoad parses back. For
        /// example, a Product content gets two items, Library and Subscription.
        /// </summary>
        private void BindContentTypes(DropDownList ddlControl)
        {
            ddlControl.Items.Clear();

            _associatedContentTypeIds = GetAssociateContentTypes();

            if (!string.IsNullOrEmpty(_associatedContentTypeIds))
            {
                string[] contentTypes = _associatedContentTypeIds.Split(',');
                foreach (string contentType in contentTypes)
                {
                    var contentTypeId = (ContentType)int.Parse(contentType, CultureInfo.InvariantCulture);

                    switch (contentTypeId)
                    {
                        case ContentType.Template:
                            continue;
                        case ContentType.VerityResult:
                            continue;
                        case ContentType.VerityField:
                            continue;
                        case ContentType.HomePage:
                            continue;
                        case ContentType.Library:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Library), ((int)ContentType.Library).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Category:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Category), ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Subscription:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Subscription), ((int)ContentType.Subscription).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Product:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Product), ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Vendor:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Vendor), ((int)ContentType.Vendor).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Brand:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Brand), ((int)ContentType.Brand).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.File:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.File), ((int)ContentType.File).ToString(CultureInfo.InvariantCulture)));
                            break;
                        case ContentType.Site:
                            ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Site), ((int)ContentType.Site).ToString(CultureInfo.InvariantCulture)));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the current content type to the types it may be associated with. Product gives
        /// Library and Subscription. Library gives Library, Product, Category, Vendor, File and
        /// Site. Every other type gives Library alone.
        /// </summary>
        private string GetAssociateContentTypes()
        {
            var contentTypes = string.Empty;

            switch (_contentType)
            {
                case ContentType.Product:
                    contentTypes = ((int)ContentType.Library) + "," + ((int)ContentType.Subscription);
                    break;
                case ContentType.Library:
                    contentTypes = ((int)ContentType.Library) + "," + ((int)ContentType.Product) + "," + ((int)ContentType.Category) + "," + ((int)ContentType.Vendor)
                        + "," + ((int)ContentType.File) + "," + ((int)ContentType.Site);
                    break;
                default:
                    contentTypes = ((int)ContentType.Library).ToString(CultureInfo.InvariantCulture);
                    break;
            }

            return contentTypes;
        }

        /// <summary>
        /// Fetches one page of associations for the current content. With displayLastPage, the page
        /// number is recomputed from the total so that a newly saved row, expected at the end,
        /// becomes visible.
        /// </summary>
        private void GridViewDataBind(bool displayLastPage)
        {
            var contentToContent = _contentService.GetContentToContentAssociationByContentTypeContentId(_contentType, _contentId, PageIndex, PageSize);

            // Get the coresponding page
            if (displayLastPage)
            {
                // Get the last page number
                PageIndex = contentToContent.TotalCount.Value / PageSize;
                // A partial last page adds one to the page count. With 25 rows, 25/10 = 2 and
                // 25%10 = 5 > 0, so the result is page 3. With 20 rows it stays at page 2.
                if ((contentToContent.TotalCount.Value % PageSize) > 0)
                {
                    PageIndex = ++PageIndex;
                }

                pgrContentToContent.CurrentPageNumber = PageIndex;
                // The first query was only needed for TotalCount, so the page is fetched again at
                // the computed index.
                contentToContent = _contentService.GetContentToContentAssociationByContentTypeContentId(_contentType, _contentId, PageIndex, PageSize);
            }
            else if (contentToContent.Count <= 0 && PageIndex > 1)
            {
                // If there are not contentToContent association in a secondary page the default page is displayed
                PageIndex = --PageIndex;
                // When the current page comes back empty, for example after deleting the only row
                // on page 3, the grid moves back to page 2 and queries again.
                pgrContentToContent.CurrentPageNumber = PageIndex;
                contentToContent = _contentService.GetContentToContentAssociationByContentTypeContentId(_contentType, _contentId, PageIndex, PageSize);
            }

            gvContentAssociation.DataSource = contentToContent;
            gvContentAssociation.DataBind();

            // An empty list hides the information label for products. For other types it shows a
            // red "not found" text.
            if (contentToContent.Count <= 0)
            {
                if (_contentType == ContentType.Product)
                {
                    lblInformation.Visible = false;
                }
                else
                {
                    lblInformation.Text = "No content to content association found";
                    lblInformation.ForeColor = System.Drawing.Color.Red;
                }
            }
            else
            {
                lblInformation.Text = string.Empty;
            }

            // TotalCount is nullable and is read with .Value. The pager rebuilds its links from
            // this total and from RecordsPerPage.
            pgrContentToContent.TotalRecords = contentToContent.TotalCount.Value;
            pgrContentToContent.CreatePager();
        }

        protected void pgrContentToContent_PageIndexClick()
        {
            // The clicked page is stored in ViewState before rebinding, because OnLoad has already
            // bound the grid with the previous page.
            PageIndex = pgrContentToContent.CurrentPageNumber;
            GridViewDataBind(false);
        }

        public override DialogButtons Buttons
        {
            // The dialog offers only a Close button, since all saving happens through the page's
            // own buttons.
            get { return DialogButtons.Close; }
        }

        /// <summary>
        /// Fills the display columns of each data row and sets the association id as the argument
        /// for the edit and delete commands. It makes one service call per label, so every row
        /// costs several lookups.
        /// </summary>
        protected void gvContentAssociation_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var contentToContent = e.Row.DataItem as ContentToContent;
            if (contentToContent != null)
            {
                var lblParentContent = e.Row.FindControl("lblContentId") as Label;
                if (lblParentContent != null)
                {
                    // The parent content's name appears as the tooltip, while the label's text
                    // comes from the grid markup.
                    lblParentContent.ToolTip = _contentService.GetContentName(contentToContent.ContentType, contentToContent.ContentId);
                }

                var lblAssociatedContent = e.Row.FindControl("lblAssociatedContentName") as Label;
                if (lblAssociatedContent != null)
                {
                    lblAssociatedContent.Text = _contentService.GetContentName(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);
                }

                var lblAssociatedSite = e.Row.FindControl("lblAssociatedSite") as Label;
                if (lblAssociatedSite != null)
                {
                    // The site is looked up by AssociatedSiteId, and its Name is shown.
                    var site = _siteService.GetSite(contentToContent.AssociatedSiteId);
                    lblAssociatedSite.Text = site.Name;
                }

                var editButton = e.Row.FindControl("editButton") as LinkButton;
                if (editButton != null)
                {
                    // The invariant id string set here is parsed back by int.TryParse in
                    // gvContentAssociation_RowCommand.
                    editButton.CommandArgument = contentToContent.Id.ToString(CultureInfo.InvariantCulture);

                    // Editing is hidden for rows whose associated side is the current content,
                    // which is the shape the reversed branch of btnAssociate_Click writes.
                    if (contentToContent.AssociatedContentId == _contentId)
                    {
                        editButton.Visible = false;
                    }
                }

                var deleteButton = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (deleteButton != null)
                {
                    deleteButton.CommandArgument = contentToContent.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Validates the typed id and resolves the associated content's site. It then loads any
        /// existing association with the same endpoints and writes it forward or reversed depending
        /// on the types before saving. An existing row is updated instead of a second one being
        /// added.
        /// </summary>
        protected void btnAssociate_Click(object sender, EventArgs e)
        {
            if (IsValidAssociation(_contentType, _associatedContentTypeId))
            {
                // IsValidAssociation has already confirmed that the trimmed text is an integer, so
                // this parse does not throw.
                var associatedContentId = int.Parse(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture);
                var associatedSiteId = _contentService.GetAssociatedContentSiteId(_associatedContentTypeId, associatedContentId);

                var sortOrder = 0;

                if (_associatedContentTypeId == ContentType.Site)
                {
                    // For Site associations the content id is itself a site id, so it replaces the
                    // looked-up site id.
                    associatedSiteId = associatedContentId;
                }

                // sortOrderHdn carries an edited row's sort order, or -1 after a save. A
                // non-integer value skips saving entirely and shows no message.
                if (int.TryParse(sortOrderHdn.Value.Trim(), out sortOrder))
                {
                    // Looks up an association in the forward direction, from the current content,
                    // within the current admin site. FirstOrDefault yields null when there is
                    // none.
                    var contentToContent = _contentService.GetContentToContentCollection(_contentType, _contentId, _associatedContentTypeId, txtAssociatedContentId.Text.Trim(), AdminContext.Current.Site.Id).FirstOrDefault();

                    // A site id of zero or less means the associated content could not be
                    // resolved, so nothing is saved.
                    if (associatedSiteId > 0)
                    {
                        // Product-to-subscription and every library association are stored
                        // forward, owned by the current content. Other pairs, such as
                        // product-to-library, are stored reversed, so the associated content
                        // becomes the owner and the site ids swap places.
                        if ((_contentType == ContentType.Product && _associatedContentTypeId == ContentType.Subscription)
                            || _contentType == ContentType.Library)
                        {
                            contentToContent = contentToContent ?? new ContentToContent();

                            contentToContent.ContentType = this._contentType;
                            contentToContent.ContentId = this._contentId;
                            contentToContent.AssociatedContentType = _associatedContentTypeId;
                            contentToContent.AssociatedContentId = associatedContentId;
                            contentToContent.SiteId = AdminContext.Current.Site.Id;
                            contentToContent.AssociatedSiteId = associatedSiteId;

                            // For library-to-library with the checkbox ticked, a mirror row from
                            // the associated library back to this one is looked up, filled and
                            // saved before the main row. Both rows get the same sort order.
                            if (chkTwoWayAssociation.Checked && _contentType == ContentType.Library && _associatedContentTypeId == ContentType.Library)
                            {
                                var contentToContentTwoWay = _contentService.GetContentToContentCollection(_contentType, associatedContentId, _associatedContentTypeId, _contentId.ToString(CultureInfo.InvariantCulture), AdminContext.Current.Site.Id).FirstOrDefault();
                                contentToContentTwoWay = contentToContentTwoWay ?? new ContentToContent();
                                contentToContentTwoWay.ContentType = this._contentType;
                                contentToContentTwoWay.ContentId = associatedContentId;
                                contentToContentTwoWay.AssociatedContentType = _associatedContentTypeId;
                                contentToContentTwoWay.AssociatedContentId = _contentId;
                                contentToContentTwoWay.SiteId = AdminContext.Current.Site.Id;
                                contentToContentTwoWay.AssociatedSiteId = associatedSiteId;
                                contentToContentTwoWay.Enabled = true;
                                contentToContentTwoWay.SortOrder = sortOrder;
                                SaveContentToContent(contentToContentTwoWay);
                            }
                        }
                        else
                        {
                            // The existing row reused here came from the forward lookup above, and
                            // its fields are now rewritten in the reversed direction.
                            contentToContent = contentToContent ?? new ContentToContent();

                            contentToContent.ContentType = _associatedContentTypeId;
                            contentToContent.ContentId = associatedContentId;
                            contentToContent.AssociatedContentType = _contentType;
                            contentToContent.AssociatedContentId = _contentId;
                            contentToContent.SiteId = associatedSiteId;
                            contentToContent.AssociatedSiteId = AdminContext.Current.Site.Id;
                        }
                        
                        // Enabled and the sort order are set on whichever row the branch above
                        // prepared.
                        contentToContent.Enabled = true;
                        contentToContent.SortOrder = sortOrder;
                       
                        SaveContentToContent(contentToContent);
                        // The hidden field is reset to -1, which still parses as an integer, so
                        // the next save proceeds with sort order -1 unless an edit loads another
                        // value.
                        this.sortOrderHdn.Value = "-1";
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Associated content is invalid.", "error");
                    }
                }
            }
        }

        /// <summary>
        /// Saves the row and then adds the vendor and category links for library-to-product rows.
        /// It updates the search data by the row's Id, rebinds to the last page and clears the id
        /// box. Because the follow-up steps run inside the same try block, a failure there is
        /// reported even though the main row was already saved.
        /// </summary>
        private void SaveContentToContent(ContentToContent contentToContent)
        {
            try
            {
                _contentService.SaveContentToContent(contentToContent);
                AssociateProductVendors(contentToContent);
                AssociateProductCategories(contentToContent);
                _contentService.UpdateSearchContentModifiedData(contentToContent.Id);

                GridViewDataBind(true);
                txtAssociatedContentId.Text = string.Empty;

                // The message always names the current content and the selected associated type,
                // including when the row was stored reversed.
                var message = "The " + _contentType + " (id: " + _contentId + ") is associated with " + _associatedContentTypeId + " (id : " + contentToContent.AssociatedContentId + ".).";
                NotifyHelper.SetMessage(message, "ok");
            }
            catch (ConstraintException)
            {
                // A constraint violation is reported as a duplicate association, and the grid is
                // left unchanged. Exceptions other than these two propagate to the page.
                NotifyHelper.SetMessage("These contents are already associated.", "error");
            }
            catch (ServiceException ex)
            {
                NotifyHelper.SetMessage(ex.Message, "error");
            }
        }

        /// <summary>
        /// Fails with a message when the id box is empty, when it is not an integer, or when it
        /// names the current content itself under the same type. Only these three checks set the
        /// return value to false.
        /// </summary>
        private bool IsValidAssociation(ContentType contentType, ContentType associatedContentType)
        {
            var success = true;

            if (string.IsNullOrEmpty(txtAssociatedContentId.Text.Trim()))
            {
                success = false;
                NotifyHelper.SetMessage("Please select Content Id.", "error");
            }
            else
            {
                var contentId = 0;
                if (!int.TryParse(txtAssociatedContentId.Text.Trim(), out contentId))
                {
                    success = false;
                    NotifyHelper.SetMessage("Invalid " + associatedContentType + " id.", "error");
                }
                else
                {
                    // Convert.ToInt32 cannot throw here, because TryParse has just succeeded on
                    // the same trimmed text.
                    if (contentType == associatedContentType && this._contentId == Convert.ToInt32(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture))
                    {
                        success = false;
                        NotifyHelper.SetMessage("This " + associatedContentType + ":" + txtAssociatedContentId.Text + " can not be added to the same " + contentType + ".", "error");
                    }
                    
                    ContentToContentCollection contentToContentCollection = new ContentToContentCollection();
                    if ((this._contentType == ContentType.Product && associatedContentType == ContentType.Subscription)
                        || this._contentType == ContentType.Library)
                    {
                        contentToContentCollection = _contentService.GetContentToContentCollection(contentType, _contentId, associatedContentType, txtAssociatedContentId.Text.Trim(), AdminContext.Current.Site.Id);
                    }
                    else
                    {
                        contentToContentCollection = _contentService.GetContentToContentByContentTypesAssociatedContentId(null, contentType, _contentId, null);
                        var newContentToContentCollection = new ContentToContentCollection();
                        newContentToContentCollection.AddRange(
                            contentToContentCollection.Where(
                                x => x.ContentType == associatedContentType && x.ContentId == int.Parse(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture)));
                        contentToContentCollection.Clear();
                        contentToContentCollection = newContentToContentCollection;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// The two-way checkbox row appears only for library-to-library associations.
        /// </summary>
        private void EnableTwoWayAssociation()
        {
            if (_contentType == ContentType.Library && this._associatedContentTypeId == ContentType.Library)
            {
                trTwoWayAssociation.Visible = true;
            }
            else
            {
                trTwoWayAssociation.Visible = false;
            }
        }

        /// <summary>
        /// Parses the row's association id from the command argument. Arguments that are not
        /// integers, and unknown command names, do nothing.
        /// </summary>
        protected void gvContentAssociation_RowCommand(object sender, CommandEventArgs e)
        {
            var contentToContentId = 0;

            if (int.TryParse(e.CommandArgument.ToString(), out contentToContentId))
            {
                switch (e.CommandName)
                {
                    case "DeleteContentToContent":
                        try
                        {
                            // Search data is updated before the delete, while the row still
                            // exists. The rebind steps back one page if the current page becomes
                            // empty.
                            _contentService.UpdateSearchContentModifiedData(contentToContentId);
                            _contentService.DeleteContentToContentById(contentToContentId);
                            GridViewDataBind(false);
                        }
                        catch (DataException ex)
                        {
                            this.lblInformation.Text = ex.Message;
                            this.lblInformation.ForeColor = System.Drawing.Color.Red;
                        }

                        break;
                    case "EditContentToContent":

                        // Loads the row into the form so that the next Associate click finds it
                        // through the existing-row lookup and updates it. The two-way option is
                        // hidden during an edit.
                        var contentToContent = _contentService.GetContentToContent(contentToContentId);

                        ddlAssociatedContentType.SelectedValue = ((int)contentToContent.AssociatedContentType).ToString(CultureInfo.InvariantCulture);
                        txtAssociatedContentId.Text = contentToContent.AssociatedContentId.ToString(CultureInfo.InvariantCulture);
                        sortOrderHdn.Value = contentToContent.SortOrder.ToString(CultureInfo.InvariantCulture);
                        chkTwoWayAssociation.Checked = false;
                        chkTwoWayAssociation.Visible = false;
                        break;

                    default:
                        break;
                }
            }
        }

        protected void ddlAssociatedContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableTwoWayAssociation();
            // OnLoad has already toggled both rows from the posted value. This handler parses the
            // selection again and shows the vendor row for library-to-product.
            var associatedContentTypeId = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);
            if (ContentType == ContentType.Library && associatedContentTypeId == ContentType.Product)
            {
                this.trAssociateVendor.Visible = true;
            }
        }

        /// <summary>
        /// Runs only for library-to-product rows. For each vendor of the product that has no
        /// library-to-vendor link yet in the current site, a link is created when
        /// chkAssociateVendors is ticked. Existing links are left as they are, and the lookups run
        /// even when the box is unticked.
        /// </summary>
        private void AssociateProductVendors(ContentToContent contentToContent)
        {
            if (contentToContent.ContentType == ContentType.Library
                && contentToContent.AssociatedContentType == ContentType.Product)
            {
                var vendors = _productService.GetVendorsByProductId(contentToContent.AssociatedContentId);
                // The new vendor links take the product's site as their associated site.
                var associatedVendorSiteId = this._contentService.GetAssociatedContentSiteId(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);

                foreach (var vendor in vendors)
                {
                    var contentVendorToContent = _contentService.GetContentToContent(ContentType.Library, contentToContent.ContentId, ContentType.Vendor, vendor.Id, AdminContext.Current.Site.Id);

                    if (chkAssociateVendors.Checked && contentVendorToContent == null)
                    {
                        var newContentToContent = new ContentToContent();
                        newContentToContent.ContentType = ContentType.Library;
                        newContentToContent.ContentId = contentToContent.ContentId;
                        newContentToContent.AssociatedContentType = ContentType.Vendor;
                        newContentToContent.AssociatedContentId = vendor.Id;
                        newContentToContent.Enabled = true;
                        newContentToContent.SiteId = AdminContext.Current.Site.Id;
                        newContentToContent.AssociatedSiteId = associatedVendorSiteId;
                        this._contentService.SaveContentToContent(newContentToContent);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same rule as AssociateProductVendors, but to the product's categories, and
        /// is controlled by the ProductCategories checkbox.
        /// </summary>
        private void AssociateProductCategories(ContentToContent contentToContent)
        {
            if (contentToContent.ContentType == ContentType.Library
                && contentToContent.AssociatedContentType == ContentType.Product)
            {
                var categories = _categoryService.GetCategoriesByProductId(contentToContent.AssociatedContentId);
                var associatedCategorySiteId = this._contentService.GetAssociatedContentSiteId(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);

                foreach (var category in categories)
                {
                    var contentVendorToContent = _contentService.GetContentToContent(ContentType.Library, contentToContent.ContentId, ContentType.Category, category.Id, AdminContext.Current.Site.Id);

                    if (ProductCategories.Checked && contentVendorToContent == null)
                    {
                        var newContentToContent = new ContentToContent();
                        newContentToContent.ContentType = ContentType.Library;
                        newContentToContent.ContentId = contentToContent.ContentId;
                        newContentToContent.AssociatedContentType = ContentType.Category;
                        newContentToContent.AssociatedContentId = category.Id;
                        newContentToContent.Enabled = true;
                        newContentToContent.SiteId = AdminContext.Current.Site.Id;
                        newContentToContent.AssociatedSiteId = associatedCategorySiteId;
                        this._contentService.SaveContentToContent(newContentToContent);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the script that attaches the contentPicker plugin to the id text box, with the
        /// dropdown as its type element. Nothing is registered when the dropdown has no numeric
        /// selection. File and Site hide the site list, while other types show it.
        /// </summary>
        private void InitializeContentPicker()
        {
            var associatedContentTypeSelectedValue = 0;
            if (int.TryParse(this.ddlAssociatedContentType.SelectedValue, out associatedContentTypeSelectedValue))
            {
                var initializeContentPickerScript = string.Empty;

                if (associatedContentTypeSelectedValue == (int)ContentType.File || associatedContentTypeSelectedValue == (int)ContentType.Site)
                {
                    initializeContentPickerScript = "$(document).ready(function() {"
                                + "var element = $(\"#" + this.ddlAssociatedContentType.ClientID + "\");"
                                + "var options = { siteId: VP.SiteId, currentPage: \"1\", pageSize: \"10\", getFixUrl: \"false\", externalType: \"true\","
                                + "typeElement: element, displaySites: false, siteElementId: \"hdnAssociatedSiteId\"};"
                                + "$(\"input[type=text][id*=txtAssociatedContentId]\").contentPicker(options);"
                                + "});;";
                }
                else
                {
                    // bool.ToString gives "True" or "False", and lowering the case turns these
                    // into JavaScript literals. Filters are on only when a library is picking a
                    // category.
                    var contentPickerFilterIsEnabled = (_contentType == ContentType.Library && associatedContentTypeSelectedValue == (int)ContentType.Category).ToString().ToLower();

                    initializeContentPickerScript = "$(document).ready(function() {"
                        + "var element = $(\"#" + this.ddlAssociatedContentType.ClientID + "\");"
                        + "var options = { siteId: VP.SiteId, currentPage: \"1\", pageSize: \"10\", getFixUrl: \"false\", externalType: \"true\","
                        + "typeElement: element, displaySites: true, siteElementId: \"hdnAssociatedSiteId\", showFilters:" + contentPickerFilterIsEnabled + "};"
                        + "$(\"input[type=text][id*=txtAssociatedContentId]\").contentPicker(options);"
                        + "});;";
                }

                // The script is registered under the key "ContentPicker" and wrapped in script
                // tags, so registering it a second time under the same type and key has no effect.
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "ContentPicker", initializeContentPickerScript, true);
            }
        }
    }
}
