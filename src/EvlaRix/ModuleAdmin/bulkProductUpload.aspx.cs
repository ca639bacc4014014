/*
 * Lists the product-template upload batches (tasks) for the current site and lets the user review
 * one batch's products and models page by page, then queue the batch for final saving or mark it
 * deleted. On the first request, Page_Load binds the batch grid through SetDistinctbatchIds, which
 * pages the tasks in GetPagedTaskCollection and binds them in BindTaskCollection; each row's
 * status decides whether a "view details" link appears. Opening a batch stores its id in view
 * state, and ShowProductDetails and ShowModelDetails then page that batch's rows, optionally
 * filtered by row status. The three pagers keep their one-based page numbers in view state keys,
 * and the save, delete and detail methods all read the batch id stored under "BatchId". A
 * "ViewExcel" row command streams the uploaded file back from the configured upload folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using StructureMap;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.BulkEmail;
using DataException = VerticalPlatform.Core.Data.DataException;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

using EvlaRix.Helpers;

using VP.Rapid.Application.Products;
using VP.Rapid.Application.Tasks;
using VP.Rapid.Domain.Common;
using VP.Rapid.Domain.Products;
using VP.Rapid.Domain.Tasks;

using Entities = VerticalPlatform.Core.Data.CompositeEntities;
using ProductService = VerticalPlatform.Core.Services.ProductService;
using RaipdProductService = VerticalPlatform.Core.Services.ProductService;
using Task = VP.Rapid.Domain.Tasks.Task;
using TaskType = VerticalPlatform.Core.Data.Entities.TaskStatus;
using Model = VP.Rapid.Domain.Products.Model;
using File = System.IO.File;

namespace EvlaRix.ModuleAdmin
{
    public partial class bulkProductUpload : PageBase
    {
        #region Private Properties

        /// <summary>
        /// current product service instance (old one)
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// contact service instance
        /// </summary>
        private ContactService _contactService = ServiceFactory.CreateService<ContactService>();

        /// <summary>
        /// user service instance
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        #endregion

        #region Protected Properties

        /// <summary>
        /// gets the subsystem of the current page
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            // The admin subsystem this page belongs to, as required by PageBase.
            get { return AdminSubsystem.Admin; }
        }

        /// <summary>
        /// indicates the operation on the current page
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Content; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the page size.
        /// </summary>
        /// <value>The page size.</value>
        private int PageSize
        {
            // One configured size is shared by all three pagers and by every row-offset
            // calculation on the page.
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// Gets or sets the page index.
        /// </summary>
        /// <value>The page index.</value>
        private int PageIndex
        {
            get
            {
                // An empty stored value is read as page 1. Page_Load writes this key on the first
                // request, so postbacks normally find a number here.
                if (string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    // The value is parsed with the invariant culture, matching how the page
                    // numbers were stored.
                    return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }

            // Written by the product pager's click handler and reset to 1 whenever a batch is
            // opened.
            set { ViewState["PageIndex"] = value; }
        }

        /// <summary>
        /// Gets or sets the index of the task list page.
        /// </summary>
        /// <value>The index of the task list page.</value>
        private int TaskListPageIndex
        {
            get
            {
                string taskListPageIndex = ViewState["TaskListPageIndex"].ToString();

                // One-based page of the batch list. Empty stored text falls back to page 1, as
                // with PageIndex.
                return string.IsNullOrEmpty(taskListPageIndex) ? 1 : Convert.ToInt32(ViewState["TaskListPageIndex"], CultureInfo.InvariantCulture);
            }

            set { ViewState["TaskListPageIndex"] = value; }
        }

        /// <summary>
        /// Gets or sets the index of the model page.
        /// </summary>
        /// <value>The index of the model page.</value>
        private int ModelListPageIndex
        {
            // Kept apart from PageIndex so the product grid and the model grid can sit on
            // different pages of the same batch.
            get { return string.IsNullOrEmpty(ViewState["ModelListPageIndex"].ToString()) ? 1 : Convert.ToInt32(ViewState["ModelListPageIndex"], CultureInfo.InvariantCulture); }

            set { ViewState["ModelListPageIndex"] = value; }
        }

        /// <summary>
        /// Gets or sets the uploaded batch id.
        /// </summary>
        /// <value>The uploaded batch id.</value>
        private int UploadedBatchId
        {
            // Id of the batch being reviewed. Empty stored text reads as 0. It is set when a
            // batch's details are opened and read by the detail grids and by the save and delete
            // handlers.
            get { return string.IsNullOrEmpty(ViewState["BatchId"].ToString()) ? 0 : Convert.ToInt32(ViewState["BatchId"], CultureInfo.InvariantCulture); }

            set { ViewState["BatchId"] = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Handling the PageLoad event.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event parameters.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = "Review/Save Uploaded Product.";

            // Setup that runs only on the first request: seed the page indexes, bind the batch
            // list and fill the two dropdowns.
            if (!IsPostBack)
            {
                // Seeding these keys lets the PageIndex and TaskListPageIndex getters find a
                // stored value. ModelListPageIndex and UploadedBatchId are first written when a
                // batch is opened.
                PageIndex = 1;
                TaskListPageIndex = 1;
                pgTaskList.RecordsPerPage = PageSize;
                pgTaskList.PageIndexClickEvent += new Pager.PageIndexClick(taskListPageIndex_Click);

                pgProductList.RecordsPerPage = PageSize;
                pgProductList.PageIndexClickEvent += new Pager.PageIndexClick(productListPageIndex_Click);

                //model
                pgModelList.RecordsPerPage = PageSize;
                pgModelList.PageIndexClickEvent += new Pager.PageIndexClick(modelListPageIndex_Click);

                // Binds the first page of batches and sets the heading message.
                SetDistinctbatchIds();

                // Fills the row-status filter before any batch is shown.
                LoadProductRowStatusList();
                LoadVendors();
            }

            // Event subscriptions live on control instances that are rebuilt on every request, so
            // the record counts and click handlers are applied again on each postback.
            pgTaskList.RecordsPerPage = PageSize;
            pgTaskList.PageIndexClickEvent += new Pager.PageIndexClick(taskListPageIndex_Click);

            //product
            pgProductList.RecordsPerPage = PageSize;
            pgProductList.PageIndexClickEvent += new Pager.PageIndexClick(productListPageIndex_Click);

            //model
            pgModelList.RecordsPerPage = PageSize;
            pgModelList.PageIndexClickEvent += new Pager.PageIndexClick(modelListPageIndex_Click);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the view specification model popup URL.
        /// </summary>
        /// <param name="lnkSpecification">The LNK specification.</param>
        /// <param name="productId">The product id.</param>
        /// <param name="rapidItemType">Type of the rapid item.</param>
        private static void SetViewSpecificationModelPopupUrl(HyperLink lnkSpecification, int productId, int rapidItemType)
        {
            // Builds the popup URL that lists the specifications of one uploaded item. Callers
            // pass the product or model id together with the matching RapidSchemaItemType value,
            // so the same popup serves both grids.
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();

            // Invariant culture keeps the ids as plain digits in the query string.
            string prid = productId.ToString(CultureInfo.InvariantCulture);
            string rpditmtype = rapidItemType.ToString(CultureInfo.InvariantCulture);

            urlParameters.Add("prid", prid);
            urlParameters.Add("rpditmtype", rpditmtype);

            lnkSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductReviewShowSpecifications, urlParameters);
        }

        /// <summary>
        /// Sets the view product exception URL.
        /// </summary>
        /// <param name="lnkException">The LNK exception.</param>
        /// <param name="productId">The product id.</param>
        private static void SetViewProductExceptionUrl(HyperLink lnkException, int productId)
        {
            // Points the row's exception link at a popup for this one uploaded product, identified
            // by its id alone.
            Dictionary<string, string> urlParameters = new Dictionary<string, string>();
            urlParameters.Add("prid", productId.ToString(CultureInfo.InvariantCulture));

            lnkException.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductReviewShowProductExceptions, urlParameters);
        }

        /// <summary>
        /// Sets the distinctbatch ids.
        /// </summary>
        private void SetDistinctbatchIds()
        {
            try
            {
                ITaskService taskService = ObjectFactory.GetInstance<ITaskService>();
                // Fetches one page of tasks with their total count attached and binds the grid and
                // the pager.
                EntityCollection<Task> tasks = GetPagedTaskCollection();
                BindTaskCollection(tasks);

                // The message depends on the rows of the current page, not on the total, so a page
                // past the end also shows the "no templates" text.
                if (tasks.Count > 0)
                {
                    lblMainMsg.Text = "Select the Batch and View Product Details to Save the Batch.";
                }
                else
                {
                    lblMainMsg.Text = "No uploaded product templates exists.";
                }
            }
            catch (DataException dataEx)
            {
                // Only DataException is turned into an on-page error message here.
                NotifyHelper.SetMessage(dataEx.Message.ToString(), "error");
            }
        }

        /// <summary>
        /// Loads the vendors.
        /// </summary>
        private void LoadVendors()
        {
            VendorCollection vendors = new VendorCollection();
            // Vendors of the current site are bound with Name shown and Id as the item value.
            vendors = _productService.GetVendorsBySiteId(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id, string.Empty);

            ddlVendor.DataSource = vendors;
            ddlVendor.DataTextField = "Name";
            ddlVendor.DataValueField = "Id";
            ddlVendor.DataBind();
        }

        /// <summary>
        /// Handles the Click event of the lbtnBackToBatchList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void lbtnBackToBatchList_Click(object sender, EventArgs e)
        {
            // Switches the view back from batch details to the batch list without rebinding it.
            divProductDetails.Visible = false;
            divbatchIds.Visible = true;
        }

        /// <summary>
        /// Saves the batch_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnSaveBatch_Click(object sender, EventArgs e)
        {
            try
            {
                ITaskService taskPresenter = ObjectFactory.GetInstance<ITaskService>();
                // Reloads the open batch by the id kept in view state, so the batch must have been
                // opened through gvBatchIds_RowCommand first.
                Task task = taskPresenter.RetrieveById(UploadedBatchId);
                task.Status = (int)TaskType.ReadyToExecute;
                // The flag is true only when the dropdown value is exactly "Manufacturer"; any
                // other value, such as "Seller", stores false.
                task.IsManufacturer = ddlManuSeller.SelectedValue == "Manufacturer";
                // The new status is saved before the message naming this task id is queued.
                taskPresenter.Save(task);

                MessagingService mesagingService = ServiceFactory.CreateService<MessagingService>();
                mesagingService.QueueProductProductionUpload(task.Id);

                NotifyHelper.SetMessage("Products will be saved.", "ok");
                // Rebinding the list shows the batch with its new status text, "Products are
                // queued for final processing.", and no details link.
                SetDistinctbatchIds();
                divProductDetails.Visible = false;
                divbatchIds.Visible = true;
            }
            catch (DataException dataEx)
            {
                NotifyHelper.SetMessage(dataEx.Message.ToString(), "error");
            }
        }

        /// <summary>
        /// Products the page index_ click.
        /// </summary>
        protected void productListPageIndex_Click()
        {
            // Stores the page the pager moved to, then redraws the product grid with the
            // dropdown's current filter, where "-1" stands for all statuses.
            PageIndex = pgProductList.CurrentPageNumber;

            if (productRowStatusList.SelectedValue != "-1")
            {
                // The selected value is the numeric RowStatus that LoadProductRowStatusList put
                // into the list.
                ShowProductDetails((RowStatus)int.Parse(productRowStatusList.SelectedValue));
            }
            else
            {
                ShowProductDetails(null);
            }
        }

        /// <summary>
        /// Handles the Click event of the modelListPageIndex customer control.
        /// </summary>
        protected void modelListPageIndex_Click()
        {
            // Same flow as the product pager, but it pages the model grid through
            // ModelListPageIndex.
            ModelListPageIndex = pgModelList.CurrentPageNumber;

            if (productRowStatusList.SelectedValue != "-1")
            {
                ShowModelDetails((RowStatus)int.Parse(productRowStatusList.SelectedValue));
            }
            else
            {
                ShowModelDetails(null);
            }
        }

        /// <summary>
        /// Deletes the batch_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnDeleteBatch_Click(object sender, EventArgs e)
        {
            try
            {
                ITaskService taskPresenter = ObjectFactory.GetInstance<ITaskService>();
                // Deletion only changes the status. The task row stays in the batch list, since
                // GetPagedTaskCollection does not filter by status, and it shows the "deleted"
                // text from SetTaskStatus.
                Task task = taskPresenter.RetrieveById(UploadedBatchId);
                task.Status = (int)TaskType.Deleted;
                taskPresenter.Save(task);

                SetDistinctbatchIds();
                divProductDetails.Visible = false;
                divbatchIds.Visible = true;
            }
            catch (DataException dataEx)
            {
                NotifyHelper.SetMessage(dataEx.Message.ToString(), "error");
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvBatchIds control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvBatchIds_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows are filled in; header, footer and pager rows pass through unchanged.
            switch (e.Row.RowType)
            {
                case DataControlRowType.DataRow:

                    // Each data item is a Task from the collection bound in BindTaskCollection.
                    Task task = (Task)e.Row.DataItem;
                    Literal id = (Literal)e.Row.FindControl("ltlId");
                    id.Text = task.Id.ToString(CultureInfo.InvariantCulture);

                    Literal user = (Literal)e.Row.FindControl("userId");

                    // The uploader column is filled only when the task has a user id, that user
                    // has at least one email and the user record is found. Otherwise the cell
                    // stays blank.
                    if (task.UserId.HasValue)
                    {
                        ContactInformation contInfo = _contactService.GetContactInformation(ContactEntityType.User, task.UserId.Value);
                        User user1 = _userService.GetUser(task.UserId.Value);
                        if (contInfo.Emails.Count > 0 && user1 != null)
                        {
                            // Name and first email are HTML-encoded because a Literal writes its
                            // text raw, while the line-break markup between them is kept as
                            // markup.
                            user.Text = HttpUtility.HtmlEncode(user1.FirstName + " " + user1.LastName) + " <br/> " + " (" + HttpUtility.HtmlEncode(contInfo.Emails[0].Email.EmailAddress) + ")";
                        }
                    }

                    Literal date = (Literal)e.Row.FindControl("ltlDate");
                    // The creation time is formatted with the server's current culture.
                    date.Text = task.Created.ToString();

                    Literal fileName = (Literal)e.Row.FindControl("ltlFileName");
                    // The task name is shown as the file name and is also used as the download
                    // file name below.
                    fileName.Text = task.Name;

                    LinkButton viewProductDetail = (LinkButton)e.Row.FindControl("lbtnShowProductDetail");
                    Label lblError = (Label)e.Row.FindControl("lblError");
                    // The task status decides whether this row shows a details link or a status
                    // message.
                    SetTaskStatus(task, lblError, viewProductDetail);

                    LinkButton btnExcel = (LinkButton)e.Row.FindControl("lbtnExcelFile");
                    // The ViewExcel command looks up the stored upload file by this name.
                    btnExcel.CommandArgument = task.Name;

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvUploadProductView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvUploadProductView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            switch (e.Row.RowType)
            {
                case DataControlRowType.DataRow:

                    // Each data item is an uploaded product from the current page built by
                    // ShowProductDetails.
                    VP.Rapid.Domain.Products.Product product = (VP.Rapid.Domain.Products.Product)e.Row.DataItem;
                    IProductService productService = ObjectFactory.GetInstance<IProductService>();
                    IModelService modelService = ObjectFactory.GetInstance<IModelService>();
                    ISpecificationService specificationService = ObjectFactory.GetInstance<ISpecificationService>();

                    Literal parentProductName = (Literal)e.Row.FindControl("ltlParentProductName");
                    // Resolved through up to three lookups in GetParentProductName.
                    parentProductName.Text = GetParentProductName(product);

                    Literal vendorId = (Literal)e.Row.FindControl("ltlVendorId");
                    // A vendor id of 0 or less leaves the cell empty.
                    if (product.VendorId > 0)
                    {
                        vendorId.Text = product.VendorId.ToString(CultureInfo.InvariantCulture);
                    }

                    Literal price = (Literal)e.Row.FindControl("ltlPrice");
                    // Each price is written as currency symbol, a dot, then the amount rounded to
                    // two places, joined by ", ". For example, an amount of 7.456 in a currency
                    // whose symbol is A, followed by 10 in currency B, renders as "A.7.46, B.10".
                    if (product.Prices.Count > 0)
                    {
                        string priceString = string.Empty;

                        foreach (VP.Rapid.Domain.Products.Price productPrice in product.Prices)
                        {
                            // One currency lookup runs for each price of each row.
                            Currency productCurrency = _productService.GetCurrency(productPrice.CurrencyId);
                            if (string.IsNullOrEmpty(priceString))
                            {
                                // The first entry has no separator; every later one is prefixed
                                // with ", ".
                                priceString = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", productCurrency.InternationalSymbol, Math.Round(productPrice.ProductPrice, 2).ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                priceString += string.Format(", {0}.{1}", productCurrency.InternationalSymbol, Math.Round(productPrice.ProductPrice, 2).ToString(CultureInfo.InvariantCulture));
                            }
                        }

                        price.Text = priceString;
                    }

                    Literal urlName = (Literal)e.Row.FindControl("ltlUrlName");
                    if (product.ProductUrls.Count > 0)
                    {
                        // Only the first of the product's URLs is shown, both here for the name
                        // and below for the address.
                        urlName.Text = product.ProductUrls.First().Url.UrlName;
                    }

                    Literal url = (Literal)e.Row.FindControl("ltlUrl");
                    if (product.ProductUrls.Count > 0)
                    {
                        url.Text = product.ProductUrls.First().Url.ProductUrl;
                    }

                    Literal categoryIdLiteral = (Literal)e.Row.FindControl("ltlCategoryIds");
                    if (product.Categories.Count > 0)
                    {
                        // Category ids are shown as one comma-separated string.
                        categoryIdLiteral.Text = StringHelper.GetCommaSeparatedString(product.Categories, x => x.CategoryId);
                    }

                    Literal compressionGroupIdLiteral = (Literal)e.Row.FindControl("ltlCompressionGroup");
                    if (product.CompressionGroups.Count > 0)
                    {
                        // The group ids are joined into a comma-separated string to fetch the
                        // groups in one call, and their titles are then joined the same way for
                        // display.
                        ProductCompressionGroupCollection productCompressionGroups = _productService.GetProductCompressionGroups(StringHelper.GetCommaSeparatedString(product.CompressionGroups, x => x.CompressionGroupId));
                        string compressionGroupTitle = StringHelper.GetCommaSeparatedString(productCompressionGroups, x => x.GroupTitle);
                        compressionGroupIdLiteral.Text = compressionGroupTitle;
                    }

                    Label lblItmeStatus = (Label)e.Row.FindControl("ltlItemStatus");
                    HyperLink lnkException = (HyperLink)e.Row.FindControl("lnkException");

                    // A product with execution exceptions shows a link to its exception popup
                    // instead of the status label. It also makes the batch-level exception message
                    // element visible.
                    if (product.ExecutionException.Count > 0)
                    {
                        lblItmeStatus.Visible = false;
                        lnkException.Visible = true;
                        SetViewProductExceptionUrl(lnkException, product.Id);
                        exceptionOccured.Visible = true;
                    }
                    else
                    {
                        lblItmeStatus.Visible = true;
                        lnkException.Visible = false;
                        // The text is the RowStatus name. A value outside the enum prints as its
                        // number.
                        lblItmeStatus.Text = ((RowStatus)product.RowStatus).ToString();
                    }

                    //inner grid specification for each product.
                    HyperLink lnkSpec = (HyperLink)e.Row.FindControl("lnkSpecification");
                    Label lblError = (Label)e.Row.FindControl("lblErrorSpecs");

                    // The specification link appears only when at least one specification row
                    // exists for this product id with the Product item type. This is one count
                    // query per grid row.
                    if (specificationService.Count(s => s.ContentId == product.Id && s.ItemType == (int)RapidSchemaItemType.Product) > 0)
                    {
                        lnkSpec.Visible = true;
                        lblError.Visible = false;
                        SetViewSpecificationModelPopupUrl(lnkSpec, product.Id, (int)RapidSchemaItemType.Product);
                    }
                    else
                    {
                        lnkSpec.Visible = false;
                        lblError.Visible = true;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvUploadModelView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvUploadModelView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            switch (e.Row.RowType)
            {
                case DataControlRowType.DataRow:

                    // Each data item is an uploaded model from the page built by ShowModelDetails.
                    Model model = (Model)e.Row.DataItem;
                    ISpecificationService specificationService = ObjectFactory.GetInstance<ISpecificationService>();

                    CheckBox chkEnabled = (CheckBox)e.Row.FindControl("chkModelEnabled");
                    // The checkbox mirrors the model's Enabled flag.
                    chkEnabled.Checked = model.Enabled;

                    HyperLink lnkSpec = (HyperLink)e.Row.FindControl("lnkModelSpecification");
                    Label lblError = (Label)e.Row.FindControl("lblModelErrorSpecs");

                    // Same rule as for products, but matched on the Model item type, so product
                    // and model specifications with equal ids are kept apart.
                    if (specificationService.Count(s => s.ContentId == model.Id && s.ItemType == (int)RapidSchemaItemType.Model) > 0)
                    {
                        lnkSpec.Visible = true;
                        lblError.Visible = false;
                        SetViewSpecificationModelPopupUrl(lnkSpec, model.Id, (int)RapidSchemaItemType.Model);
                    }
                    else
                    {
                        lnkSpec.Visible = false;
                        lblError.Visible = true;
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvBatchIds control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvBatchIds_RowCommand(object sender, CommandEventArgs e)
        {
            IProductService productService = ObjectFactory.GetInstance<IProductService>();
            IModelService modelService = ObjectFactory.GetInstance<IModelService>();

            //task batch view finished detail product link
            if (e.CommandName == "ViewProductDetails")
            {
                // Opening a batch starts both detail grids on their first page.
                PageIndex = 1;
                ModelListPageIndex = 1;
                // The argument is the task id that SetTaskStatus set on ReadyToSave rows. It is
                // kept in view state for the pagers, filters, save and delete.
                UploadedBatchId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                // Preselects the manufacturer or seller choice from the flag saved on the task.
                ddlManuSeller.SelectedValue = ObjectFactory.GetInstance<ITaskService>().RetrieveById(UploadedBatchId).IsManufacturer ? "Manufacturer" : "Seller";

                // Counts the product and model rows of this batch that ended in the Exception
                // status. These counts drive the summary text and the save button state.
                int exceptionCountInProduct = productService.Count(p => p.RowStatus == (int)RowStatus.Exception && p.TaskId == UploadedBatchId);
                int exceptionCountInModel = modelService.Count(m => m.RowStatus == (int)RowStatus.Exception && m.TaskId == UploadedBatchId);

                string exceptionTotal = string.Empty;

                // Builds the summary only when something failed. For example, 2 product exceptions
                // and 1 model exception give "Exception(s) have occurred in 2 product(s) and
                // service(s) and 1 model(s)."; 3 product exceptions alone give the text with no
                // "and" part.
                if ((exceptionCountInProduct > 0) || (exceptionCountInModel > 0))
                {
                    exceptionTotal = "Exception(s) have occurred in ";

                    if (exceptionCountInProduct > 0)
                    {
                        exceptionTotal += exceptionCountInProduct + " product(s) and service(s)";
                    }

                    if ((exceptionCountInProduct > 0) && (exceptionCountInModel > 0))
                    {
                        exceptionTotal += " and ";
                    }

                    if (exceptionCountInModel > 0)
                    {
                        exceptionTotal += exceptionCountInModel + " model(s)";
                    }

                    exceptionTotal += ".";
                }

                // An empty summary hides the whole wrapper; otherwise the text is written into the
                // inner element.
                if (!string.IsNullOrEmpty(exceptionTotal))
                {
                    exceptionOccuredWrapper.Visible = true;
                    exceptionOccured.InnerText = exceptionTotal;
                }
                else
                {
                    exceptionOccuredWrapper.Visible = false;
                }

                // Both grids are bound unfiltered, which also sets the pagers' TotalRecords. The
                // button checks below depend on those totals, so these calls must come first.
                ShowProductDetails(null);
                ShowModelDetails(null);
                divProductDetails.Visible = true;
                divbatchIds.Visible = false;

                btnDeleteBatch.Visible = true;

                // The save button is hidden when the batch has neither products nor models.
                if (pgProductList.TotalRecords == 0 && pgModelList.TotalRecords == 0)
                {
                    btnSaveBatch.Visible = false;
                }
                else
                {
                    btnSaveBatch.Visible = true;
                }

                // Saving is disabled when every product row is an exception. For example, 5
                // products with 5 exceptions disable it, while 0 products and 4 models leave it
                // enabled. Model exceptions do not affect this check.
                if ((pgProductList.TotalRecords > 0) && (exceptionCountInProduct == pgProductList.TotalRecords))
                {
                    btnSaveBatch.Enabled = false;
                }
                else
                {
                    btnSaveBatch.Enabled = true;
                }
            }
            else
                //task batch view excel link
                if (e.CommandName == "ViewExcel")
                {
                    // The configured folder and the file name are joined directly, with no
                    // separator added between them.
                    var excelPath = ConfigurationManager.AppSettings["ProductUploadFolder"] + e.CommandArgument?.ToString();

                    if (File.Exists(excelPath))
                    {
                        // The generic binary type and the attachment header make the browser
                        // download the file rather than display it.
                        Response.ContentType = "application/octet-stream";

                        Response.AppendHeader("Content-Disposition", "attachment; filename=" + e.CommandArgument?.ToString());

                        Response.WriteFile(excelPath);
                        // Ending the response stops the rest of the page from being written after
                        // the file contents.
                        Response.End();
                    }
                    else
                    {
                        // Shown when no file exists at the built path.
                        NotifyHelper.SetMessage(e.CommandArgument?.ToString() + " Has Been Removed or Deleted", "info");
                    }
                }
        }

        /// <summary>
        /// Sets the task status.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="lblError">The LBL error.</param>
        /// <param name="lbtnViewProductDetail">The lbtn view product detail.</param>
        private void SetTaskStatus(Task task, Label lblError, LinkButton lbtnViewProductDetail)
        {
            // Defaults for every status: link hidden, message shown. Only ReadyToSave reverses
            // both.
            lbtnViewProductDetail.Visible = false;
            lblError.Visible = true;

            switch ((TaskType)task.Status)
            {
                case TaskType.NewTask:
                    lblError.Text = "File uploaded to server but yet to be processed by the consumer.";
                    break;
                case TaskType.ExecutionInProgress:
                    lblError.Text = "Consumer is processing the files for review.";
                    break;
                case TaskType.ReadyToSave:
                    lbtnViewProductDetail.Visible = true;
                    // The task id carried here is what the ViewProductDetails command reads back.
                    lbtnViewProductDetail.CommandArgument = task.Id.ToString(CultureInfo.InvariantCulture);
                    lblError.Visible = false;
                    break;
                case TaskType.ProductsSaved:
                    lblError.Text = "Processing Finished for this batch.";
                    break;
                case TaskType.ReadyToExecute:
                    lblError.Text = "Products are queued for final processing.";
                    break;
                case TaskType.FinalProcessingInProgress:
                    lblError.Text = "Consumer is uploading the products to database.";
                    break;
                case TaskType.Deleted:
                    lblError.Text = "User has deleted this product batch.";
                    break;
                case TaskType.ExecutionError:
                    lblError.Text = "Error occurred while processing the product file.";
                    break;
                case TaskType.SaveError:
                    lblError.Text = "Error occurred while uploading the products to database.";
                    break;
                // Any status value not listed above gets a generic error text.
                default:
                    lblError.Text = "Error occurred.";
                    break;
            }
        }

        /// <summary>
        /// Shows the model details.
        /// </summary>
        /// <param name="rowStatusFilter">The row status filter.</param>
        private void ShowModelDetails(RowStatus? rowStatusFilter)
        {
            // The page number is turned into a zero-based row offset. For example, page 3 with a
            // page size of 20 skips 40 rows, and page 1 or below starts at 0.
            IModelService modelService = ObjectFactory.GetInstance<IModelService>();
            EntityCollection<Model> models = new EntityCollection<Model>();

            pgModelList.RecordsPerPage = PageSize;
            int pageIndex;
            if (ModelListPageIndex > 1)
            {
                pageIndex = (ModelListPageIndex - 1) * PageSize;
            }
            else
            {
                pageIndex = 0;
            }

            models.Clear();

            IEnumerable<Model> data;

            // With a filter, only rows of the batch that have that RowStatus are fetched. Rows are
            // ordered by ascending id so the pages stay stable.
            if (rowStatusFilter != null)
            {
                data = modelService.Retrieve(predicate: m => m.TaskId == UploadedBatchId && m.RowStatus == (int)rowStatusFilter, startRowIndex: pageIndex, maximumRows: PageSize, orderByPredicate: m => m.Id, isAscending: true);
                // The count uses the same predicate as the fetch, so the pager total matches the
                // filtered rows.
                pgModelList.TotalRecords = modelService.Count(predicate: m => m.TaskId == UploadedBatchId && m.RowStatus == (int)rowStatusFilter);
            }
            else
            {
                data = modelService.Retrieve(predicate: m => m.TaskId == UploadedBatchId, startRowIndex: pageIndex, maximumRows: PageSize, orderByPredicate: m => m.Id, isAscending: true);
                pgModelList.TotalRecords = modelService.Count(predicate: m => m.TaskId == UploadedBatchId);
            }

            // The fetched rows are copied into an EntityCollection, which is what the grid binds
            // to.
            foreach (Model model in data)
            {
                models.Add(model);
            }

            // bind the data
            gvUploadedModelsView.DataSource = models;
            gvUploadedModelsView.DataBind();

            // create pager so that the paging could be enabled
            pgModelList.CreatePager();
        }

        /// <summary>
        /// Shows the product details.
        /// </summary>
        private void ShowProductDetails(RowStatus? rowStatusFilter)
        {
            // Mirrors ShowModelDetails for products, using PageIndex and passing offset, size,
            // order key and ascending order by position.
            IProductService productService = ObjectFactory.GetInstance<IProductService>();
            EntityCollection<VP.Rapid.Domain.Products.Product> products = new EntityCollection<VP.Rapid.Domain.Products.Product>();

            pgProductList.RecordsPerPage = PageSize;

            int pageIndex;
            if (PageIndex > 1)
            {
                pageIndex = (PageIndex - 1) * PageSize;
            }
            else
            {
                pageIndex = 0;
            }

            products.Clear();

            IEnumerable<VP.Rapid.Domain.Products.Product> data;

            if (rowStatusFilter != null)
            {
                // Filtered fetch: rows of the open batch that have the chosen RowStatus.
                data = productService.Retrieve(p => p.TaskId == UploadedBatchId && p.RowStatus == (int)rowStatusFilter, pageIndex, PageSize, p => p.Id, true);
                pgProductList.TotalRecords = productService.Count(predicate: p => p.TaskId == UploadedBatchId && p.RowStatus == (int)rowStatusFilter);
            }
            else
            {
                data = productService.Retrieve(p => p.TaskId == UploadedBatchId, pageIndex, PageSize, p => p.Id, true);
                // Total of all rows in the batch, used for paging and for the save-button checks
                // in gvBatchIds_RowCommand.
                pgProductList.TotalRecords = productService.Count(predicate: p => p.TaskId == UploadedBatchId);
            }

            foreach (VP.Rapid.Domain.Products.Product product in data)
            {
                products.Add(product);
            }

            // bind the data
            gvUploadProductView.DataSource = products;
            gvUploadProductView.DataBind();

            // create pager so that the paging could be enabled
            pgProductList.CreatePager();
        }

        /// <summary>
        /// Tasks the page index_ click.
        /// </summary>
        protected void taskListPageIndex_Click()
        {
            // Stores the chosen page, then rebinds the batch list from that page.
            TaskListPageIndex = pgTaskList.CurrentPageNumber;
            SetDistinctbatchIds();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the taskAllUsers control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void taskAllUsers_CheckedChanged(object sender, EventArgs e)
        {
            // Rebinds the list for the new scope and keeps the current TaskListPageIndex.
            SetDistinctbatchIds();
        }

        /// <summary>
        /// Binds the task collection.
        /// </summary>
        /// <param name="taskCollection">The task collection.</param>
        private void BindTaskCollection(EntityCollection<Task> taskCollection)
        {
            // bind the data
            gvBatchIds.DataSource = taskCollection;
            // The grid is bound before the pager, which reads TotalCount set by
            // GetPagedTaskCollection.
            gvBatchIds.DataBind();

            // set total records
            pgTaskList.TotalRecords = taskCollection.TotalCount.Value;

            // create pager so that the paging could be enabled
            pgTaskList.CreatePager();
        }

        /// <summary>
        /// Gets the paged collection.
        /// </summary>
        /// <returns>Task Entity Collection.</returns>
        private EntityCollection<Task> GetPagedTaskCollection()
        {
            // Returns one page of tasks with TotalCount holding the number of matching tasks,
            // which is a row count rather than a page count.
            EntityCollection<Task> entityCollection = new EntityCollection<Task>();

            int startRowIndex;
            int totalPages = 0;

            ITaskService taskService = ObjectFactory.GetInstance<ITaskService>();

            // max number of task rows per page
            pgTaskList.RecordsPerPage = PageSize;
            // One-based page to row offset. For example, page 2 with size 20 starts at row 20.
            if (TaskListPageIndex > 1)
            {
                startRowIndex = (TaskListPageIndex - 1) * (PageSize);
            }
            else
            {
                startRowIndex = 0;
            }

            IEnumerable<Task> tasks;

            // Checked shows every user's batches, unchecked only the logged-in user's. Both cases
            // are limited to the current site and to tasks with no vendor, and list the newest
            // first by descending id.
            if (taskAllUsers.Checked)
            {
                tasks = taskService.Retrieve(predicate: t => t.SiteId == AdminContext.Current.Site.Id && t.VendorId == null, startRowIndex: startRowIndex, maximumRows: PageSize, orderByPredicate: t => t.Id, isAscending: false);
                // assign the total count
                totalPages = taskService.Count(predicate: t => t.SiteId == AdminContext.Current.Site.Id && t.VendorId == null);
            }
            else
            {
                // Same query, further restricted to tasks uploaded by the logged-in user.
                tasks = taskService.Retrieve(predicate: t => t.SiteId == AdminContext.Current.Site.Id && t.VendorId == null && t.UserId == AdminContext.Current.LoggedUser.Id, startRowIndex: startRowIndex, maximumRows: PageSize, orderByPredicate: t => t.Id, isAscending: false);
                // assign the total count
                totalPages = taskService.Count(predicate: t => t.SiteId == AdminContext.Current.Site.Id && t.VendorId == null && t.UserId == AdminContext.Current.LoggedUser.Id);
            }

            // populate the return collection with data afected by the pagination
            foreach (var task in tasks)
            {
                // Copies the page of tasks into the collection that gets bound.
                entityCollection.Add(task);
            }
            // attach the total count to the collection
            entityCollection.TotalCount = totalPages;

            // TotalCount is always set here, which BindTaskCollection relies on when it reads its
            // Value.
            return entityCollection;
        }

        #region Grid Filters

        /// <summary>
        /// Handles the Click event of the productGridRefresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void productGridRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the current page of the batch list, picking up status changes made
            // elsewhere.
            SetDistinctbatchIds();
        }

        /// <summary>
        /// Handles the Click event of the filterButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void filter_Click(object sender, EventArgs e)
        {
            // The same status filter is applied to both grids. "-1" is the "All" entry and means
            // no filter. The current page indexes are kept.
            if (productRowStatusList.SelectedValue == "-1")
            {
                ShowProductDetails(null);
                ShowModelDetails(null);
            }
            else
            {
                ShowProductDetails((RowStatus)int.Parse(productRowStatusList.SelectedValue, CultureInfo.InvariantCulture));
                ShowModelDetails((RowStatus)int.Parse(productRowStatusList.SelectedValue, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Handles the Click event of the showAllProductsButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void showAll_Click(object sender, EventArgs e)
        {
            // Resets the dropdown to "All" so later pager clicks also run without a filter.
            productRowStatusList.SelectedValue = "-1";
            ShowProductDetails(null);
            ShowModelDetails(null);
        }

        /// <summary>
        /// Loads the Product RowStatus list.
        /// </summary>
        private void LoadProductRowStatusList()
        {
            // "All" with value "-1" comes first, followed by each RowStatus value whose helper
            // name is not empty. Each item's value is the enum's number, which the handlers parse
            // back into RowStatus.
            productRowStatusList.Items.Clear();
            productRowStatusList.Items.Add(new ListItem("All", "-1"));

            foreach (int rowStatus in Enum.GetValues(typeof(RowStatus)))
            {
                string rowStatusName = EnumHelper.GetProductRowStatusName((RowStatus)rowStatus);
                if (!string.IsNullOrEmpty(rowStatusName))
                {
                    string rowStatusValue = rowStatus.ToString(CultureInfo.InvariantCulture);
                    productRowStatusList.Items.Add(new ListItem(rowStatusName, rowStatusValue));
                }
            }
        }
        #endregion 

        /// <summary>
        /// Gets the name of the parent product.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <returns></returns>
        private string GetParentProductName(VP.Rapid.Domain.Products.Product product)
        {
            // Tries three sources in order and returns the first match: an existing product looked
            // up by ParentProductId through the older product service, then a product in the same
            // upload task looked up by ParentRowId, then the name given in the upload. If all
            // three fail, it returns an empty string.
            IProductService productService = ObjectFactory.GetInstance<IProductService>();
            string parentProductName = string.Empty;

            // try to see if we could fetch the pasrent product from the uploaded list
            if (product.ParentProductId.HasValue && _productService.GetProduct(product.ParentProductId.Value) != null)
            {
                parentProductName = _productService.GetProduct(product.ParentProductId.Value).Name;
            }
            else
                // try to see if we could fetch it from the RAPId backend
                if (product.ParentRowId.HasValue && productService.GetProductByTaskSourceRowId(product.TaskId, product.ParentRowId.Value) != null)
                {
                    parentProductName = productService.GetProductByTaskSourceRowId(product.TaskId, product.ParentRowId.Value).ProductName;
                }
                else
                    // add the name assinged by the user
                    if (!string.IsNullOrEmpty(product.ParentProductName))
                    {
                        parentProductName = product.ParentProductName;
                    }

            // Empty when none of the three sources gave a name.
            return parentProductName;
        }
        #endregion
    }
}
