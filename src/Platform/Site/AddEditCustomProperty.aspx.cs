/*
 * Dialog for creating or editing one custom property of the current site. On the first request it
 * fills the data-type list. When the cpid query value is non-zero, it loads that property into the
 * form and disables the data type and nullability controls, leaving only the name editable. OnSave
 * builds a new CustomProperty from the form and the cpid value, so an id of 0 means a new record.
 * It then reports the service's boolean result through OnDialogEvent.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Summary description for AddEditCustomProperty
    /// </summary>
    public class AddEditCustomProperty : DialogBase
    {
        #region Private Variable
        /// <summary>
        /// One service instance per page object, used both to load the property being edited and to
        /// save it.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        #endregion

        #region Protected Controls
        protected TextBox txtPropertyName;
        protected RequiredFieldValidator rfvPropertyName;
        protected RegularExpressionValidator revPropertyName;
        protected DropDownList ddlDataType;
        protected CheckBox chkIsNullable;
        protected Label lblMessage;
        #endregion

        #region Postback Events
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Items are added only on the first request; postbacks rely on the list's view
                // state, so adding them on every load would duplicate them.
                PopulateCustomPropertyDataTypes();

                int customPropertyId = 0;
                // A missing or empty cpid leaves the id at 0, which is add mode; a non-numeric
                // value makes int.Parse throw.
                if (!string.IsNullOrEmpty(Request["cpid"]))
                    customPropertyId = int.Parse(Request["cpid"], System.Globalization.CultureInfo.InvariantCulture);

                if (customPropertyId != 0)
                {
                    CustomProperty customProperty = _articleService.GetCustomProperty(customPropertyId);

                    txtPropertyName.Text = customProperty.PropertyName;
                    // Setting Text selects the list item whose value matches the stored data-type
                    // string, so the list must already be filled.
                    ddlDataType.Text = customProperty.PropertyDataType;
                    ddlDataType.Enabled = false;
                    chkIsNullable.Checked = customProperty.IsNullable;
                    chkIsNullable.Enabled = false;  
                }
            }
        }
        #endregion

        #region Private Methods
        private void PopulateCustomPropertyDataTypes()
        {
            ddlDataType.Items.Add(new ListItem("Text", EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.TextType)));
            ddlDataType.Items.Add(new ListItem("Number", EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.NumberType)));
            ddlDataType.Items.Add(new ListItem("Date", EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.DateType)));
            ddlDataType.Items.Add(new ListItem("Rating", EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.RatingType)));
        }

        #region Dialog events
        public override string Title
        {
            get { return "Add/Edit Custom Property"; }
        }

        public override void OnSave()
        {
            base.OnSave();
            int customPropertyId = 0;
            // cpid is read again because nothing from Page_Load is kept between requests; 0 means
            // a new property, any other value is the id being saved over.
            if (!string.IsNullOrEmpty(Request["cpid"]))
                customPropertyId = int.Parse(Request["cpid"], System.Globalization.CultureInfo.InvariantCulture);

            CustomProperty customProperty = new CustomProperty();
            customProperty.Id = customPropertyId;
            // The name is trimmed, so ' Size ' and 'Size' are saved alike.
            customProperty.PropertyName = txtPropertyName.Text.Trim();
            customProperty.PropertyDataType = ddlDataType.Text;
            customProperty.IsNullable = chkIsNullable.Checked;
            customProperty.Enabled = true;
            customProperty.SiteId = AdminContext.Current.Site.Id;

            // A false result is reported as a name clash: the dialog is not closed and shows the
            // 'already exists' message so the user can change the name.
            if (_articleService.SaveCustomProperty(customProperty))
            {
                OnDialogEvent(sender: this,
                       result: DialogEventResult.OK,
                       message: "Custom property '" + customProperty.PropertyName + "' saved.",
                        closeDialog: true);
            }
            else
            {
                OnDialogEvent(sender: this,
                      result: DialogEventResult.Cancel,
                      message: "Custom property '" + customProperty.PropertyName + "' already exists.");
            }
        }
        #endregion
        #endregion
    }
}
