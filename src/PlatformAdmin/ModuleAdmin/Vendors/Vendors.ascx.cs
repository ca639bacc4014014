/*
 * A dialog that adds or edits one vendor specification in the specification collection exposed by
 * an AddVendor instance. On first load it reads the specification id, specification type id and
 * vendor id from the query string and keeps the two specification ids in hidden fields. When a
 * specification id is given, it also prefills the text and display checkboxes. OnSave uses the
 * hidden fields to choose the add or edit path and rejects a type already in the collection. It
 * then copies the form into the entry through FillSpecificationInformation, which gives new
 * entries a negative temporary id from SpecificationIndex.
 */
namespace EvlaRix.ModuleAdmin.Vendors
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.CompositeEntities;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;            

    public partial class Vendors : DialogBase
    {
        /// <summary>
        /// Lists the specification types for the drop-down and turns the checkbox states into
        /// display option flags.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private string _title;

        /// <summary>
        /// Created anew on every load in OnLoad; all lookups and additions go through its
        /// CurrentSpecificationInformationCollection.
        /// </summary>
        private AddVendor AddVendorPage { get; set; }

        /// <summary>
        /// Kept in view state so the id read from the "vid" query parameter on first load survives
        /// postbacks; gives 0 when nothing or an empty string is stored. It becomes the ContentId
        /// of every specification filled here.
        /// </summary>
        private int VendorId
        {
            get
            {
                if (ViewState["VendorId"] != null && !string.IsNullOrEmpty(ViewState["VendorId"].ToString()))
                    return Convert.ToInt32(ViewState["VendorId"].ToString(), CultureInfo.InvariantCulture);
                return 0;
            }
            set
            {
                ViewState["VendorId"] = value;
            }
        }

        /// <summary>
        ///  Return a negative Id value so that the specification will be known as a new specification
        ///  later on, minus another specification which can't be a default (0) one or one that's a 
        ///  lookup into the Specifications Table. 
        /// </summary>
        private int SpecificationIndex
        {
            get
            {
                // get the smallest specification Id and make sure it's negative

                int smallestValue = AddVendorPage.CurrentSpecificationInformationCollection.Min(S => S.Specification.Id);

                // Example: ids {5, 12} give a smallest value of 5, clamped to 0, so -1 is
                // returned. Ids {-1, 7} give -2, so each new id falls below every id already in
                // the collection.
                if (smallestValue > 0) // no negative values
                    smallestValue = 0;

                return --smallestValue;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Assigned before the IsPostBack check so OnSave also has an instance on postbacks.
            AddVendorPage = new AddVendor();

            // Query values are read only on the first request; after that the hidden fields and
            // view state carry the ids.
            if (!IsPostBack)
            {
                string specificationId = Request.QueryString["specid"];
                hdnEditSpecificationId.Value = specificationId;
                hdnEditSpecificationTypeId.Value = Request.QueryString["spectypeid"];

                string vendorIdString = Request.QueryString["vid"];
                if (!string.IsNullOrEmpty(vendorIdString))
                    VendorId = Int32.Parse(vendorIdString, CultureInfo.InvariantCulture);

                if (!string.IsNullOrEmpty(specificationId))
                {
                    _title = "Edit Vendor Specification.";

                    ddlSpecificationType.SelectedValue = hdnEditSpecificationTypeId.Value;

                    var specificationInformation = AddVendorPage.CurrentSpecificationInformationCollection.FirstOrDefault(S => S.Specification.Id == Int32.Parse(specificationId, CultureInfo.InvariantCulture));

                    txtSpecification.Text = specificationInformation.Specification.SpecificationValue;

                    // Each display option is a bit flag tested by masking; a checkbox is only ever
                    // set to true here, never cleared.
                    if ((specificationInformation.Specification.DisplayOptions & SpecificationDisplayOptions.VerticalDescriptionMatrix) == SpecificationDisplayOptions.VerticalDescriptionMatrix)
                        chkShowInVerticalMatrix.Checked = true;

                    if ((specificationInformation.Specification.DisplayOptions & SpecificationDisplayOptions.ServicesList) == SpecificationDisplayOptions.ServicesList)
                        chkShowInServiceDetail.Checked = true;

                    if ((specificationInformation.Specification.DisplayOptions & SpecificationDisplayOptions.VendorCard) == SpecificationDisplayOptions.VendorCard)
                        showInVendorDetail.Checked = true;
                }
                else
                {
                    _title = "Add Vendor Specification.";
                }

                LoadSpecificationTypes();
            }
        }

        private void LoadSpecificationTypes()
        {
            ddlSpecificationType.DataSource = _productService.GetSpecifications(AdminContext.Current.Site.Id);
            ddlSpecificationType.DataBind();

            // The "-100" placeholder is the value OnSave checks to refuse saving without a chosen
            // type.
            ddlSpecificationType.Items.Insert(0, new ListItem("-Select Specification Type-", "-100"));
        }

        /// <summary>
        /// Linear search returning the first matching type or null; OnSave treats non-null as "this
        /// type is already in the list".
        /// </summary>
        private SpecificationType GetCurrentSpecificationType(int checkSpecificationTypeId)
        {
            foreach (SpecificationInformation specificationInformation in AddVendorPage.CurrentSpecificationInformationCollection)
            {
                if (specificationInformation.SpecificationType.Id == checkSpecificationTypeId)
                {
                    return specificationInformation.SpecificationType;
                }
            }

            return null;
        }

        private void FillSpecificationInformation(SpecificationInformation specificationInformation)
        {
            Specification specification = specificationInformation.Specification;
            // An id of 0 marks an entry with no id yet. It gets a negative one, and the hidden
            // field is updated so a later save takes the edit path for the same entry.
            if (specification.Id == 0)
            {
                specification.Id = SpecificationIndex;
                hdnEditSpecificationId.Value = specification.Id.ToString(CultureInfo.InvariantCulture);
            }

            specification.SpecificationTypeId = Int32.Parse(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
            specification.SpecificationValue = StringHelper.FixHtmlTagErrors(txtSpecification.Text.Trim());
            specification.ContentId = VendorId;
            specification.ContentType = ContentType.Vendor;
            // The second flag has no checkbox on this form and is always passed as false.
            specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(chkShowInVerticalMatrix.Checked, false, chkShowInServiceDetail.Checked, showInVendorDetail.Checked);

            SpecificationType specificationType = specificationInformation.SpecificationType;
            // Type id and name come from the current drop-down selection. The hidden type id is
            // updated so a later save compares the selection against this type.
            specificationType.Id = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);
            hdnEditSpecificationTypeId.Value = specificationType.Id.ToString(CultureInfo.InvariantCulture);
            specificationType.SpecType = ddlSpecificationType.SelectedItem.Text;
        }

        /// <summary>
        /// Linear search by specification id; returns null when no entry matches.
        /// </summary>
        private SpecificationInformation GetCurrentSpecificationInformation(int checkSpecificationId)
        {
            foreach (SpecificationInformation specificationInformation in AddVendorPage.CurrentSpecificationInformationCollection)
            {
                if (specificationInformation.Specification.Id == checkSpecificationId)
                {
                    return specificationInformation;
                }
            }

            return null;
        }

        public override void OnSave()
        {           
            SpecificationInformation currentSpecificationInformation = null;
            int currentSpecificationTypeId = Convert.ToInt32(ddlSpecificationType.SelectedValue, CultureInfo.InvariantCulture);

            // can't add a specification with no specification type selected. 

            if (currentSpecificationTypeId != -100)
            {
                // An empty hidden specification id means the add path; the else branch edits an
                // existing entry.
                if (string.IsNullOrEmpty(hdnEditSpecificationId.Value)) 
                {
                    // The duplicate-type check runs only when no type id arrived with the request
                    // either; a spectypeid without a specid skips it.
                    if (string.IsNullOrEmpty(hdnEditSpecificationTypeId.Value))
                    {
                        if (GetCurrentSpecificationType(currentSpecificationTypeId) != null)
                        {
                            OnDialogEvent(this, DialogEventResult.Failure, "Selected Specification Type Already Exists");
                            return;
                        }
                    }

                    currentSpecificationInformation = new SpecificationInformation();
                    Specification specification = new Specification();
                    SpecificationType specificationType = new SpecificationType();

                    // New specification

                    currentSpecificationInformation.Specification = specification;
                    currentSpecificationInformation.SpecificationType = specificationType;

                    // The entry is added before filling, so SpecificationIndex sees its id too.
                    // With that id at 0 the minimum stays at most 0: collection {3} plus the new 0
                    // gives -1.
                    AddVendorPage.CurrentSpecificationInformationCollection.Add(currentSpecificationInformation);
                    FillSpecificationInformation(currentSpecificationInformation);
                }
                else // Editing a specification
                {
                    int vendorSpecificationTypeId = Int32.Parse(hdnEditSpecificationTypeId.Value, CultureInfo.InvariantCulture);

                    // The check runs only when the type changed, so re-saving with the same type
                    // is not rejected because of the entry's own type.
                    if (currentSpecificationTypeId != vendorSpecificationTypeId)
                    {
                        if (GetCurrentSpecificationType(currentSpecificationTypeId) != null)
                        {
                            OnDialogEvent(this, DialogEventResult.Failure, "Selected Specification Type Already Exists");
                            return;
                        }
                    }

                    int currentSpecificationId = Convert.ToInt32(hdnEditSpecificationId.Value, CultureInfo.InvariantCulture);

                    // Retrieve the specification being edited.

                    currentSpecificationInformation = GetCurrentSpecificationInformation(currentSpecificationId);

                    FillSpecificationInformation(currentSpecificationInformation);
                }

                // The same success event is raised after both the add and the edit path.
                OnDialogEvent(this, DialogEventResult.Success, "Specification '" + ddlSpecificationType.SelectedItem.Text + "' added to list.", true);
            }
            else
            {
                // Reached when the "-100" placeholder is still selected.
                OnDialogEvent(this, DialogEventResult.Failure, "Please select a specification type");
            }
        }
        
        /// <summary>
        /// _title is set only in the first-load branch of OnLoad; on a postback this fresh instance
        /// leaves it unset.
        /// </summary>
        public override string Title
        {
            get { return _title; }
        }
    }
}
