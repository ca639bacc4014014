/*
 * Dialog code that adds a model to, or edits a model in, the model list from
 * ProductTabInformationModel. On the first request, ResetModelDetail fills in defaults. When the
 * colIndx query value is present, SetModelDetail then replaces those defaults with the values of
 * the indexed entry. OnSave checks the display order text, and AddProductModel either appends a
 * new ModelInformation or updates the indexed one. Finally, a dialog event reports the result to
 * the parent.
 */
using System;
using System.Globalization;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddModel : DialogBase
    {
        #region Fields

        private string _title;
        private int _nextDisplayOrder;

        #endregion

        #region Properties

        /// <summary>
        /// The list that supplies the next display order and receives new or edited models.
        /// </summary>
        private ModelInformationCollection ProductModelInformationList
        {
            get
            {
                return ProductTabInformationModel.ModelInformationList;
            }
        }

        /// <summary>
        /// Position in ProductModelInformationList of the model being edited; null means a new
        /// model is being added. A non-numeric colIndx makes Convert.ToInt32 throw a
        /// FormatException.
        /// </summary>
        private int? ProductModelListIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                {
                    return Convert.ToInt32(Request.QueryString["colIndx"], CultureInfo.InvariantCulture);
                }
                return null;
            }
        }

        /// <summary>
        /// Product id given to a newly created model; 0 when prid is missing.
        /// </summary>
        private int ProductId
        {
            get
            {
                if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
                {
                    return Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
                }
                return 0;
            }
        }
        #endregion

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Fields are filled only on the first request, so postbacks keep what the user typed.
            // Reset runs first so that edit mode can overwrite its defaults.
            if (!Page.IsPostBack)
            {
                ResetModelDetail();

                if (!string.IsNullOrEmpty(Request.QueryString["colIndx"]))
                {
                    SetModelDetail();
                    _title = "Edit Model";
                }
            }
        }

        public override void OnSave()
        {
            lblMessage.ForeColor = System.Drawing.Color.Red;

            int displayOrder;
            // This uses the same culture and integer style as the Convert.ToInt32 calls in
            // AddProductModel, so those later conversions cannot fail once this check passes.
            if (!int.TryParse(txtDisplayOrder.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out displayOrder))
            {
                lblMessage.Text = "Display order must be a whole number.";
                return;
            }

            AddProductModel();

            OnDialogEvent(this, DialogEventResult.Ok, "Model '" + Server.HtmlEncode(txtModelName.Text) + "' added.", true);
        }

        private void AddProductModel()
        {
            ModelInformation modelInformation;

            // No index means add mode: the new model gets the product id and is appended to the
            // list. The shared assignments below then fill in its remaining fields.
            if (!ProductModelListIndex.HasValue)
            {
                modelInformation = new ModelInformation();
                modelInformation.Model.ProductId = ProductId;
                modelInformation.Model.DisplayOrder = Convert.ToInt32(txtDisplayOrder.Text, CultureInfo.CurrentCulture);
                modelInformation.Model.CatalogNumber = txtCatalogNumber.Text;
                ProductModelInformationList.Add(modelInformation);
            }
            else
            {
                // Edit mode changes the existing list entry in place rather than replacing it.
                modelInformation = ProductModelInformationList[ProductModelListIndex.Value];
            }
            modelInformation.Model.Name = txtModelName.Text;
            modelInformation.Model.DisplayOrder = Convert.ToInt32(txtDisplayOrder.Text, CultureInfo.CurrentCulture);
            modelInformation.Model.CatalogNumber = txtCatalogNumber.Text;

            if (chkModelEnabled.Checked)
            {
                modelInformation.Model.Enabled = true;
            }
            else
            {
                modelInformation.Model.Enabled = false;
            }
        }

        private void ResetModelDetail()
        {
            txtModelName.Text = String.Empty;
            txtDisplayOrder.Text = String.Empty;
            chkModelEnabled.Checked = true;
            _nextDisplayOrder = getNextDisplayOrder(ProductModelInformationList);
            txtDisplayOrder.Text = _nextDisplayOrder.ToString(CultureInfo.InvariantCulture);
            _title = "Add Model";
        }

        private void SetModelDetail()
        {
            if (ProductModelListIndex.HasValue)
            {
                ModelInformation modelInformation = ProductModelInformationList[ProductModelListIndex.Value];
                if (modelInformation != null)
                {
                    txtModelName.Text = modelInformation.Model.Name;
                    txtDisplayOrder.Text = modelInformation.Model.DisplayOrder.ToString(CultureInfo.CurrentCulture);
                    txtCatalogNumber.Text = modelInformation.Model.CatalogNumber;
                    if (modelInformation.Model.Enabled)
                    {
                        chkModelEnabled.Checked = true;
                    }
                    else
                    {
                        chkModelEnabled.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest display order plus one, and also stores it in _nextDisplayOrder. For
        /// example, orders 3, 7 and 5 give 8. An empty list, or one whose orders are all zero or
        /// below, gives 1 because the search starts at 0.
        /// </summary>
        private int getNextDisplayOrder(ModelInformationCollection modelInformationCollection)
        {
            int lastDisplayOrder = 0;

            if (modelInformationCollection.Count != 0)
            {
                foreach (var item in modelInformationCollection)
                {
                    if (lastDisplayOrder < item.Model.DisplayOrder)
                        lastDisplayOrder = item.Model.DisplayOrder;
                }
            }

            return _nextDisplayOrder = lastDisplayOrder + 1;
        }
        #endregion     

        #region Properties/Methods overridden by our parent class

        /// <summary>
        /// Set in OnLoad: "Add Model" by ResetModelDetail, then "Edit Model" when an index is
        /// given.
        /// </summary>
        public override String Title
        {
            get { return _title; }
        }
        #endregion
    }
}
