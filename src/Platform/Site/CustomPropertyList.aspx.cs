/*
 * Admin page that lists the current site's custom properties in a grid and deletes them; adding
 * and editing happen in the AddEditCustomProperty popup. The add link passes cpid 0 and each row's
 * edit link passes that row's id, which matches the popup's add/edit rule. A delete first goes
 * through a check that refuses while any article type's classified custom-id list, or any article
 * list setting, still references the property, and posts an error message instead. The grid is
 * also rebound in OnPreRender, so it reflects whatever the request's events changed before it
 * renders.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Articles;
using EvlaRix.Helpers;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.Platform.Site
{
    public class CustomPropertyList : PageBase
    {
        #region Private Variable
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        #endregion

        #region Protected Controls
        protected HyperLink lnkAddCustomProperty;
        protected GridView gvCustomProperty;
        #endregion

        #region Protected Properties
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ProviewContent;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }
        #endregion

        #region Postback Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                   // cpid 0 opens the popup in add mode.
                   parameters.Add("cpid", "0");
                   lnkAddCustomProperty.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditCustomProperty, parameters);
                    LoadCustomProperties(); 
                
               
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = "Custom Property List";
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Rebinds on every request after postback events such as a delete, so the grid always
            // shows current data.
            LoadCustomProperties();
        }
        #endregion
        #region Manage Custom Property

        #region Private Methods
        private void LoadCustomProperties()
        {
            CustomPropertyCollection customProperties = _articleService.GetCustomProperties(AdminContext.Current.Site.Id);
            gvCustomProperty.DataSource = customProperties;
            gvCustomProperty.DataBind();
            
        }

        #endregion
        #region GridView Events
        protected void gvCustomProperty_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is a CustomProperty only for data rows; header and footer rows give null
            // and are skipped.
            CustomProperty customProperty = e.Row.DataItem as CustomProperty;
            if (customProperty != null)
            {
                Label lblCustomPropertyId = e.Row.FindControl("lblCustomPropertyId") as Label;
                Label lblCustomPropertyName = e.Row.FindControl("lblCustomPropertyName") as Label;
                Label lblDataType = e.Row.FindControl("lblDataType") as Label;
                CheckBox chkIsNullable = e.Row.FindControl("chkIsNullable") as CheckBox;
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                lblCustomPropertyId.Text = customProperty.Id.ToString(CultureInfo.InvariantCulture);
                lblCustomPropertyName.Text = customProperty.PropertyName;
                // Shows a display name for the stored type; a value matching none of the four
                // known types shows as blank.
                lblDataType.Text = GetFriendlyCustomPropertyDataTypeName((customProperty.PropertyDataType));
                chkIsNullable.Checked = customProperty.IsNullable;
                // Nullability is shown for reading only in the grid.
                chkIsNullable.Enabled = false;

                // The id travels in CommandArgument and is read back by
                // gvCustomProperty_RowCommand.
                lbtnDelete.CommandArgument = customProperty.Id.ToString(CultureInfo.InvariantCulture);
                // Only the edit link is null-checked; the other five controls are expected in
                // every data row.
                if (lnkEdit != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("cpid", customProperty.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditCustomProperty, parameters);
                }
            }
        }


        protected void gvCustomProperty_RowCommand(object sender, CommandEventArgs e)
        {
            // Only DeleteCommand is handled; any other command name does nothing here.
            if (e.CommandName == "DeleteCommand")
            {
     
                
                bool isValidated = true;
                int customPropertyId = Convert.ToInt32(e.CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
                // The check posts its own error message, so a refused delete needs nothing more
                // here.
                isValidated = ValidateForArticleTypeCustomProperties(customPropertyId);

                if (isValidated)
                {
                    // The name is read before deleting so it can appear in the confirmation
                    // message.
                    string customPropertyName = _articleService.GetCustomProperty(customPropertyId).PropertyName;
                    _articleService.DeleteCustomProperty(customPropertyId);

                    NotifyHelper.SetMessage("Custom property '" + customPropertyName + "' deleted.", "ok");
                    // Rebinds immediately; OnPreRender rebinds once more later in the same
                    // request.
                    LoadCustomProperties();
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true only if nothing references the property. It first scans every article type
        /// of the site: the type's ClassifiedCustomIdList parameter, when present, is parsed into
        /// ids, and each match adds that type's name. For example, types News and Blog that both
        /// list id 5 give 'Custom property is associated with an article type (News,Blog)'. A type
        /// that lists the id twice is named twice.
        /// </summary>
        private bool ValidateForArticleTypeCustomProperties(int customPropertyId)
        {
            bool IsValidated = true;

            ArticleTypeCollection articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            List<string> articleTypeNames = new List<string>();
            foreach (ArticleType articleType in articleTypes)
            {
                ArticleTypeParameter articleTypeParameter = _articleService.GetArticleTypeParameter(articleType.Id, (int)ParameterType.ClassifiedCustomIdList);
                if (articleTypeParameter != null)
                {
                    List<int> customPropertyIds = CustomPropertySettingsHelper.GetCustomPropertyIds(articleTypeParameter.Value);
                    foreach (int id in customPropertyIds)
                    {
                        if (id == customPropertyId)
                        {
                            articleTypeNames.Add(articleType.ArticleTypeName);
                            IsValidated = false;
                        }
                    }
                }
            }

            if (!IsValidated)
            {
                string errorMessage = "Custom property is associated with an article type (" + string.Join(",", articleTypeNames.ToArray()) + ")";
                NotifyHelper.SetMessage(errorMessage, "error");
            }

            //Validate Article List Stettings
            if (IsValidated)
            {
                // Reached only when no article type matched, so one call posts at most one error
                // message.
                bool isAssociated = ArticleListSettingsHelper.IsCustomPropertyAssociated(customPropertyId, AdminContext.Current.Site.Id);
                if (isAssociated)
                {
                    string errorMessage = "Custom Property is associated with Article List Settings. Please remove them before deleting.";
                    NotifyHelper.SetMessage(errorMessage, "error");
                    IsValidated = false;
                }
            }

            return IsValidated;
        }

        /// <summary>
        /// Maps a stored data-type string to a display name by comparing it with the four
        /// EnumHelper values. The text type shows as 'String' here, though the popup lists it as
        /// 'Text'. Unknown values give an empty string.
        /// </summary>
        private string GetFriendlyCustomPropertyDataTypeName(string propertyDataType)
        {
            string dataType = string.Empty;
            if (propertyDataType == EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.TextType))
            { dataType = "String"; }
            else if (propertyDataType == EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.NumberType))
            { dataType = "Number"; }
            else if (propertyDataType == EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.DateType))
            { dataType = "Date"; }
            else if (propertyDataType == EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.RatingType))
            { dataType = "Rating"; }
            return dataType;
        }
        #endregion 
    }
}
