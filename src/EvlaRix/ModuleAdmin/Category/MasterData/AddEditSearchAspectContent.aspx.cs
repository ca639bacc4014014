/*
 * A dialog page that edits the content entries of one search aspect, chosen by the "colIndx" query
 * value, inside the in-memory CategoryInfoModel. A content-type dropdown picks specifications,
 * search groups or fixed product properties, and its selection refills a second dropdown with
 * candidates. Adding or deleting changes the aspect's Contents list, and the grid is rebound from
 * that list after each change and on every request. Contents are keyed by the pair of content type
 * and content id, and that pair is what the duplicate checks use. All edits stay in
 * CategoryInfoModel; the dialog only offers an OK button.
 */
using System;
using System.Data;
using System.Linq;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Admin.Web;
using VerticlePlatform.ElasticSearch.NEST.Helpers;
using VerticalPlatform.Elastic.Core.QueryBuilders.Parameter;
using System.Web.UI.WebControls;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditSearchAspectContent : DialogBase
    {
        /// <summary>
        /// These service instances are created per page instance and are used only to fill and
        /// resolve the dropdown entries.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        /// <summary>
        /// Returns the parsed "colIndx" value, or 0 when it is absent or not an integer; every
        /// member below indexes SearchAspects with it.
        /// </summary>
        public int GroupCollectionIndex
        {
            get
            {
                int groupIndex = 0;
                if (int.TryParse(Request.QueryString["colIndx"], out groupIndex))
                {
                    groupIndex = groupIndex;
                }
                return groupIndex;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The dropdowns are built only on the first request so that the posted selections
            // survive postbacks. The grid is rebound on every request so it always matches the
            // current Contents list.
            if (!Page.IsPostBack)
            {
                LoadContentTypes();
            }

            LoadCategorySearchAspectContents();
        }

        private void LoadContentTypes()
        {
            ddlContentType.Items.Clear();
            // Each item's value is the enum's integer, written with the invariant culture, so
            // int.TryParse can turn it back into a ContentType later.
            ddlContentType.Items.Add(new ListItem(ContentType.Product_Specifications.ToString(), ((int)ContentType.Product_Specifications).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Product_Search_Groups.ToString(), ((int)ContentType.Product_Search_Groups).ToString(CultureInfo.InvariantCulture)));
            ddlContentType.Items.Add(new ListItem(ContentType.Product_Properties.ToString(), ((int)ContentType.Product_Properties).ToString(CultureInfo.InvariantCulture)));

            // This fills the content dropdown for the first content type, so both lists agree on
            // the initial load.
            LoadContentValues();
        }

        private void LoadCategorySearchAspectContents()
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];

            // The grid is bound directly to the Contents list, so a grid row index equals the list
            // position that the delete command removes.
            gvContents.DataSource = searchAspect.Contents;
            gvContents.DataBind();
        }

        protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadContentValues();
        }

        private void LoadContentValues()
        {
            // The list is cleared first, so a change of content type replaces the candidates
            // instead of appending to them.
            ddlContent.Items.Clear();
            int siteId = AdminContext.Current.Site.Id;
            int contentType;
            if (int.TryParse(ddlContentType.SelectedValue, out contentType))
            {
                switch ((ContentType)contentType)
                {
                    case ContentType.Product_Specifications:
                        var specifications = new SpecificationTypeCollection();
                        // Specifications are sorted by their SpecType text, and search groups
                        // below by Name, before they are added to the dropdown.
                        specifications.AddRange(_productService.GetSpecifications(siteId).OrderBy(x => x.SpecType).ToList());
                        foreach (var spec in specifications)
                        {
                            ddlContent.Items.Add(new ListItem(spec.SpecType, spec.Id.ToString(CultureInfo.InvariantCulture)));
                        }
                        break;

                    case ContentType.Product_Search_Groups:
                        var searchGroups = new SearchGroupCollection();
                        searchGroups.AddRange(_searchCategoryService.GetSearchGroupsBySiteId(siteId).OrderBy(x => x.Name).ToList());
                        foreach (var group in searchGroups)
                        {
                            ddlContent.Items.Add(new ListItem(group.Name, group.Id.ToString(CultureInfo.InvariantCulture)));
                        }
                        break;

                    case ContentType.Product_Properties:
                        // Product properties are a fixed set of six search fields; each item's
                        // value is the field's enum integer, not a database id.
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Brand));
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Color));
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Price));
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Grade));
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Length));
                        ddlContent.Items.Add(GetProductPropertyListItem(ProductSearchField.Pole));
                        break;
                }
            }
        }

        private ListItem GetProductPropertyListItem(ProductSearchField field)
        {
            string label = SearchHelper.GetProductSearchFieldName(field);
            string value = ((int)field).ToString(CultureInfo.InvariantCulture);
            return new ListItem(label, value);
        }

        protected void gvContents_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command argument is the row index that RowDataBound wrote into the delete
            // button. The row is removed from the model and the grid is rebound so the remaining
            // rows get new indexes.
            if (e.CommandName == "DeleteContent")
            {
                //Get the argument
                int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);

                CategoryInfoModel.SearchAspects[GroupCollectionIndex].Contents.RemoveAt(rowIndex);
                LoadCategorySearchAspectContents();
            }
        }

        protected void gvContents_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            CategorySearchAspectContent content = e.Row.DataItem as CategorySearchAspectContent;
            // Header and footer rows have no DataItem, so the cast yields null and they are
            // skipped.
            if (content != null)
            {
                Literal ltlContentType = e.Row.FindControl("ltlContentType") as Literal;
                if (ltlContentType != null)
                {
                    ltlContentType.Text = content.ContentType.ToString();
                }

                Literal ltlContentName = e.Row.FindControl("ltlContentName") as Literal;
                if (ltlContentName != null)
                {
                    // For product properties, the label is rebuilt from ContentId through
                    // SearchHelper instead of the stored ContentName. The stored name comes from
                    // GetProductSearchFieldValue, while this displays GetProductSearchFieldName.
                    if (content.ContentType == ContentType.Product_Properties)
                    {
                        ltlContentName.Text = SearchHelper.GetProductSearchFieldName((ProductSearchField)content.ContentId);
                    }
                    else
                    {
                        ltlContentName.Text = content.ContentName;
                    }
                }

                CheckBox chkOmitNorms = e.Row.FindControl("chkOmitNormsValue") as CheckBox;
                if (chkOmitNorms != null)
                {
                    chkOmitNorms.Checked = content.OmitNorms;
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    //Set the row index as the CommandArgument property
                    lbtnDelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// The selected content type decides which add routine reads ddlContent. An unparsable type
        /// adds nothing, but the grid is still rebound.
        /// </summary>
        protected void btnAddContent_Click(object sender, EventArgs e)
        {
            int contentType;
            if (int.TryParse(ddlContentType.SelectedValue, out contentType))
            {
                switch ((ContentType)contentType)
                {
                    case ContentType.Product_Specifications:
                        AddSpecificationTypeContent();
                        break;

                    case ContentType.Product_Search_Groups:
                        AddSearchGroupContent();
                        break;

                    case ContentType.Product_Properties:
                        AddProductContent();
                        break;
                }
            }

            LoadCategorySearchAspectContents();
        }

        private void AddSpecificationTypeContent()
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];
            int specTypeId;
            if (int.TryParse(ddlContent.SelectedValue, out specTypeId))
            {
                // The specification is fetched before the duplicate check. Its SpecType text
                // becomes the stored content name.
                VerticalPlatform.Core.Data.Entities.SpecificationType spec = _productService.GetSpecificationType(specTypeId);
                // The duplicate check matches both type and id, so the same numeric id can still
                // be added under a different content type.
                if (searchAspect.Contents.FirstOrDefault(x => x.ContentType == ContentType.Product_Specifications && x.ContentId == specTypeId) == null)
                {
                    AddCategorySearchAspectContent(ContentType.Product_Specifications, specTypeId, spec.SpecType);
                }
                else
                {
                    NotifyHelper.SetMessage("Selected specification type is already added.", "error");
                }
            }
        }

        private void AddSearchGroupContent()
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];
            int searchGroupId;
            if (int.TryParse(ddlContent.SelectedValue, out searchGroupId))
            {
                // The group's own Id and Name are stored; the Id equals searchGroupId, which the
                // duplicate check uses.
                SearchGroup group = _searchCategoryService.GetSearchGroup(searchGroupId);
                if (searchAspect.Contents.FirstOrDefault(x => x.ContentType == ContentType.Product_Search_Groups && x.ContentId == searchGroupId) == null)
                {
                    AddCategorySearchAspectContent(ContentType.Product_Search_Groups, group.Id, group.Name);
                }
                else
                {
                    NotifyHelper.SetMessage("Selected search group is already added.", "error");
                }
            }
        }

        private void AddProductContent()
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];
            int productPropertyId;
            if (int.TryParse(ddlContent.SelectedValue, out productPropertyId))
            {
                if (searchAspect.Contents.FirstOrDefault(x => x.ContentType == ContentType.Product_Properties && x.ContentId == productPropertyId) == null)
                {
                    // The parsed value is cast back to ProductSearchField, and SearchHelper's
                    // field value is stored as the content name.
                    AddCategorySearchAspectContent(ContentType.Product_Properties, productPropertyId, SearchHelper.GetProductSearchFieldValue((ProductSearchField)productPropertyId));
                }
                else
                {
                    NotifyHelper.SetMessage("Selected product property is already added.", "error");
                }
            }
        }

        private void AddCategorySearchAspectContent(ContentType contentType, int contentId, string contentName)
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];

            CategorySearchAspectContent content = new CategorySearchAspectContent();
            // The new content is linked to the aspect through the aspect's current Id.
            content.CategorySearchAspectId = searchAspect.CategorySearchAspect.Id;
            content.ContentType = contentType;
            content.ContentId = contentId;
            content.ContentName = contentName;
            // OmitNorms comes from the page-level chkOmitNorms checkbox, not from the per-row
            // chkOmitNormsValue boxes in the grid.
            content.OmitNorms = chkOmitNorms.Checked;

            searchAspect.Contents.Add(content);
        }

        public override string Title
        {
            get { return "Add/Edit Category Search Aspect Contents"; }
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        /// <summary>
        /// Only an OK button is offered, because adds and deletes take effect on the model as soon
        /// as they are clicked.
        /// </summary>
        public override DialogButtons Buttons
        {
            get { return DialogButtons.OK; }
        }
    }
}
