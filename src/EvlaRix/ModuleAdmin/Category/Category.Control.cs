/*
 * Provides the admin form for creating or editing one category, and keeps all form state in
 * CategoryInfoModel, which it shares with other steps. OnInit builds the type, matrix-type and
 * radio-button choices, shows or hides rows based on the parent category, then copies the stored
 * category, branch and display parameter into the form. Save runs the steps in reverse: it
 * validates the name, then writes the form back into CategoryInfoModel.Category, CategoryBranch,
 * Parameters and Specifications, and stores any uploaded image as a temporary file. Save writes
 * nothing to storage itself. The order of the OnInit calls matters, because the matrix-type
 * choices depend on the selected type, and the stored values can only be selected once the lists
 * exist.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using System.Collections.Generic;
using VerticalPlatform.Core.Helpers;
using System.Globalization;
using System.Text;
using System.Linq;

namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// Reads from and writes to CategoryInfoModel rather than its own fields, so the same category
    /// data is seen by whatever else uses that model during the request.
    /// </summary>
    public class CategoryControl : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        protected Literal ltlCategoryIdText;

        protected Literal ltlCategoryId;

        protected TextBox txtCategoryName;

        protected RequiredFieldValidator rfvTxtCategoryName;

        protected DropDownList ddlType;

        protected DropDownList ddlMatrixType;

        protected TextBox txtShortName;

        protected TextBox txtDescription;

        protected CheckBox chkEnabled;

        protected Literal ltlImage;

        protected Image imgCategory;

        protected FileUpload fuImage;

        protected HiddenField hdnHasImage;

        protected HiddenField hdnHasTemporaryImage;

        protected HiddenField hdnTemporaryFileName;

        protected CheckBox chkResizeImage;

        protected CheckBox chkHasImage;

        protected System.Web.UI.HtmlControls.HtmlTableRow trIsSearchCategory;

        protected CheckBox chkIsSearchCategory;

        protected System.Web.UI.HtmlControls.HtmlTableRow isGenerated;

        protected CheckBox isGeneratedCheckBox;

        protected RadioButtonList rblDisplayProductCount;

        protected System.Web.UI.HtmlControls.HtmlTableRow trDisplayName;

        protected TextBox txtDisplayName;

        protected System.Web.UI.HtmlControls.HtmlTableRow trDisplayInDigestView;

        protected RadioButtonList rblIsDisplayed;

        protected System.Web.UI.HtmlControls.HtmlTableRow trHidden;

        protected CheckBox chkHidden;

        protected System.Web.UI.HtmlControls.HtmlTableRow trCategoryOrderIndex;

        protected TextBox SortOrder;

        protected RegularExpressionValidator RegExValidatorSortingindex;

        protected HyperLink lnkCloneCategory;

        /// <summary>
        /// Each control instance gets its own service objects from ServiceFactory. The parent
        /// category is fetched again through them in several methods.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        /// <summary>
        /// Gets the category id.
        /// </summary>
        private int CategoryId
        {
            // Reads the "catid" query-string value. A missing or non-numeric value yields 0; for
            // example "?catid=abc" gives 0. Only the id label uses this; the other logic decides
            // new-versus-existing from CategoryInfoModel.Category.Id.
            get
            {
                int categoryId = 0;

                int retCatID;

                if (int.TryParse(Request.QueryString["catid"], out retCatID))
                {
                    categoryId = retCatID;
                }

                return categoryId;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Lists must be filled before SetControlData. Assigning SelectedValue to a ListControl
            // whose items do not yet contain that value throws.
            base.OnInit(e);
            this.LoadRadioButtonLists();
            // LoadCategoryTypes runs first because LoadMatrixTypes reads ddlType.SelectedValue to
            // pick which matrix types to offer.
            this.LoadCategoryTypes();
            this.LoadMatrixTypes();
            this.ShowFirstLevelBranchData();
            this.SetSearchCategoryOptions();
            this.SetControlData();

            // A category id of 0 means no id was given in the query string, so both the label and
            // the value are hidden instead of showing 0.
            if (this.CategoryId == 0)
            {
                this.ltlCategoryIdText.Visible = false;
                this.ltlCategoryId.Visible = false;
            }
            else
            {
                this.ltlCategoryIdText.Visible = true;
                this.ltlCategoryId.Visible = true;
                this.ltlCategoryId.Text = this.CategoryId.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Chooses which image URL to show. A temporary upload recorded in CategoryImageName wins
        /// over the stored image. Without a temporary upload, the stored image is loaded only when
        /// categoryId is positive; otherwise ImageUrl is set to an empty string.
        /// </summary>
        private void DisplayCategoryImage(int categoryId)
        {
            var image = string.Empty;
            if (string.IsNullOrEmpty(CategoryInfoModel.CategoryImageName))
            {
                if (categoryId > 0)
                {
                    var currentImage = _mediaService.GetContentImage(
                        AdminContext.Current.Site, ContentType.Category, categoryId);

                    // The cache-busted path makes the browser fetch the image again rather than
                    // reuse a cached copy after a replacement.
                    image = VerticalPlatform.Core.Helpers.PathHelper.CacheBust(currentImage);
                }
            }
            else image = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(CategoryInfoModel.CategoryImageName);

            this.imgCategory.ImageUrl = image;
        }

        /// <summary>
        /// Copies model values into the controls. The category fields come only from an existing
        /// Category; the branch fields come only from an existing CategoryBranch; the product-count
        /// option comes from a matching parameter. Finally, the sort-order row is shown or hidden
        /// based on the selected type.
        /// </summary>
        private void SetControlData()
        {
            if (CategoryInfoModel.Category != null)
            {
                // Save stores the name HTML-encoded through StringHelper.HtmlEncode, so it is
                // decoded here for editing and encoded again on the next save.
                this.txtCategoryName.Text = Server.HtmlDecode(CategoryInfoModel.Category.Name);
                this.txtShortName.Text = CategoryInfoModel.Category.ShortName;
                this.txtDescription.Text = CategoryInfoModel.Category.Description;
                this.chkIsSearchCategory.Checked = CategoryInfoModel.Category.IsSearchCategory;
                this.chkEnabled.Checked = CategoryInfoModel.Category.Enabled;
                this.chkHidden.Checked = CategoryInfoModel.Category.Hidden;
                this.ddlType.SelectedValue = CategoryInfoModel.Category.Type.ToString();
                this.ddlMatrixType.SelectedValue = CategoryInfoModel.Category.MatrixType.ToString();
                // Once a Category object exists in the model, its type can no longer be changed
                // from this form.
                this.ddlType.Enabled = false;
                this.chkHasImage.Checked = CategoryInfoModel.Category.HasImage;
                this.isGeneratedCheckBox.Checked = CategoryInfoModel.Category.AutoGenerated;
                this.SortOrder.Text = CategoryInfoModel.Category.SortOrder.ToString();

                // The image is only looked up when the category is flagged as having one, even if
                // a temporary upload name exists.
                if (CategoryInfoModel.Category.HasImage)
                    this.DisplayCategoryImage(CategoryInfoModel.Category.Id);
            }
            else
            {
            // For a new category, Department is selected only when LoadCategoryTypes found no
            // parent and offered Department alone. The next free sort order is then suggested for
            // the site.
            if(ddlType.SelectedValue == CategoryType.Department.ToString())
                this.SortOrder.Text = _categoryService.GetNextCategorySortOrder(AdminContext.Current.Site.Id).ToString();
            }
            if (CategoryInfoModel.CategoryBranch != null)
            {
                if (CategoryInfoModel.CategoryBranch.DisplayInDigestView)
                {
                    // These strings must match item values that LoadData wrote into
                    // rblIsDisplayed. Save parses the selected value back and treats 1 as shown
                    // and 0 as not shown.
                    this.rblIsDisplayed.SelectedValue = 1.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    this.rblIsDisplayed.SelectedValue = 0.ToString(CultureInfo.InvariantCulture);
                }

                this.txtDisplayName.Text = CategoryInfoModel.CategoryBranch.DisplayName;
            }

            // Only the CategoryProductDisplayCount parameter affects the form; parameters of any
            // other type are skipped by the switch.
            foreach (VerticalPlatform.Core.Data.Entities.Parameters.CategoryParameter parameter in CategoryInfoModel.Parameters)
            {
                switch (parameter.ParameterType)
                {
                    case ParameterType.CategoryProductDisplayCount:
                        {
                            this.rblDisplayProductCount.SelectedValue = parameter.ParameterValue;
                            break;
                        }
                }
            }
            //Category Management: Setting sort order as read only for categories other than departments

            if (ddlType.SelectedValue != CategoryType.Department.ToString())
            {
                // Non-department types hide the row and force "0", so Save parses a sort order of
                // 0 for every category, facet or other non-department type.
                trCategoryOrderIndex.Visible = false;
                this.SortOrder.Text = "0";
            }
            else
                trCategoryOrderIndex.Visible = true;
        }

        /// <summary>
        /// Stores an uploaded image under a temporary name and remembers that name in the model.
        /// When a temporary name already exists it is reused, so a second upload overwrites the
        /// first file. Otherwise a new name is generated from the upload's extension; for example
        /// "photo.png" gets a fresh name ending in ".png". Files whose type PathHelper rejects are
        /// skipped without any message.
        /// </summary>
        private void SaveTemporaryFile()
        {
            //save the temporary file,if image has been uploaded
            if (CategoryInfoModel.Category.HasImage && this.fuImage.HasFile)
            {
                if (VerticalPlatform.Core.Helpers.PathHelper.IsAllowedImageType(this.fuImage.FileName))
                {
                    string currentImage = String.Empty;
                    if (String.IsNullOrEmpty(CategoryInfoModel.CategoryImageName))
                    {
                        //Get a temporary file name for the image;
                        string fileExtension = System.IO.Path.GetExtension(this.fuImage.FileName);
                        currentImage = FileUploadHelper.GetTemporaryFileName(fileExtension);

                    }
                    else
                    {
                        currentImage = CategoryInfoModel.CategoryImageName;
                    }
                    FileUploadHelper.SaveTemporaryFile(currentImage, this.fuImage.FileBytes);
                    CategoryInfoModel.CategoryImageName = currentImage;
                }
            }
            // The resize choice is recorded on every call, even when no file was uploaded or the
            // file type was rejected.
            CategoryInfoModel.ImageResizeStatus = this.chkResizeImage.Checked;
        }

        /// <summary>
        /// Builds the type list. A category with a non-zero id gets all three types so its stored
        /// type can be selected. A new category depends on its parent: no parent found gives only
        /// Department, a Matrix parent gives only Facet, and any other parent gives Category and
        /// Facet.
        /// </summary>
        private void LoadCategoryTypes()
        {
            this.ddlType.Items.Clear();
            if (CategoryInfoModel.Category != null && CategoryInfoModel.Category.Id != 0)
            {
                this.ddlType.Items.Add(new ListItem(CategoryType.Department.ToString(), CategoryType.Department.ToString()));
                this.ddlType.Items.Add(new ListItem(CategoryType.Category.ToString(), CategoryType.Category.ToString()));
                this.ddlType.Items.Add(new ListItem(CategoryType.Facet.ToString(), CategoryType.Facet.ToString()));
            }
            else
            {
                var category = _categoryService.GetById(CategoryInfoModel.ParentCategoryId);

                if (category == null)
                {
                    this.ddlType.Items.Add(new ListItem(CategoryType.Department.ToString(), CategoryType.Department.ToString()));
                }

                else if (category.MatrixType == MatrixType.Matrix)
                {
                    this.ddlType.Items.Add(new ListItem(CategoryType.Facet.ToString(), CategoryType.Facet.ToString()));
                }

                else
                {
                    this.ddlType.Items.Add(new ListItem(CategoryType.Category.ToString(), CategoryType.Category.ToString()));
                    this.ddlType.Items.Add(new ListItem(CategoryType.Facet.ToString(), CategoryType.Facet.ToString()));
                }
            }

            if (CategoryInfoModel.Category != null)
            {
                // Selecting the stored type here also decides which matrix choices LoadMatrixTypes
                // offers next.
                this.ddlType.SelectedValue = CategoryInfoModel.Category.Type.ToString();
            }
        }

        /// <summary>
        /// Rebuilds the matrix-type list each time it runs, including after ddlType changes. A
        /// Matrix parent allows only NonMatrix. Otherwise a Facet selection offers MatrixHeader,
        /// SubHeader and MatrixItem, defaulting to MatrixHeader, and any other type offers
        /// NonMatrix and Matrix.
        /// </summary>
        private void LoadMatrixTypes()
        {
            this.ddlMatrixType.Items.Clear();
            var category = _categoryService.GetById(CategoryInfoModel.ParentCategoryId);

            if (category != null && category.MatrixType == MatrixType.Matrix)
            {
                this.ddlMatrixType.Items.Add(new ListItem(MatrixType.NonMatrix.ToString(), MatrixType.NonMatrix.ToString()));
            }
            else
            {
                if (ddlType.SelectedValue == CategoryType.Facet.ToString())
                {
                    ddlMatrixType.Items.Clear(); 
                    ddlMatrixType.Items.Add(new ListItem(MatrixType.MatrixHeader.ToString(), MatrixType.MatrixHeader.ToString()));
                    ddlMatrixType.Items.Add(new ListItem(MatrixType.SubHeader.ToString(), MatrixType.SubHeader.ToString()));
                    ddlMatrixType.Items.Add(new ListItem(MatrixType.MatrixItem.ToString(), MatrixType.MatrixItem.ToString()));

                    ddlMatrixType.SelectedValue = MatrixType.MatrixHeader.ToString();
                }
                else
                {
                    ddlMatrixType.Items.Clear(); 
                    ddlMatrixType.Items.Add(new ListItem(MatrixType.NonMatrix.ToString(), MatrixType.NonMatrix.ToString()));
                    ddlMatrixType.Items.Add(new ListItem(MatrixType.Matrix.ToString(), MatrixType.Matrix.ToString()));
                }

            }

            if (CategoryInfoModel.Category != null)
            {
                // The stored matrix type overrides the MatrixHeader default. It must be one of the
                // items just added, or the assignment throws.
                this.ddlMatrixType.SelectedValue = CategoryInfoModel.Category.MatrixType.ToString();
            }
        }

        /// <summary>
        /// rblIsDisplayed offers two options and defaults to Show. rblDisplayProductCount offers
        /// three options and defaults to Hide, until SetControlData applies stored values.
        /// </summary>
        private void LoadRadioButtonLists()
        {
            List<DisplayStatus> statuses = new List<DisplayStatus>() { DisplayStatus.NotSet, DisplayStatus.Show };
            List<DisplayStatus> parameterdisplaystatus = new List<DisplayStatus>() { DisplayStatus.NotSet, DisplayStatus.Show, DisplayStatus.Hide };

            LoadData(this.rblIsDisplayed, statuses, DisplayStatus.Show);
            LoadData(this.rblDisplayProductCount, parameterdisplaystatus, DisplayStatus.Hide);
        }

        /// <summary>
        /// The digest-view and display-name rows are only made visible when the parent is a trunk
        /// category. Otherwise their visibility is left as the markup set it.
        /// </summary>
        private void ShowFirstLevelBranchData()
        {
            VerticalPlatform.Core.Data.Entities.Category pc = this._categoryService.GetById(CategoryInfoModel.ParentCategoryId);
            if (pc != null && (pc.IsTrunk()))
            {
                this.trDisplayInDigestView.Visible = true;
                this.trDisplayName.Visible = true;
            }
        }

        private void SetSearchCategoryOptions()
        {
            if (CategoryInfoModel.Category != null && CategoryInfoModel.Category.Type == CategoryType.Facet)
            {
                this.trIsSearchCategory.Visible = true;
                this.isGenerated.Visible = true;
            }

            if (CategoryInfoModel.Category != null && CategoryInfoModel.Category.Id > 0 && CategoryInfoModel.Category.IsSearchCategory)
            {
                this.chkIsSearchCategory.Enabled = false;
            }
        }

        /// <summary>
        /// Adds one item per status, in list order. Show is labelled "Yes", NotSet "No", and any
        /// other status uses its enum name; every value is the status's integer in invariant
        /// culture. The item matching defaultStatus starts selected.
        /// </summary>
        private void LoadData(RadioButtonList rdblControl, List<DisplayStatus> statuses, DisplayStatus defaultStatus)
        {
            foreach (DisplayStatus status in statuses)
            {
                ListItem item = null;

                switch (status)
                {
                    case DisplayStatus.Show:
                        {
                            item = new ListItem("Yes", ((int)status).ToString(CultureInfo.InvariantCulture));
                            break;
                        }
                    case DisplayStatus.NotSet:
                        {
                            item = new ListItem("No", ((int)status).ToString(CultureInfo.InvariantCulture));
                            break;
                        }
                    default:
                        {
                            item = new ListItem(status.ToString(), ((int)status).ToString(CultureInfo.InvariantCulture));
                            break;
                        }
                }
                if (status == defaultStatus)
                {
                    item.Selected = true;
                }
                rdblControl.Items.Add(item);
            }
        }

        /// <summary>
        /// Returns the model's first parameter of the given type. If none exists, it creates an
        /// enabled one and adds it to CategoryInfoModel.Parameters, so callers can set its value
        /// without a null check and repeated calls do not add duplicates.
        /// </summary>
        private VerticalPlatform.Core.Data.Entities.Parameters.CategoryParameter GetCategoryParameter(ParameterType parameterType)
        {
            VerticalPlatform.Core.Data.Entities.Parameters.CategoryParameter categoryParameter =
                CategoryInfoModel.Parameters.FirstOrDefault<VerticalPlatform.Core.Data.Entities.Parameters.CategoryParameter>(p => p.ParameterType == parameterType);

            if (categoryParameter == null)
            {
                categoryParameter = new VerticalPlatform.Core.Data.Entities.Parameters.CategoryParameter();
                categoryParameter.ParameterType = parameterType;
                categoryParameter.Enabled = true;
                CategoryInfoModel.Parameters.Add(categoryParameter);
            }

            return categoryParameter;
        }

        /// <summary>
        /// Rebuilds the matrix choices for the new type. Choosing Facet also reveals the
        /// search-category row and the clone link; switching away from Facet does not hide them
        /// again.
        /// </summary>
        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.LoadMatrixTypes();
            if (this.ddlType.SelectedValue == CategoryType.Facet.ToString())
            {
                this.trIsSearchCategory.Visible = true;
                this.InitializeCloneLink();
            }
        }

        /// <summary>
        /// Only new categories, where Category is null or its id is 0, get a clone link. The parent
        /// id is passed as "pcatid" only when it is positive.
        /// </summary>
        private void InitializeCloneLink()
        {
            if (CategoryInfoModel.Category == null || CategoryInfoModel.Category.Id == 0) //New Category
            {
                var values = new Dictionary<string, string>();

                if (CategoryInfoModel.ParentCategoryId > 0)
                {
                    values.Add("pcatid", CategoryInfoModel.ParentCategoryId.ToString(CultureInfo.InvariantCulture));
                }

                this.lnkCloneCategory.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CloneCategory, values);
                this.lnkCloneCategory.Visible = true;
            }
        }

        /// <summary>
        /// Updates the model only when validation passes. On failure, NotifyHelper has already
        /// shown the error and the model is left untouched.
        /// </summary>
        public override void Save()
        {
            if (this.ValidateDetails())
            {
                // The parent is fetched now because only categories with a parent get a
                // CategoryBranch filled in below.
                VerticalPlatform.Core.Data.Entities.Category parentCategory = this._categoryService.GetById(CategoryInfoModel.ParentCategoryId);

                if (CategoryInfoModel.Category == null)
                {
                    CategoryInfoModel.Category = new VerticalPlatform.Core.Data.Entities.Category();
                }

                //Check if is modified
                var newName = StringHelper.HtmlEncode(this.txtCategoryName.Text.Trim());
                var newShortName = this.txtShortName.Text.Trim();
                var newDescription = this.txtDescription.Text.Trim();
                var newEnabled = this.chkEnabled.Checked;
                var newHidden = this.chkHidden.Checked;
                int newSortOrder;
                // A non-numeric sort order falls back to 0, since TryParse sets the out value to 0
                // when it fails.
                int.TryParse(this.SortOrder.Text, out newSortOrder);

                // The flag is raised when any of name, short name, description, enabled or hidden
                // differs from the model. Changes to sort order, type, matrix type, image or
                // search-category alone do not raise it.
                if (CategoryInfoModel.Category.Name != newName ||
                    CategoryInfoModel.Category.ShortName != newShortName ||
                    CategoryInfoModel.Category.Description != newDescription ||
                    CategoryInfoModel.Category.Enabled != newEnabled ||
                    CategoryInfoModel.Category.Hidden != newHidden)
                {
                    CategoryInfoModel.SearchContentModified = true;
                }

                CategoryInfoModel.Category.SiteId = AdminContext.Current.Site.Id;
                CategoryInfoModel.Category.Name = newName;
                CategoryInfoModel.Category.ShortName = newShortName;
                CategoryInfoModel.Category.Description = newDescription;
                CategoryInfoModel.Category.IsSearchCategory = this.chkIsSearchCategory.Checked;
                CategoryInfoModel.Category.HasImage = this.chkHasImage.Checked;
                CategoryInfoModel.Category.SortOrder = newSortOrder;

                // Enabled and Hidden are copied only for categories that already have an id. A new
                // category keeps whatever values its Category object already had.
                if (CategoryInfoModel.Category.Id > 0)
                {
                    CategoryInfoModel.Category.Enabled = newEnabled;
                    CategoryInfoModel.Category.Hidden = newHidden;
                }

                CategoryInfoModel.Category.Type = (CategoryType)Enum.Parse(
                    typeof(CategoryType), this.ddlType.SelectedValue);

                // When the matrix dropdown is disabled, its selection is ignored and the category
                // is always saved as NonMatrix.
                if (this.ddlMatrixType.Enabled)
                {
                    CategoryInfoModel.Category.MatrixType = (MatrixType)Enum.Parse(
                        typeof(MatrixType), this.ddlMatrixType.SelectedValue);
                }
                else
                {
                    CategoryInfoModel.Category.MatrixType = MatrixType.NonMatrix;
                }

                if (parentCategory != null)
                {
                    // A branch is created on demand, so a child category always ends up with an
                    // enabled branch carrying the trimmed display name.
                    if (CategoryInfoModel.CategoryBranch == null)
                    {
                        CategoryInfoModel.CategoryBranch = new VerticalPlatform.Core.Data.Entities.CategoryBranch();
                    }

                    CategoryInfoModel.CategoryBranch.Enabled = true;
                    CategoryInfoModel.CategoryBranch.DisplayName = this.txtDisplayName.Text.Trim();
                    int displayStatus;

                    // Only the values 1 and 0 change DisplayInDigestView. Any other parsed value,
                    // or a value that cannot be parsed, leaves the earlier setting as it was.
                    if (int.TryParse(this.rblIsDisplayed.SelectedValue, out displayStatus))
                    {
                        if (displayStatus == 1)
                        {
                            CategoryInfoModel.CategoryBranch.DisplayInDigestView = true;
                        }
                        else if (displayStatus == 0)
                        {
                            CategoryInfoModel.CategoryBranch.DisplayInDigestView = false;
                        }
                    }
                }

                var categoryProductCountDisplayParameter = this.GetCategoryParameter(ParameterType.CategoryProductDisplayCount);
                // The selected radio value string is stored as is, for example the integer of Hide
                // when the default is kept.
                categoryProductCountDisplayParameter.ParameterValue = rblDisplayProductCount.SelectedValue;

                //For new facet categories,add description specification by default
                if (CategoryInfoModel.Category.Id == 0 &&
                    CategoryInfoModel.Category.Type == CategoryType.Facet &&
                    !CategoryInfoModel.Cloned)
                {
                    // New, non-cloned facets get the Description specification.
                    // AddDescriptionSpecification itself skips adding it when it is already
                    // present.
                    this.AddDescriptionSpecification();
                }

                if (this.chkHasImage.Checked)
                {
                    // SaveTemporaryFile also checks Category.HasImage, which was set from the same
                    // checkbox just above, so both conditions agree here.
                    this.SaveTemporaryFile();
                }
            }
        }

        /// <summary>
        /// The only rule is a non-blank trimmed name. Failures are collected into one message and
        /// reported through NotifyHelper as an "error".
        /// </summary>
        private bool ValidateDetails()
        {
            var result = true;

            var errorMessage = new StringBuilder();

            if (string.IsNullOrEmpty(this.txtCategoryName.Text.Trim()))
            {
                result = false;
                errorMessage.Append("Please enter the category name. ");
            }

            if (!result)
            {
                NotifyHelper.SetMessage(errorMessage.ToString(), "error");
            }

            return result;
        }

        private void AddDescriptionSpecification()
        {
            //Add default description specification;
            string name = "Description";

            // The specification type is found by the literal name "Description" for the current
            // site. If the site has none, nothing is added.
            VerticalPlatform.Core.Data.Entities.SpecificationType descriptionSpc = this._productService.GetSpecificationType(AdminContext.Current.Site.Id, name);

            if (descriptionSpc != null)
            {
                // The lookup matches on SpecificationType.Id, so an entry added by an earlier Save
                // in the same model is not added twice.
                var desriptionCategorySpc =
                    CategoryInfoModel.Specifications
                    .FirstOrDefault(cs => cs.SpecificationType.Id == descriptionSpc.Id);

                if (desriptionCategorySpc == null)
                {
                    var newSpecificationInfo = new VerticalPlatform.Core.Data.CompositeEntities.SpecificationInformation();
                    newSpecificationInfo.SpecificationType = descriptionSpc;
                    newSpecificationInfo.CategorySpecificationType = new VerticalPlatform.Core.Data.Entities.CategorySpecificationType();
                    newSpecificationInfo.CategorySpecificationType.SpecificationTypeId = descriptionSpc.Id;
                    newSpecificationInfo.CategorySpecificationType.Enabled = true;
                    // The default entry is enabled, placed at sort order 1, and kept out of the
                    // matrix view.
                    newSpecificationInfo.CategorySpecificationType.SortOrder = 1;
                    newSpecificationInfo.CategorySpecificationType.ShowInMatrix = false;

                    CategoryInfoModel.Specifications.Add(newSpecificationInfo);
                }
            }
        }
    }
}
