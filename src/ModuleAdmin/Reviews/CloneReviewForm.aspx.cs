/*
 * Copies the form definition of another review type onto the review type given by the "rtid" query
 * value. On the first request OnLoad reads that type's name for the title and lists the site's
 * other review types that have forms. OnSave takes the chosen type and, depending on whether the
 * current type already has a form, either saves the chosen type's form as the current type's form
 * or copies only its Definition into the existing one.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Web;

namespace EvlaRix.ModuleAdmin.Reviews
{
    public class CloneReviewForm : DialogBase
    {
        /// <summary>
        /// Value of the placeholder entry; OnSave treats it as no selection.
        /// </summary>
        private const string EmptyReviewTypeSelectionValue = "-1";
        private int _reviewTypeIdValue;
        private string _reviewTypeTitle;

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private FormService _formService = ServiceFactory.CreateService<FormService>();
        private int _selectedReviewTypeId;

        protected DropDownList reviewTypeList;

        public override string Title
        {
            get
            {
                // Uses the name read in OnLoad on the first request.
                return "Clone Review Form - " + _reviewTypeTitle;
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                return "Clone Review Form";
            }
        }

        private void LoadReviewTypes(int reviewTypeIdValue)
        {
            //Get Review Types
            var reviewTypeCollection = _articleService.GetReviewTypesWithForms(AdminContext.Current.Site.Id);

            //Remove review form
            var filteredReviewTypes = reviewTypeCollection.Where(r => r.Id != reviewTypeIdValue);

            //bind data to dropdown
            reviewTypeList.DataSource = filteredReviewTypes;
            // Each entry shows a review type's Title and posts back its Id.
            reviewTypeList.DataTextField = "Title";
            reviewTypeList.DataValueField = "Id";
            reviewTypeList.DataBind();

            //insert empty item
            var emptyReviewTypeItem = new ListItem("- Select Review Type -", EmptyReviewTypeSelectionValue);
            // Inserted after DataBind so the binding does not drop it.
            reviewTypeList.Items.Insert(0, emptyReviewTypeItem);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The list is bound once; on postbacks the selection comes from posted state.
            if (IsPostBack == false)
            {
                //Get Review Type Id
                _reviewTypeIdValue = Convert.ToInt32(Request["rtid"], CultureInfo.InvariantCulture);

                //Get Review Type Title
                _reviewTypeTitle = _articleService.GetReviewTypeByReviewTypeId(_reviewTypeIdValue).Name;

                //Load review types with form only
                LoadReviewTypes(_reviewTypeIdValue);
            }
        }

        public override void OnSave()
        {
            base.OnSave();

            //Validate
            if (reviewTypeList.SelectedValue != EmptyReviewTypeSelectionValue)
            {
                //Get Review Type Id
                _reviewTypeIdValue = Convert.ToInt32(Request["rtid"], CultureInfo.InvariantCulture);
                // OnLoad stores the id only on the first request, so it is read again from the
                // query string just above; the selected value is another review type's Id.
                _selectedReviewTypeId = Convert.ToInt32(reviewTypeList.SelectedValue, CultureInfo.InvariantCulture);

                //Get Selected review form
                Form selectedReviewForm = _formService.RetrieveForm(ContentType.ReviewType, _selectedReviewTypeId);

                //Save into Current Form
                Form reviewForm = _formService.RetrieveForm(ContentType.ReviewType, _reviewTypeIdValue);

                // When the current type has no form, the retrieved source form object itself gets
                // Id 0 and the current type's id as ContentId before SaveForm.
                if (reviewForm == null)
                {
                    //Create new form if form does not exist
                    selectedReviewForm.Id = 0;
                    selectedReviewForm.ContentId = _reviewTypeIdValue;
                    _formService.SaveForm(selectedReviewForm);
                }
                else
                {
                    //Copy over
                    reviewForm.Definition = selectedReviewForm.Definition;
                    // An existing form keeps its own Id and other fields; only Definition is
                    // replaced.
                    _formService.SaveForm(reviewForm);
                }

                OnDialogEvent(this, DialogEventResult.OK, "The form is copied and saved successfully.", true);
            }
            else
            {
                // Nothing is saved while the placeholder is selected.
                OnDialogEvent(this, DialogEventResult.ValidationError, "Please select a review type.", false);
            }
        }
    }
}
