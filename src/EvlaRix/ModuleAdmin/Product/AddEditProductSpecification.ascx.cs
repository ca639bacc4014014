/*
 * Adds or edits one product specification in the specification list held by
 * ProductTabInformationModel. On first load it fills the type dropdown with the site's
 * specification types not already in that list. When the query string carries a nonzero specid, it
 * also loads the matching entry into the form. OnSave validates the form, then either changes the
 * matching list entry in place or appends a new entry whose id comes from NextSpecificationId. It
 * then raises a Saved or Failed dialog event. The product service is called to look up types, the
 * display-option value and category specifications, while the list itself is changed in memory.
 */
namespace EvlaRix.ModuleAdmin.Product
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;

    public partial class AddEditProductSpecification : DialogBase
    {
        #region Private Variables

        /// <summary>
        /// Placeholder value for the first dropdown item; being negative, it fails the "&lt; 0"
        /// check in ValidateSpecificationValues and the "&gt; -1" check on the add path.
        /// </summary>
        private const string DefaultValueForSpecificationTypeDropdown = "-100";

        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Holds a reference to an entry of the shared list, so the assignments in OnSave change
        /// that list entry directly.
        /// </summary>
        private SpecificationInformation _selectedSpecification;
        private string _title;

        #endregion

        #region Public Properties

        public override string Title { get { return _title; } }

        #endregion

        #region Private Properties

        private SpecificationInformationCollection CurrentSpecificationInformation { get { return ProductTabInformationModel.CurrentSpecificationInformation; } }

        private int SpecificationId
        {
            get
            {
                // Zero means add mode; a non-numeric specid makes Convert.ToInt32 throw a
                // FormatException.
                return (string.IsNullOrEmpty(Request.QueryString["specid"]))
                           ? 0
                           : Convert.ToInt32(Request.QueryString["specid"], CultureInfo.InvariantCulture);
            }
        }

        private int NextSpecificationId
        {
            get
            {
                // ViewState keeps the last id handed out across postbacks, so several adds in the
                // same dialog keep counting down instead of reusing an id.
                var lowestSpecificationId = ViewState["CurrentSpecificationId"];
                var currentSpecificationId = 0;

                if (lowestSpecificationId != null)
                {
                    currentSpecificationId = Convert.ToInt32(lowestSpecificationId, CultureInfo.InvariantCulture);
                }
                else
                {
                    // The seed is 0, so the result is min(0, smallest id): ids 5, -1, -3 give -3
                    // and the getter returns -4; the next read takes -4 from ViewState and returns
                    // -5; a list of only positive ids yields -1.
                    foreach (var spec in CurrentSpecificationInformation)
                    {
                        if (currentSpecificationId > spec.Specification.Id)
                        {
                            currentSpecificationId = spec.Specification.Id;
                        }
                    }    
                }
                

                // Reading the property consumes an id, so read it only once per new specification.
                ViewState["CurrentSpecificationId"] = currentSpecificationId - 1;

                return currentSpecificationId - 1;
            }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Binding only on the first request keeps the user's dropdown selection on postbacks;
            // rebinding would reset it.
            if (!Page.IsPostBack)
            {

                LoadSpecificationTypes();

                if (SpecificationId != 0)
                {
                    LoadSpecification();
                }

            }

            // The title is not kept in view state, so it is recomputed on every load, postbacks
            // included.
            _title = SpecificationId != 0 ? "Edit Specification" : "Add Specification";
        }


        /// <summary>
        /// Load the specification types not yet assigned to the product.
        /// </summary>
        private void LoadSpecificationTypes()
        {
            // Builds the exclusion list as a comma-separated id string: ids 3 and 7 give ",3,7",
            // and trimming the leading comma gives "3,7"; an empty list sends an empty string.
            StringBuilder exclueSpecificationTypes = new StringBuilder();

            foreach (var specInformation in CurrentSpecificationInformation)
            {
                exclueSpecificationTypes.Append(',');
                exclueSpecificationTypes.Append(specInformation.SpecificationType.Id);
            }

            if (exclueSpecificationTypes.Length > 0)
            {
                exclueSpecificationTypes.Remove(0, 1);
            }

            var specificationTypeCollection = _productService.GetSpecificationTypesNotHavingIds(exclueSpecificationTypes.ToString(), AdminContext.Current.Site.Id);

            ddlSpecificationType.DataTextField = "SpecType";
            ddlSpecificationType.DataValueField = "Id";

            ddlSpecificationType.DataSource = specificationTypeCollection;
            ddlSpecificationType.DataBind();

            // The placeholder is inserted after DataBind, because binding replaces the item list
            // and would drop it.
            ddlSpecificationType.Items.Insert(0, new ListItem("-Select Specification Type-", DefaultValueForSpecificationTypeDropdown));
        }

        #region Get and Load Specification
        /// <summary>
        /// Load the specification to edit.
        /// </summary>
        private void LoadSpecification()
        {
            // FirstOrDefault leaves the form blank rather than failing when the id is not in the
            // list.
            _selectedSpecification = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == SpecificationId);

            if (_selectedSpecification != null)
            {
                txtSpecification.Text = _selectedSpecification.Specification.SpecificationValue;
                chkSpecEnable.Checked = _selectedSpecification.Specification.Enabled;
                LoadSpecificationDisplayOptions(_selectedSpecification.Specification.DisplayOptions, chkShowInProductDetail);

                ListItem listItem = new ListItem(_selectedSpecification.SpecificationType.SpecType, _selectedSpecification.SpecificationType.Id.ToString(CultureInfo.InvariantCulture));

                // The entry's own type is in the list, so LoadSpecificationTypes excluded it; it
                // is put back right after the placeholder, or setting SelectedValue to it would
                // throw.
                ddlSpecificationType.Items.Insert(1, listItem);
                ddlSpecificationType.SelectedValue = _selectedSpecification.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);

                sortOrderTextBox.Text = _selectedSpecification.Specification.SortOrder.ToString(CultureInfo.InvariantCulture);
            }
        }
        #endregion

        /// <summary>
        /// Save the specification values.
        /// </summary>
        public override void OnSave()
        {
            // Validation has already set the notify message, so an early return raises no dialog
            // event.
            if (!ValidateSpecificationValues())
            {
                return;
            }

            var strInvalidSpecification = new StringBuilder();

            SpecificationType specificationType;

            if (SpecificationId != 0)
            {
                // First throws an InvalidOperationException when no entry has this id.
                _selectedSpecification = CurrentSpecificationInformation.First(s => s.Specification.Id == Convert.ToInt32(SpecificationId, CultureInfo.InvariantCulture));

                if (_selectedSpecification != null)
                {
                    int specificationTypeId = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);

                    // The type is fetched again to get its ValidationExpression, which the
                    // dropdown item does not carry.
                    specificationType = _productService.GetSpecificationType(specificationTypeId);

                    if (specificationType != null)
                    {

                        // InvalidSpecification returns true on a regex match, so the expression
                        // describes values to reject.
                        if (!InvalidSpecification(txtSpecification.Text.Trim(), specificationType.ValidationExpression))
                        {
                            _selectedSpecification.Specification.SpecificationValue = StringHelper.FixHtmlTagErrors(txtSpecification.Text.Trim());
                            _selectedSpecification.SpecificationType.Id = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                            _selectedSpecification.SpecificationType.SpecType = ddlSpecificationType.SelectedItem.Text;
                            _selectedSpecification.Specification.Enabled = chkSpecEnable.Checked;
                            _selectedSpecification.Specification.SpecificationTypeId = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                            // Only the product-detail flag comes from the form; the other three
                            // options are always passed as false.
                            _selectedSpecification.Specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(false, false, chkShowInProductDetail.Checked, false);
                            _selectedSpecification.Specification.SortOrder = Convert.ToInt16(sortOrderTextBox.Text, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // The builder serves as a failure flag for the check after the
                            // branches; its text is not shown to the user.
                            strInvalidSpecification.AppendFormat("Invalid Specification {0} ", specificationType.SpecType);
                        }
                    }
                }
            }
            else
            {
                // Add path: needs a real type (not the -100 placeholder) and a non-blank value.
                if (Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture) > -1 && !string.IsNullOrEmpty(txtSpecification.Text.Trim()))
                {
                    // Stops a second entry with the same type being appended to the list.
                    if (!IsSpecificationTypeAdded(Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture)))
                    {
                        var newSpecification = new SpecificationInformation();
               
                        var specification = new Specification();
                        newSpecification.Specification = specification;

                        specificationType = new SpecificationType();
                        newSpecification.SpecificationType = specificationType;

                        specification.SpecificationValue = StringHelper.FixHtmlTagErrors(txtSpecification.Text.Trim());
                        specification.SpecificationTypeId = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                        specification.ContentType = ContentType.Text;
                        specification.Enabled = chkSpecEnable.Checked;
                        specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(false, false, chkShowInProductDetail.Checked, false);
                        // The negative id keeps new entries apart from the positive ids of entries
                        // loaded from the database and lets edit mode find them by specid.
                        specification.Id = NextSpecificationId;
                        specification.SortOrder = Convert.ToInt16(sortOrderTextBox.Text, CultureInfo.InvariantCulture);

                        specificationType.Id = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                        specificationType.SpecType = ddlSpecificationType.SelectedItem.Text;
                        // New entries get no validation expression.
                        specificationType.ValidationExpression = string.Empty;
                        

                        CurrentSpecificationInformation.Add(newSpecification);
                    }
                }
            }

            // Validation runs a second time here, including its service calls for the collision
            // check.
            if (string.IsNullOrEmpty(strInvalidSpecification.ToString()) && ValidateSpecificationValues())
            {
                var successMessage = "Product specification '" + ddlSpecificationType.SelectedItem.Text + "' associated.";
                OnDialogEvent(this, DialogEventResult.Saved, successMessage, true);

                // Rebinding drops the type just added from the dropdown, so it cannot be chosen
                // again.
                LoadSpecificationTypes();
                // Tells the product tab that the specification content changed.
                ProductTabInformationModel.ChildProductSearchContentModified = true;
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Failed, "Product specification add failed.");
            }

        }

        #region Private methods
        /// <summary>
        /// A generic method to validate various specifications
        /// </summary>
        /// <param name="validateString">Input data type for validation</param>
        /// <param name="regularExpressions">Regular expression</param>
        /// <returns>True if error else false</returns>
        private bool InvalidSpecification(string validateString, string regularExpressions)
        {
            var bError = false;

            try
            {

                // With an empty or null expression, no check is made and the value counts as
                // valid.
                if (!string.IsNullOrEmpty(regularExpressions))
                {
                    Regex errRegEx = new Regex(regularExpressions);

                    bError = errRegEx.IsMatch(validateString);
                }
            }
            catch (ArgumentException ex)
            {
                Log.Error(ex);
                Log.Information("Invalid reguler expression.");
            }

            return bError;
        }

        /// <summary>
        /// Check to see if the specification type is already added. This is needed to avoid duplication.
        /// </summary>
        /// <param name="specificationTypeId">Specification Type ID</param>
        /// <returns>True if already added else false</returns>
        private bool IsSpecificationTypeAdded(int specificationTypeId)
        {
            // Compares Specification.SpecificationTypeId, which both the add and edit paths set to
            // the same id as SpecificationType.Id.
            foreach (var spec in CurrentSpecificationInformation)
            {
                if (spec.Specification.SpecificationTypeId == specificationTypeId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates the specification values
        /// </summary>
        /// <returns>True if valid else false</returns>
        private bool ValidateSpecificationValues()
        {
            bool validformat = false;
            // The checks run in order (type, value, sort order, category collision), and only the
            // first failure's message is set.
            if (Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture) < 0)
            {
                NotifyHelper.SetMessage("Please select the specification type.", "error");
            }
            else if (string.IsNullOrEmpty(txtSpecification.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please specify the specification value.", "error");
            }
            else
            {
                short num;

                // Sort order must fit a short (-32768 to 32767), matching the Convert.ToInt16 in
                // OnSave.
                if (!short.TryParse(sortOrderTextBox.Text.Trim(), out num))
                {
                    NotifyHelper.SetMessage(string.Format("Please specify numeric value for sort order less than {0}.", short.MaxValue), "error");
                }
                else if (ValidateCategorySpecificationTypeCollisions())
                {
                    validformat = true;
                }
            }
            return validformat;
        }

        /// <summary>
        /// Returns false, after setting an error message, when the selected type's name equals the
        /// display name of a category specification type joined to one of the product's
        /// specifications; it returns true when there is no such match.
        /// </summary>
        private bool ValidateCategorySpecificationTypeCollisions()
        {
            var isError = false;

            // The collision check only applies when the specification is shown on the product
            // detail page.
            if (chkShowInProductDetail.Checked)
            {
                int specTypeId;
                int.TryParse(ddlSpecificationType.SelectedValue, out specTypeId);

                var selectedSpecificationType = _productService.GetSpecificationType(specTypeId);

                if (selectedSpecificationType != null)
                {
                    var categoryIdList = new List<int>();                    
                    var productCategoryInformationList = ProductTabInformationModel.ProductCategoryInformationList;
                    
                    // Gathers the ids of every category the product is in, so the category
                    // specifications for all of them come back in one service call.
                    categoryIdList.AddRange(productCategoryInformationList.Select(x => x.Category.Id));
                    var categorySpecificationList = _productService.GetSpecificationInformation(categoryIdList.ToArray());

                    // Joins the product's specifications to the category specifications by
                    // specification type id; the lambda copies CategorySpecificationType onto the
                    // product's own entry, so the shared list items are changed; because the query
                    // is deferred, this happens only as FirstOrDefault walks it.
                    var productSpecificationWithDisplayName = from currentSpecTypeInfo in CurrentSpecificationInformation
                                        join categorySpecTypeInfo in categorySpecificationList on currentSpecTypeInfo.SpecificationType.Id equals categorySpecTypeInfo.SpecificationType.Id
                                        select (new Func<SpecificationInformation, SpecificationInformation, SpecificationInformation>((currentInfo, categoryInfo) =>
                                        {
                                                currentInfo.CategorySpecificationType = categoryInfo.CategorySpecificationType;
                                                return currentInfo;
                                        })(currentSpecTypeInfo, categorySpecTypeInfo));

                    // Example: if the selected type is named "Weight" and a joined entry's
                    // category display name is "Weight", the search stops there and the check
                    // fails.
                    var displayNames = productSpecificationWithDisplayName.
                                       FirstOrDefault(x => x.CategorySpecificationType.DisplayName == selectedSpecificationType.SpecType);

                    if(displayNames != null)
                    {
                        isError = true;
                        var message = string.Format(CultureInfo.InvariantCulture, "Selected specification type collides with display name of category specification type id {0} for category id {1}.", displayNames.SpecificationType.Id, displayNames.CategorySpecificationType.CategoryId);

                        NotifyHelper.SetMessage(message, "error");
                    }
                }
            }

            return !isError;
        }

        /// <summary>
        /// Load the display options into the check box.
        /// </summary>
        /// <param name="displayOption">Interger value of display option.</param>
        /// <param name="optionCheckbox">Display show option checkbox.</param>
        private void LoadSpecificationDisplayOptions(int displayOption, CheckBox optionCheckbox)
        {
            // Bit test: the box is checked when the ShowProductDetailPage flag is set in the
            // stored value; when the bit is clear, the box keeps its current state, because it is
            // never unchecked here.
            if ((displayOption & (int)SpecificationTypeDisplayOption.ShowProductDetailPage) ==
                (int)SpecificationTypeDisplayOption.ShowProductDetailPage)
            {
                optionCheckbox.Checked = true;
            }
        }
        #endregion
    }

}
