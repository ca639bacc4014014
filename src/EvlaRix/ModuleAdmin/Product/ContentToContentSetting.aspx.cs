using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.XPath;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;

using EvlaRix.Helpers;
using EvlaRix.ModuleAdmin.Content;

namespace EvlaRix.ModuleAdmin.Product
{
    /// <summary>
    /// Provides UI for add/edit content-to-content settings.
    /// </summary>
    public partial class ContentToContentSetting : DialogBase
    {
        #region Private Constants

        /// <summary>
        /// Value of drop down list control when nothing selected
        /// </summary>
        private const string DefaultValue = "None";

        /// <summary>
        /// dependency - equal
        /// </summary>
        private const string EqualDependency = "equal";

        /// <summary>
        /// dependency - not equal
        /// </summary>
        private const string NotEqualDependency = "notequal";

        /// <summary>
        /// required validator name string
        /// </summary>
        private const string RequiredValidatorString = "Required";

        /// <summary>
        /// Label control name prefix.
        /// </summary>
        private const string ErrorControlPrefix = "lblError";

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the content to content settings.
        /// </summary>
        private ContentToContentSettingCollection ContentToContentSettings
        {
            get
            {
                return ProductTabInformationModel.ProductTabInformation.ContentToContentSettings[this.ContentToContentId];
            }
        }

        /// <summary>
        /// Gets the content to content list.
        /// </summary>
        private ContentToContentCollection ContentToContentList
        {
            get
            {
                return ProductTabInformationModel.ProductTabInformation.ContentToContentList;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the content to content id from the query string.
        /// </summary>
        public int ContentToContentId
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Request.QueryString["ccid"]))
                {
                    return Convert.ToInt32(this.Request.QueryString["ccid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the type of the content from the query string.
        /// </summary>
        private ContentType ContentType
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Request.QueryString["ctid"]))
                {
                    return (ContentType)Convert.ToInt32(this.Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return (ContentType)0;
                }
            }
        }

        /// <summary>
        /// Gets the type of the associated content from the query string.
        /// </summary>
        private ContentType AssociatedContentType
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Request.QueryString["actid"]))
                {
                    return (ContentType)Convert.ToInt32(this.Request.QueryString["actid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return (ContentType)0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Page on loaded event
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.CreateSettingPage();
        }

        /// <summary>
        /// Create setting value control dynamically and add it into the UI.
        /// </summary>
        private void CreateSettingPage()
        {
            // Load settings from xml config file.
            XmlNodeList settingNodes = ContentToContentSettingHelper.GetSettingNodeList(this.ContentType.ToString(), this.AssociatedContentType.ToString());

            // Add table tag - no runat=server tag
            this.phSetting.Controls.Add(new LiteralControl("<table>"));
            VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting contentToContentSetting = null;

            foreach (XmlNode settingNode in settingNodes)
            {
                string name = settingNode.SelectSingleNode("Name").InnerText;
                string displayName = settingNode.SelectSingleNode("DisplayName").InnerText;

                string controlType = settingNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();
                XmlNodeList valueNodes = settingNode.SelectNodes("Values/Value");

                // Check if there are data records in database table for content to content.
                if (this.ContentToContentSettings.Count > 0)
                {
                    // Get the corresponding content settings by name
                    contentToContentSetting = this.ContentToContentSettings.FirstOrDefault(s => s.SettingName == name);
                }

                // Add a row <tr> and two cells <td> in each of them.
                this.phSetting.Controls.Add(new LiteralControl("<tr>"));
                this.phSetting.Controls.Add(new LiteralControl("<td>"));

                this.RenderSettingLabelControl(name, displayName);

                this.RenderHiddenFieldWithId(contentToContentSetting, name);

                this.phSetting.Controls.Add(new LiteralControl("</td>"));
                this.phSetting.Controls.Add(new LiteralControl("<td>"));

                this.RenderSettingValueControl(valueNodes, contentToContentSetting, name, controlType, settingNode);

                this.phSetting.Controls.Add(new LiteralControl("</td>"));
                this.phSetting.Controls.Add(new LiteralControl("</tr>"));
            }

            this.phSetting.Controls.Add(new LiteralControl("</table>"));
        }

        /// <summary>
        /// Renders hidden field control with setting name and Id.
        /// </summary>
        /// <param name="setting">setting object</param>
        /// <param name="name">setting name</param>
        private void RenderHiddenFieldWithId(VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting setting, string name)
        {
            if (setting != null)
            {
                HiddenField hdnControl = new HiddenField();
                hdnControl.ID = "hdn" + name;
                hdnControl.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                this.phSetting.Controls.Add(hdnControl);
            }
        }

        /// <summary>
        /// Renders Label control with setting's name and display name.
        /// </summary>
        /// <param name="name">setting's name</param>
        /// <param name="displayName">setting's display name</param>
        private void RenderSettingLabelControl(string name, string displayName)
        {
            Literal lblControl = new Literal();
            lblControl.ID = "ltl" + name;
            lblControl.Text = displayName;
            this.phSetting.Controls.Add(lblControl);
        }

        /// <summary>
        /// Renders the setting value control.
        /// </summary>
        /// <param name="valueNodes">list of setting's value</param>
        /// <param name="setting">setting object</param>
        /// <param name="name">setting's name</param>
        /// <param name="controlType">control type</param>
        /// <param name="settingNode">setting node</param>
        private void RenderSettingValueControl(XmlNodeList valueNodes, VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting setting, string name, string controlType, XmlNode settingNode)
        {
            switch (controlType)
            {
                case "dropdownlist":
                    DropDownList ddlControl = new DropDownList();
                    ddlControl.ID = "ddl" + name;

                    this.BindDataToTheDropDownList(ddlControl, settingNode);

                    foreach (XmlNode valueNode in valueNodes)
                    {
                        // Insert each configured value at the top of the list.
                        ddlControl.Items.Insert(0, new ListItem(valueNode.InnerText));
                    }

                    if (setting != null)
                    {
                        ddlControl.SelectedValue = setting.SettingValue;
                    }

                    this.phSetting.Controls.Add(ddlControl);
                    break;
                case "checkbox":
                    CheckBox checkBoxControl = new CheckBox();
                    checkBoxControl.ID = "chk" + name;

                    bool isChecked = setting != null ? setting.SettingValue.ToLowerInvariant() == "true" : false;
                    if (isChecked)
                    {
                        checkBoxControl.Checked = true;
                    }

                    this.phSetting.Controls.Add(checkBoxControl);

                    break;

                case "textarea":
                    TextBox textAreaControl = new TextBox();
                    textAreaControl.TextMode = TextBoxMode.MultiLine;
                    textAreaControl.Width = 350;
                    textAreaControl.Height = 100;
                    textAreaControl.ID = "txt" + name;

                    if (setting != null)
                    {
                        textAreaControl.Text = setting.SettingValue;
                    }

                    this.phSetting.Controls.Add(textAreaControl);

                    break;

                // Default is textbox.
                default:
                    TextBox textControl = new TextBox();
                    textControl.ID = "txt" + name;

                    if (setting != null)
                    {
                        textControl.Text = setting.SettingValue;
                    }

                    this.phSetting.Controls.Add(textControl);

                    break;
            }

        }

        /// <summary>
        /// Save settings to database.
        /// </summary>
        /// <returns>True - save is successful, False - save failed.</returns>
        private bool SaveSettings()
        {
            bool result = false;

            // Load settings from xml config file.
            XmlNodeList settingNodes = ContentToContentSettingHelper.GetSettingNodeList(this.ContentType.ToString(), this.AssociatedContentType.ToString());

            foreach (XmlNode settingNode in settingNodes)
            {
                string beforeSaveMethod = string.Empty;
                string afterSaveMethod = string.Empty;

                if (settingNode.SelectSingleNode("BeforeSave") != null)
                {
                    beforeSaveMethod = settingNode.SelectSingleNode("BeforeSave").InnerText;
                }

                if (settingNode.SelectSingleNode("AfterSave") != null)
                {
                    afterSaveMethod = settingNode.SelectSingleNode("AfterSave").InnerText;
                }

                string name = settingNode.SelectSingleNode("Name").InnerText;
                string controlType = settingNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();

                VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting setting = this.GetContentToContentSetting(name, controlType);

                this.ClearErrorLabel(name);

                // Execute OnSave method before actual save action.
                this.ExecuteOnSave(beforeSaveMethod, setting);

                // Check if it is save or add setting.
                bool isSettingExisted = false;

                foreach(VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting savedSetting in ContentToContentSettings)
                {
                    if (savedSetting.SettingName == setting.SettingName)
                    {
                        savedSetting.SettingValue = setting.SettingValue;
                        isSettingExisted = true;
                        break;
                    }
                }

                // Setting is not existed in database, need to add it.
                if (!isSettingExisted)
                {
                    this.ContentToContentSettings.Add(setting);
                }

                // Execute OnSave method after actual save action.
                this.ExecuteOnSave(afterSaveMethod, setting);

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Builds the content to content setting from the setting controls.
        /// </summary>
        /// <param name="name">Setting's name</param>
        /// <param name="controlType">Control type</param>
        /// <returns>The content to content setting.</returns>
        private VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting GetContentToContentSetting(string name, string controlType)
        {
            VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting setting = new VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting();
            setting.ContentToContentId = this.ContentToContentId;
            setting.Enabled = true;
            setting.SettingName = name;

            HiddenField hiddenField = (HiddenField)phSetting.FindControl("hdn" + name);
            if (hiddenField != null)
            {
                setting.Id = Convert.ToInt32(hiddenField.Value, CultureInfo.InvariantCulture);
            }

            switch (controlType)
            {
                case "dropdownlist":
                    DropDownList ddlControl = (DropDownList)this.FindControl("ddl" + name);

                    if (ddlControl != null)
                    {
                        setting.SettingValue = ddlControl.SelectedValue;
                   }

                    break;
                case "checkbox":
                    CheckBox chkControl = (CheckBox)this.FindControl("chk" + name);

                    if (chkControl != null)
                    {
                        setting.SettingValue = chkControl.Checked.ToString();
                    }

                    break;

                case "textarea":
                    TextBox txtTextAreaControl = (TextBox)this.FindControl("txt" + name);

                    if (txtTextAreaControl != null)
                    {
                        setting.SettingValue = txtTextAreaControl.Text;
                    }

                    break;

                // Default is textbox.
                default:
                    TextBox txtControl = (TextBox)this.FindControl("txt" + name);

                    if (txtControl != null)
                    {
                        setting.SettingValue = txtControl.Text.Trim();
                    }

                    break;
            }

            return setting;
        }

        /// <summary>
        /// Validate setting should be saved based on the setting configuration.
        /// </summary>
        /// <returns>True - valid, False - Invalid</returns>
        private bool ValidateSettings()
        {
            bool result = true;

            // Load settings from xml config file.
            XmlNodeList settingNodes = ContentToContentSettingHelper.GetSettingNodeList(this.ContentType.ToString(), this.AssociatedContentType.ToString());

            foreach (XmlNode settingNode in settingNodes)
            {
                string validatorName = string.Empty;
                string cascadeName = string.Empty;
                string cascadeValue = string.Empty;
                string dependencyType = EqualDependency;

                string name = settingNode.SelectSingleNode("Name").InnerText;
                string displayName = settingNode.SelectSingleNode("DisplayName").InnerText;
                string controlType = settingNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();

                if (settingNode.SelectSingleNode("ValidatorName") != null)
                {
                    validatorName = settingNode.SelectSingleNode("ValidatorName").InnerText;
                }

                if (settingNode.SelectSingleNode("Dependency") != null)
                {
                    cascadeName = settingNode.SelectSingleNode("Dependency").InnerText;
                    cascadeValue = settingNode.SelectSingleNode("DependencyValue").InnerText;

                    if (settingNode.SelectSingleNode("DependencyType") != null)
                    {
                        dependencyType = settingNode.SelectSingleNode("DependencyType").InnerText.ToLowerInvariant();
                    }
                }

                VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting setting = this.GetContentToContentSetting(name, controlType);

                if (!string.IsNullOrEmpty(validatorName))
                {
                    if (!this.ValidateSetting(validatorName, setting.SettingValue, cascadeName, cascadeValue, dependencyType))
                    {
                        this.DisplayErrorMessage(displayName, validatorName);
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the xml node by dependent name.
        /// </summary>
        /// <param name="dependentName">Dependent name.</param>
        /// <returns>XmlNode</returns>
        private XmlNode GetDependent(string dependentName)
        {
            XmlNodeList settingNodes = ContentToContentSettingHelper.GetSettingNodeList(this.ContentType.ToString(), this.AssociatedContentType.ToString());

            foreach (XmlNode settingNode in settingNodes)
            {
                if (settingNode.SelectSingleNode("Name").InnerText == dependentName)
                {
                    return settingNode;
                }
            }

            return null;
        }

        #region Validation Method

        /// <summary>
        /// Validates the setting. A required setting is only enforced when its dependency, if any, is met.
        /// </summary>
        /// <param name="validatorName">Name of the validator.</param>
        /// <param name="settingValue">The setting value.</param>
        /// <param name="dependentName">Dependent control name.</param>
        /// <param name="dependentValue">Dependent control value.</param>
        /// <param name="dependencyType">Type of the validator.</param>
        /// <returns>True - valid, False - Invalid</returns>
        private bool ValidateSetting(string validatorName, string settingValue, string dependentName, string dependentValue, string dependencyType)
        {
            if (validatorName == RequiredValidatorString)
                if (string.IsNullOrEmpty(settingValue) || settingValue == DefaultValue)
                {
                    if (string.IsNullOrEmpty(dependentName) || this.IsDependencyExists(dependentName, dependentValue, dependencyType))
                        return false;
                }

            return true;
        }

        /// <summary>
        /// Determines whether [is dependency exists] [the specified dependent key].
        /// </summary>
        /// <param name="dependentName">Name of the dependent.</param>
        /// <param name="dependencyValue">The cascade value.</param>
        /// <param name="dependencyType">Type of the dependency.</param>
        /// <returns>True - there is dependent value, False - no dependent value.</returns>
        private bool IsDependencyExists(string dependentName, string dependencyValue, string dependencyType)
        {
            XmlNode dependentNode = this.GetDependent(dependentName);

            if (dependentNode != null)
            {
                string controlType = dependentNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();
                string name = dependentNode.SelectSingleNode("Name").InnerText;

                string settingValue = string.Empty;

                switch (controlType)
                {
                    case "dropdownlist":
                        DropDownList ddlControl = (DropDownList)this.FindControl("ddl" + name);
                        if (ddlControl != null)
                        {
                            settingValue = ddlControl.SelectedValue.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
                        }

                        break;
                    case "checkbox":
                        CheckBox chkControl = (CheckBox)this.FindControl("chk" + name);

                        if (chkControl != null)
                        {
                            settingValue = chkControl.Checked.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
                        }
                        
                        break;

                    case "textarea":
                        TextBox txtTextAreaControl = (TextBox)this.FindControl("txt" + name);

                        if (txtTextAreaControl != null)
                        {
                            settingValue = txtTextAreaControl.Text.ToLowerInvariant();
                        }

                        break;

                    // Default is textbox.
                    default:
                        TextBox txtControl = (TextBox)this.FindControl("txt" + name);

                        if (txtControl != null)
                        {
                            settingValue = txtControl.Text.Trim().ToLowerInvariant();
                        }

                        break;
                }

                if ((dependencyType == EqualDependency && settingValue == dependencyValue.ToLowerInvariant()) || 
                    (dependencyType == NotEqualDependency && settingValue != dependencyValue.ToLowerInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="settingDisplayName">Display name of the setting.</param>
        /// <param name="validatorName">Name of the validator.</param>
        private void DisplayErrorMessage(string settingDisplayName, string validatorName)
        {
            if (validatorName == RequiredValidatorString)
            {
                NotifyHelper.SetMessage("Please enter " + settingDisplayName, "error");
            }
        }

        /// <summary>
        /// Clears the error label.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        private void ClearErrorLabel(string settingName)
        {
            Label lblError = (Label)phSetting.FindControl(ErrorControlPrefix + settingName);

            if (lblError != null)
            {
                lblError.Text = string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// save button on click event
        /// </summary>
        public override void OnSave()
        {
            bool isValid = this.ValidateSettings();

            if (isValid)
            {
                bool result = this.SaveSettings();

                if (result)
                {
                    OnDialogEvent(this, DialogEventResult.SaveSuccess, "Content to content settings saved.", true);
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.SaveFailed, "Content to content settings save failed.");
                }
            }
        }

        /// <summary>
        /// The popup title for add/edit iframe.
        /// </summary>
        public override string Title
        {
            get 
            {
                return "Add/Edit content to content settings";
            }
        }
        
        /// <summary>
        /// Binds data to the drop down list.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="settingNode">Setting node.</param>
        private void BindDataToTheDropDownList(DropDownList control, XmlNode settingNode)
        {
            try
            {
                string dataBoundMethodName = string.Empty;

                if (settingNode.SelectSingleNode("DataBoundMethod") != null)
                {
                    dataBoundMethodName = settingNode.SelectSingleNode("DataBoundMethod").InnerText;
                }

                Type contentToContentSettingHelper = typeof(ContentToContentSettingUIData);
                MethodInfo methodInfo = contentToContentSettingHelper.GetMethod(dataBoundMethodName);

                if (methodInfo != null)
                {
                    ContentToContent contentToContent = this.ContentToContentList.FirstOrDefault(c => c.Id == this.ContentToContentId);
                    var data = (System.Collections.IEnumerable)methodInfo.Invoke(null, new object[] { contentToContent });
                    control.DataSource = data;
                    control.DataTextField = settingNode.SelectSingleNode("DataTextField").InnerText;
                    control.DataValueField = settingNode.SelectSingleNode("DataValueField").InnerText;
                    control.DataBind();
                }
            }
            catch (XPathException XPathEx)
            {
                Log.Error(XPathEx);
            }
        }

        /// <summary>
        /// Executes the on save method.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="contentToContentSetting">Content to content setting.</param>
        private void ExecuteOnSave(string methodName, VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting contentToContentSetting)
        {
            if (!string.IsNullOrEmpty(methodName))
            {
                Type contentToContentSettingHelper = typeof(ContentToContentSettingHelper);
                MethodInfo methodInfo = contentToContentSettingHelper.GetMethod(methodName);
                methodInfo.Invoke(null, new object[] { contentToContentSetting });
            }
        }

        /// <summary>
        /// Gets a value indicating whether the popup page needs to refresh parent on close
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get { return false; }
        }
    }
}
