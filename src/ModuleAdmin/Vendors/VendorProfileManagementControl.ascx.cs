/*
 * Edits a vendor's profile settings in the admin site: the summary text, one linked article,
 * manually associated product categories, a top-ten content list and which profile tabs are shown.
 * On load it rebuilds the tab checkboxes, then walks VendorInfoModel.ParameterList to fill the
 * controls, sets the popup links and binds both grids from the VendorInfoModel collections.
 * Categories are kept as a pipe-separated string of "id,sortOrder" pairs and top-ten items as
 * "id,type,sortOrder" triples. Each remove command edits the shared list, re-encodes the matching
 * parameter and rebinds its grid. Save copies the controls back into the parameters only when
 * Validate succeeds.
 */
namespace EvlaRix.ModuleAdmin.Vendors
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Text;
  using System.Web.UI.WebControls;

  using VerticalPlatform.Admin.Web;
  using VerticalPlatform.Admin.Web.UI;
  using VerticalPlatform.Core.Data.Entities;
  using VerticalPlatform.Core.Data.Entities.Parameters;
  using VerticalPlatform.Core.Helpers;
  using VerticalPlatform.Core.Services;

  using EvlaRix.Helpers;

  /// <summary>
  /// The vendor profile management control.
  /// </summary>
  public class VendorProfileManagementControl : ControlBase
  {
    /// <summary>
    /// The sort order field index.
    /// </summary>
    private const int SortOrderIndex = 1;

    /// <summary>
    /// The category id field index.
    /// </summary>
    private const int CategoryIdIndex = 0;

    /// <summary>
    /// Holds the summary text, read from and written back to the VendorSummary parameter.
    /// </summary>
    protected TextBox vendorSummaryText;

    protected TextBox vendorArticleName;

    /// <summary>
    /// Holds the article id that Save stores in the VendorArticle parameter; Validate checks it
    /// against the current site.
    /// </summary>
    protected TextBox vendorArticleId;

    /// <summary>
    /// Set only when the linked article was found among archived articles.
    /// </summary>
    protected Label articleIsArchivedLabel;

    /// <summary>
    /// One checkbox per VendorProfileDisplaySettings value, each with that value's integer as its
    /// Value.
    /// </summary>
    protected CheckBoxList vendorProfileDisplay;

    protected HyperLink lnkTopTenContentAssociate;

    /// <summary>
    /// Lists VendorInfoModel.VendorTopTenContent in ascending SortOrder.
    /// </summary>
    protected GridView vendorTopTenGrid;

    protected HyperLink addCategory;

    /// <summary>
    /// Lists VendorInfoModel.ManualProductCategories in ascending SortOrder.
    /// </summary>
    protected GridView categoryAssociationGrid;

    /// <summary>
    /// The category service.
    /// </summary>
    private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

    /// <summary>
    /// Used for the linked-article lookup, for validation and for article type names in the top-ten
    /// grid.
    /// </summary>
    private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

    /// <summary>
    /// Fallback lookup when an article id is not found by the article service.
    /// </summary>
    private ArchivedArticleService _archivedArticleService = ServiceFactory.CreateService<ArchivedArticleService>();

    /// <summary>
    /// Used only to flag archived products in the top-ten grid.
    /// </summary>
    private ArchivedProductService _archivedProductService = ServiceFactory.CreateService<ArchivedProductService>();

    /// <summary>
    /// Supplies display names for top-ten content of any type.
    /// </summary>
    private ContentService _contentService = ServiceFactory.CreateService<ContentService>();


    /// <summary>
    /// The on load.
    /// </summary>
    /// <param name="e">
    /// The e.
    /// </param>
    protected override void OnLoad(EventArgs e)
    {
      // load the vendor profile display options
      this.LoadVendorDisplayOptions();

      // get the vendor's rating link details
      this.LoadParameters();

      // The display options are loaded before LoadParameters because SetVendorDisplayOptions only
      // selects items that already exist. Clearing them afterwards would drop the stored
      // selection.
      this.SetNavigationLinks();

      // This binds again after LoadParameters, so the grid shows ManualProductCategories even when
      // no VendorCategory parameter exists.
      this.categoryAssociationGrid.DataSource =
        VendorInfoModel.ManualProductCategories.OrderBy(x => x.SortOrder);

      this.categoryAssociationGrid.DataBind();

      // load the vendor top 10
      this.vendorTopTenGrid.DataSource = VendorInfoModel.VendorTopTenContent.OrderBy(x => x.SortOrder);
      // Same as the category grid, this covers vendors without a VendorTopTen parameter.
      this.vendorTopTenGrid.DataBind();
    }

    /// <summary>
    /// The load parameters.
    /// </summary>
    private void LoadParameters()
    {
      // iterator to find the parameters
      foreach (VendorParameter param in VendorInfoModel.ParameterList)
      {
        // Parameter types not handled here are skipped and leave their controls untouched.
        switch (param.ParameterType)
        {
          // assign values to the parameters
          case ParameterType.VendorSummary:

            // update the control
            this.vendorSummaryText.Text = param.ParameterValue;
            break;

          // A stored article id is looked up first among live articles, then among archived ones.
          // If neither holds it, the id and name boxes keep whatever they held before.
          case ParameterType.VendorArticle:

            int id;

            // An empty or non-numeric stored value leaves the article fields unfilled.
            if (!string.IsNullOrEmpty(param.ParameterValue) && int.TryParse(param.ParameterValue, out id))
            {
              var associatedArticle = this._articleService.GetArticle(id);

              if (associatedArticle != null)
              {
                this.vendorArticleId.Text = associatedArticle.Id.ToString(CultureInfo.InvariantCulture);
                this.vendorArticleName.Text = associatedArticle.Title;
              }
              else
              {
                var archivedArticle = this._archivedArticleService.GetArchivedArticleByArticleId(id);
                if (archivedArticle != null)
                {
                  this.vendorArticleId.Text = archivedArticle.ArticleId.ToString(CultureInfo.InvariantCulture);
                  this.vendorArticleName.Text = archivedArticle.Title;
                  // For a stored id of 42 the label reads "Article : 42 is archived".
                  this.articleIsArchivedLabel.Text = string.Format("Article : {0} is archived", id);
                }
              }

            }

            break;
          // Each of these three cases rebuilds its control from the stored string. The tab case
          // relies on the checkbox items having been created first in OnLoad.
          case ParameterType.VendorCategory:
            this.BindCategoriesGrid(param.ParameterValue);
            break;
          case ParameterType.VendorTopTen:
            this.BindTopTenContentGrid(param.ParameterValue);
            break;
          case ParameterType.VendorProfileDisplayTabs:
            this.SetVendorDisplayOptions(param.ParameterValue);
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Binds the categories grid.
    /// </summary>
    /// <param name="categoryIds">
    /// The category ids.
    /// </param>
    private void BindCategoriesGrid(string categoryIds)
    {
      // do we have a list
      if (!string.IsNullOrEmpty(categoryIds))
      {
        // turn the string into an array
        var categories = categoryIds.Split('|');

        // anything in the array
        if (categories.Length > 0)
        {
          // clear the existing content
          VendorInfoModel.ManualProductCategories.Clear();

          // The list is cleared first, so the stored string fully replaces any categories already
          // in memory.
          int id;
          int sortOrder;

          // iterator for the ids
          foreach (var cat in categories)
          {
            // get the id and the sort order
            if (int.TryParse(cat.Split(',')[CategoryIdIndex], out id)
                && int.TryParse(cat.Split(',')[SortOrderIndex], out sortOrder))
            {
              // Pairs that are not numeric are skipped, and so are ids whose category no longer
              // exists. A later Save therefore leaves them out of the stored string.
              var category = this._categoryService.GetCategory(id);

              // add the category to the vendors manaul content
              if (category != null)
              {
                // Links the vendor to the category. The sort order from the string is kept, and
                // the grid orders rows by it.
                var contentToContent = new ContentToContent
                                         {
                                           ContentId = VendorInfoModel.Vendor.Id, 
                                           ContentType = ContentType.Vendor, 
                                           AssociatedContentId = category.Id, 
                                           AssociatedContentType = ContentType.Category, 
                                           SortOrder = sortOrder
                                         };

                // For "12,1|7,2", category 12 is added with sort order 1 and category 7 with sort
                // order 2, provided both exist.
                VendorInfoModel.ManualProductCategories.Add(contentToContent);
              }
            }
          }
        }
      }

      // bind to the grid
      this.categoryAssociationGrid.DataSource =
        VendorInfoModel.ManualProductCategories.OrderBy(x => x.SortOrder);

      // The grid shows the rebuilt list ordered by SortOrder, not in string order.
      this.categoryAssociationGrid.DataBind();
    }


    /// <summary>
    /// The save.
    /// </summary>
    public override void Save()
    {
      // When validation fails nothing is copied, and the parameters keep their earlier values.
      if (this.Validate())
      {
        // save parameter values
        var param = VendorInfoModel.GetVendorParameter(ParameterType.VendorSummary);
        param.ParameterValue = this.vendorSummaryText.Text;

        param = VendorInfoModel.GetVendorParameter(ParameterType.VendorArticle);
        // The text is stored as entered, so a blank box gives an empty VendorArticle value.
        param.ParameterValue = this.vendorArticleId.Text;

        param = VendorInfoModel.GetVendorParameter(ParameterType.VendorCategory);
        // Categories and top-ten items are encoded from the in-memory lists, not from the grids.
        param.ParameterValue = this.GetManualCategoryIds();

        param = VendorInfoModel.GetVendorParameter(ParameterType.VendorTopTen);
        param.ParameterValue = this.GetVendorParameterValue();

        param = VendorInfoModel.GetVendorParameter(ParameterType.VendorProfileDisplayTabs);
        // Stores the values of the checked tab boxes.
        param.ParameterValue = this.GetVendorDisplayOptions();
      }
    }

    /// <summary>
    /// The validate.
    /// </summary>
    /// <returns>
    /// The System.Boolean.
    /// </returns>
    public override bool Validate()
    {
      // Starts from the base result, so a base failure also makes this return false.
      var valid = base.Validate();

      // error holder
      var errorString = new StringBuilder();

      // validation for the associated vendor artice ID
      int associatedArticleID;

      // A blank or non-numeric id skips the check entirely, so an empty article box passes.
      if (Int32.TryParse(this.vendorArticleId.Text.Trim(), out associatedArticleID))
      {
        // check whether the article exists on this site
        var article = this._articleService.GetArticle(associatedArticleID);

        if (article == null)
        {
          // check whether the archived article exists on this site
          var archivedArticle = this._archivedArticleService.GetArchivedArticleByArticleId(associatedArticleID);

          // An archived article is accepted only if it belongs to the current admin site. The same
          // rule applies to live articles below.
          if (archivedArticle == null || archivedArticle.SiteId != AdminContext.Current.Site.Id)
          {
            valid = false;
            errorString.Append("Invalid vendor article selected. ");
          }
        }
        else if (article.SiteId != AdminContext.Current.Site.Id)
        {
          valid = false;
          errorString.Append("Invalid vendor article selected. ");
        }
      }

      if (!valid)
      {
        // The collected messages are shown whenever the result is invalid.
        NotifyHelper.SetMessage(errorString.ToString(), "error");
      }

      return valid;
    }

    /// <summary>
    /// The get manual category ids.
    /// </summary>
    /// <returns>
    /// The System.String.
    /// </returns>
    private string GetManualCategoryIds()
    {
      //// encode the content ability
      var sb = new StringBuilder();

      // Writes "id,sortOrder|" for each category, in list order. Two categories, 12 with sort
      // order 1 and 7 with sort order 2, give "12,1|7,2|".
      foreach (var content in VendorInfoModel.ManualProductCategories)
      {
        sb.Append(content.AssociatedContentId);
        sb.Append(',');
        sb.Append(content.SortOrder);
        sb.Append('|');
      }

      // Passed through StringHelper.RemoveEndingPipeline before being returned, in the pair format
      // that BindCategoriesGrid parses.
      return StringHelper.RemoveEndingPipeline(sb.ToString());
    }

    /// <summary>
    /// The category association grid_ row command.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    protected void categoryAssociationGrid_RowCommand(object sender, GridViewCommandEventArgs e)
    {
      // The argument is the category id that RowDataBound put on the remove button.
      var id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
      if (e.CommandName == "RemoveAssociation")
      {
        // The row is found by category id within ManualProductCategories.
        var contentToContent =
          VendorInfoModel.GetContentToContentByAssociatedId(VendorInfoModel.ManualProductCategories, id);

        VendorInfoModel.ManualProductCategories.Remove(contentToContent);

        var param = VendorInfoModel.GetVendorParameter(ParameterType.VendorCategory);
        // The stored parameter is updated at once, so the removal shows even before Save runs.
        param.ParameterValue = this.GetManualCategoryIds();

        // Rebuilding from the new string clears the list and reloads each remaining category from
        // the service.
        this.BindCategoriesGrid(param.ParameterValue);
      }
    }

    /// <summary>
    /// The category association grid_ row data bound.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    protected void categoryAssociationGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      // is this a gridview row
      var contentToContent = e.Row.DataItem as ContentToContent;

      // Header and footer rows have no ContentToContent data item, so they are skipped.
      if (contentToContent != null)
      {
        var category = this._categoryService.GetCategory(contentToContent.AssociatedContentId);

        // If the category no longer exists, the row's labels and buttons are left unset.
        if (category != null)
        {
          // get the controls
          var catIdControl = e.Row.FindControl("categoryId") as Label;
          catIdControl.Text = category.Id.ToString(CultureInfo.InvariantCulture);

          var catNameControl = e.Row.FindControl("categoryName") as Label;
          catNameControl.Text = category.Name;

          var sortOrderControl = e.Row.FindControl("sortOrder") as Label;
          sortOrderControl.Text = contentToContent.SortOrder.ToString(CultureInfo.InvariantCulture);

          // remove
          var removeButton = e.Row.FindControl("removeButton") as LinkButton;
          // Read back by categoryAssociationGrid_RowCommand to find the row to remove.
          removeButton.CommandArgument = category.Id.ToString(CultureInfo.InvariantCulture);

          // edit
          var urlParameters = new Dictionary<string, string>();
          urlParameters.Add("vid", VendorInfoModel.Vendor.Id.ToString(CultureInfo.InvariantCulture));
          urlParameters.Add("catid", category.Id.ToString(CultureInfo.InvariantCulture));

          var editButton = e.Row.FindControl("editButton") as HyperLink;
          // The edit popup gets both the vendor id (vid) and the category id (catid).
          editButton.NavigateUrl = Navigation.GetPopupNavigationUrl(
            PopupControl.VendorProductCategoryAssociation, 
            urlParameters);
        }
      }
    }

    /// <summary>
    /// The set the navigation links.
    /// </summary>
    private void SetNavigationLinks()
    {
      // Both popups share this dictionary, which carries only the vendor id.
      var urlParameters = new Dictionary<string, string>();
      urlParameters.Add("vid", VendorInfoModel.Vendor.Id.ToString(CultureInfo.InvariantCulture));
      this.addCategory.NavigateUrl = Navigation.GetPopupNavigationUrl(
        PopupControl.VendorProductCategoryAssociation, 
        urlParameters);

      // top ten content
      this.lnkTopTenContentAssociate.NavigateUrl = Navigation.GetPopupNavigationUrl(
        PopupControl.VendorTopTenContent, 
        urlParameters);
    }

    /// <summary>
    /// The grid top ten content_ row data bound.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    protected void vendorTopTenGrid_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      // As in the category grid, rows without a ContentToContent item are skipped.
      var content = e.Row.DataItem as ContentToContent;

      if (content != null)
      {
        // get the controls
        var vendorTopTenContentId = e.Row.FindControl("vendorTopTenContentId") as Label;
        vendorTopTenContentId.Text = content.AssociatedContentId.ToString(CultureInfo.InvariantCulture);

        var vendorTopTenContentType = e.Row.FindControl("vendorTopTenContentType") as Label;
        vendorTopTenContentType.Text = content.AssociatedContentType.ToString();

        var vendorTopTenContenName = e.Row.FindControl("vendorTopTenContentName") as Label;
        // The content service supplies the default name. The archived checks below can replace it.
        vendorTopTenContenName.Text =
          this._contentService.GetContentName(content.AssociatedContentType, content.AssociatedContentId);

        // Products are also looked up in the archive. When a match is found, its name replaces the
        // default and the id cell gets a marker.
        if (content.AssociatedContentType == ContentType.Product)
        {
          var product = this._archivedProductService.GetArchivedProductByProductId(content.AssociatedContentId);

          // A found product with ProductId 0 is not treated as archived.
          if (product != null && product.ProductId != 0)
          {
            vendorTopTenContenName.Text = product.ProductName;
            // The id label's text gets an inline HTML span appended after the id.
            vendorTopTenContentId.Text += "<span style='color:red;font-size: small;'>* Product is archived</span>";
          }
        }

        // For an article, the type name comes from the live article if one exists, otherwise from
        // the archived copy. In the archived case the title and an archive marker are set as well.
        if (content.AssociatedContentType == ContentType.Article)
        {
          var article = this._articleService.GetArticle(content.AssociatedContentId);

          if (article != null)
          {
            var vendorTopTenArticleType = e.Row.FindControl("vendorTopTenArticleType") as Label;
            var articleType = this._articleService.GetArticleType(article.TypeId);
            vendorTopTenArticleType.Text = articleType.ArticleTypeName;
          }
          else
          {
            var archivedArticle = this._archivedArticleService.GetArchivedArticleByArticleId(content.AssociatedContentId);

            if (archivedArticle != null)
            {
              var vendorTopTenArticleType = e.Row.FindControl("vendorTopTenArticleType") as Label;
              var articleType = this._articleService.GetArticleType(archivedArticle.ArticleTypeId);
              vendorTopTenArticleType.Text = articleType.ArticleTypeName;
              vendorTopTenContenName.Text = archivedArticle.Title;
              vendorTopTenContentId.Text += "<span style='color:red;font-size: small;'>* Article is archived</span>";
            }
          }

        }

        // The grid's row order already follows SortOrder; this label shows the value itself.
        var vendorTopTenContentSortOrder = e.Row.FindControl("vendorTopTenSortOrder") as Label;
        vendorTopTenContentSortOrder.Text = content.SortOrder.ToString(CultureInfo.InvariantCulture);

        // remove
        var removeButton = e.Row.FindControl("removeButtonTopContent") as LinkButton;
        // The argument joins the id and the integer of the content type, such as "42,<type
        // value>". Both are needed because one id can belong to different content types.
        removeButton.CommandArgument = content.AssociatedContentId.ToString(CultureInfo.InvariantCulture) + "," + ((int)content.AssociatedContentType).ToString(CultureInfo.InvariantCulture);

        // edit
        var urlParameters = new Dictionary<string, string>();
        urlParameters.Add("vid", VendorInfoModel.Vendor.Id.ToString(CultureInfo.InvariantCulture));
        // The edit popup gets vid, the content id (cid) and the content type integer (ctid).
        urlParameters.Add("cid", content.AssociatedContentId.ToString(CultureInfo.InvariantCulture));
        urlParameters.Add("ctid", ((int)content.AssociatedContentType).ToString(CultureInfo.InvariantCulture));

        var editButton = e.Row.FindControl("editButtonTopContent") as HyperLink;
        editButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorTopTenContent, urlParameters);
      }
    }

    /// <summary>
    /// The grid top ten content_ row command.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    protected void vendorTopTenGrid_RowCommand(object sender, GridViewCommandEventArgs e)
    {
      // Splits the "id,type" argument built in vendorTopTenGrid_RowDataBound.
      var argument = e.CommandArgument.ToString().Split(',');
      var id = Convert.ToInt32(argument[0], CultureInfo.InvariantCulture);
      if (e.CommandName == "RemoveAssociation")
      {
        // The item is matched on both id and content type, in line with how the argument was
        // built.
        var contentToContent =
          VendorInfoModel.VendorTopTenContent.FirstOrDefault(c => c.AssociatedContentId == id && (int)c.AssociatedContentType == Convert.ToInt32(argument[1], CultureInfo.InvariantCulture));

        VendorInfoModel.VendorTopTenContent.Remove(contentToContent);

        var param = VendorInfoModel.GetVendorParameter(ParameterType.VendorTopTen);
        // Re-encodes the shortened list into the VendorTopTen parameter.
        param.ParameterValue = this.GetVendorParameterValue();

        // This rebind adds nothing new, because every entry in the new string is already in the
        // list.
        this.BindTopTenContentGrid(param.ParameterValue);
      }
    }

    /// <summary>
    /// Gets the vendor parameter value.
    /// </summary>
    /// <returns></returns> 
    private string GetVendorParameterValue()
    {
      //// encode the content ability
      var sb = new StringBuilder();

      // Writes "id,typeInteger,sortOrder|" per item, in list order, for BindTopTenContentGrid to
      // parse back.
      foreach (var content in VendorInfoModel.VendorTopTenContent)
      {
        sb.Append(content.AssociatedContentId);
        sb.Append(',');
        // The content type is stored as its integer so the parser can cast it back to ContentType.
        sb.Append(Convert.ToInt32(content.AssociatedContentType).ToString());
        sb.Append(',');
        sb.Append(content.SortOrder);
        sb.Append('|');
      }

      return StringHelper.RemoveEndingPipeline(sb.ToString());
    }

    /// <summary>
    /// Binds the top ten content grid.
    /// </summary>
    /// <param name="vendorParameterValue">
    /// The vendor parameter value.
    /// </param>
    private void BindTopTenContentGrid(string vendorParameterValue)
    {
      // do we have a list
      if (!string.IsNullOrEmpty(vendorParameterValue))
      {
        // turn the string into an array
        var contents = vendorParameterValue.Split('|');

        // anything in the array
        if (contents.Length > 0)
        {
          // Unlike the category grid, this list is not cleared. Entries from the string are merged
          // into it.
          foreach (var content in contents)
          {
            var contentId = Convert.ToInt32(content.Split(',')[0]);
            var associateContentType = Convert.ToInt32(content.Split(',')[1]);
            var sortOrder = Convert.ToInt32(content.Split(',')[2]);
            // An entry is added only if no item with the same id and content type exists. A
            // matching item that is already in memory keeps its own sort order.
            if (VendorInfoModel.VendorTopTenContent.FirstOrDefault(a => a.AssociatedContentId == contentId && (int)a.AssociatedContentType == associateContentType) == null)
            {
              var topContents = new ContentToContent
                                  {
                                    ContentId = VendorInfoModel.Vendor.Id, 
                                    ContentType = ContentType.Vendor, 
                                    AssociatedContentId = contentId, 
                                    AssociatedContentType = (ContentType)associateContentType, 
                                    SortOrder = sortOrder
                                  };

              // The new item links the vendor to the content, with the type and sort order taken
              // from the string.
              VendorInfoModel.VendorTopTenContent.Add(topContents);
            }
          }
        }
      }

      // bind to the grid
      this.vendorTopTenGrid.DataSource = VendorInfoModel.VendorTopTenContent.OrderBy(x => x.SortOrder);
      this.vendorTopTenGrid.DataBind();
    }

    /// <summary>
    /// Loads the vendor display options.
    /// </summary>
    private void LoadVendorDisplayOptions()
    {
      // first clear the check boxes
      this.vendorProfileDisplay.Items.Clear();

      // Items are rebuilt on every load, so any checked state has to be set again from the stored
      // parameter afterwards.
      foreach (VendorProfileDisplaySettings item in Enum.GetValues(typeof(VendorProfileDisplaySettings)).Cast<VendorProfileDisplaySettings>()) 
      {
        // add to items
        this.vendorProfileDisplay.Items.Add(
          new ListItem(EnumHelper.GetVendorProfileDisplaySettingText(item), ((int)item).ToString()));
      }
    }

    /// <summary>
    /// Gets the vendor display options.
    /// </summary>
    /// <returns></returns>
    private string GetVendorDisplayOptions()
    {
      string displayParameters = string.Empty;

      // Only checked items count, and each one contributes its integer Value.
      displayParameters = StringHelper.GetCommaSeparatedString(
          this.vendorProfileDisplay.Items.Cast<ListItem>()
          .Where(li => li.Selected).Select(li => li.Value).ToList());

      return displayParameters;
    }

    /// <summary>
    /// Sets the vendor display options.
    /// </summary>
    /// <param name="displayOptions">
    /// The display Options.
    /// </param>
    private void SetVendorDisplayOptions(string displayOptions)
    {
      if (!string.IsNullOrEmpty(displayOptions))
      {
        // An item is checked when its Value appears as a substring anywhere in the stored string.
        // Items are only ever checked here, never unchecked.
        foreach (var item in
            this.vendorProfileDisplay.Items.Cast<ListItem>()
            .Where(vpd => displayOptions.Contains(vpd.Value)))
        {
          item.Selected = true;
        }
      }
    }
  }
}
