using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class ModelSpecification : DialogBase
    {
        #region Private Member Variables

        /// <summary>
        /// The checks "&gt; -1" on the dropdown value treat this default entry as no selection,
        /// because -100 is below -1.
        /// </summary>
        private const string DefaultValueForSpecificationTypeDropdown = "-100";
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private ModelInformation _selectedModelInformation;
        /// <summary>
        /// This is not kept between requests; on the add click it is found again from the hidden
        /// field value.
        /// </summary>
        private SpecificationInformation _selectedSpecification;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the model information collection.
        /// </summary>
        /// <value>The model information collection.</value>
        private ModelInformationCollection ModelInformationList
        {
            get { return ProductTabInformationModel.ModelInformationList; }
        }

        /// <summary>
        /// Gets the current specification information.
        /// </summary>
        /// <value>The current specification information.</value>
        private SpecificationInformationCollection CurrentSpecificationInformation
        {
            get { return _selectedModelInformation.SpecificationsInformation; }
        }

        /// <summary>
        /// Gets the product model list index.
        /// </summary>
        /// <value>The product model list index.</value>
        private int? ProductModelListIndex
        {
            get
            {
                // A non-numeric colIndx makes Convert.ToInt32 throw a FormatException rather than
                // return null.
                return string.IsNullOrEmpty(Request.QueryString["colIndx"]) ?
                                                        (int?)null : Convert.ToInt32(Request.QueryString["colIndx"], CultureInfo.InvariantCulture);

            }
        }

        #endregion
        #region Overridden Methods

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This must run before any postback event handler, since every handler reads
            // CurrentSpecificationInformation through this field. colIndx must be present and
            // within ModelInformationList; a missing value makes .Value throw, and an out-of-range
            // value fails on the indexer.
            _selectedModelInformation = ModelInformationList[ProductModelListIndex.Value];
            // On postback the grid and dropdown are not rebound here; handlers call
            // LoadSpecification themselves after they change the collection.
            if (!IsPostBack)
                LoadSpecification();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// validatees the specification.
        /// </summary>
        /// <param name="validateString">The validate string.</param>
        /// <param name="regularExpressions">The regular expressions.</param>
        /// <returns></returns>
        private static bool ValidateSpecification(string validateString, string regularExpressions)
        {
            // A null or empty expression leaves this false without attempting a match.
            var result = false;

            // An invalid pattern makes the Regex constructor throw an ArgumentException, which is
            // logged here; the method then returns false.
            try
            {
                if (!string.IsNullOrEmpty(regularExpressions))
                {
                    var regex = new Regex(regularExpressions);
                    result = regex.IsMatch(validateString);
                }
            }
            catch(ArgumentException argumentException)
            {
                Log.Error(argumentException);
                Log.Information("Invalid reguler expression.");
            }

            return result;
        }

        /// <summary>
        /// Loads the specification types.
        /// </summary>
        private void LoadSpecificationTypes(string specificationIds)
        {
            var specificationTypeCollection = _productService.GetSpecificationTypesNotHavingIds(specificationIds, AdminContext.Current.Site.Id);

             // Bind all the Specification Types which are not sitting in the collection.
            ddlSpecificationType.DataTextField = "SpecType";
            ddlSpecificationType.DataValueField = "Id";
            ddlSpecificationType.DataSource = specificationTypeCollection;
            // By default, DataBind rebuilds the item list, so the default entry has to be inserted
            // after binding to survive.
            ddlSpecificationType.DataBind();

            // Add default item just to define state of the dropdown i.e. -100 value is default selection.
            ddlSpecificationType.Items.Insert(0, new ListItem("-Select Specification Type-", DefaultValueForSpecificationTypeDropdown));
        }

        /// <summary>
        /// Loads the specification.
        /// </summary>
        private void LoadSpecification()
        {
            var productCategoryIds = new List<int>();
            // Category ids are collected only when prid is present; otherwise an empty array is
            // passed to GetSpecificationInformation.
            if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                // Get the product category ids from session if the product id is not null i.e. Edit mode (add mode handled in ProductEdit.aspx)
                var productCategoryInformation = ProductTabInformationModel.ProductCategoryInformationList;
                if (productCategoryInformation != null)
                {
                    foreach (var productCategoryInfo in productCategoryInformation)
                    {
                        productCategoryIds.Add(productCategoryInfo.Category.Id);
                    }
                }
            }

            // Retrive the specification list from the product categories.
            var specificationInformationCollection = _productService.GetSpecificationInformation(productCategoryIds.ToArray());

            // Specification type id which are associated with the ids to populate specification  drop down list control.
            var specificationIds = new StringBuilder();
            if (specificationInformationCollection.Count > 0)
            {
                foreach (var specification in specificationInformationCollection)
                {
                    specificationIds.Append(specification.SpecificationType.Id);
                    specificationIds.Append(',');
                }

                // This drops the trailing comma and runs only when at least one id was appended,
                // so no categories gives an empty string. For example, type ids 3 and 7 give
                // "3,7,", which becomes "3,7".
                specificationIds.Remove(specificationIds.Length - 1, 1);
            }

            // The dropdown gets only the types that are absent from the category-level
            // specifications.
            LoadSpecificationTypes(specificationIds.ToString());

            // display all the models specification data
            gvModelSpecification.DataSource = CurrentSpecificationInformation;
            gvModelSpecification.DataBind();
        }

        #endregion Private methods
        #region Overridden properties

        /// <summary> 
        /// Gets title for the Add Edit Dialog box.
        /// </summary>
        /// <value></value>
        /// <returns>Text to be displayed as a title of Add Edit Dialog Box.</returns>
        public override String Title
        {
            get { return "Model Related Specifications"; }
        }
        #endregion
        #region Protected events

        /// <summary>
        /// Handles the RowDataBound event of the gvModelSpecification control to bind the data to controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvModelSpecification_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Get the current row.
                var specificationInformation = (SpecificationInformation)e.Row.DataItem;

                if (specificationInformation != null)
                {
                    // render the specification type name.
                    if (specificationInformation.SpecificationType != null)
                    {
                        var ltlSpecificationType = e.Row.FindControl("ltlSpecificationType") as Literal;
                        // The cast with "as" yields null if the row template lacks this control,
                        // and the next line would then throw.
                        ltlSpecificationType.Text = specificationInformation.SpecificationType.SpecType;
                    }

                    if (specificationInformation.Specification != null)
                    {
                        var ltlSpecification = e.Row.FindControl("ltlSpecification") as Literal;
                        ltlSpecification.Text = specificationInformation.Specification.SpecificationValue;

                        // Specification id for editing and removing
                        var lbtnEditSpecification = e.Row.FindControl("lbtnEditSpecification") as LinkButton;
                        // This is formatted with the invariant culture because RowCommand parses
                        // it back with Convert.ToInt32 under the same culture.
                        lbtnEditSpecification.CommandArgument = specificationInformation.Specification.Id.ToString(CultureInfo.InvariantCulture);
                        var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                        chkEnabled.Checked = specificationInformation.Specification.Enabled;

                        var lbtnRemoveSpecification = e.Row.FindControl("lbtnRemoveSpecification") as LinkButton;
                        lbtnRemoveSpecification.CommandArgument = specificationInformation.Specification.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvModelSpecification control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewCommandEventArgs"/> instance containing the event data.</param>
        protected void gvModelSpecification_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "editSpecification")
            {
                _selectedSpecification = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                // A non-empty hidden field is what makes btnAddSpecification_Click update this
                // entry instead of adding a new one.
                if (_selectedSpecification != null)
                {
                    txtSpecification.Text = _selectedSpecification.Specification.SpecificationValue;
                    chkSpecEnable.Checked = _selectedSpecification.Specification.Enabled;
                    // The type id must be one of the dropdown items, because setting SelectedValue
                    // to a value not in the list throws.
                    ddlSpecificationType.SelectedValue = _selectedSpecification.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);

                    // Set the specification Id to the hidden field for the edit case.
                    hdnSelectedSpecification.Value = _selectedSpecification.Specification.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (e.CommandName == "RemoveSpecification")
            {
                // Remove the specification from collection and from DB if present
                var id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                // Only positive ids are sent to DeleteSpecification; entries with other ids are
                // removed from the in-memory collection alone.
                if (id > 0)
                {
                    _productService.DeleteSpecification(id);
                }

                // If several entries share this id, only the first one found is removed.
                var specificationInformation = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                CurrentSpecificationInformation.Remove(specificationInformation);

                // Reset specification control textbox and hidden field value.
                txtSpecification.Text = string.Empty;
                hdnSelectedSpecification.Value = string.Empty;
                // Rebinding refreshes both the grid and the dropdown after the entry is removed.
                LoadSpecification();
            }
        }
        /// <summary>
        /// This matches on Specification.SpecificationTypeId, so one model can hold only one
        /// specification per type through the add path.
        /// </summary>
        private bool IsSpecificationTypeAdded(int specificationTypeId)
        {
            foreach (var specificationInformation in this.CurrentSpecificationInformation)
            {
                //If SpecificationTypeId already exists
                if (specificationInformation.Specification.SpecificationTypeId == specificationTypeId)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Handles the Click event of the btnAddSpecification control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnAddSpecification_Click(object sender, EventArgs e)
        {
            var specificationError = new StringBuilder();

            // Check if this specification entry is added (which is case that hidden field will have specification id) in the session.
            if (!string.IsNullOrEmpty(hdnSelectedSpecification.Value))
            {
                _selectedSpecification = CurrentSpecificationInformation.First(s => s.Specification.Id == Convert.ToInt32(hdnSelectedSpecification.Value, CultureInfo.InvariantCulture));
                if (_selectedSpecification != null)
                {
                    if (!ValidateSpecification(txtSpecification.Text.Trim(), _selectedSpecification.SpecificationType.ValidationExpression))
                    {
                        _selectedSpecification.Specification.SpecificationValue = txtSpecification.Text.Trim();

                        _selectedSpecification.SpecificationType.Id = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                        _selectedSpecification.Specification.SpecificationTypeId = _selectedSpecification.SpecificationType.Id;
                        _selectedSpecification.SpecificationType.SpecType = ddlSpecificationType.SelectedItem.Text;
                        _selectedSpecification.Specification.Enabled = chkSpecEnable.Checked ;
                    }
                    else
                    {
                        specificationError.AppendFormat("Invalied Specification {0} ", _selectedSpecification.SpecificationType.SpecType);
                    }
                }
            }
            else if (Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture) > -1 &&
                    !string.IsNullOrEmpty(txtSpecification.Text.Trim()))
            {
                //Check if specificationtype is already added
                if (!IsSpecificationTypeAdded(Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture)))
                {
                // A new entry is built only when the type is not already on this model; otherwise
                // nothing is added.
                var specificationInformation = new SpecificationInformation();
                var specification = new Specification();
                specificationInformation.Specification = specification;

                var specificationType = new SpecificationType();
                specificationInformation.SpecificationType = specificationType;

                // Set specification values from the controls.
                specification.SpecificationValue = txtSpecification.Text.Trim();
                specification.SpecificationTypeId = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                specification.ContentType = ContentType.Model;
                specification.Enabled = chkSpecEnable.Checked;

                // A model with Id 0 leaves ContentId unset on the new specification.
                if (_selectedModelInformation.Model.Id != 0)
                {
                    specification.ContentId = _selectedModelInformation.Model.Id;
                }

                specificationType.Id = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
                specificationType.SpecType = ddlSpecificationType.SelectedItem.Text;
                // With an empty expression, ValidateSpecification returns false for this entry
                // when it is later edited.
                specificationType.ValidationExpression = string.Empty;

                // Add this new specification to current specification collection.
                CurrentSpecificationInformation.Add(specificationInformation);
            }
            }

            //Log error for specification failed validtion.
            if (String.IsNullOrEmpty(specificationError.ToString()) && ValidateSpecificationValues())
            {//without errors
                // Success is reported only when no error text was collected and a real type and
                // non-blank text are still present.
                OnDialogEvent(this, DialogEventResult.OK, "Product specification added successfully.", false);

                // Reset specification control values.
                txtSpecification.Text = string.Empty;
                // Clearing the hidden field puts the form back into add mode for the next click.
                hdnSelectedSpecification.Value = string.Empty;

                // load and bind specification
                LoadSpecification();
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Error, "Product specification add failed.", false);
            }
        }

        /// <summary>
        /// This returns true only when a type other than the default entry is selected and the
        /// trimmed text is not empty.
        /// </summary>
        private bool ValidateSpecificationValues()
        {
            bool result = false;
            if (Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture) > -1 &&
                    !string.IsNullOrEmpty(txtSpecification.Text.Trim()))
                    result = true;

            return result;

        }
        #endregion
        /// <summary>
        /// Gets the dialog buttons.
        /// </summary>
        /// <returns>collections of the dialog buttons.</returns>
        public override DialogButtons Buttons
        {
            get { return DialogButtons.OK; }
        }
    }
}
