/*
 * A user control that shows and edits a product's parameters, using the ProductParameterList held
 * by ProductTabInformationModel as state shared between loading and saving. On init, each
 * parameter in that list is routed by its type to a display selector or a date text box. On save,
 * through Save or the save event, the controls' values are written back into the same list.
 * Selector-backed types replace any existing entry with a new one that keeps the selector's
 * remembered id. Date types update the existing entry in place, or add an entry if none exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;

using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Product 
{
    public partial class ProductParameterDetail : ControlBase
    {
        #region Models
            #region Protected Properties

            /// <summary>
            /// Gets the Product Parameter collection.
            /// </summary>
            /// <value>The product parameter collection.</value>
            private ProductParameterCollection ProductParameterList { get { return ProductTabInformationModel.ProductParameterList; } }
            #endregion

        #endregion
        #region Event Handlers

        #region overrided methods

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
                // Runs on every request, postbacks included, and fills the controls during Init,
                // before posted-back values are applied to them.
                DisplayProductParameters(ProductParameterList);
        }

        #endregion

        #region EventHandler
            /// <summary>
            /// Null entries and types without a case are skipped. If two entries share a type, the
            /// later one wins because each call overwrites the same control.
            /// </summary>
            private void DisplayProductParameters(ProductParameterCollection parameterCollection)
            {
                foreach (ProductParameter parameter in parameterCollection)
                {
                    if (parameter != null)
                    {
                        switch (parameter.ParameterType)
                        {
                            case ParameterType.ImageTag:

                                SetProductParameter(parameter, medsImage);
                                break;

                            case ParameterType.Price:

                                SetProductParameter(parameter, medsPrice);
                                break;

                            case ParameterType.ProductActionDisabled:

                                SetProductParameter(parameter, medsDisableActionProduct);
                                break;

                            case ParameterType.RequestInformationNotAvailable:

                                SetProductParameter(parameter, medsRequestInformationLink);
                                break;
                            case ParameterType.PermanantlyDisabled:
                                SetProductParameter(parameter, medsPermanantlyDisabledProduct);
                                break;
                            case ParameterType.StartDate:
                                SetProductParameter(parameter, startDate);
                                break;
                            case ParameterType.EndDate:
                                SetProductParameter(parameter, endDate);
                                break;
                            case ParameterType.DisabledDate:
                                SetProductParameter(parameter, disabledDate);
                                break;

                        }
                    }
                }
            }

            /// <summary>
            /// Enum.Parse accepts a DisplayStatus name or a numeric string, so "2" yields the
            /// status whose underlying value is 2. A null, empty or unrecognized value throws and
            /// stops the load. The Id is stored so a later save can carry it back onto the
            /// replacement entry.
            /// </summary>
            private void SetProductParameter(ProductParameter productParameter, MatrixElementDisplaySelector selector)
            {
                selector.CurrentStatus =
                (DisplayStatus)Enum.Parse(typeof(DisplayStatus), productParameter.ParameterValue);
                selector.ParameterId = productParameter.Id;
            }
            /// <summary>
            /// Does nothing if either argument is null. The value is copied as-is, with no date
            /// parsing.
            /// </summary>
            private void SetProductParameter(ProductParameter productParameter, TextBox textbox)
            {
                if (productParameter!=null && textbox!=null)
                textbox.Text = productParameter.ParameterValue;
            }
        #endregion

        #endregion
        #region Public Methods
        #region Event Handler

        /// <summary>
        /// Wired as an event handler, and does the same work as Save.
        /// </summary>
        public void ProductDetail_SaveDetailsEvent(object sender, EventArgs e)
        {
            SaveProductDetails();
        }

        /// <summary>
        /// Only changes the in-memory ProductParameterList. The five selector types are written
        /// first, then the three dates.
        /// </summary>
        public void SaveProductDetails() 
        {
            AddProductParametersToCollection(medsImage,ParameterType.ImageTag);
            AddProductParametersToCollection(medsPrice, ParameterType.Price);
            AddProductParametersToCollection(medsDisableActionProduct, ParameterType.ProductActionDisabled);
            AddProductParametersToCollection(medsPermanantlyDisabledProduct, ParameterType.PermanantlyDisabled);
            AddProductParametersToCollection(medsRequestInformationLink, ParameterType.RequestInformationNotAvailable);
            // A blank box still produces an entry, holding an empty string.
            AddProductParametersToCollection(startDate.Text.Trim(), ParameterType.StartDate);
            AddProductParametersToCollection(endDate.Text.Trim(), ParameterType.EndDate);
            AddProductParametersToCollection(disabledDate.Text.Trim(), ParameterType.DisabledDate);
        }

       /// <summary> 
        /// Saves this instance.
        /// </summary>
        public override void Save()
        {
            SaveProductDetails();
        }
        #endregion
        #region private Methods

        /// <summary>
        /// Always creates a fresh ProductParameter instead of editing the existing one. The Id
        /// stays at its default unless the selector remembered one from loading.
        /// </summary>
        private void AddProductParametersToCollection(MatrixElementDisplaySelector selector, ParameterType type)
            {
                var parameter = new ProductParameter {ParameterType = type};

                if (selector.ParameterId != 0)
                {
                    parameter.Id = selector.ParameterId;
                }

                // Stored as the invariant numeric string, so an id of 3 becomes "3", which
                // SetProductParameter can parse back through Enum.Parse.
                parameter.ParameterValue = selector.SelectedStatusId.ToString(CultureInfo.InvariantCulture);
                //check existence of element with same parametertype - replace it.
                ProductParameterList.Remove(ProductParameterList.FirstOrDefault(a => a.ParameterType == type));

                ProductParameterList.Add(parameter);
            }
        /// <summary>
        /// Unlike the selector overload, this one edits the matching entry in place, so its Id and
        /// other fields are kept. A new entry is added only when none of this type exists.
        /// </summary>
        private void AddProductParametersToCollection(string value, ParameterType type)
            {
                ProductParameter parameter =
                    ProductParameterList.FirstOrDefault(p => p.ParameterType == type);
                if (parameter == null)
                {
                    parameter = new ProductParameter {ParameterType = type};

                    ProductParameterList.Add(parameter);
                }
                parameter.ParameterValue = value;
            }

        #endregion

        #endregion      
    }
}
