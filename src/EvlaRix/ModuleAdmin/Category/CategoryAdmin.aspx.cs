/*
 * Administers one category in a site's catalog. On first load it reads catid and pcatid from the
 * query string and fills the form from the stored category, its branch under the parent, its
 * parameters and its fixed URL. Which rows, category types and matrix types are offered depends on
 * the parent's matrix type and the chosen category type. Specification-type links live in a
 * session-held collection that survives postbacks, is edited through the grid and popups, and goes
 * to the category service on save with the category, branch, parameters, fixed URL and metadata.
 * Saving is gated by a hidden flag, so a matrix-type change that conflicts with linked products
 * needs a browser confirmation and a second postback. A clone popup writes a category id into a
 * hidden field, and the next postback copies that category's specification links and parameters
 * into the form as entries without stored ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

using VerticalPlatform.Core;
using Core = VerticalPlatform.Core;

using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Controls;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class CategoryAdmin : PageBase
    {
        /// <summary>
        /// Category being edited, read again from the catid query value on every request; 0 means a
        /// new category is being created.
        /// </summary>
        private int _categoryId = 0;
        /// <summary>
        /// Parent category read from pcatid; 0 means the category sits at the root, which limits
        /// the type list to plain categories and hides the matrix rows.
        /// </summary>
        private int _parentCategoryId = 0; 

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();


        private Core.Data.Entities.Category _parentCategory = null;
        private Core.Data.Entities.Category _category = null;

        /// <summary>
        /// Subsystem reported for this page: category administration.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.CategoryAdministration;
            }
        }

        /// <summary>
        /// Operation reported for this page: Visit.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Visit;
            }
        }

        /// <summary>
        /// Specification-type links for the category being edited, kept in session state under a
        /// fixed key so they survive postbacks until save. Reading an empty slot creates, stores
        /// and returns an empty collection, so readers never get null. Assigning null, as
        /// RemoveSessionData does, makes the next read start fresh. The key is the same for every
        /// page instance within one session.
        /// </summary>
        public SpecificationInformationCollection CurrentSpecificationInformationCollection
        {
            get
            {
                if (Session["CategoryInsert.SpecificationInformationCollection"] != null)
                {
                    return (SpecificationInformationCollection)Session["CategoryInsert.SpecificationInformationCollection"];
                }

                SpecificationInformationCollection specificationInformationCollection = new SpecificationInformationCollection();

                Session["CategoryInsert.SpecificationInformationCollection"] = specificationInformationCollection;


                return specificationInformationCollection;
            }

            set
            {
                Session["CategoryInsert.SpecificationInformationCollection"] = value;
            }
        }

        /// <summary>
        /// True only when the hidden field holds exactly "1". The server sets it when the mismatch
        /// check passes, and the confirmation script sets it in the browser.
        /// </summary>
        private bool IsPossibleToSave
        {
            get
            {
                if (hdnPossibleToSave.Value == "1")
                {
                    return true;
                }

                return false;
            }
        }



        #region Page Events
        /// <summary>
        /// Runs on every request; fields do not survive between requests, so both ids are parsed
        /// from the query string each time and a non-numeric value makes int.Parse throw. The
        /// first-load block builds the whole form. The steps after it also run on postbacks: they
        /// sync text boxes with their inherit radios, rebind the specification grid from session
        /// and apply a pending clone.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
            {
                _categoryId = int.Parse(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            }
            else
            {
                _categoryId = 0;
            }

            if (!string.IsNullOrEmpty(Request.QueryString["pcatid"]))
            {
                _parentCategoryId = int.Parse(Request.QueryString["pcatid"], CultureInfo.InvariantCulture);
            }
            else
            {
                _parentCategoryId = 0;
            }


            Title = "Add/Edit Category";

            if (!Page.IsPostBack)
            {
                // Clears any specification collection left in session by an earlier visit, so the
                // grid starts from the stored category or from empty.
                RemoveSessionData();                
                // SetInitialSettings must run before LoadCategoryTypes, which reads
                // _parentCategory without loading it when a parent id is given.
                SetInitialSettings();
                LoadCategoryTypes();
                SetAddNewSpecificationTypePopupUrl(lnkAddNewSpecType);

                if (_categoryId > 0)
                {
                    // ShowCategoryDetail sets ddlType from the stored category before
                    // DisplayCategoryParameters runs. That order matters because
                    // DisplayCategoryParameters only loads matrix parameters when the type list
                    // already shows MatrixProductCategory.
                    _category = _categoryService.GetById(_categoryId);

                    lblCategoryDetails.Text = "Edit Category - " + _category.Name;

                    ShowCategoryDetail(_category);

                    DisplayCategoryParameters(_category.Id, false);

                    ShowAssociatedSpecTypes(_categoryId, false);

                    // The associate-content popup gets the category content type and this
                    // category's id, e.g. cid=42 for catid=42.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("ctid", ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture));
                    parameters.Add("cid", _categoryId.ToString(CultureInfo.InvariantCulture));
                    lnkAssociate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateContent, parameters);

                }
                else if (_categoryId == 0)
                {
                    // A new category cannot be toggled enabled or have content associated until it
                    // has an id. The matrix type list is filled here because ShowCategoryDetail
                    // fills it for existing categories.
                    lblCategoryDetails.Text = "New Category";
                    chkEnabled.Enabled = false;
                    lnkAssociate.Visible = false;
                    LoadMatrixTypes();
                }

                // The metadata control is keyed by content type and this category's id; for a new
                // category the id is 0.
                cmcCategoryMetadata.ContentId = _categoryId;
                cmcCategoryMetadata.ContentTypeId =Convert.ToInt32(ContentType.Category,CultureInfo.InvariantCulture);
                cmcCategoryMetadata.LoadContentMetadata();

                HideShowMatrixElementDisplayPanel();

                EnableDisableControls();
                // Client-side handlers: choosing an Inherit radio empties and disables its text
                // box, and choosing Specify enables it again without a postback; $get is the
                // ASP.NET AJAX lookup-by-id shortcut.
                string script = "$get('" + txtSpecLength.ClientID + "').value = '';$get('" + txtSpecLength.ClientID + "').disabled = true";
                rdbInheritSpecLength.Attributes.Add("onclick", script);
                rdbSpecifySpecLength.Attributes.Add("onclick", "$get('" + txtSpecLength.ClientID + "').disabled = false");
                script = "$get('" + txtButtonText.ClientID + "').value = '';$get('" + txtButtonText.ClientID + "').disabled = true";
                rdbInheritButtonText.Attributes.Add("onclick", script);
                rdbSpecifyButtonText.Attributes.Add("onclick", "$get('" + txtButtonText.ClientID + "').disabled = false");
                script = "$get('" + txtAllButtonText.ClientID + "').value = '';$get('" + txtAllButtonText.ClientID + "').disabled = true";
                rdbInheritAllButtonText.Attributes.Add("onclick", script);
                rdbSpecifyAllButtonText.Attributes.Add("onclick", "$get('" + txtAllButtonText.ClientID + "').disabled = false");
                script = "$get('" + txtSelectedInfoText.ClientID + "').value = '';$get('" + txtSelectedInfoText.ClientID + "').disabled = true";
                rdbInheritSelectedInfo.Attributes.Add("onclick", script);
                rdbSpecifySelectedInfo.Attributes.Add("onclick", "$get('" + txtSelectedInfoText.ClientID + "').disabled = false");
                // Passing null keeps colIndx out of the add popup's URL; grid rows pass their own
                // index instead.
                SetAddSpecificationTypeToCategoryPopupUrl(lnkAddSpecType, null);

                // The clone popup receives the parent id, or none when it is 0.
                SetCloneCategoryPopupUrl(lnkClone, _parentCategoryId);
                
                
            }

            // On every request each text box's server-side enabled state follows its Inherit
            // radio, so a box rendered after a postback matches the selected option; an inherited
            // value is sent disabled.
            if (rdbInheritSpecLength.Checked)
            {
                txtSpecLength.Enabled = false;
            }
            else
            {
                txtSpecLength.Enabled = true;
            }

            if (rdbInheritButtonText.Checked)
            {
                txtButtonText.Enabled = false;
            }
            else
            {
                txtButtonText.Enabled = true;
            }

            if (rdbInheritAllButtonText.Checked)
            {
                txtAllButtonText.Enabled = false;
            }
            else
            {
                txtAllButtonText.Enabled = true;
            }

            if (rdbInheritSelectedInfo.Checked)
            {
                txtSelectedInfoText.Enabled = false;
            }
            else
            {
                txtSelectedInfoText.Enabled = true;
            }

            // The startup script is only registered when the matrix panel holding these radios is
            // shown.
            if (pnlMatrixElementDisplay.Visible)
            {
                RegisterClientScript();
            }


            // Rebinding on every request keeps the grid in step with the session collection, which
            // popups and row deletes may have changed.
            DisplaySpecificationInformation();

            // A non-empty value means the clone popup has picked a source category; CloneCategory
            // clears the field so the copy is applied once.
            if (!string.IsNullOrEmpty(hdnCloneCategoryId.Value))
            {
                // The hidden value is trimmed and parsed with the invariant culture; a non-numeric
                // value throws.
                int cloneCategoryId = int.Parse(hdnCloneCategoryId.Value.Trim(), CultureInfo.InvariantCulture);
                this.CloneCategory(cloneCategoryId);
            }
        }

        /// <summary>
        /// Fills the matrix-type list from the parent and the selected category type. Under a
        /// VerticalAdvisor parent only NonSearchable is offered. For a MatrixProductCategory
        /// elsewhere the list holds VerticalMatrix, VendorMatrix and CategoryMatrix, with
        /// VerticalMatrix preselected. Any other case offers NonSearchable and VerticalAdvisor.
        /// Each branch clears the list first, so repeated calls never duplicate items.
        /// </summary>
        private void LoadMatrixTypes()
        {
            if (_parentCategoryId > 0 && _parentCategory == null)
            {
                _parentCategory = _categoryService.GetById(_parentCategoryId);
            }
            if (_parentCategory != null && _parentCategory.MatrixType == MatrixType.VerticalAdvisor)
            {
                ddlMatrixType.Items.Clear();
                ddlMatrixType.Items.Add(new ListItem(MatrixType.NonSearchable.ToString(), MatrixType.NonSearchable.ToString()));
            }
            else if (ddlType.SelectedValue == CategoryType.MatrixProductCategory.ToString())
            {
                ddlMatrixType.Items.Clear();
                ddlMatrixType.Items.Add(new ListItem(MatrixType.VerticalMatrix.ToString(), MatrixType.VerticalMatrix.ToString()));
                ddlMatrixType.Items.Add(new ListItem(MatrixType.VendorMatrix.ToString(), MatrixType.VendorMatrix.ToString()));
                ddlMatrixType.Items.Add(new ListItem(MatrixType.CategoryMatrix.ToString(), MatrixType.CategoryMatrix.ToString()));

                ddlMatrixType.SelectedValue = MatrixType.VerticalMatrix.ToString();
            }
            else
            {
                ddlMatrixType.Items.Clear();
                ddlMatrixType.Items.Add(new ListItem(MatrixType.NonSearchable.ToString(), MatrixType.NonSearchable.ToString()));
                ddlMatrixType.Items.Add(new ListItem(MatrixType.VerticalAdvisor.ToString(), MatrixType.VerticalAdvisor.ToString()));
            }
        }
        /// <summary>
        /// Emits a script that runs when the page loads in the browser. It enables the spec length,
        /// button text and all-button text boxes whose Specify radio is checked, overriding the
        /// disabled state the server may have rendered.
        /// </summary>
        private void RegisterClientScript()
        {
            string script = "<script language=javascript type=text/javascript>" +
                            "if(document.getElementById('" + rdbSpecifySpecLength.ClientID + "').checked){document.getElementById('" + txtSpecLength.ClientID + "').disabled = false}" +
                            "if(document.getElementById('" + rdbSpecifyButtonText.ClientID + "').checked){document.getElementById('" + txtButtonText.ClientID + "').disabled = false}" +
                            "if(document.getElementById('" + rdbSpecifyAllButtonText.ClientID + "').checked){document.getElementById('" + txtAllButtonText.ClientID + "').disabled = false}" +
                            "</script>";

            // Registration is keyed by type and "EnableRadioButton", so several calls in one
            // request emit the script once.
            Page.ClientScript.RegisterStartupScript(GetType(), "EnableRadioButton", script);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets visibility and defaults that depend on the parent. Under any parent, the four
        /// Inherit radios start checked. A VerticalAdvisor parent locks the matrix type and shows
        /// the specification text box. A parent of plain Category type shows the display-name and
        /// digest rows, whose values SaveCategory writes to the branch under that parent. Without a
        /// parent none of these rows appear. The URL row only appears for an existing category,
        /// since a new one gets its URL built on save.
        /// </summary>
        private void SetInitialSettings()
        {
            if (_parentCategoryId > 0)
            {
                if (_parentCategory == null)
                {
                    _parentCategory = _categoryService.GetById(_parentCategoryId);
                }

                if (_parentCategory.MatrixType == MatrixType.VerticalAdvisor)
                {
                    // Disabling the list makes SaveCategory store NonSearchable whatever the list
                    // shows.
                    ddlMatrixType.SelectedValue = MatrixType.NonSearchable.ToString();
                    ddlMatrixType.Enabled = false;
                    lblSpec.Visible = true;
                    txtSpecification.Visible = true;
                }
                else
                {
                    lblSpec.Visible = false;
                    txtSpecification.Visible = false;
                }

                if (_parentCategory.Type == CategoryType.Category)
                {
                    displayNameRow.Visible = true;
                    DisplayCategoryRow.Visible = true;
                }
                else
                {
                    displayNameRow.Visible = false;
                    DisplayCategoryRow.Visible = false;
                }


                // Inherit is the default for each of the four texts; stored values loaded later by
                // DisplayCategoryParameter can switch them to Specify.
                rdbInheritSpecLength.Checked = true;
                rdbInheritButtonText.Checked = true;
                rdbInheritAllButtonText.Checked = true;
                rdbInheritSelectedInfo.Checked = true;
            }
            else
            {
                txtSpecification.Visible = false;
                lblSpec.Visible = false;
                displayNameRow.Visible = false;
                DisplayCategoryRow.Visible = false;
            }

            if (_categoryId > 0)
            {
                urlRow.Visible = true;
            }
            else
            {
                urlRow.Visible = false;
            }
        }

        /// <summary>
        /// Shows or hides the clone, specification and matrix-configuration rows and sets whether
        /// the make-search-category button is enabled. The rows only appear for a
        /// MatrixProductCategory under a parent that is not a VerticalAdvisor, and the clone row
        /// only while the category is new. Called on first load and again whenever the type
        /// changes.
        /// </summary>
        private void EnableDisableControls()
        {
            if (_parentCategoryId == 0)
            {
                cloneRow.Visible = false;
                SpecificationRow.Visible = false;
                SpecificationHeaderRow.Visible = false;
                MatrixConfigRow.Visible = false;
                MatrixConfigHeaderRow.Visible = false;

                // At the root the button is only disabled here for non-matrix types; otherwise it
                // keeps whatever ShowCategoryDetail set.
                if (ddlType.SelectedValue != CategoryType.MatrixProductCategory.ToString())
                {
                    btnMakeSearchCategory.Enabled = false;
                }
            }
            else
            {

                if (_parentCategory == null)
                {
                    _parentCategory = _categoryService.GetById(_parentCategoryId);
                }

                if (_parentCategory.MatrixType == MatrixType.VerticalAdvisor)
                {
                    cloneRow.Visible = false;
                    SpecificationRow.Visible = false;
                    SpecificationHeaderRow.Visible = false;
                    MatrixConfigRow.Visible = false;
                    MatrixConfigHeaderRow.Visible = false;                 
                }
                else
                {
                    if (ddlType.SelectedValue == CategoryType.MatrixProductCategory.ToString())
                    {
                        if (_categoryId == 0)
                        {
                            cloneRow.Visible = true;
                        }
                        else
                        {
                            cloneRow.Visible = false;
                        }
                        SpecificationRow.Visible = true;
                        SpecificationHeaderRow.Visible = true;
                        MatrixConfigRow.Visible = true;
                        MatrixConfigHeaderRow.Visible = true;                        
                        // For a new category the lookup uses id 0. When it returns null the button
                        // is enabled; for an existing category it is enabled only if the category
                        // is not yet a search category.
                        Core.Data.Entities.Category category = _categoryService.GetById(_categoryId);
                        if (category == null)
                        {
                            btnMakeSearchCategory.Enabled = true;
                        }
                        else if (!category.IsSearchCategory)
                        {
                            btnMakeSearchCategory.Enabled = true;
                        }
                        else
                        {
                            btnMakeSearchCategory.Enabled = false;
                        }
                    }
                    else
                    {
                        cloneRow.Visible = false;
                        SpecificationRow.Visible = false;
                        SpecificationHeaderRow.Visible = false;
                        MatrixConfigRow.Visible = false;
                        MatrixConfigHeaderRow.Visible = false;
                        btnMakeSearchCategory.Enabled = false;
                    }
                }
            }
           
        }

        /// <summary>
        /// Appends the allowed category types. The root offers only Category, and a VerticalAdvisor
        /// parent offers only MatrixProductCategory. Any other parent offers ProductCategory and
        /// MatrixProductCategory. Items are added without clearing, so the list is filled on first
        /// load only. When a parent id is given this needs _parentCategory already loaded by
        /// SetInitialSettings.
        /// </summary>
        private void LoadCategoryTypes()
        {


            if (_parentCategoryId == 0)
            {
                ddlType.Items.Add(new ListItem(CategoryType.Category.ToString(), CategoryType.Category.ToString()));
            }
            else
            {
                if (_parentCategory.MatrixType == MatrixType.VerticalAdvisor)
                    ddlType.Items.Add(new ListItem(CategoryType.MatrixProductCategory.ToString(), CategoryType.MatrixProductCategory.ToString()));
                else
                {
                    ddlType.Items.Add(new ListItem(CategoryType.ProductCategory.ToString(), CategoryType.ProductCategory.ToString()));
                    ddlType.Items.Add(new ListItem(CategoryType.MatrixProductCategory.ToString(), CategoryType.MatrixProductCategory.ToString()));
                }
            }
        }
        

        

        #endregion


        #region BUTTON EVENTS
        /// <summary>
        /// Two-pass save. If the hidden flag is not yet "1", the type check runs: a match sets the
        /// flag and the save continues in this same request. A mismatch registers a confirm dialog;
        /// OK sets the flag and posts this button back, so the second request skips the check,
        /// while Cancel clears the flag and nothing is saved.
        /// </summary>
        protected void btnInsertCategory_Click(object sender, EventArgs e)
        {
            if (!this.IsPossibleToSave)
            {
                bool flag = false;
                flag = this.IsProductCategoryTypesMatched();

                if (flag)
                {
                    hdnPossibleToSave.Value = "1";
                }
                else
                {
                    string script = "<script language=javascript type=text/javascript> "
                                + "if (confirm('Category matrix type and product types are mismatching.Mismatching relationships will be disabled. Do you like to proceed?')) "
                                + "{$get('" + hdnPossibleToSave.ClientID + "').value = 1; __doPostBack('" + btnInsertCategory.UniqueID + "', ''); } "
                                + "else {document.getElementById('" + hdnPossibleToSave.ClientID + "').value = ''} "
                                + "</script>";

                    Page.ClientScript.RegisterStartupScript(GetType(), "ConfirmUploadScript", script);
                }

            }

            // Re-read because the block above may have just set the flag.
            if (this.IsPossibleToSave)
            {
                try
                {
                    // A result of 0 means validation failed and the page stays open; a positive id
                    // navigates back to the parent's category list.
                    int categoryId = SaveCategory();

                    if (categoryId > 0)
                    {
                        Navigation.ShowCategoryList(_parentCategoryId);
                    }
                }
                catch (ServiceException exception)
                {

                    // Service errors are told apart by their message text: one containing "already
                    // exist" is shown as a duplicate name and any other as a general failure; both
                    // are logged.
                    if (exception.Message.Contains("already exist"))
                    {
                        NotifyHelper.SetMessage("Category name already exists.", "error");
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Category save failed", "error");
                    }
                    Core.Log.Error(exception);
                }
            }

        }

        /// <summary>
        /// Decides whether the matrix type chosen in the list still fits the enabled products
        /// linked to the category. New categories pass without checks. So does any change other
        /// than between VerticalMatrix and CategoryMatrix in either direction, and so does a
        /// category with no product links. Otherwise each enabled link is tested by the product
        /// service, disabled links are skipped, and the loop stops at the first mismatch. Example:
        /// stored VerticalMatrix, list shows CategoryMatrix, three enabled products, the second
        /// fails, so the result is false and the third is never checked.
        /// </summary>
        private bool IsProductCategoryTypesMatched()
        {

            if (_categoryId == 0)
            {
                return true;
            }

            bool isMatching = true;
            _category = _categoryService.GetById(_categoryId);
            // Enum.Parse of the list value works because each item value is a MatrixType member
            // name.
            MatrixType currentMatrixType = (MatrixType)Enum.Parse(typeof(MatrixType), ddlMatrixType.SelectedValue);
            if ((_category.MatrixType == MatrixType.VerticalMatrix && currentMatrixType == MatrixType.CategoryMatrix) || (_category.MatrixType == MatrixType.CategoryMatrix && currentMatrixType == MatrixType.VerticalMatrix))
            {
                ProductCategoryCollection productCategories = _categoryService.GetProductCategories(_categoryId);

                if (productCategories.Count == 0)
                {
                    return true;
                }

                foreach (ProductCategory productCategory in productCategories)
                {

                    if (productCategory.Enabled)
                    {
                        isMatching = _productService.IsMatchingProductCategoryType(productCategory.ProductId, currentMatrixType);

                        if (!isMatching)
                        {
                            break;
                        }
                    }

                }
            }


            return isMatching;

        }

        /// <summary>
        /// Builds every piece the service saves in one call and returns the category id, or 0 when
        /// page validation failed. The category is reloaded from the service, or created when none
        /// exists for the id, and then overwritten from the form. After the save the session
        /// collection is cleared and a success message is queued. The id is read from the category
        /// object after the call, so a new category yields a positive id only if the service
        /// assigns one to it.
        /// </summary>
        private int SaveCategory()
        {
            if (!Page.IsValid)
            {
                return 0;
            }

            Core.Data.Entities.Category category = _categoryService.GetById(_categoryId);
            CategoryBranch branch = null;
            FixedUrl fixedUrl = null;

            if (category == null)
            {
                category = new Core.Data.Entities.Category();

            }

            // The branch, holding the display name and digest flag under the parent, is only built
            // when the parent has not already been loaded earlier in this request; otherwise
            // branch stays null when passed to the service. An existing branch is reused, else a
            // new enabled one is created.
            if (_parentCategoryId != 0 && _parentCategory == null)
            {
                _parentCategory = _categoryService.GetById(_parentCategoryId);

                // Looks up the link between this parent and this category; for a new category the
                // category id passed is 0.
                branch = _categoryService.GetCategoryBranch(_parentCategoryId, _categoryId);
                if (branch == null)
                {
                    branch = new CategoryBranch();
                    branch.Enabled = true;
                }

                if (_parentCategory.Type == CategoryType.Category)
                {
                    branch.DisplayName = txtDisplayName.Text.Trim();
                    // Index 0 of the radio list means shown in digest view, and any other index
                    // means hidden; ShowCategoryDetail maps it back the same way.
                    if (rblIsDisplayed.SelectedIndex == 0)
                    {
                        branch.DisplayInDigestView = true;
                    }
                    else
                    {
                        branch.DisplayInDigestView = false;
                    }
                }
            }

            // For a new category this copies 0 into the id.
            category.Id = _categoryId;
            category.SiteId = AdminContext.Current.Site.Id;
            category.Name = txtCategoryName.Text.Trim();
            category.ShortName = txtShortName.Text.Trim();
            // Description HTML passes through StringHelper.FixHtmlTagErrors before storage.
            category.Description = StringHelper.FixHtmlTagErrors(txtDescription.Text.Trim());
            category.Specification = txtSpecification.Text.Trim();
            category.MatrixType = (MatrixType)Enum.Parse(typeof(MatrixType), ddlMatrixType.SelectedValue);

            // Enabled is only taken from the checkbox for existing categories, since the box is
            // disabled on the new-category form.
            if (category.Id > 0)
            {
                category.Enabled = chkEnabled.Checked;
            }

            category.Type = (CategoryType)Enum.Parse(typeof(CategoryType), ddlType.SelectedValue);



            // A disabled matrix-type list, as set for children of a VerticalAdvisor parent, forces
            // NonSearchable; this replaces the value assigned a few lines above.
            if (ddlMatrixType.Enabled)
            {
                category.MatrixType = (MatrixType)Enum.Parse(typeof(MatrixType), ddlMatrixType.SelectedValue);
            }
            else
            {
                category.MatrixType = MatrixType.NonSearchable;
            }

            // Matrix display parameters are only collected for a MatrixProductCategory whose
            // parent is not a VerticalAdvisor. That type is only offered under a parent, so
            // _parentCategory is loaded by this point. ProductCount is added for every category
            // type. Each entry carries the id of the stored parameter when one was loaded.
            CategoryParameterCollection parameters = new CategoryParameterCollection();            
            if (category.Type == CategoryType.MatrixProductCategory && _parentCategory.MatrixType != MatrixType.VerticalAdvisor)
            {
                AddRequestInfoButtonTextParameterToCollection(parameters);               
                AddMatrixSpecificationLengthParameterToCollection(parameters);
                AddRequestAllInfoButtonTextParameterToCollection(parameters);
                AddRequestSelectedInfoTextParameterToCollection(parameters);
                AddNoOfRowsPerMatrixPageParameterToCollection(parameters);
                AddDirectClickThroughParameterToCollection(parameters);
                AddCategoryParametersToCollection(parameters, medsImage, ParameterType.ShowImage);
                AddCategoryParametersToCollection(parameters, medsPrice, ParameterType.ShowPrice);
                AddCategoryParametersToCollection(parameters, medsManufacturer, ParameterType.ShowManufacturer);
                AddCategoryParametersToCollection(parameters, medsDistributor, ParameterType.ShowDistributor);
                AddCategoryParametersToCollection(parameters, medsSpecification, ParameterType.ShowSpecification);
                AddCategoryParametersToCollection(parameters, medsLinkToItemDetail, ParameterType.ShowLinkToItemDetailPage);
                AddCategoryParametersToCollection(parameters, medsContentAssociation, ParameterType.ShowContentAssociation);
                AddCategoryParametersToCollection(parameters, medsLinkToVendorProductPage, ParameterType.ShowLinkToVendorProductPage);
                AddCategoryParametersToCollection(parameters, medsShowRequestInfoForAll, ParameterType.RequestInfoForAllVendors);
                AddCategoryParametersToCollection(parameters, medsShowHorizontalRequestInfoForAll, ParameterType.HorizontalRequest);
                AddCategoryParametersToCollection(parameters, medsVendorProfile, ParameterType.VendorProfile);
                AddCategoryParametersToCollection(parameters, medsShowVerticalMatrixImage, ParameterType.VerticalMatrixImage);
                AddCategoryParametersToCollection(parameters, medsDisplayRelatedProductImages, ParameterType.DisplayRelatedProductImages);
                AddCheckBoxParameterToCollection(parameters, ParameterType.CategoryExcludeInNavigation, chkColumnBasedMatrix, hdnColumnBasedMatrix);
                AddCheckBoxParameterToCollection(parameters, ParameterType.ModifyPreviewRequestForm, chkCategoryLevelLeads, hdnCategoryLevelLeads);
            }

            AddCategoryParametersToCollection(parameters, medsProductCount, ParameterType.ProductCount);


            // An existing category keeps its stored fixed URL record, which PopulateFixedUrl then
            // updates; a new one gets a blank record.
            if (category.Id > 0)
            {
                fixedUrl = _siteService.GetFixedUrl(ContentType.Category, category.Id);
            }

            if (fixedUrl == null)
            {
                fixedUrl = new FixedUrl();
            }

            PopulateFixedUrl(fixedUrl, category);

            ContentMetadata metadata = cmcCategoryMetadata.GetContentMetadata();

            // All pieces go to the service in one call; branch may be null, while fixedUrl is
            // never null here.
            _categoryService.SaveCategoryInformation(_parentCategoryId, category, branch, CurrentSpecificationInformationCollection, parameters, fixedUrl, metadata);
            RemoveSessionData();
            NotifyHelper.SetMessage("Category '" + category.Name + "' saved.", "ok");

            return category.Id;

        }

        /// <summary>
        /// Fills the fixed URL record: URL, page, query string and enabled flag. For a plain
        /// Category the category itself is the URL base and the query string stays empty. Other
        /// types carry pcatid, plus gpcatid when positive, in the query string, and a new one takes
        /// its URL base from the trunk id in tcatid. The page is looked up by a name chosen from
        /// the matrix type and category type.
        /// </summary>
        private void PopulateFixedUrl(FixedUrl fixedUrl, Core.Data.Entities.Category category)
        {
            string queryString = string.Empty;
            StringBuilder relativeUrl = new StringBuilder();
            int parentCategoryId = 0;
            string formattedCategoryName = string.Empty;
            string pageType = string.Empty;
            bool searchCategoryPage = false;
            Core.Data.Entities.Category parentCategory = null;

            if (category.Type == CategoryType.Category)
            {
                parentCategory = category;
            }
            else
            {
                // Example: pcatid=12 and gpcatid=5 give the query string "pcatid=12&gpcatid=5"; a
                // gpcatid of 0 or less is left out.
                queryString = "pcatid=" + _parentCategoryId;

                int gparentCategoryId = 0;

                if (!string.IsNullOrEmpty(Request.QueryString["gpcatid"]))
                {
                    gparentCategoryId = int.Parse(Request.QueryString["gpcatid"], CultureInfo.InvariantCulture);

                    if (gparentCategoryId > 0)
                    {
                        queryString += "&gpcatid=" + gparentCategoryId;
                    }
                }

                // Only a new non-Category entry needs the trunk; a missing or non-numeric tcatid
                // aborts the save with a VerticalPlatformException.
                if (category.Id == 0)
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["tcatid"]))
                    {
                        if (!int.TryParse(Request.QueryString["tcatid"], out parentCategoryId))
                        {
                            throw new VerticalPlatformException("Invalid trunk category id");
                        }
                    }
                    else
                    {
                        throw new VerticalPlatformException("Trunk id is not specified");
                    }

                    parentCategory = _categoryService.GetById(parentCategoryId);
                }


            }

            // Page name choice: a VerticalAdvisor matrix type maps to "CategoryMatrix". A
            // MatrixProductCategory maps to "VendorMatrix" when the list shows VendorMatrix, and
            // to "VerticalMatrix" otherwise, CategoryMatrix included. Everything else maps to
            // "ProductDirectoryBranch".
            if (category.MatrixType == MatrixType.VerticalAdvisor)
            {
                pageType = "CategoryMatrix";
            }
            else if (category.Type == CategoryType.MatrixProductCategory)
            {
                if (ddlMatrixType.SelectedValue == MatrixType.VendorMatrix.ToString())
                {
                    pageType = "VendorMatrix";
                }
                else
                {
                    pageType = "VerticalMatrix";
                }

            }
            else
            {
                pageType = "ProductDirectoryBranch";
            }


            // The page is looked up by site and name; its id becomes the record's page unless a
            // search category page is kept below.
            Core.Data.Entities.Page page = _siteService.GetPage(AdminContext.Current.Site.Id, pageType);


            // A new category's URL is its base alone. That is the trunk's stored fixed URL when
            // the base has an id, or "/name/" built from the formatted name when the base is the
            // new plain Category itself, whose id is still 0.
            if (category.Id == 0)
            {
               

                if (parentCategory.Id != 0)
                {
                    FixedUrl parentFixedUrl = _siteService.GetFixedUrl(ContentType.Category, parentCategory.Id);
                    // The new URL starts as the trunk's own URL; nothing for the new category is
                    // appended here.
                    relativeUrl.Append(parentFixedUrl.Url);
                }
                else
                {
                    formattedCategoryName = StringHelper.FormatUrl(parentCategory.Name);
                    relativeUrl.AppendFormat("/{0}/", formattedCategoryName);
                }


                fixedUrl.Url = relativeUrl.ToString();
                fixedUrl.SiteId = AdminContext.Current.Site.Id;
                fixedUrl.ContentType = ContentType.Category;
            }
            else
            {
                // An existing category takes the URL typed in the URL row. If its record already
                // points at the site's "SearchCategory" page, that page id is kept rather than
                // replaced by the page chosen above; a missing SearchCategory page counts as id 0.
                fixedUrl.Url = txtUrl.Text.Trim();
                int searchCategoryPageId = _siteService.GetPageIdForSiteByName(AdminContext.Current.Site.Id, "SearchCategory") ?? 0;
                if (searchCategoryPageId == fixedUrl.PageId)
                {
                    searchCategoryPage = true;
                }


            }


            if (!searchCategoryPage)
            {
                fixedUrl.PageId = page.Id;
            }


            fixedUrl.QueryString = queryString;

            // The record is always saved enabled.
            fixedUrl.Enabled = true;
        }

        /// <summary>
        /// Adds the matrix specification length parameter. An Inherit choice is stored as an empty
        /// value, which DisplayCategoryParameter reads back as Inherit; otherwise the trimmed text
        /// is stored. The hidden field holds the stored parameter id from the last load, so the
        /// entry keeps that id.
        /// </summary>
        private void AddMatrixSpecificationLengthParameterToCollection(CategoryParameterCollection parameterCollection)
        {            
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.MatrixSpecificationLength;
            if (!string.IsNullOrEmpty(hdnMatrixSpecificationLengthId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnMatrixSpecificationLengthId.Value,CultureInfo.InvariantCulture);
            }

            if (rdbInheritSpecLength.Checked)
            {
                parameter.ParameterValue = string.Empty;
            }
            else
            {
                parameter.ParameterValue = txtSpecLength.Text.Trim();
            }

            parameterCollection.Add(parameter);

        }

        /// <summary>
        /// Same empty-means-inherit scheme for the request-info button text, with its id carried in
        /// hdnButtonTextId.
        /// </summary>
        private void AddRequestInfoButtonTextParameterToCollection(CategoryParameterCollection parameterCollection)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.RequestInfoButtonText;
            if (!string.IsNullOrEmpty(hdnButtonTextId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnButtonTextId.Value, CultureInfo.InvariantCulture);
            }

            if (rdbInheritButtonText.Checked)
            {
                parameter.ParameterValue = string.Empty;
            }
            else
            {
                parameter.ParameterValue = txtButtonText.Text.Trim();
            }

            parameterCollection.Add(parameter);

        }

        /// <summary>
        /// Adds a boolean parameter stored as the text "True" or "False", reusing the parameter id
        /// held in the hidden field when one was loaded. Unlike the text parameters, it is
        /// explicitly marked enabled.
        /// </summary>
        private void AddCheckBoxParameterToCollection(CategoryParameterCollection parameters, ParameterType parameterType, CheckBox checkboxControl, HiddenField hiddenFieldControl)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = parameterType;
            parameter.Enabled = true;
            if (!string.IsNullOrEmpty(hiddenFieldControl.Value))
            {
                parameter.Id = int.Parse(hiddenFieldControl.Value, CultureInfo.InvariantCulture);
            }

            if (checkboxControl.Checked == true)
            {
                parameter.ParameterValue = "True";
            }
            else
            {
                parameter.ParameterValue = "False";
            }
            parameters.Add(parameter);

            

        }

        /// <summary>
        /// Reverse of AddCheckBoxParameterToCollection: stores the parameter id in the hidden field
        /// and ticks the box when the value is exactly "True". Any other value leaves the box as it
        /// was rather than clearing it.
        /// </summary>
        private void SetCheckBoxParameter(CategoryParameter parameter, CheckBox checkboxControl, HiddenField hiddenFieldControl)
        {
            hiddenFieldControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            if (parameter.ParameterValue == "True")
            {
                checkboxControl.Checked = true;
            }
        }

        /// <summary>
        /// Same scheme for the all-vendors request button text, with its id in hdnAllButtonTextId.
        /// </summary>
        private void AddRequestAllInfoButtonTextParameterToCollection(CategoryParameterCollection parameterCollection)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.RequestAllInfoButtonText;
            if (!string.IsNullOrEmpty(hdnAllButtonTextId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnAllButtonTextId.Value, CultureInfo.InvariantCulture);
            }

            if (rdbInheritAllButtonText.Checked)
            {
                parameter.ParameterValue = string.Empty;
            }
            else
            {
                parameter.ParameterValue = txtAllButtonText.Text.Trim();
            }

            parameterCollection.Add(parameter);

        }

        /// <summary>
        /// Same scheme for the selected-items request text, with its id in hdnSelectedInfoId.
        /// </summary>
        private void AddRequestSelectedInfoTextParameterToCollection(CategoryParameterCollection parameterCollection)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.RequestInfoSelectedButtonText;
            if (!string.IsNullOrEmpty(hdnSelectedInfoId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnSelectedInfoId.Value, CultureInfo.InvariantCulture);
            }

            if (rdbInheritSelectedInfo.Checked)
            {
                parameter.ParameterValue = string.Empty;
            }
            else
            {
                parameter.ParameterValue = txtSelectedInfoText.Text.Trim();
            }

            parameterCollection.Add(parameter);

        }

        /// <summary>
        /// Rows per matrix page are stored as the trimmed text with no inherit option; an empty box
        /// stores an empty value.
        /// </summary>
        private void AddNoOfRowsPerMatrixPageParameterToCollection(CategoryParameterCollection parameterCollection)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.ProductsPerMatrixPage;
            if (!string.IsNullOrEmpty(hdnNoOfRowsId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnNoOfRowsId.Value, CultureInfo.InvariantCulture);
            }

            parameter.ParameterValue = txtNoOfRows.Text.Trim();

            parameterCollection.Add(parameter);

        }

        /// <summary>
        /// Stores the selected direct click-through list value, reusing the id that
        /// DisplayCategoryParameter saved in the hidden field.
        /// </summary>
        private void AddDirectClickThroughParameterToCollection(CategoryParameterCollection parameterCollection)
        {
            CategoryParameter parameter = new CategoryParameter();
            parameter.ParameterType = ParameterType.DirectClickThrough;
            if (!string.IsNullOrEmpty(hdnDirectClickThroughId.Value))
            {
                parameter.Id = Convert.ToInt32(hdnDirectClickThroughId.Value, CultureInfo.InvariantCulture);
            }

            parameter.ParameterValue = ddlDirectClickThrough.SelectedValue;

            parameterCollection.Add(parameter);

        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Copies the stored category into the form. The make-search-category button is enabled
        /// only for a leaf that is not yet a search category. The type list is locked once the
        /// category has child categories or live products. The matrix list is refilled for the
        /// stored type before its value is selected, since that value must be among the freshly
        /// loaded items. For a parent of plain Category type the branch's display name and digest
        /// flag are shown, and a stored fixed URL fills the URL box.
        /// </summary>
        private void ShowCategoryDetail(Core.Data.Entities.Category category)
        {
            txtCategoryName.Text = category.Name;
            txtShortName.Text = category.ShortName;
            txtDescription.Text = category.Description;
            txtSpecification.Text = category.Specification;
            chkEnabled.Checked = category.Enabled;
            btnMakeSearchCategory.Enabled = !category.IsSearchCategory && category.IsLeaf();
            int noOfCategories = _categoryService.GetChildCategoryCount(category.Id);
            int noOfProducts = _categoryService.GetNoOfProducts(category.Id, ProductStatus.Live);

            ddlType.SelectedValue = category.Type.ToString();
            LoadMatrixTypes();
            ddlMatrixType.SelectedValue = category.MatrixType.ToString();

            if (noOfCategories > 0 || noOfProducts > 0)
            {
                ddlType.Enabled = false;
            }


            if (_parentCategoryId > 0)
            {
                if (_parentCategory == null)
                {
                    _parentCategory = _categoryService.GetById(_parentCategoryId);
                }

                if (_parentCategory != null && _parentCategory.Type == CategoryType.Category)
                {
                    CategoryBranch branch = _categoryService.GetCategoryBranch(_parentCategoryId, _categoryId);

                    if (branch != null)
                    {
                        txtDisplayName.Text = branch.DisplayName;
                        if (branch.DisplayInDigestView)
                        {
                            rblIsDisplayed.SelectedIndex = 0;
                        }
                        else
                        {
                            rblIsDisplayed.SelectedIndex = 1;
                        }
                    }

                }

            }

            FixedUrl fixedUrl = _siteService.GetFixedUrl(ContentType.Category, category.Id);


            if (fixedUrl != null)
            {
                txtUrl.Text = fixedUrl.Url;
            }

            
        }

        /// <summary>
        /// Loads the specification-type links of the given category into the session collection and
        /// rebinds the grid. When cloning, each link's id and category id are reset to 0, so the
        /// copies no longer point at the source category's links.
        /// </summary>
        private void ShowAssociatedSpecTypes(int categoryId, bool isClone)
        {
            SpecificationInformationCollection specificationInformationCollection = _productService.GetSpecificationInformation(new int[] { categoryId });

            if (isClone)
            {
                foreach (SpecificationInformation specificationInformation in specificationInformationCollection)
                {
                    specificationInformation.CategorySpecificationType.Id = 0;
                    specificationInformation.CategorySpecificationType.CategoryId = 0;
                }
            }
            this.CurrentSpecificationInformationCollection = specificationInformationCollection;
            this.DisplaySpecificationInformation();
        }


        /// <summary>
        /// Binds the grid straight to the session collection, so grid row indexes equal collection
        /// indexes; the delete and edit handlers rely on that.
        /// </summary>
        private void DisplaySpecificationInformation()
        {
            gvSpecTypeList.DataSource = this.CurrentSpecificationInformationCollection;
            gvSpecTypeList.DataBind();
        }

        /// <summary>
        /// Removes the row's entry from the session list. A link with a stored id above 0 is
        /// deleted through the product service at once, before the category itself is saved; an
        /// unsaved link is only dropped from the list.
        /// </summary>
        protected void gvSpecTypeList_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row index doubles as the collection index because the grid is always bound to
            // this collection.
            SpecificationInformation specificationInformation = this.CurrentSpecificationInformationCollection[e.RowIndex];

            if (specificationInformation.CategorySpecificationType != null)
            {
                int categorySpecificationTypeId = specificationInformation.CategorySpecificationType.Id;
                if (categorySpecificationTypeId > 0)
                {
                    _productService.DeleteCategorySpecification(categorySpecificationTypeId);
                }
            }

            this.CurrentSpecificationInformationCollection.RemoveAt(e.RowIndex);
            this.DisplaySpecificationInformation();
        }

        /// <summary>
        /// Redirects to the specification type list page.
        /// </summary>
        protected void lblAddSpecification_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.ShowProductSpecificationTypes());
        }

        /// <summary>
        /// Applies a stored display parameter to a selector. The value text is parsed into
        /// DisplayStatus, which accepts a member name or the numeric text written by
        /// AddCategoryParametersToCollection. The id is kept for the next save. A null parameter
        /// leaves the selector untouched.
        /// </summary>
        private void SetCategoryParameter(CategoryParameter categoryParameter, MatrixElementDisplaySelector selector)
        {
            if (categoryParameter != null)
            {
                selector.CurrentStatus = (DisplayStatus)Enum.Parse(typeof(DisplayStatus), categoryParameter.ParameterValue);
                selector.ParameterId = categoryParameter.Id;
            }
        }

        /// <summary>
        /// Adds one display parameter from a selector. Its selected status id is stored as
        /// invariant-culture text, and its parameter id is kept when it is not 0. Example: a
        /// selector loaded with id 57 and status id 2 yields an entry with Id 57 and value "2".
        /// </summary>
        private void AddCategoryParametersToCollection(CategoryParameterCollection parameterCollection, MatrixElementDisplaySelector selector, ParameterType type)
        {
            CategoryParameter imageParameter = new CategoryParameter();
            imageParameter.ParameterType = type;
            if (selector.ParameterId != 0)
            {
                imageParameter.Id = selector.ParameterId;
            }
            imageParameter.ParameterValue = selector.SelectedStatusId.ToString(CultureInfo.InvariantCulture);

            parameterCollection.Add(imageParameter);
        }
        /// <summary>
        /// Fills the matrix controls from the given category's parameters, but only when the type
        /// list currently shows MatrixProductCategory. For a clone the ids and category ids are
        /// reset to 0 before display, so the hidden fields and selectors hold 0 and the next save
        /// carries no stored ids. The product count is then read for the page's own _categoryId,
        /// not the categoryId argument.
        /// </summary>
        private void DisplayCategoryParameters(int categoryId, bool isClone)
        {
            if (ddlType.SelectedValue == CategoryType.MatrixProductCategory.ToString())
            {
                CategoryParameterCollection parameterCollection = _categoryService.GetCategoryParametersByCategoryId(categoryId);
                if (parameterCollection != null)
                {
                    foreach (CategoryParameter parameter in parameterCollection)
                    {
                        if (isClone)
                        {
                            parameter.Id = 0;
                            parameter.CategoryId = 0;
                        }
                        DisplayCategoryParameter(parameter);
                    }
                }

            }


            CategoryParameter productCountParameter = _categoryService.GetCategoryParameter(_categoryId, ParameterType.ProductCount);
            SetCategoryParameter(productCountParameter, medsProductCount);
        }

        /// <summary>
        /// Routes a stored parameter to its control by parameter type. The four text parameters set
        /// their radio pair by whether the value is empty and remember the id in a hidden field.
        /// Display parameters go to their selector, and the two check box types go through
        /// SetCheckBoxParameter. Any type not listed here is ignored.
        /// </summary>
        private void DisplayCategoryParameter(CategoryParameter parameter)
        {
            if (parameter.ParameterType == ParameterType.MatrixSpecificationLength)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue))
                {
                    rdbSpecifySpecLength.Checked = false;
                    rdbInheritSpecLength.Checked = true;
                }
                else
                {
                    txtSpecLength.Text = parameter.ParameterValue;
                    rdbInheritSpecLength.Checked = false;
                    rdbSpecifySpecLength.Checked = true;
                }

                hdnMatrixSpecificationLengthId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else if (parameter.ParameterType == ParameterType.RequestInfoButtonText)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue))
                {
                    rdbSpecifyButtonText.Checked = false;
                    rdbInheritButtonText.Checked = true;
                }
                else
                {
                    rdbInheritButtonText.Checked = false;
                    rdbSpecifyButtonText.Checked = true;
                    txtButtonText.Text = parameter.ParameterValue;
                }
                hdnButtonTextId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else if (parameter.ParameterType == ParameterType.RequestAllInfoButtonText)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue))
                {
                    rdbSpecifyAllButtonText.Checked = false;
                    rdbInheritAllButtonText.Checked = true;
                }
                else
                {
                    rdbInheritAllButtonText.Checked = false;
                    rdbSpecifyAllButtonText.Checked = true;
                    txtAllButtonText.Text = parameter.ParameterValue;
                }
                hdnAllButtonTextId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else if (parameter.ParameterType == ParameterType.RequestInfoSelectedButtonText)
            {
                if (string.IsNullOrEmpty(parameter.ParameterValue))
                {
                    rdbSpecifySelectedInfo.Checked = false;
                    rdbInheritSelectedInfo.Checked = true;
                }
                else
                {
                    rdbInheritSelectedInfo.Checked = false;
                    rdbSpecifySelectedInfo.Checked = true;
                    txtSelectedInfoText.Text = parameter.ParameterValue;
                }
                hdnSelectedInfoId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else if (parameter.ParameterType == ParameterType.ProductsPerMatrixPage)
            {
                txtNoOfRows.Text = parameter.ParameterValue;
                hdnNoOfRowsId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else if (parameter.ParameterType == ParameterType.ShowImage)
            {
                SetCategoryParameter(parameter, medsImage);
            }
            else if (parameter.ParameterType == ParameterType.ShowManufacturer)
            {
                SetCategoryParameter(parameter, medsManufacturer);
            }
            else if (parameter.ParameterType == ParameterType.ShowDistributor)
            {
                SetCategoryParameter(parameter, medsDistributor);
            }
            else if (parameter.ParameterType == ParameterType.ShowSpecification)
            {
                SetCategoryParameter(parameter, medsSpecification);
            }
            else if (parameter.ParameterType == ParameterType.ShowPrice)
            {
                SetCategoryParameter(parameter, medsPrice);
            }
            else if (parameter.ParameterType == ParameterType.ShowLinkToItemDetailPage)
            {
                SetCategoryParameter(parameter, medsLinkToItemDetail);
            }
            else if (parameter.ParameterType == ParameterType.ShowContentAssociation)
            {
                SetCategoryParameter(parameter, medsContentAssociation);
            }
            else if (parameter.ParameterType == ParameterType.ShowLinkToVendorProductPage)
            {
                SetCategoryParameter(parameter, medsLinkToVendorProductPage);
            }
            else if (parameter.ParameterType == ParameterType.RequestInfoForAllVendors)
            {
                SetCategoryParameter(parameter, medsShowRequestInfoForAll);
            }
            else if (parameter.ParameterType == ParameterType.HorizontalRequest)
            {
                SetCategoryParameter(parameter, medsShowHorizontalRequestInfoForAll);
            }
            else if (parameter.ParameterType == ParameterType.VendorProfile)
            {
                SetCategoryParameter(parameter, medsVendorProfile);
            }
            else if (parameter.ParameterType == ParameterType.VerticalMatrixImage)
            {
                SetCategoryParameter(parameter, medsShowVerticalMatrixImage);
            }
            else if (parameter.ParameterType == ParameterType.DirectClickThrough)
            {
                // An empty click-through value leaves both the list and its hidden id untouched.
                if (!string.IsNullOrEmpty(parameter.ParameterValue))
                {
                    ddlDirectClickThrough.SelectedValue = parameter.ParameterValue;
                    hdnDirectClickThroughId.Value = parameter.Id.ToString(CultureInfo.InvariantCulture); ;
                }
            }
            else if (parameter.ParameterType == ParameterType.DisplayRelatedProductImages)
            {
                SetCategoryParameter(parameter, medsDisplayRelatedProductImages);
            }

            else if (parameter.ParameterType == ParameterType.CategoryExcludeInNavigation)
            {
                SetCheckBoxParameter(parameter, chkColumnBasedMatrix, hdnColumnBasedMatrix);
            }
            else if (parameter.ParameterType == ParameterType.ModifyPreviewRequestForm)
            {
                SetCheckBoxParameter(parameter, chkCategoryLevelLeads, hdnCategoryLevelLeads);
            }
        }


        /// <summary>
        /// On a type change the matrix panel is shown or hidden, and a MatrixProductCategory with
        /// no specification links gets the "Description" link seeded. The matrix list and row
        /// visibility are then recomputed for the new type.
        /// </summary>
        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {                        
            HideShowMatrixElementDisplayPanel();


            if (ddlType.SelectedValue == CategoryType.MatrixProductCategory.ToString())
            {
                if (this.CurrentSpecificationInformationCollection.Count == 0)
                {
                    AddDescriptionSpecification();
                }
                
            }
            LoadMatrixTypes();
            EnableDisableControls();
        }

        /// <summary>
        /// The matrix display panel is only visible for a MatrixProductCategory whose parent is not
        /// a VerticalAdvisor. When a parent id is given, the parent is fetched again on every call
        /// for the matrix type.
        /// </summary>
        private void HideShowMatrixElementDisplayPanel()
        {
            if (ddlType.SelectedValue == CategoryType.MatrixProductCategory.ToString())
            {
                if (_parentCategoryId != 0)
                {
                    _parentCategory = _categoryService.GetById(_parentCategoryId);

                }

                if (_parentCategory != null && _parentCategory.MatrixType == MatrixType.VerticalAdvisor)
                {
                    pnlMatrixElementDisplay.Visible = false;
                }
                else
                {
                    pnlMatrixElementDisplay.Visible = true;
                }
            }
            else
            {
                pnlMatrixElementDisplay.Visible = false;
            }

            
        }



        /// <summary>
        /// Requires a non-blank length only while Specify is chosen; Inherit always passes. The
        /// validators below apply the same rule to their own text boxes.
        /// </summary>
        protected void cmvSpecLength_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (rdbSpecifySpecLength.Checked)
            {
                if(string.IsNullOrEmpty(txtSpecLength.Text.Trim())){
                    args.IsValid = false;
                }else
                {
                    args.IsValid = true;
                }
            }
            else
            {
                args.IsValid = true;
            }
        }

        protected void cmvButtonText_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (rdbSpecifyButtonText.Checked)
            {
                if (string.IsNullOrEmpty(txtButtonText.Text.Trim()))
                {
                    args.IsValid = false;
                }
                else
                {
                    args.IsValid = true;
                }
            }
            else
            {
                args.IsValid = true;
            }
        }

        /// <summary>
        /// Returns to the parent's category list without saving.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Navigation.ShowCategoryList(_parentCategoryId);

        }        

        protected void cmvAllButtonText_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (rdbSpecifyAllButtonText.Checked)
            {
                if (string.IsNullOrEmpty(txtAllButtonText.Text.Trim()))
                {
                    args.IsValid = false;
                }
                else
                {
                    args.IsValid = true;
                }
            }
            else
            {
                args.IsValid = true;
            }
        }

        #endregion

        /// <summary>
        /// Saves directly, without the matrix-type check used by the insert button, and on success
        /// opens the search category page for the saved id. A failed validation returns 0 and keeps
        /// the page open.
        /// </summary>
        protected void btnMakeSearchCategory_Click(object sender, EventArgs e)
        {
            _categoryId = SaveCategory();
            if (_categoryId > 0)
            {
                string searchCategoryUrl = Navigation.GetSearchCategoryPageUrl(_categoryId,0);

                Response.Redirect(searchCategoryUrl);
            }
        }

        /// <summary>
        /// Setting null empties the session slot; the next read of
        /// CurrentSpecificationInformationCollection creates a new empty collection.
        /// </summary>
        private void RemoveSessionData()
        {
            this.CurrentSpecificationInformationCollection = null;
        }

        protected void cmvSelectedInfo_ServerValidate(object source, ServerValidateEventArgs args)
        {
            if (rdbSpecifySelectedInfo.Checked)
            {
                if (string.IsNullOrEmpty(txtSelectedInfoText.Text.Trim()))
                {
                    args.IsValid = false;
                }
                else
                {
                    args.IsValid = true;
                }
            }
            else
            {
                args.IsValid = true;
            }
        }

        /// <summary>
        /// Seeds the list with the site's specification type named "Description", enabled, with
        /// sort order 1 and hidden from the matrix. If the site has no such type, nothing is added
        /// and the grid is not rebound.
        /// </summary>
        private void AddDescriptionSpecification()
        {
            string description = "Description";
            VerticalPlatform.Core.Data.Entities.SpecificationType specificationType = _productService.GetSpecificationType(AdminContext.Current.Site.Id, description);
            if (specificationType != null)
            {
                SpecificationInformation specificationInformation = new SpecificationInformation();
                specificationInformation.SpecificationType = specificationType;
                specificationInformation.CategorySpecificationType = new CategorySpecificationType();
                this.CurrentSpecificationInformationCollection.Add(specificationInformation);
                specificationInformation.CategorySpecificationType.SpecificationTypeId = specificationType.Id;
                specificationInformation.CategorySpecificationType.Enabled = true;
                specificationInformation.CategorySpecificationType.SortOrder = 1;
                specificationInformation.CategorySpecificationType.ShowInMatrix = false;
                this.DisplaySpecificationInformation();
            }
        }

        /// <summary>
        /// The new-specification-type popup URL takes no parameters.
        /// </summary>
        private void SetAddNewSpecificationTypePopupUrl(HyperLink lnkSpecificationType)
        {
            lnkSpecificationType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SpecificationType, null);
        }

        /// <summary>
        /// A null index leaves colIndx out of the popup URL; grid rows pass their row index so the
        /// popup receives the position of their entry in the session collection.
        /// </summary>
        private void SetAddSpecificationTypeToCategoryPopupUrl(HyperLink lnkCategorySpecificationType, int? collectionIndex)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (collectionIndex != null)
            {
                parameters.Add("colIndx", collectionIndex.ToString());
            }

            lnkCategorySpecificationType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddSpecificationType, parameters);
        }

        /// <summary>
        /// For each data row, points the edit link at the popup with the row index. The
        /// specification display length is shown only when it is above 0; otherwise the label text
        /// is left unchanged.
        /// </summary>
        protected void gvSpecTypeList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                HyperLink lnkEdit = (HyperLink)e.Row.FindControl("lnkEdit");
                if (lnkEdit != null)
                {
                    SetAddSpecificationTypeToCategoryPopupUrl(lnkEdit, e.Row.RowIndex);
                }

                SpecificationInformation specificationInformation = e.Row.DataItem as SpecificationInformation;
                Label lblSpecificationLength = (Label)e.Row.FindControl("lblSpecificationLength");
                if (lblSpecificationLength != null && specificationInformation.CategorySpecificationType.SpecDisplayLength > 0)
                {
                    lblSpecificationLength.Text = specificationInformation.CategorySpecificationType.SpecDisplayLength.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The popup is given the parent id, omitted when 0, and, as targetControl, the client id
        /// of hdnCloneCategoryId, where Page_Load later finds the chosen id.
        /// </summary>
        private void SetCloneCategoryPopupUrl(HyperLink clone, int parentCategoryId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (parentCategoryId != 0)
            {
                parameters.Add("pcatid", parentCategoryId.ToString(CultureInfo.InvariantCulture));
            }
            parameters.Add("targetControl", hdnCloneCategoryId.ClientID);
            clone.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CloneCategory, parameters);
        }

        /// <summary>
        /// Copies the source category's specification links and matrix parameters into the form as
        /// entries without stored ids. It then clears the hidden field so later postbacks do not
        /// repeat the copy.
        /// </summary>
        private void CloneCategory(int categoryId)
        {
            ShowAssociatedSpecTypes(categoryId,true);
            DisplayCategoryParameters(categoryId,true);
            hdnCloneCategoryId.Value = string.Empty;
        }


        

    }
}
