/*
 * Shows the current site's review types in a paged admin grid. On every request, OnLoad sets the
 * pager size, attaches the pager's click handler and loads the current page of data. The page
 * number is kept between postbacks in ViewState. RowDataBound fills each row's labels and builds
 * the edit, design, clone and email-designer links from the row's id. It also stores that id on
 * the two view buttons, and RowCommand later reads it back to register a client script that opens
 * the chosen email template.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data;

namespace EvlaRix.ModuleAdmin.ReviewType
{
    public partial class ReviewTypeList : PageBase
    {
        /// <summary>
        /// Field initializer, so the service is created with each page instance; it serves both the
        /// paged list and the per-row article lookups.
        /// </summary>
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        protected override VerticalPlatform.Core.Data.Entities.AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ReviewType; }
        }

        protected override VerticalPlatform.Core.Data.Entities.AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }


        /// <summary>
        /// Defaults to 1 when nothing is stored or the stored value is empty, so a first visit
        /// shows the first page.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int PageIndex = 1;
                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    PageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return PageIndex;
            }
            set { ViewState["PageIndex"] = value; }
        }

        /// <summary>
        /// Page Review Type List
        /// </summary>
        protected void PagerReviewTypeList_PageIndexClick()
        {
            // The index is stored before reloading because LoadReviewTypeData reads PageIndex
            // rather than the pager. OnLoad has already bound the old page on this request, so a
            // page click binds the grid twice.
            PageIndex = reviewTypePager.CurrentPageNumber;
            LoadReviewTypeData();
        }
        /// <summary>
        /// Page Load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            reviewTypePager.RecordsPerPage = PageSize;
            // Event subscriptions do not survive between requests, so the handler is attached on
            // every load, postbacks included, before the pager raises its click event later in the
            // lifecycle.
            reviewTypePager.PageIndexClickEvent += new Pager.PageIndexClick(PagerReviewTypeList_PageIndexClick);
            LoadReviewTypeData();
            if (!IsPostBack)
            {
                // Set only on the first request; the HyperLink keeps NavigateUrl in its view state
                // across postbacks.
                addReviewTypeHyperLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditReviewType, null);


            }
        }

        /// <summary>
        /// Load Review Data
        /// </summary>
        private void LoadReviewTypeData()
        {
            // The service returns only the slice for the current site, PageSize and PageIndex, and
            // may carry a nullable total count.
            ReviewTypeCollection reviewTypes = _articleService.GetReviewType(SiteId, PageSize, PageIndex);
            gvReviewType.DataSource = reviewTypes;
            gvReviewType.DataBind();

            // The pager is rebuilt only when the total is known; otherwise it keeps whatever it
            // held from earlier requests.
            if (reviewTypes.TotalCount.HasValue)
            {
                reviewTypePager.TotalRecords = reviewTypes.TotalCount.Value;
                reviewTypePager.CreatePager();

            }

        }

        /// <summary>
        /// Serves both view buttons, whose CommandArgument was set to the review type id in
        /// RowDataBound; other commands and non-numeric arguments do nothing.
        /// </summary>
        protected void gvReviewType_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "viewConfirmation" || e.CommandName == "viewPublished")
            {
                int reviewTypeId = 0;
                if (int.TryParse(e.CommandArgument.ToString(), out reviewTypeId))
                {
                    // Only the first view command in a request registers a script under this key.
                    if (!ClientScript.IsStartupScriptRegistered("ViewReviewTemplate"))
                    {
                        int emailType = 0;
                        if (e.CommandName == "viewConfirmation")
                        {
                            emailType = (int)ReviewEmailType.Confirmation;
                        }
                        else
                        {
                            emailType = (int)ReviewEmailType.Published;
                        }
                        // For id 12 and a confirmation request this yields
                        // VP.ReviewList.View('rtid','12','rtet','n'); where n is the integer value
                        // of ReviewEmailType.Confirmation.
                        string functionScript = string.Format(CultureInfo.InvariantCulture, "VP.ReviewList.View('{0}','{1}','{2}','{3}');", "rtid", reviewTypeId, "rtet", emailType.ToString(CultureInfo.InvariantCulture));
                        // Passing true makes ASP.NET wrap the text in script tags, and the script
                        // runs when the page loads.
                        ClientScript.RegisterStartupScript(typeof(string), "ViewReviewTemplate", functionScript, true);
                    }
                }
            }
        }

        protected void gvReviewType_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.ReviewType reviewFormTemplate = (VerticalPlatform.Core.Data.Entities.ReviewType)e.Row.DataItem;
                // nameLabel, reviewTypeIdLabel, sortOrder, descriptionLabel, articleTypeLabel and
                // articleTemplateName are used without null checks, so the row template must
                // contain them. The other controls are optional.
                Label nameLabel = (e.Row.FindControl("nameLabel") as Label);
                nameLabel.Text = reviewFormTemplate.Name;
                Label titleLabel = (e.Row.FindControl("titleLabel") as Label);
                if (titleLabel != null)
                {
                    titleLabel.Text = reviewFormTemplate.Title.ToString(CultureInfo.InvariantCulture);
                }



                CheckBox enabledCheckBox = (e.Row.FindControl("enabledCheckBox") as CheckBox);
                if (enabledCheckBox != null)
                {
                    enabledCheckBox.Checked = reviewFormTemplate.Enabled;
                }

                Label reviewTypeIdLabel = (e.Row.FindControl("reviewTypeIdLabel") as Label);
                // A non-positive id leaves the label with its template text.
                if (reviewFormTemplate.Id > 0)
                    reviewTypeIdLabel.Text = reviewFormTemplate.Id.ToString(CultureInfo.CurrentCulture);


                Label sortOrderLabel = (e.Row.FindControl("sortOrder") as Label);
                sortOrderLabel.Text = reviewFormTemplate.SortOrder.ToString(CultureInfo.CurrentCulture);

                Label descriptionLabel = (e.Row.FindControl("descriptionLabel") as Label);
                descriptionLabel.Text = reviewFormTemplate.Description;

                Label articleTypeLabel = (e.Row.FindControl("articleTypeLabel") as Label);
                Label articleTemplateName = (e.Row.FindControl("articleTemplateName") as Label);

                // Zero means no article type template is linked, and both labels keep their
                // template text. Otherwise each row makes three service calls: the template, its
                // article type, and the article found by the template's TemplateId.
                if (reviewFormTemplate.ArticleTypeTemplateId != 0)
                {
                    ArticleTypeTemplate articleTypeTemplate = _articleService.GetArticleTypeTemplate(reviewFormTemplate.ArticleTypeTemplateId);
                    ArticleType articleType = _articleService.GetArticleType(articleTypeTemplate.ArticleTypeId);
                    Article article = _articleService.GetArticle(articleTypeTemplate.TemplateId);

                    articleTypeLabel.Text = articleType.ArticleTypeName;
                    articleTemplateName.Text = article.Title;
                }

                //edit formHypeLink
                HyperLink editReviewTypeHyperLink = (e.Row.FindControl("editReviewTypeHyperLink") as HyperLink);
                if (editReviewTypeHyperLink != null)
                {
                    // The key rtid is the same one used by the clone link and by the script built
                    // in RowCommand.
                    Dictionary<string, string> idList = new Dictionary<string, string>() { {"rtid",reviewFormTemplate.Id.ToString(CultureInfo.InvariantCulture)
                    }};

                    editReviewTypeHyperLink.NavigateUrl =
                     Navigation.GetPopupNavigationUrl(PopupControl.AddEditReviewType, idList);
                }


                //access to designer
                HyperLink designFormHyperLink = (e.Row.FindControl("designFormHyperLink") as HyperLink);
                if (designFormHyperLink != null)
                {
                    // The designer page takes the id directly rather than through a popup id list.
                    designFormHyperLink.NavigateUrl = Navigation.GetReviewTypeDesignPage(reviewFormTemplate.Id);
                }


                //clone form
                HyperLink cloneFormHyperLink = (e.Row.FindControl("cloneFormHyperLink") as HyperLink);
                if (cloneFormHyperLink != null)
                {
                    Dictionary<string, string> idList = new Dictionary<string, string>() { {"rtid",reviewFormTemplate.Id.ToString(CultureInfo.InvariantCulture)
                    }};

                    cloneFormHyperLink.NavigateUrl =
                     Navigation.GetPopupNavigationUrl(PopupControl.CloneReviewForm, idList);
                }


                //confirmation hyperLink (email template)
                HyperLink editConfirmationtemplate = (e.Row.FindControl("editConfirmationTemplate") as HyperLink);
                if (editConfirmationtemplate != null)
                {
                    // The confirmation and published designer links differ only in the
                    // ReviewEmailType passed.
                    editConfirmationtemplate.NavigateUrl =Navigation.GetReviewEmailDesignerUrl(reviewFormTemplate.Id, ReviewEmailType.Confirmation);
                }

                LinkButton viewConfirmationTemplate = (e.Row.FindControl("viewConfirmationTemplate") as LinkButton);
                if (viewConfirmationTemplate != null)
                {
                    // Invariant digits here keep the int.TryParse in gvReviewType_RowCommand able
                    // to read the value back.
                    viewConfirmationTemplate.CommandArgument = reviewFormTemplate.Id.ToString(CultureInfo.InvariantCulture);
                }

                //publish email  template


                HyperLink editPublishedTemplate = (e.Row.FindControl("editPublishedTemplate") as HyperLink);
                if (editPublishedTemplate != null)
                {
                    editPublishedTemplate.NavigateUrl =Navigation.GetReviewEmailDesignerUrl(reviewFormTemplate.Id, ReviewEmailType.Published);
                }


                LinkButton viewPublishedTemplate = (e.Row.FindControl("viewPublishedTemplate") as LinkButton);
                if (viewPublishedTemplate != null)
                {
                    // Same id as the confirmation button; RowCommand tells the two apart by
                    // CommandName, not by argument.
                    viewPublishedTemplate.CommandArgument = reviewFormTemplate.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
