using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using ContentToContentSettingEntity = VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting;

namespace EvlaRix.ModuleAdmin.Content
{
	/// <summary>
	/// Class for showing content to content settings
	/// </summary>
	public class ContentToContentSetting : DialogBase
	{
		/// <summary>
		/// A dropdown showing this value is treated as empty by the Required validator.
		/// </summary>
		const string DefaultValue = "None";
		const string EqualDependency = "equal";
		const string NotEqualDependency = "notequal";
		const string RequiredValidatorString = "Required";
		const string ErrorControlPrefix = "lblError";

		ContentService _contentService = ServiceFactory.CreateService<ContentService>();
		protected PlaceHolder phSetting;

		/// <summary>
		/// Gets the value of ContentToContentId from querystring
		/// </summary>
		public int ContentToContentId
		{
			get
			{
				if (!string.IsNullOrEmpty(Request.QueryString["ccid"]))
				{
					// A missing or empty ccid gives 0. A non-numeric value throws FormatException.
					return Convert.ToInt32(Request.QueryString["ccid"], CultureInfo.InvariantCulture);
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Gets the value of ContentType from querystring
		/// </summary>
		private ContentType ContentType
		{
			get
			{
				if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
				{
					// The integer is cast without range checking. Its enum ToString, a name or the
					// bare number, is the key passed to the node-list lookup.
					return (ContentType)Convert.ToInt32(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
				}
				else
				{
					return (ContentType)0;
				}
			}
		}

		/// <summary>
		/// Gets the value of Associated ContentType from querystring
		/// </summary>
		private ContentType AssociatedContentType
		{
			get
			{
				if (!string.IsNullOrEmpty(Request.QueryString["actid"]))
				{
					return (ContentType)Convert.ToInt32(Request.QueryString["actid"], CultureInfo.InvariantCulture);
				}
				else
				{
					return (ContentType)0;
				}
			}
		}

		/// <summary>
		/// Raises the System.Web.UI.Control.Load event.
		/// </summary>
		/// <param name="e"> </param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Converting the xml to setting page 
			CreateSettingPage();
		}

		private void CreateSettingPage()
		{
			// Get the xml nodelist for ccs.
			XmlNodeList settingNodeList = ContentToContentSettingHelper.GetSettingNodeList(ContentType.ToString(), AssociatedContentType.ToString());
			// Table markup is emitted as literals around the controls, one row per setting in
			// node-list order. The open and close tags must stay paired.
			phSetting.Controls.Add(new LiteralControl("<table>"));
			ContentToContentSettingEntity contentToContentSetting = null;
			foreach (XmlNode settingNode in settingNodeList)
			{
				string name = settingNode.SelectSingleNode("Name").InnerText;
				string displayName = settingNode.SelectSingleNode("DisplayName").InnerText;
				string controlType = settingNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();
				XmlNodeList valueNodes = settingNode.SelectNodes("Values/Value");
				// This is null when no record is stored yet. No hidden field is rendered in that
				// case, so the saved entity keeps its default Id.
				contentToContentSetting = _contentService.GetContentToContentSetting(ContentToContentId, name);
				phSetting.Controls.Add(new LiteralControl("<tr>"));
				phSetting.Controls.Add(new LiteralControl("<td>"));

				// Render label control
				RenderSettingLabelControl(name, displayName);

				// Render hiddenfield that contains settingId if there any record against contentToContentId
				RenderHiddenFieldWithId(contentToContentSetting, name);
				phSetting.Controls.Add(new LiteralControl("</td>"));
				phSetting.Controls.Add(new LiteralControl("<td>"));

				// render control based on ControlType .
				RenderSettingValueControl(valueNodes, contentToContentSetting, name, controlType, settingNode);
				phSetting.Controls.Add(new LiteralControl("</td>"));
				phSetting.Controls.Add(new LiteralControl("</tr>"));
			}

			phSetting.Controls.Add(new LiteralControl("</table>"));
		}

		/// <summary>
		/// Renders the hidden field with id.
		/// </summary>
		/// <param name="setting">The setting.</param>
		/// <param name="name">The name.</param>
		private void RenderHiddenFieldWithId(ContentToContentSettingEntity setting, string name)
		{
			// render the hidden field with contenttocontentsetting.id
			if (setting != null)
			{
				// The Id is written invariantly so that the invariant Convert.ToInt32 in
				// GetContentToContentSetting reads it back unchanged.
				HiddenField hdn = new HiddenField
				{
					ID = "hdn" + name,
					Value = setting.Id.ToString(CultureInfo.InvariantCulture)
				};
				phSetting.Controls.Add(hdn);
			}
		}

		/// <summary>
		/// Renders the Label control for setting name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="displayName">The display name.</param>
		private void RenderSettingLabelControl(string name, string displayName)
		{
			// Render label with setting name property
			Literal lt = new Literal
			{
				ID = "ltl" + name,
				Text = displayName
			};

			phSetting.Controls.Add(lt);
		}

		/// <summary>
		/// Renders the setting value control.
		/// </summary>
		/// <param name="valueNodes">The value nodes.</param>
		/// <param name="setting">The setting.</param>
		/// <param name="name">The name.</param>
		/// <param name="controlType">Type of the control.</param>
		/// <param name="settingNode">The setting node.</param>
		private void RenderSettingValueControl(XmlNodeList valueNodes, ContentToContentSettingEntity setting, string name, string controlType, XmlNode settingNode)
		{
			DropDownList ddl;
			CheckBox chk;
			TextBox txt;
			bool checkValue;

			switch (controlType)
			{
				case "dropdownlist":
					ddl = new DropDownList
					{
						ID = "ddl" + name
					};

					// bind the data to the control
					BindDataToTheDropDownList(ddl, settingNode);
					foreach (XmlNode node in valueNodes)
					{
						// Each item is inserted at index 0, so the XML Values come before any
						// data-bound items and end up in reverse document order. For example,
						// Values A, B followed by bound items X, Y are listed as B, A, X, Y.
						ddl.Items.Insert(0, new ListItem(node.InnerText));
					}

					// setting the selectedvalue from the existing value 
					if (setting != null && ddl.Items.FindByValue(setting.SettingValue) != null)
					{
						ddl.SelectedValue = setting.SettingValue;
					}

					// add to the page
					phSetting.Controls.Add(ddl);
					break;
				case "checkbox":
					// For bool system.boolean parse is causing errors.
					chk = new CheckBox
					{
						ID = "chk" + name
					};
					if (setting != null)
					{
						// Matching is case-insensitive, so both "True", as written by
						// bool.ToString on save, and "true" read back as checked. Any other text
						// counts as unchecked.
						checkValue = setting.SettingValue.ToLowerInvariant() == "true";
					}
					else
					{
						checkValue = false;
					}

					if (checkValue)
					{
						chk.Checked = true;
					}

					// add to the page
					phSetting.Controls.Add(chk);
					break;
				case "textarea":
					// Create the textbox and set the properties
					txt = new TextBox
					{
						TextMode = TextBoxMode.MultiLine,
						Width = 350,
						Height = 100,
						ID = "txt" + name
					};

					// For setting existing value instead of parsing exception because of type conversions
					if (setting != null)
					{
						txt.Text = setting.SettingValue;
					}

					// add to the page
					phSetting.Controls.Add(txt);
					break;
				default:
					// By default create textbox for setting  
					txt = new TextBox
					{
						ID = "txt" + name
					};

					// For setting existing value instead of parsing exception because of type conversions
					if (setting != null)
					{
						txt.Text = setting.SettingValue;
					}

					// add to the page
					phSetting.Controls.Add(txt);
					break;
			}
		}

		private bool SaveSettings()
		{
			bool isSaved = false;

			// Get the xml nodelist for ccs.
			XmlNodeList settingNodeList = ContentToContentSettingHelper.GetSettingNodeList(ContentType.ToString(), AssociatedContentType.ToString());

			foreach (XmlNode settingNode in settingNodeList)
			{
				// The hooks run in this order: before-save, save, after-save. Each names a public
				// static method on ContentToContentSettingHelper that takes the setting entity.
				string beforeSaveMethodName = String.Empty;
				string afterSaveMethodName = String.Empty;

				if (settingNode.SelectSingleNode("BeforeSave") != null)
				{
					beforeSaveMethodName = settingNode.SelectSingleNode("BeforeSave").InnerText;
				}
				if (settingNode.SelectSingleNode("AfterSave") != null)
				{
					afterSaveMethodName = settingNode.SelectSingleNode("AfterSave").InnerText;
				}

				string name = settingNode.SelectSingleNode("Name").InnerText;
				string controlType = settingNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();

				// Get the controls and set the value to setting ( <UI>.SettingValue) 
				ContentToContentSettingEntity contentToContentSetting = GetContentToContentSetting(name, controlType);

				// Clear error labels before saving
				ClearErrorLabel(name);

				// Execute the beforespace method 
				ExecuteOnSave(beforeSaveMethodName, contentToContentSetting);

				// insert / update
				_contentService.SaveContentToContentSetting(contentToContentSetting);

				// execute the afterspace method
				ExecuteOnSave(afterSaveMethodName, contentToContentSetting);

				// True once any setting has been processed. An empty node list returns false, and
				// OnSave then reports a failed save.
				isSaved = true;
			}

			return isSaved;
		}

		/// <summary>
		/// Gets the content to content setting.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="controlType">Type of the control.</param>
		/// <returns></returns>
		private ContentToContentSettingEntity GetContentToContentSetting(string name, string controlType)
		{
			ContentToContentSettingEntity contentToContentSetting = new ContentToContentSettingEntity();
			contentToContentSetting.ContentToContentId = ContentToContentId;
			// Every saved setting is written as enabled, whatever its earlier state.
			contentToContentSetting.Enabled = true;
			contentToContentSetting.SettingName = name;

			HiddenField hdn = (HiddenField)phSetting.FindControl("hdn" + name);
			if (hdn != null)
			{
				// Carries the stored record Id back on postback, so the save targets the existing
				// row instead of a new one.
				contentToContentSetting.Id = Convert.ToInt32(
					hdn.Value,
					CultureInfo.InvariantCulture);
			}

			switch (controlType)
			{
				case "dropdownlist":
					// If the control is not found, SettingValue is left unset on the entity that
					// is saved.
					DropDownList ddl = (DropDownList)FindControl("ddl" + name);
					if (ddl != null)
					{
						contentToContentSetting.SettingValue = ddl.SelectedValue; 
					}
					break;
				case "checkbox":
					CheckBox chk = (CheckBox)FindControl("chk" + name);
					if (chk != null)
					{
						contentToContentSetting.SettingValue = chk.Checked.ToString();
					}
					break;
				case "textarea":
					TextBox txtArea = (TextBox)FindControl("txt" + name);
					if (txtArea != null)
					{
						contentToContentSetting.SettingValue = txtArea.Text;
					}
					break;
				default:
					TextBox txt = (TextBox)FindControl("txt" + name);
					if (txt != null)
					{
						// Only the single-line textbox is trimmed. Textarea text is saved exactly
						// as entered.
						contentToContentSetting.SettingValue = txt.Text.Trim();
					}
					break;
			}

			return contentToContentSetting;
		}



		private bool ValidateSettings()
		{
			bool valid = true;

			// Get the xml nodelist for ccs.
			XmlNodeList settingNodeList = ContentToContentSettingHelper.GetSettingNodeList(ContentType.ToString(), AssociatedContentType.ToString());

			foreach (XmlNode settingNode in settingNodeList)
			{
				string validatorName = String.Empty;
				string dependentName = String.Empty;
				string dependentValue = String.Empty;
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
					dependentName = settingNode.SelectSingleNode("Dependency").InnerText;
					// A Dependency element must come with a DependencyValue element.
					// DependencyType is optional and defaults to equal.
					dependentValue = settingNode.SelectSingleNode("DependencyValue").InnerText;

					if (settingNode.SelectSingleNode("DependencyType") != null)
					{
						dependencyType = settingNode.SelectSingleNode("DependencyType").InnerText.ToLowerInvariant();
					}
				}

				// Get the controls and set the value to setting ( <UI>.SettingValue) 
				ContentToContentSettingEntity contentToContentSetting = GetContentToContentSetting(name, controlType);

				// Every setting is checked, so each failing one posts its own message rather than
				// only the first.
				if (!string.IsNullOrEmpty(validatorName) && !ValidateSetting(validatorName, contentToContentSetting.SettingValue, dependentName, dependentValue, dependencyType))
				{
					// Show Error Label .
					DisplayErrorMessage(displayName, validatorName);
					valid = false;
				}
			}

			return valid;
		}

		/// <summary>
		/// Gets the dependent.
		/// </summary>
		/// <param name="dependentName">Name of the dependent.</param>
		/// <returns></returns>
		private XmlNode GetDependent(string dependentName)
		{
			// Get the xml nodelist for ccs.
			XmlNodeList settingNodeList = ContentToContentSettingHelper.GetSettingNodeList(ContentType.ToString(), AssociatedContentType.ToString());

			foreach (XmlNode settingNode in settingNodeList)
			{
				// Names are matched exactly and case-sensitively, and the first matching node
				// wins.
				if (settingNode.SelectSingleNode("Name").InnerText == dependentName)
				{
					return settingNode;
				}
			}

			return null;
		}

		/// <summary>
		/// Validates the setting.
		/// </summary>
		/// <param name="validatorName">Name of the validator.</param>
		/// <param name="settingValue">The setting value.</param>
		/// <param name="dependentName">Name of the dependent.</param>
		/// <param name="dependentValue">The dependent value.</param>
		/// <returns></returns>
		private bool ValidateSetting(string validatorName, string settingValue, string dependentName, string dependentValue, string dependencyType)
		{
			// required
			if (validatorName == RequiredValidatorString)
			{
				// Should we look for dependency
				if ((string.IsNullOrEmpty(settingValue)
					|| settingValue == DefaultValue)
					&& (string.IsNullOrEmpty(dependentName) || IsDependencyExists(dependentName,
																				   dependentValue, dependencyType)))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Determines whether [is dependency exists] [the specified dependent name].
		/// </summary>
		/// <param name="dependentName">Name of the dependent.</param>
		/// <param name="dependentValue">The dependent value.</param>
		/// <returns>
		///   <c>true</c> if [is dependency exists] [the specified dependent name]; otherwise, <c>false</c>.
		/// </returns>
		private bool IsDependencyExists(string dependentName, string dependentValue, string dependencyType)
		{
			XmlNode depenedencyNode = GetDependent(dependentName);

			if (depenedencyNode != null)
			{
				string controlType = depenedencyNode.SelectSingleNode("Control").InnerText.ToLowerInvariant();
				string name = depenedencyNode.SelectSingleNode("Name").InnerText;
				string value = string.Empty;

				switch (controlType)
				{
					case "dropdownlist":
						var ddl = (DropDownList)FindControl("ddl" + name);
						if (ddl != null)
						{
							value = ddl.SelectedValue.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
						}

						break;
					case "checkbox":
						var chk = (CheckBox)FindControl("chk" + name);
						if (chk != null)
						{
							value = chk.Checked.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
						}

						break;
					case "textarea":
						var txtArea = (TextBox)FindControl("txt" + name);
						if (txtArea != null)
						{
							value = txtArea.Text.ToLowerInvariant();
						}

						break;
					default:
						var txt = (TextBox)FindControl("txt" + name);
						if (txt != null)
						{
							value = txt.Text.Trim().ToLowerInvariant();
						}

						break;
				}

				// Both sides are lower-cased, so checkbox dependents compare as "true" or "false".
				// A DependencyType other than equal or notequal never matches, which turns the
				// Required check off for that setting.
				if ((dependencyType == EqualDependency && value == dependentValue.ToLowerInvariant())
					|| (dependencyType == NotEqualDependency && value != dependentValue.ToLowerInvariant()))
				{
					return true;
				}

			}

			// Also reached when no setting node has the dependent name, so a misspelled Dependency
			// disables the Required check.
			return false;
		}

		/// <summary>
		/// Displays the error message.
		/// </summary>
		/// <param name="settingDisplayName">The setting display name.</param>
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
			Label lbl = (Label)phSetting.FindControl(ErrorControlPrefix + settingName);

			if (lbl != null)
			{
				lbl.Text = string.Empty;
			}
		}

		/// <summary>
		/// Saves this instance. Called only if user clicks on save button
		/// </summary>
		public override void OnSave()
		{
			// validate the input 
			bool validated = ValidateSettings();

			// When validation fails, no dialog event is raised and the page stays open with the
			// NotifyHelper messages.
			if (validated)
			{
				// if all validation is passed, save settings
				bool saved = SaveSettings();
				if (saved)
				{
					// Reached only after validation passed and at least one setting was saved.
					base.OnDialogEvent(this, DialogEventResult.Save, "Content to content settings saved.", true);
				}
				else
				{
					base.OnDialogEvent(this, DialogEventResult.Cancel, "Content to content settings save failed.");
				}
			}
		}

		/// <summary>
		/// Gets the title
		/// </summary>
		public override string Title
		{
			get
			{
				return "Add/Edit content to content settings";
			}
		}




		private void BindDataToTheDropDownList(DropDownList control, XmlNode settingNode)
		{
			try
			{
				string dataMethodName = String.Empty;

				if (settingNode.SelectSingleNode("DataBoundMethod") != null)
				{
					dataMethodName = settingNode.SelectSingleNode("DataBoundMethod").InnerText;
				}

				// invoke the method through reflection
				Type methodHelperClass = typeof(ContentToContentSettingUIData);
				// The method must be a public static member of ContentToContentSettingUIData that
				// takes a ContentToContent and returns an IEnumerable.
				MethodInfo mi = methodHelperClass.GetMethod(dataMethodName);

				if (mi != null)
				{
					ContentToContent content = _contentService.GetContentToContent(ContentToContentId);
					IEnumerable dataToBind = (IEnumerable)mi.Invoke(null, new object[] { content });
					control.DataSource = dataToBind;
					// DataTextField and DataValueField elements are required whenever the data
					// method resolves.
					control.DataTextField = settingNode.SelectSingleNode("DataTextField").InnerText;
					control.DataValueField = settingNode.SelectSingleNode("DataValueField").InnerText;
					control.DataBind();
				}
			}
			catch (XPathException ex)
			{
				Log.Error(ex);
			}
		}

		/// <summary>
		/// Executes the on save.  
		/// </summary>
		/// <param name="methodName">The method name.</param>
		/// <param name="contentToContentSetting">The content to content setting.</param>
		private void ExecuteOnSave(string methodName, ContentToContentSettingEntity contentToContentSetting)
		{
			if (!string.IsNullOrEmpty(methodName))
			{
				Type methodHelperClass = typeof(ContentToContentSettingHelper);
				MethodInfo mi = methodHelperClass.GetMethod(methodName);
				mi.Invoke(null, new object[] { contentToContentSetting });
			}
		}
	}

	/// <summary>
	/// Class for providing UI data support for ccs setting
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated")]
	public static class ContentToContentSettingUIData
	{
		/// <summary>
		/// Gets the article sections.
		/// </summary>
		/// <param name="content">The content.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Debug assert available.")]
		public static IEnumerable GetArticleSections(ContentToContent content)
		{
			ArticleService srv = ServiceFactory.CreateService<ArticleService>();
			
			//get list of articlesections for this article
			ArticleSectionCollection articleSections = srv.GetArticleSections(content.ContentId);
			
			// The counter advances for every section, titled or not, so the placeholder shows the
			// section's position. An untitled third section becomes "[Section3]". The titles are
			// changed only on the returned objects.
			int i = 0;
			foreach (ArticleSection section in articleSections)
			{
				i++;
				if (string.IsNullOrEmpty(section.SectionTitle))
				{
					section.SectionTitle = "[Section" + i.ToString(CultureInfo.InvariantCulture) + "]";
				}
			}
			
			return articleSections;
		}
	}
}
