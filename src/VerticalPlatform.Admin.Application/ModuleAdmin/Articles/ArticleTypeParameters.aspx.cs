/*
 * Provides the admin dialog that edits the settings of one article type. On first load it takes
 * the type id from the query string, fills the selectable lists, and copies each stored
 * ArticleTypeParameter into its matching control. Author display items and fixed products are
 * edited in list boxes through add, remove and move buttons. Those buttons only change the lists
 * between postbacks and store nothing. Saving reloads the stored parameters, updates or appends
 * one entry per parameter type from the controls, and writes the collection back through
 * ArticleService. It then redisplays the values and raises a dialog event. The type id is kept in
 * a hidden field so that it survives postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Collections;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI;
using VerticalPlatform.Core.Web.UI.Articles;
using VerticalPlatform.Core.Web.UI.Extensions;
using Action = VerticalPlatform.Core.Data.Entities.Action;

namespace EvlaRix.ModuleAdmin.Articles
{
    using Product = VerticalPlatform.Core.Data.Entities.Product;

	public partial class ArticleTypeParameters : DialogBase
	{
		/// <summary>
		/// Holds the id only for the current request; on later postbacks it stays 0 and the id
		/// comes from the hidden field.
		/// </summary>
		int _articleTypeId;

		/// <summary>
		/// Backs ShowContolSaveButton and is read in OnLoad, so it must be set before the page
		/// loads for btnSave to appear.
		/// </summary>
		private bool _displaySave = false;

		private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
		private ProductService _productService = ServiceFactory.CreateService<ProductService>();

		#region Properties
		/// <summary>
		/// The id of the article type whose parameters are shown and saved. Setting it also writes
		/// the hidden field, so later postbacks can recover it.
		/// </summary>
		public int ArticleTypeId
		{
			get
			{
				// A nonzero field means the id was set during this request. Otherwise the id is
				// parsed from the hidden field, and an empty field yields 0. A non-numeric value
				// makes int.Parse throw.
				if (_articleTypeId == 0)
				{
					if (!string.IsNullOrEmpty(hdnArticleTypeId.Value))
						return int.Parse(hdnArticleTypeId.Value, System.Globalization.CultureInfo.InvariantCulture);
						
				}
				return _articleTypeId;
			}
			set
			{
				_articleTypeId = value;
				// The invariant culture keeps the stored digits parseable by the getter regardless
				// of the server culture.
				hdnArticleTypeId.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture)  ;
			}
		}

		/// <summary>
		/// Exposes _displaySave. When true, OnLoad makes btnSave visible, and btnSave_Click saves
		/// without going through OnSave.
		/// </summary>
		public bool ShowContolSaveButton
		{
			get { return _displaySave; }
			set { _displaySave = value; }
		}
		#endregion

		#region Events
		/// <summary>
		/// Setup runs only on the first request. On postbacks the controls keep their posted state,
		/// so edits made in the lists are not overwritten before a button handler runs.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!IsPostBack)
			{
				// A missing or empty atypeid leaves ArticleTypeId to the hidden field. A
				// non-numeric value throws.
				string atypeid = Request["atypeid"];
				if (!string.IsNullOrEmpty(atypeid))
				{
					ArticleTypeId = int.Parse(atypeid, System.Globalization.CultureInfo.InvariantCulture);
				}

				// Add all the display settings to List box
				foreach (AuthorDataItem authorDataItem in Enum.GetValues(typeof (AuthorDataItem)))
				{
					// None is left out so it can't be picked as a display item. Each entry's text
					// is its DisplayName, and that text is what the list box stores.
					if (authorDataItem != AuthorDataItem.None)
						ddlAuthorDisplaySetting.Items.Add(authorDataItem.DisplayName());
				}

                // The click-through drop-down must be bound before DisplayArticleTypeParameters,
                // because the display only selects a stored value that already exists among its
                // items.
                PopulateClickthroughTypes();
				DisplayArticleTypeParameters();
			}

			if (_displaySave)
			{
				btnSave.Visible = true;
			}
		}

        /// <summary>
        /// Looks up an item in the given list by text or by value and reports whether it was found.
        /// btnAddFixedProduct_Click uses it by value to block duplicate product ids.
        /// </summary>
        private static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection, bool text)
        {

            ListItem structureType = new ListItem();
            if (text)

                structureType = listItemCollection.FindByText(listDataItem);
            else
                structureType = listItemCollection.FindByValue(listDataItem);

            bool foundItem = false;
            if (structureType != null)
                foundItem = true;

            return foundItem;

        }
		#endregion
        
        #region Supporting Methods

		
		/// <summary>
		/// Only the exact string "True" gives a checked box. "true", "1", null or an empty value
		/// all give false. This matches the strings GetDatabaseValue writes.
		/// </summary>
		private bool GetCheckBoxState(string parameterValue)
		{
			if (parameterValue == "True")
				return true;
			else
				return false;
		}

		/// <summary>
		/// Clears the checkbox states first, so a parameter type with no stored row shows as
		/// unchecked.
		/// </summary>
		private void UncheckAllCheckboxes()
		{
			chkArticleCommentsEnabled.Checked = false;
			chkArticleCommentsAddInline.Checked = false;
			chkArticleCommentsInline.Checked = false;

			chkArticleRatingEnabled.Checked = false;
			chkRegistrationRequiredToComment.Checked = false;
			chkRegistrationRequiredToRate.Checked = false;

			chkArticleShortTitleEnabled.Checked = false;
			chkArticleToolsEnabled.Checked = false;
            chkDisplayDatePublished.Checked = false;
			chkSynopsis.Checked = false;
			enabledClickThroughsCheckBox.Checked = false;
		}

        /// <summary>
        /// Resets the controls, then applies every stored parameter for ArticleTypeId through a
        /// switch on its type. Parameter types not listed in the switch are ignored.
        /// </summary>
        private void DisplayArticleTypeParameters()
        {
            UncheckAllCheckboxes();

            txtUrlPrefix.Text = string.Empty;
			articleCaptionText.Text = string.Empty;
            // The custom property list is rebound from the site's properties before the parameter
            // loop. This clears earlier selections, so PopulateCustomPropertyList only has to mark
            // the stored ones.
            chklCustomProperties.DataSource =
                _articleService.GetCustomProperties(AdminContext.Current.Site.Id);
            chklCustomProperties.DataTextField = "PropertyName";
            chklCustomProperties.DataValueField = "Id";
            chklCustomProperties.DataBind();

            // If the collection holds several rows of one type, the last one handled wins for its
            // control.
            ArticleTypeParameterCollection articleTypeParameterCollection =
                _articleService.GetArticleTypeParameters(ArticleTypeId);

            foreach (ArticleTypeParameter articleTypeParameter in articleTypeParameterCollection)
            {
                switch (articleTypeParameter.ParameterType)
				{
					case ParameterType.ArticleRatingEnabled:
						chkArticleRatingEnabled.Checked = GetCheckBoxState(articleTypeParameter.Value);
						break;
					
					case ParameterType.ArticleCommentsAddInline:
						chkArticleCommentsAddInline.Checked = GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.ArticleCommentsInline:
						chkArticleCommentsInline.Checked = GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.ArticleCommentsEnabled:
                        chkArticleCommentsEnabled.Checked =
                            GetCheckBoxState(articleTypeParameter.Value);
                        break;
					case ParameterType.RegistrationRequiredToComment:
						chkRegistrationRequiredToComment.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
                    case ParameterType.RegistrationRequiredToRate:
						chkRegistrationRequiredToRate.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
                    case ParameterType.AuthorDisplaySettings:
                        DisplayAuthorDisplaySettings(articleTypeParameter.Value);
                        break;
					case ParameterType.ArticleShortTitleSettings:
						chkArticleShortTitleEnabled.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.ArticleToolsSettings:
						chkArticleToolsEnabled.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.ArticleDatePublished:
						chkDisplayDatePublished.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.SynopsisSetting:
						chkSynopsis.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.ClickthroughSetting:
						enabledClickThroughsCheckBox.Checked =
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.AutoPlayingVideoSetting:
						enableAutoPlayingVideoArticlesCheckBox.Checked = 
							GetCheckBoxState(articleTypeParameter.Value);
						break;
					case ParameterType.UrlPrefix:
						txtUrlPrefix.Text =
							articleTypeParameter.Value;
                        break;
			        case ParameterType.ArticleCaptionText:
				        articleCaptionText.Text =
					        articleTypeParameter.Value;
				        break;
					case ParameterType.CustomPropertiesSetting:
						PopulateCustomPropertyList(articleTypeParameter.Value);
						break;
					case ParameterType.FixedProductsSetting:
						DisplayFixedProductList(articleTypeParameter.Value);
						break;
                    case ParameterType.EnableNoFollowInTextResources:
                        enableNoFollowInTextResource.Checked = GetCheckBoxState(articleTypeParameter.Value);
                        break;
                    case ParameterType.ClickThroughType:
                        // The stored value is selected only if it matches one of the bound action
                        // ids. Otherwise the drop-down keeps its default selection.
                        if (clickthroughTypesDropDown.Items.FindByValue(articleTypeParameter.Value) != null)
                            clickthroughTypesDropDown.SelectedValue = articleTypeParameter.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

		/// <summary>
		/// Marks each custom property whose id appears in the stored list. An empty or null list
		/// leaves all items unselected.
		/// </summary>
		private void PopulateCustomPropertyList(string customPropertyIdList)
		{
			if (!string.IsNullOrEmpty(customPropertyIdList))
			{
				string[] customPropertyIds = CustomPropertySettingsHelper.GetCustomPropertyIdList(customPropertyIdList);

				for (int i = 0; i < customPropertyIds.Length; i++)
				{
					// Select from the list
					foreach (ListItem item in chklCustomProperties.Items)
					{
						// Matching compares the item value, the property Id bound in
						// DisplayArticleTypeParameters, as text against each stored id string.
						if (item.Value == customPropertyIds[i])
						{
							item.Selected = true;
						}
					}
				}
			}
		}

        /// <summary>
        /// Replaces the list box contents with the decoded setting, in stored order. Each item's
        /// text comes from EnumHelper.AuthorDisplaySettings, and the save path converts that text
        /// back to the enum.
        /// </summary>
        private void DisplayAuthorDisplaySettings(string displaySettings)
        {
			AuthorDataItemCollection authorDataItems = AuthorDisplaySettings.GetAuthorDisplaySetting(displaySettings);
            lstAuthorDisplaySetting.Items.Clear();
            foreach (AuthorDataItem authorDataItem in authorDataItems)
            {				
                 lstAuthorDisplaySetting.Items.Add(new ListItem(EnumHelper.AuthorDisplaySettings(authorDataItem)));
            }
        }

        /// <summary>
        /// Saves directly when the page's own save button is shown, rather than through the
        /// dialog's OnSave.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            SaveArticleTypeParameters();
        }

		/// <summary>
		/// Encodes the checked custom properties through CustomPropertySettingsHelper. It then
		/// updates the existing CustomPropertiesSetting row or appends a new one bound to
		/// articleTypeId.
		/// </summary>
		private void AddArticleTypeCustomProperties(ArticleTypeParameterCollection parameters, int articleTypeId)
		{
			string customPropertyIdList =
				CustomPropertySettingsHelper.GetCustomPropertyIdList(chklCustomProperties);

			// Get the Parameter that matches this type
			ArticleTypeParameter articleTypeParameter = GetParameter(parameters, ParameterType.CustomPropertiesSetting);

			if (articleTypeParameter == null)
			{
				// Add the parameter				
				articleTypeParameter = new ArticleTypeParameter();
				articleTypeParameter.ArticleTypeId = articleTypeId;
				articleTypeParameter.ParameterType = ParameterType.CustomPropertiesSetting;
				articleTypeParameter.Value = customPropertyIdList;
				parameters.Add(articleTypeParameter);
			}
			else
			{
                // Update the parameter
				articleTypeParameter.Value = customPropertyIdList.ToString();
			}
		}

        /// <summary>
        /// Rebuilds the author display setting from the list box text, top to bottom, so the list
        /// order becomes the stored order. Each text must map back through
        /// EnumHelper.GetAuthorDisplaySetting.
        /// </summary>
        private void AddAuthorDisplayParameterToCollection(ArticleTypeParameterCollection parameters, int articleTypeId)
        {
			AuthorDataItemCollection authorDataItemCollection = new AuthorDataItemCollection();
            foreach (ListItem item in lstAuthorDisplaySetting.Items)
            {
				authorDataItemCollection.Add((AuthorDataItem)EnumHelper.GetAuthorDisplaySetting(item.Text));
            }

            // Convert the collection to the display setting string
			string displaySetting = AuthorDisplaySettings.GetAuthorDisplaySettingValue(authorDataItemCollection);

            // Get the Parameter that matches this type
            ArticleTypeParameter authorDispPara = GetParameter(parameters, ParameterType.AuthorDisplaySettings);

            if (authorDispPara == null)
            {
                // Add the parameter				
                authorDispPara = new ArticleTypeParameter();
                authorDispPara.ArticleTypeId = articleTypeId;
                authorDispPara.ParameterType = ParameterType.AuthorDisplaySettings;
                authorDispPara.Value = displaySetting;
                parameters.Add(authorDispPara);
            }
            else
            {

                // Update the parameter
                authorDispPara.Value = displaySetting;
            }
        }

		/// <summary>
		/// Upserts the row for type in the collection: an existing row gets a new Value, and
		/// otherwise a new row is appended. The checkbox is stored as "True" or "False".
		/// </summary>
		private void AddParameterToCollection(ArticleTypeParameterCollection parameters, ParameterType type, CheckBox chkParameter, int articleTypeId)
		{
			// Get the Parameter that matches this type
			ArticleTypeParameter articleTypeParameter = GetParameter(parameters, type);

			if (articleTypeParameter == null)
			{
				// Add the parameter				
				articleTypeParameter = new ArticleTypeParameter();
				articleTypeParameter.ArticleTypeId = articleTypeId;
				articleTypeParameter.ParameterType = type;
				articleTypeParameter.Value = GetDatabaseValue(chkParameter);
				parameters.Add(articleTypeParameter);
			}
			else
			{
				// Update the parameter
				articleTypeParameter.Value = GetDatabaseValue(chkParameter);
			}
		}

		/// <summary>
		/// Same upsert as the checkbox overload, but stores the text box contents with leading and
		/// trailing whitespace trimmed. An empty box stores an empty string.
		/// </summary>
		private void AddParameterToCollection(ArticleTypeParameterCollection parameters, ParameterType type, TextBox txtParameter, int articleTypeId)
		{
			// Get the Parameter that matches this type
			ArticleTypeParameter articleTypeParameter = GetParameter(parameters, type);

			if (articleTypeParameter == null)
			{
				// Add the parameter				
				articleTypeParameter = new ArticleTypeParameter();
				articleTypeParameter.ArticleTypeId = articleTypeId;
				articleTypeParameter.ParameterType = type;
				articleTypeParameter.Value = txtParameter.Text.Trim();

				parameters.Add(articleTypeParameter);
			}
			else
			{
				// Update the parameter
				articleTypeParameter.Value = txtParameter.Text.Trim();
			}
		}

        /// <summary>
        /// Writes the exact strings that GetCheckBoxState reads back as checked or unchecked.
        /// </summary>
        private string GetDatabaseValue(CheckBox chkParameter)
        {
            if (chkParameter.Checked)
                return "True";
            else
                return "False";
        }

        /// <summary>
        /// Linear search returning the first row of the given type, or null if none exists. Callers
        /// use null to decide whether to append.
        /// </summary>
        private ArticleTypeParameter GetParameter(ArticleTypeParameterCollection parameters, ParameterType type)
        {
			foreach(ArticleTypeParameter parameter in parameters)
			{
                if (parameter.ParameterType == type)
				{
					return parameter;
				}
			}

			return null;
		}

		#endregion

		#region Misc Events

        /// <summary>
        /// Reloads all controls from the stored parameters for the current ArticleTypeId, dropping
        /// unsaved edits.
        /// </summary>
        protected void ddlArticleTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayArticleTypeParameters();            
        }
		
		/// <summary>
		/// Moves the selected author display item one place up. Nothing happens with no selection
		/// or when the first item is selected.
		/// </summary>
		protected void btnMoveUp_Click(object sender, EventArgs e)
		{
			if (lstAuthorDisplaySetting.SelectedIndex != -1)
			{
				if (lstAuthorDisplaySetting.SelectedIndex != 0)
				{
					// For example, selecting index 2 in [A, B, C] removes C and reinserts it at 1,
					// giving [A, C, B].
					int k = lstAuthorDisplaySetting.SelectedIndex - 1;
					ListItem ovalue = lstAuthorDisplaySetting.Items[lstAuthorDisplaySetting.SelectedIndex];
					lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
					lstAuthorDisplaySetting.Items.Insert(k, ovalue);
				}
            }
        }

		/// <summary>
		/// Appends the drop-down's selected display name to the list box unless an item with that
		/// text is already there, so each display item appears at most once.
		/// </summary>
		protected void btnAddDisplaySettings_Click(object sender, EventArgs e)
		{
            if (!IsItemAdded(ddlAuthorDisplaySetting.SelectedItem.Text))
            {
                lstAuthorDisplaySetting.Items.Add(ddlAuthorDisplaySetting.SelectedItem.Text);
            }
		}

        /// <summary>
        /// Text comparison is used because author display items are identified by their display
        /// text throughout this page.
        /// </summary>
        private bool IsItemAdded(string authorDataItem)
        {
            foreach (ListItem item in lstAuthorDisplaySetting.Items)
            {
                if (item.Text == authorDataItem)
                {
                    return true;
                }
            }
            return false;
        }

        #region Fixed Product List
        /// <summary>
        /// Splits the stored comma-separated ids and adds one list item per product that still
        /// resolves. Ids whose product is not found are dropped from the list.
        /// </summary>
        private void DisplayFixedProductList(string productIdList)
		{
			string[] splitProductString = productIdList.Split(new char[] {','});
			
			for (int i = 0; i < splitProductString.Length; i++)
            {
				// Empty segments are skipped, so "12,,7" or a trailing comma yields only 12 and 7.
				if (!string.IsNullOrEmpty(splitProductString[i]))
				{
					// A segment that is not a valid integer makes Convert.ToInt32 throw.
					int productIdAsInt = Convert.ToInt32(splitProductString[i], System.Globalization.CultureInfo.InvariantCulture);
					Product product = _productService.GetProduct(productIdAsInt);
					if (product != null)
					{
						lstFixedProducts.Items.Add(
							new ListItem(product.Name,
							             product.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
					}
				}
            }
		}

		/// <summary>
		/// Joins the product ids in list order with commas. For example, items 12 and 7 give
		/// "12,7," and then "12,7", while an empty list gives an empty string.
		/// </summary>
		private string GetFixedProductList()
		{
			StringBuilder sb = new StringBuilder();
			foreach (ListItem item in lstFixedProducts.Items)
			{
				sb.Append(item.Value);
				sb.Append(",");
			}

			string productList = sb.ToString();

			// Remove the last comma
			if (productList.Length > 1)
				productList = productList.Remove(productList.Length - 1, 1);

			return productList;
		}

		/// <summary>
		/// Upserts the FixedProductsSetting row with the joined id list. Only a newly created row
		/// gets Enabled set to true; an existing row keeps its Enabled value.
		/// </summary>
		private void AddFixedProductsToParameterToCollection(ArticleTypeParameterCollection parameters, int articleTypeId)
		{
			// Convert the collection to the String product id string
			string productIds = GetFixedProductList();

			// Get the Parameter that matches this type
			ArticleTypeParameter productIdsPara = GetParameter(parameters, ParameterType.FixedProductsSetting);

			if (productIdsPara == null)
			{
				// Add the parameter				
				productIdsPara = new ArticleTypeParameter();
				productIdsPara.ArticleTypeId = articleTypeId;
				productIdsPara.ParameterType = ParameterType.FixedProductsSetting;
				productIdsPara.Value = productIds;
				productIdsPara.Enabled = true;
				parameters.Add(productIdsPara);
			}
			else
			{
				// Update the parameter
				productIdsPara.Value = productIds;
			}
		}

		/// <summary>
		/// Removes the selected author display item; with no selection it does nothing.
		/// </summary>
		protected void btnRemove_Click(object sender, EventArgs e)
		{
			if (lstAuthorDisplaySetting.SelectedIndex != -1)
			{
				lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
            }
        }

		/// <summary>
		/// Moves the selected author display item one place down, unless it is already last. For
		/// example, index 0 in [A, B, C] gives [B, A, C].
		/// </summary>
		protected void btnMoveDown_Click(object sender, EventArgs e)
		{
			if (lstAuthorDisplaySetting.SelectedIndex != -1)
			{
				if (lstAuthorDisplaySetting.SelectedIndex != (lstAuthorDisplaySetting.Items.Count - 1))
				{
					int k = lstAuthorDisplaySetting.SelectedIndex + 1;
					ListItem ovalue = lstAuthorDisplaySetting.Items[lstAuthorDisplaySetting.SelectedIndex];
					lstAuthorDisplaySetting.Items.RemoveAt(lstAuthorDisplaySetting.SelectedIndex);
					lstAuthorDisplaySetting.Items.Insert(k, ovalue);
				}
            }
		}
        #endregion

        /// <summary>
        /// Called when the dialog's own save action is used; the base handling runs first, then the
        /// parameters are saved.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

			SaveArticleTypeParameters();
        }

		/// <summary>
		/// Starts from the stored collection so rows of types this page does not edit are kept and
		/// saved back unchanged. Every edited type is upserted before the single
		/// SaveArticleTypeParameters call.
		/// </summary>
		private void SaveArticleTypeParameters()
		{
			try
			{
				ArticleTypeParameterCollection parameters = _articleService.GetArticleTypeParameters(ArticleTypeId);

				int articleTypeId = ArticleTypeId;

				// Save the Values
				AddParameterToCollection(parameters, ParameterType.ArticleCommentsEnabled, chkArticleCommentsEnabled, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.ArticleCommentsAddInline, chkArticleCommentsAddInline, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.ArticleCommentsInline, chkArticleCommentsInline, articleTypeId);

				AddParameterToCollection(parameters, ParameterType.ArticleRatingEnabled, chkArticleRatingEnabled, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.RegistrationRequiredToComment, chkRegistrationRequiredToComment, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.RegistrationRequiredToRate, chkRegistrationRequiredToRate, articleTypeId);

				AddParameterToCollection(parameters, ParameterType.ArticleShortTitleSettings, chkArticleShortTitleEnabled, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.ArticleToolsSettings, chkArticleToolsEnabled, articleTypeId);
                AddParameterToCollection(parameters, ParameterType.ArticleDatePublished, chkDisplayDatePublished, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.UrlPrefix, txtUrlPrefix, articleTypeId);
		        AddParameterToCollection(parameters, ParameterType.ArticleCaptionText, articleCaptionText, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.SynopsisSetting, chkSynopsis, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.AutoPlayingVideoSetting, enableAutoPlayingVideoArticlesCheckBox, articleTypeId);
				AddParameterToCollection(parameters, ParameterType.ClickthroughSetting, enabledClickThroughsCheckBox, articleTypeId);
                AddParameterToCollection(parameters, ParameterType.EnableNoFollowInTextResources, enableNoFollowInTextResource, articleTypeId);
                AddParameterToCollection(parameters, ParameterType.ClickThroughType, clickthroughTypesDropDown, articleTypeId);
				
                AddArticleTypeCustomProperties(parameters, articleTypeId);
                AddAuthorDisplayParameterToCollection(parameters, articleTypeId);
				AddFixedProductsToParameterToCollection(parameters, articleTypeId);

				// Save settings to DB.
				_articleService.SaveArticleTypeParameters(parameters);
                
                // Redisplaying reads the saved values back into the controls after the save.
                DisplayArticleTypeParameters();

				const string saveMessage = "Article type parameters saved successfully.";
				// Signals success and asks the host to close the dialog.
				OnDialogEvent(this, DialogEventResult.OK, saveMessage, closeDialog: true);
			}
			catch (DataException dex)
			{
				// Only DataException is caught: it is logged, and a Cancel event is raised without
				// closing. Other exceptions propagate to the caller.
				Log.Error(dex);
				OnDialogEvent(this, DialogEventResult.Cancel, "Saving article type parameters failed.");
			}
			
		}

		/// <summary>
		/// Fixed caption for the dialog host.
		/// </summary>
		public override string Title
		{
			get
			{
				return "Edit Article Type Parameters";
			}
		}

        #endregion

        #region Handle Add/Remove/Up/Down of Fixed List
        /// <summary>
        /// Adds a product by the id typed in the text box. Input that is not an integer, an id
        /// already in the list, or an unknown product is ignored. In those cases the text box keeps
        /// its contents.
        /// </summary>
        protected void btnAddFixedProduct_Click(object sender, EventArgs e)
		{
			string productIdString = txtFixedProducts.Text.Trim();

			int productId = 0;
			if (int.TryParse(productIdString, out productId))
			{

				// The check is on the typed string, so " 12" trimmed to "12" is found, but "012"
				// is not treated as a duplicate of "12".
				if (!IsItemAdded(productIdString, lstFixedProducts.Items, false))
				{
					Product product = _productService.GetProduct(productId);
					if (product != null)
					{
						lstFixedProducts.Items.Add(new ListItem(product.Name, productIdString));

						txtFixedProducts.Text = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Removes the selected fixed product; with no selection it does nothing.
		/// </summary>
		protected void btnFixedProductRemove_Click(object sender, EventArgs e)
		{
			if (lstFixedProducts.SelectedIndex != -1)
			{
				lstFixedProducts.Items.RemoveAt(lstFixedProducts.SelectedIndex);
			}
		}

		/// <summary>
		/// Swaps the selected fixed product with the one above it. Index 0 or no selection leaves
		/// the list unchanged.
		/// </summary>
		protected void btnFixedProductUp_Click(object sender, EventArgs e)
		{
			int selectedIndex = lstFixedProducts.SelectedIndex;
			if (selectedIndex >= 0)
			{
				int newIndex = selectedIndex - 1;
				if (newIndex > -1)
				{
					ListItem selectedItem = lstFixedProducts.Items[selectedIndex];
					lstFixedProducts.Items.RemoveAt(selectedIndex);
					lstFixedProducts.Items.Insert(newIndex, selectedItem);
				}
			}
		}

		/// <summary>
		/// Swaps the selected fixed product with the one below it. The last item or no selection
		/// leaves the list unchanged.
		/// </summary>
		protected void btnFixedProductDown_Click(object sender, EventArgs e)
		{
			int selectedIndex = lstFixedProducts.SelectedIndex;
			if (selectedIndex >= 0)
			{
				int newIndex = selectedIndex + 1;
				if (newIndex < lstFixedProducts.Items.Count)
				{
					ListItem selectedItem = lstFixedProducts.Items[selectedIndex];
					lstFixedProducts.Items.RemoveAt(selectedIndex);
					lstFixedProducts.Items.Insert(newIndex, selectedItem);
				}
			}
		}

        #endregion

        /// <summary>
        /// Binds the site's click-through actions, using each action's Name as text and its Id as
        /// value, so the stored ClickThroughType is an action id.
        /// </summary>
        private void PopulateClickthroughTypes()
        {
            var leadService = ServiceFactory.CreateService<LeadService>();
            var actions = leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.Clickthrough);

            clickthroughTypesDropDown.DataSource = actions;
            clickthroughTypesDropDown.DataTextField = "Name";
            clickthroughTypesDropDown.DataValueField = "Id";
            clickthroughTypesDropDown.DataBind();
        }

        /// <summary>
        /// Drop-down variant of the upsert; it stores SelectedValue, which is an empty string when
        /// the list has no items.
        /// </summary>
        private void AddParameterToCollection(ArticleTypeParameterCollection parameters, ParameterType type, DropDownList dropDownList, int articleTypeId)
        {
            ArticleTypeParameter articleTypeParameter = GetParameter(parameters, type);

            if (articleTypeParameter == null)
            {
                articleTypeParameter = new ArticleTypeParameter
                {
                    ArticleTypeId = articleTypeId,
                    ParameterType = type,
                    Value = dropDownList.SelectedValue
                };

                parameters.Add(articleTypeParameter);
            }
            else
                articleTypeParameter.Value = dropDownList.SelectedValue;
        }
    }
}
