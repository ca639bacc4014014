/*
 * Shows and edits the custom property values of one article in a grid, limited to the properties
 * listed for its article type. DisplayArticleTypeCustomProperties loads the article's stored
 * values and the type's property definitions and binds the definitions to the grid, during which
 * gvCustomProperty_RowDataBound fills each row: ids, name, nullable flag and data type go into
 * labels and the stored value into a text box. IsValid reads those labels back to check each
 * entered value against its data type, and GetArticleCustomPropertyCollection turns the rows into
 * entities for the caller to save. ArticleId and ArticleTypeId must be set before binding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArticleCustomPropertyEditor : System.Web.UI.UserControl
    {
        #region View State Keys

        private const string ArticleIdKey = "ArticleId";
        private const string ArticleTypeIdKey = "ArticleTypeId";
        private const string IsExternalArticleKey = "IsExternalArticle";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the article id.
        /// </summary>
        /// <value>
        /// The article id.
        /// </value>
        public int ArticleId
        {
            get
            {
                // Kept in view state so the id survives postbacks; a missing or empty entry reads
                // as 0.
                if (ViewState[ArticleIdKey] != null && !string.IsNullOrEmpty(ViewState[ArticleIdKey].ToString()))
                {
                    return Convert.ToInt32(ViewState[ArticleIdKey].ToString(), CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                ViewState[ArticleIdKey] = value;
            }
        }

        /// <summary>
        /// Gets or sets the article type id.
        /// </summary>
        /// <value>
        /// The article type id.
        /// </value>
        public int ArticleTypeId
        {
            get
            {
                if (ViewState[ArticleTypeIdKey] != null && !string.IsNullOrEmpty(ViewState[ArticleTypeIdKey].ToString()))
                {
                    return Convert.ToInt32(ViewState[ArticleTypeIdKey].ToString(), CultureInfo.InvariantCulture);
                }
                return 0;
            }
            set
            {
                ViewState[ArticleTypeIdKey] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is external article.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is external article; otherwise, <c>false</c>.
        /// </value>
        public bool IsExternalArticle
        {
            get
            {
                // A missing or empty entry reads as false; a stored bool is turned back from its
                // "True" or "False" text.
                if (ViewState[IsExternalArticleKey] != null && !string.IsNullOrEmpty(ViewState[IsExternalArticleKey].ToString()))
                {
                    return Convert.ToBoolean(ViewState[IsExternalArticleKey].ToString(), CultureInfo.InvariantCulture);
                }
                return false;
            }
            set
            {
                ViewState[IsExternalArticleKey] = value;
                // Setting the flag rebinds the grid at once, so ArticleId, ArticleTypeId,
                // ExcludeRatings and DisplayTitle must already hold their values when this is
                // assigned.
                this.DisplayArticleTypeCustomProperties();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is to display title.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is to display title; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayTitle
        {
            // Not kept in view state, so it must be set again on each request before the grid is
            // bound.
            get;
            set;
        }     
   
        /// <summary>
        /// Gets or sets a value indicating whether the ratings controls should be excluded.
        /// </summary>
        /// <value>
        /// <c>true</c> if ratings controls should be excluded; otherwise, <c>false</c>.
        /// </value>
        public bool ExcludeRatings
        {
            // Not kept in view state either; it only affects a binding done in the same request.
            get;
            set;
        }
        #endregion Public Properties

        #region Protected and Private Member Variables

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        /// <summary>
        /// Filled by DisplayArticleTypeCustomProperties and read by GetCustomPropertyValue while
        /// rows bind; it is not kept across requests.
        /// </summary>
        private ArticleCustomPropertyCollection _articleCustomProperties;

        protected Label lblCustomProp;
        protected GridView gvCustomProperty;

        #endregion

        #region Public Methods

        /// <summary>
        /// Displays the article type custom properties.
        /// </summary>
        public void DisplayArticleTypeCustomProperties()
        {
            // Loaded before binding because gvCustomProperty_RowDataBound, raised by DataBind
            // below, looks up each row's stored value in this collection.
            _articleCustomProperties = _articleService.GetArticleCustomProperties(this.ArticleId);
            ArticleTypeParameter customPropertyParameter = _articleService.GetArticleTypeParameter(ArticleTypeId,
                ParameterType.CustomPropList);
            CustomPropertyCollection customProperties = new CustomPropertyCollection();

            if (customPropertyParameter != null)
            {
                // The parameter's Value holds the listed property ids, which the helper parses;
                // the service then fetches those property definitions.
                List<int> customPropertyIds = CustomPropertySettingsHelper.GetCustomPropertyIds(customPropertyParameter.Value);
                customProperties = _articleService.GetCustomProperties(customPropertyIds);

                // Drops properties whose data type string equals the Rating enum name, so such
                // properties get no grid row.
                if (ExcludeRatings)
                {
                    CustomPropertyCollection propertyCollection = new CustomPropertyCollection();
                    propertyCollection.AddRange(
                        customProperties.Where(x => x.PropertyDataType != CustomPropertyDataType.Rating.ToString()));
                    customProperties = propertyCollection;
                }

                // The title shows only when DisplayTitle is set, the type lists ids and at least
                // one property remains after filtering; e.g. a type whose only listed property is
                // a rating, with ExcludeRatings set, hides it.
                if (DisplayTitle && !string.IsNullOrEmpty(customPropertyParameter.Value) && customProperties.Count > 0)
                {
                    lblCustomProp.Visible = true;
                }
                else
                {
                    lblCustomProp.Visible = false;
                }

                gvCustomProperty.DataSource = customProperties;
                // Binding raises gvCustomProperty_RowDataBound once per property.
                gvCustomProperty.DataBind();
            }
            else
            {
                // A type without a custom property list binds an empty collection, which clears
                // rows left from an earlier binding.
                gvCustomProperty.DataSource = new CustomPropertyCollection();
                gvCustomProperty.DataBind();
                lblCustomProp.Visible = false;
            }
        }

        /// <summary>
        /// Occurs when a row is data bound in the list view.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event args.</param>
        protected void gvCustomProperty_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows carry no property and are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CustomProperty customProperty = e.Row.DataItem as CustomProperty;
                if (customProperty != null)
                {
                    Label lblCustomPropertyId = e.Row.FindControl("lblCustomPropertyId") as Label;
                    // Ids, name, nullable flag and data type are written into row labels because
                    // IsValid and GetArticleCustomPropertyCollection read them back from the rows
                    // on a later postback, not from the data source.
                    lblCustomPropertyId.Text = customProperty.Id.ToString(CultureInfo.InvariantCulture);

                    Label lblPropertyName = e.Row.FindControl("lblPropertyName") as Label;
                    lblPropertyName.Text = customProperty.PropertyName;

                    Label lblIsNullable = e.Row.FindControl("lblIsNullable") as Label;
                    // Written as "True" or "False", the form Convert.ToBoolean parses back in
                    // IsValid.
                    lblIsNullable.Text = customProperty.IsNullable.ToString();

                    Label lblArticleCustomPropertyId = e.Row.FindControl("lblArticleCustomPropertyId") as Label;
                    TextBox propertyValue = e.Row.FindControl("txtPropertyValue") as TextBox;
                    // Null means the article has no value stored for this property yet.
                    ArticleCustomProperty propertyValueFromBackend = this.GetCustomPropertyValue(customProperty.Id);
                    if (propertyValueFromBackend != null)
                    {
                        propertyValue.Text = propertyValueFromBackend.CustomPropertyValue;
                        lblArticleCustomPropertyId.Text = propertyValueFromBackend.Id.ToString(CultureInfo.InvariantCulture);

                        // A stored rating value is shown read-only; a rating property with no
                        // stored value stays editable.
                        if (customProperty.PropertyDataType == CustomPropertyDataType.Rating.ToString())
                        {
                            propertyValue.Enabled = false;
                        }
                    }
                    else
                    {
                        // 0 marks a row with no stored record; GetArticleCustomPropertyCollection
                        // copies it into the entity's Id.
                        lblArticleCustomPropertyId.Text = "0";
                    }

                    Label lblValidatorDataType = e.Row.FindControl("lblValidatorDataType") as Label;
                    // IsValid resolves this string with Type.GetType, so a value such as
                    // "System.Int32" gets TryParse validation.
                    lblValidatorDataType.Text = customProperty.PropertyDataType;

                    // typeof(DateTime).ToString() gives "System.DateTime"; such rows get the
                    // date_picker CSS class.
                    if (customProperty.PropertyDataType == typeof(DateTime).ToString())
                    {
                        propertyValue.CssClass = "date_picker";
                    }
                }
            }
        }

        /// <summary>
        /// Gets the custom property value.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <returns>Article Custom Property.</returns>
        private ArticleCustomProperty GetCustomPropertyValue(int propertyId)
        {
            // SingleOrDefault returns null when no value matches and throws
            // InvalidOperationException when more than one does, so at most one stored value per
            // property is expected.
            ArticleCustomProperty customProperty =
                _articleCustomProperties.SingleOrDefault(property => property.CustomPropertyId == propertyId);

            return customProperty;
        }

        /// <summary>
        /// Gets the article custom property collection.
        /// </summary>
        /// <returns>Article custom property collection.</returns>
        public ArticleCustomPropertyCollection GetArticleCustomPropertyCollection()
        {
            ArticleCustomPropertyCollection articleProperties = new ArticleCustomPropertyCollection();

            // Reads the rows as they stand after postback: the text is the user's edit and the ids
            // come from the labels written during binding.
            foreach (GridViewRow gr in gvCustomProperty.Rows)
            {
                if (gr.RowType == DataControlRowType.DataRow)
                {
                    TextBox propertyValue = gr.FindControl("txtPropertyValue") as TextBox;
                    Label lblArticleCustomPropertyId = gr.FindControl("lblArticleCustomPropertyId") as Label;
                    Label lblCustomPropertyId = gr.FindControl("lblCustomPropertyId") as Label;

                    ArticleCustomProperty articleProperty = new ArticleCustomProperty();
                    articleProperty.CustomPropertyId = Convert.ToInt32(lblCustomPropertyId.Text, CultureInfo.InvariantCulture);
                    // Entered text is trimmed; an empty box still yields an entity with an empty
                    // value, so each data row gives one entity.
                    articleProperty.CustomPropertyValue = propertyValue.Text.Trim();
                    // An Id of 0 comes from a row that had no stored value.
                    articleProperty.Id = Convert.ToInt32(lblArticleCustomPropertyId.Text, CultureInfo.InvariantCulture);
                    articleProperties.Add(articleProperty);
                }
            }

            return articleProperties;
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <param name="notifyUser">if set to <c>true</c> [notify user].</param>
        /// <returns>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid(bool notifyUser = true)
        {
            // With notifyUser set, each failing row adds its own message; typed rows keep looping
            // after a failure, while the unresolved-type branch stops at its first failure.
            bool isValid = true;

            foreach (GridViewRow gr in gvCustomProperty.Rows)
            {
                if (gr.RowType == DataControlRowType.DataRow)
                {
                    TextBox propertyValue = gr.FindControl("txtPropertyValue") as TextBox;
                    Label lblValidatorDataType = gr.FindControl("lblValidatorDataType") as Label;
                    Label lblPropertyName = gr.FindControl("lblPropertyName") as Label;
                    Label lblIsNullable = gr.FindControl("lblIsNullable") as Label;

                    // Names that Type.GetType cannot resolve return null and go to
                    // ValidateNoneGenaricTypes.
                    Type conversionType = Type.GetType(lblValidatorDataType.Text);

                    if (conversionType != null)
                    {
                        try
                        {
                            // Builds the default value passed as the out argument; a type with no
                            // parameterless constructor, such as System.String, makes this throw
                            // MissingMethodException, handled below.
                            ValueType genricObject =
                                        (ValueType)Activator.CreateInstance(conversionType);

                            Type[] parameter = new Type[2];
                            parameter[0] = typeof(string);
                            parameter[1] = conversionType.MakeByRefType();

                            // Looks up the static TryParse(string, out T) overload; a type without
                            // it gets no further check.
                            MethodInfo methodInfoMethod = conversionType.GetMethod("TryParse", parameter);
                            if (methodInfoMethod != null)
                            {
                                // Parses unless the property is nullable and the box is blank;
                                // e.g. an empty nullable int passes, while an empty non-nullable
                                // int fails TryParse and is reported as invalid data.
                                if (!Convert.ToBoolean(lblIsNullable.Text, CultureInfo.InvariantCulture) ||
                                    !string.IsNullOrEmpty(propertyValue.Text.Trim()))
                                {
                                    object[] parametersArray = new object[] { propertyValue.Text, genricObject };
                                    // Invoke returns TryParse's boolean result; the parsed value
                                    // written back into parametersArray is not used.
                                    bool isValidValue = (bool)methodInfoMethod.Invoke(null, parametersArray);
                                    if (!isValidValue)
                                    {
                                        if (notifyUser)
                                        {
                                            string message = "Invalid data entered in '" + lblPropertyName.Text + "' field.";
                                            EvlaRix.Helpers.NotifyHelper.SetMessage(message, "error");
                                        }
                                        isValid = false;
                                    }
                                }
                            }
                        }
                        catch (MissingMethodException)
                        {
                            // Rows handled here get only the required-value check: a non-nullable
                            // property with an empty or blank box fails.
                            if (!Convert.ToBoolean(lblIsNullable.Text, CultureInfo.InvariantCulture) &&
                                string.IsNullOrEmpty(propertyValue.Text.Trim()))
                            {
                                if (notifyUser)
                                {
                                    string message = "'" + lblPropertyName.Text + "' field cannot be empty.";
                                    EvlaRix.Helpers.NotifyHelper.SetMessage(message, "error");
                                }
                                isValid = false;
                            }
                        }
                    }
                    else
                    {
                        // Only ratings-control properties are checked there; any other unresolved
                        // type passes.
                        if (!ValidateNoneGenaricTypes(propertyValue.Text,
                        lblValidatorDataType.Text, lblPropertyName.Text, Convert.ToBoolean(lblIsNullable.Text, CultureInfo.InvariantCulture), notifyUser))
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Validates the none genaric types.
        /// </summary>
        /// <param name="propertyValue">Property value.</param>
        /// <param name="validatorDataType">Type of the validator data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isNullable">IIf set to <c>true</c> [is nullable].</param>
        /// <param name="notifyUser">if set to <c>true</c> [notify user].</param>
        /// <returns>Returns true if validation succeedes.</returns>
        private bool ValidateNoneGenaricTypes(string propertyValue, string validatorDataType, string propertyName,
            bool isNullable, bool notifyUser)
        {
            bool isValid = true;
            // Compares the row's data type string with the name EnumHelper gives for
            // RatingsControl; every other type returns true unchecked.
            if (validatorDataType == EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.RatingsControl))
            {
                isValid = this.RatingControlValidation(propertyValue, propertyName, isNullable, notifyUser);
            }
            return isValid;
        }

        /// <summary>
        /// Validates the rating control.
        /// </summary>
        /// <param name="propertyValue">Property value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isNullable">Determines whether the property allows null.</param>
        /// <param name="notifyUser">if set to <c>true</c> [notify user].</param>
        /// <returns>Returns true if the validation is success.</returns>
        private bool RatingControlValidation(string propertyValue, string propertyName, bool isNullable, bool notifyUser)
        {
            bool isValid = true;
            float tmpFloat = 0f;

            // Blank means empty or whitespace; a blank value fails only when the property is not
            // nullable, and a blank nullable value passes.
            if (string.IsNullOrWhiteSpace(propertyValue) && !isNullable)
            {
                if (notifyUser)
                {
                    var warningMessage = "'" + propertyName + "' field cannot be empty.";
                    EvlaRix.Helpers.NotifyHelper.SetMessage(warningMessage, "error");
                }
                isValid = false;
            }
            else if (!string.IsNullOrWhiteSpace(propertyValue)
                && float.TryParse(propertyValue, out tmpFloat))
            {
                // Only the upper bound is checked here: e.g. "4.5" passes and "5.5" fails with the
                // above-five message. Parsing uses the current culture's number format.
                if (tmpFloat > 5.0f)
                {
                    if (notifyUser)
                    {
                        var message = "'" + propertyName + "' field cannot be above five.";
                        EvlaRix.Helpers.NotifyHelper.SetMessage(message, "error");
                    }
                    isValid = false;
                }
            }
            else if (!string.IsNullOrWhiteSpace(propertyValue) && !float.TryParse(propertyValue, out tmpFloat))
            {
                // Reached for text that is not blank and does not parse as a float, e.g. "high".
                if (notifyUser)
                {
                    var warningMessage = "Invalid value in '" + propertyName +
                                            "'. Value must be between one and five.";
                    EvlaRix.Helpers.NotifyHelper.SetMessage(warningMessage, "error");
                }
                isValid = false;
            }
            return isValid;
        }

        #endregion Public Methods
    }
}
