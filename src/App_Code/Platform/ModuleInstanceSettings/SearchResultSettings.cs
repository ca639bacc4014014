/*
 * Dialog that edits the settings of a search results module instance. These settings are the
 * content type, the result counts, the header link text, and, for media only, a grouping flag and
 * an ordered list of article types. OnInit fills the controls from the stored settings. For each
 * setting it keeps the setting's Id in a hidden field, and OnSave hands that Id back with the
 * edited value through AddModuleSettingToCollection before calling the base save. The article type
 * list is edited through add, remove and move buttons. Each entry is looked up through the article
 * and site services so it can show its type and site names.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Helpers;
using System.Globalization;
using VerticalPlatform.Core;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public class SearchResultSettings : DialogSettingBase
    {
        protected TextBox searchHeaderLinkText;
        protected HiddenField searchHeaderLinkTextHidden;
        protected RequiredFieldValidator searchHeaderLinkTextValidator;
        protected DropDownList ddlContentType;
        protected RequiredFieldValidator rfvContentType;
        protected HiddenField hdnContentType;
        protected TextBox txtDatabaseResults;
        protected HiddenField hdnDatabaseResults;
        protected CompareValidator cpvDatabaseResults;
        protected TextBox txtModuleResults;
        protected HiddenField hdnModuleResults;
        protected CompareValidator cpvModuleResults;
        protected Literal ltlGroupByType;
        protected CheckBox chkGroupByType;
        protected HiddenField hdnGroupByType;
        protected Literal ltlArticleType;
        protected TextBox txtArticleTypeFilter;
        protected Button btnAddArticleType;
        protected ListBox lstArticleType;
        protected HiddenField hdnArticleType;
        protected Button btnMoveUp;
        protected Button btnMoveDown;
        protected Button btnRemoveArticleType;

        /// <summary>
        /// The services are created once per control instance and used for every article type and
        /// site lookup on this dialog.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The content types are loaded first, so the dropdown already has the stored value
            // when the settings loop selects it.
            LoadContentTypes();
            if (Settings != null)
            {
                foreach (var item in Settings)
                {
                    switch (item.Name)
                    {
                        case "SearchResultContentType":
                            ddlContentType.SelectedValue = item.Value;
                            // Each hidden field holds the stored setting's Id, so the same setting
                            // is passed back on save.
                            hdnContentType.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "SearchResultNumberOfDatabaseResults":
                            txtDatabaseResults.Text = item.Value;
                            hdnDatabaseResults.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "SearchResultNumberOfModuleResults":
                            txtModuleResults.Text = item.Value;
                            hdnModuleResults.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                            break;
                        case "SearchResultGroupArticles":
                            SetCheckBoxState(chkGroupByType, hdnGroupByType, item);
                            break;
                        // The stored value is a comma-separated list of article type ids, such as
                        // "4,9". Each id is looked up and shown in the list in that order.
                        case "SearchResultArticleTypeList":
                            hdnArticleType.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                            SetSelectedArticleTypeList(item.Value);
                            break;
                        case "SearchHeaderLinkText":
                            searchHeaderLinkTextHidden.Value = item.Id.ToString(CultureInfo.InvariantCulture);
                            searchHeaderLinkText.Text = item.Value;
                            break;
                    }
                }
            }
            // This runs after the settings loop, so the media-only controls follow the stored
            // content type.
            DisplayArticleGroupingOptions(ddlContentType.SelectedValue);
        }

        /// <summary>
        /// Each item shows the enum name as its text and the enum's integer value as its value.
        /// These values are what OnSave and DisplayArticleGroupingOptions compare against.
        /// </summary>
        private void LoadContentTypes()
        {
            ddlContentType.Items.Add(new ListItem(ContentType.Editorial.ToString(), ((int)ContentType.Editorial).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Article.ToString(), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Media.ToString(), ((int)ContentType.Media).ToString(CultureInfo.InvariantCulture)));
        }

        public override string Title { get { return "Search Results"; } }

        public override void OnSave()
        {
            // "-1" means no content type was chosen. In that case neither the type nor the
            // media-only settings are saved.
            if (ddlContentType.SelectedValue != "-1")
            {
                AddModuleSettingToCollection(hdnContentType.Value, "SearchResultContentType",
                                             ddlContentType.SelectedValue);
                string mediaSelectedValue = ((int)ContentType.Media).ToString(CultureInfo.CurrentCulture);
                // The grouping flag and the article type list are saved only for Media. For other
                // content types any stored values are left untouched.
                if (ddlContentType.SelectedValue == mediaSelectedValue)
                {
                    string value = GetCheckBoxState(chkGroupByType);
                    AddModuleSettingToCollection(hdnGroupByType.Value, "SearchResultGroupArticles",
                                                 value);
                    string articleIdList = GetSelectedArticleTypeIdList();
                    AddModuleSettingToCollection(hdnArticleType.Value, "SearchResultArticleTypeList",
                                                 articleIdList);
                }
            }
            // Empty or whitespace-only text boxes are skipped, so a blank field does not write a
            // setting.
            if (!string.IsNullOrEmpty(txtDatabaseResults.Text.Trim()))
            {
                AddModuleSettingToCollection(hdnDatabaseResults.Value, "SearchResultNumberOfDatabaseResults",
                                             txtDatabaseResults.Text.Trim());
            }
            if (!string.IsNullOrEmpty(txtModuleResults.Text.Trim()))
            {
                AddModuleSettingToCollection(hdnModuleResults.Value, "SearchResultNumberOfModuleResults",
                                             txtModuleResults.Text.Trim());
            }
            if (!string.IsNullOrEmpty(searchHeaderLinkText.Text.Trim()))
            {
                AddModuleSettingToCollection(searchHeaderLinkTextHidden.Value, "SearchHeaderLinkText",
                                             searchHeaderLinkText.Text.Trim());
            }
            // The base save runs last, after every changed setting has been added to the
            // collection.
            base.OnSave();
        }

        /// <summary>
        /// All media-only controls are hidden first and shown again only when the given value
        /// equals Media's integer value.
        /// </summary>
        private void DisplayArticleGroupingOptions(string contentType)
        {
            ltlGroupByType.Visible = false;
            chkGroupByType.Visible = false;
            ltlArticleType.Visible = false;
            lstArticleType.Visible = false;
            btnAddArticleType.Visible = false;
            btnRemoveArticleType.Visible = false;
            txtArticleTypeFilter.Visible = false;
            btnMoveUp.Visible = false;
            btnMoveDown.Visible = false;
            string mediaSelectedValue = ((int)ContentType.Media).ToString(CultureInfo.CurrentCulture);
            if (contentType == mediaSelectedValue)
            {
                ltlGroupByType.Visible = true;
                chkGroupByType.Visible = true;
                ltlArticleType.Visible = true;
                lstArticleType.Visible = true;
                btnAddArticleType.Visible = true;
                btnRemoveArticleType.Visible = true;
                txtArticleTypeFilter.Visible = true;
                btnMoveUp.Visible = true;
                btnMoveDown.Visible = true;
            }
        }

        /// <summary>
        /// Besides the check, this posts a warning to the user when the id is already in the list.
        /// Each item value must parse as an integer.
        /// </summary>
        private bool IsContainListItem(ListBox lstSource, int newItem)
        {
            for (int i = 0; i < lstSource.Items.Count; i++)
            {
                if (int.Parse(lstSource.Items[i].Value) == newItem)
                {
                    NotifyHelper.SetMessage("Article type already added", "warning");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the list in its current display order, so the move buttons decide the saved
        /// order. Items 4 and 9 give "4,9" once the trailing comma is removed, and an empty list
        /// gives an empty result.
        /// </summary>
        private string GetSelectedArticleTypeIdList()
        {
            StringBuilder strTextId = new StringBuilder();
            for (int i = 0; i < lstArticleType.Items.Count; i++)
            {
                ListItem item = lstArticleType.Items[i];
                ArticleType selectedType = _articleService.GetArticleType(int.Parse(item.Value));
                strTextId.Append(selectedType.Id.ToString(CultureInfo.InvariantCulture));
                strTextId.Append(",");
            }
            return StringHelper.RemoveEndingComma(strTextId.ToString());
        }

        /// <summary>
        /// Ids that find no article type are skipped by AddArticleTypetoList.
        /// </summary>
        private void SetSelectedArticleTypeList(string articleTypeList)
        {
            if (!string.IsNullOrEmpty(articleTypeList))
            {
                string[] splittedList = articleTypeList.Split(',');
                for (int i = 0; i < splittedList.Length; i++)
                {
                    ArticleType selectedType = _articleService.GetArticleType(int.Parse(splittedList[i]));
                    AddArticleTypetoList(selectedType);
                }
            }
        }

        protected void btnAddArticleType_Click(object sender, EventArgs e)
        {
            int articleTypeId;
            // Text that is not an integer is ignored, and the filter box is still cleared
            // afterwards.
            if (int.TryParse(txtArticleTypeFilter.Text.Trim(), out articleTypeId))
            {
                if (!IsContainListItem(lstArticleType, articleTypeId))
                {
                    ArticleType selectedType = _articleService.GetArticleType(articleTypeId);
                    AddArticleTypetoList(selectedType);
                }
            }
            txtArticleTypeFilter.Text = string.Empty;
        }

        /// <summary>
        /// The entry text is the type name followed by its site name in brackets. The value is the
        /// type id, which the save and the duplicate check both parse.
        /// </summary>
        private void AddArticleTypetoList(ArticleType articleType)
        {
            if (articleType != null)
            {
                VerticalPlatform.Core.Data.Entities.Site articleTypeSite = _siteService.GetSite(articleType.SiteId);
                lstArticleType.Items.Add(new ListItem(articleType.ArticleTypeName + "(" + articleTypeSite.Name + ")", articleType.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Nothing happens when no item is selected.
        /// </summary>
        protected void btnRemoveArticleType_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1)
            {
                lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
            }
        }

        /// <summary>
        /// The selected item is removed and inserted one place higher. Index 2 goes to index 1, and
        /// index 0 stays where it is.
        /// </summary>
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1 && lstArticleType.SelectedIndex != 0)
            {
                var upPosition = lstArticleType.SelectedIndex - 1;
                var selectedItem = lstArticleType.Items[lstArticleType.SelectedIndex];
                lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
                lstArticleType.Items.Insert(upPosition, selectedItem);
            }
        }

        /// <summary>
        /// The mirror of btnMoveUp_Click: the last item cannot move down.
        /// </summary>
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstArticleType.SelectedIndex != -1 && lstArticleType.SelectedIndex != lstArticleType.Items.Count - 1)
            {
                var downPosition = lstArticleType.SelectedIndex + 1;
                var selectedItem = lstArticleType.Items[lstArticleType.SelectedIndex];
                lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
                lstArticleType.Items.Insert(downPosition, selectedItem);
            }
        }

        /// <summary>
        /// Shows or hides the media-only controls straight away when the content type changes.
        /// </summary>
        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayArticleGroupingOptions(ddlContentType.SelectedValue);
        }

    }
}
