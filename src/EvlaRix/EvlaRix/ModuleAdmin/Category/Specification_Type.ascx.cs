/*
 * Dialog that creates or edits one specification type for the current admin site. The spectypeid
 * query value picks the mode. On the first request, OnLoad clears the form and then either fills
 * it from the stored record or sets the search checkbox from the site's ElasticEnabled parameter;
 * the title is set on every request. OnSave checks the name and the regular expression, copies the
 * form into a new entity, and reports the outcome through OnDialogEvent.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvlaRix.ModuleAdmin.Category {
    public partial class SpecificationType : DialogBase {
        private string _title;
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Returns 0 when spectypeid is absent or empty, which means add mode. Convert.ToInt32
        /// throws FormatException for non-numeric text.
        /// </summary>
        public int SpecificationTypeId {
            get { return !string.IsNullOrEmpty(Request.QueryString["spectypeid"]) ? Convert.ToInt32(Request.QueryString["spectypeid"], CultureInfo.InvariantCulture) : 0; }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            if (!Page.IsPostBack) {
                Reset();

                if (SpecificationTypeId > 0) {
                    SetSpecificationTypeValues();
                } else {
                    SetSearchEnabledBySearchProvider();
                }
            }

            if (SpecificationTypeId > 0) {
                _title = "Edit Specification Type";
            } else {
                _title = "Add Specification Type";
            }
        }

        /// <summary>
        /// Search defaults to off only when the ElasticEnabled parameter exists and its value is
        /// exactly "1". A missing parameter, or any other value, leaves it on.
        /// </summary>
        void SetSearchEnabledBySearchProvider() { 
            var siteParameter = _siteService.GetSiteParameter(AdminContext.Current.Site.Id, ParameterType.ElasticEnabled);
            if (siteParameter != null && siteParameter.ParameterValue == 1.ToString(CultureInfo.InvariantCulture)) {
                chkSearchEnabled.Checked = false;
            } else {
                chkSearchEnabled.Checked = true;
            }
        }

        /// <summary>
        /// Each failed check raises ShowError and returns before anything is saved.
        /// </summary>
        public override void OnSave() {
            if(!PathHelper.IsAllowedSpecificationType(txtSpecType.Text.Trim())) {
                OnDialogEvent(this, DialogEventResult.ShowError, "This specification type is not allowed to add.");
                return;
            }

            try {
                // Constructing the Regex serves only as a syntax check and the object is
                // discarded. An empty expression passes.
                var expCheck = new Regex(txtExpression.Text);
            } catch(System.ArgumentException) {
                OnDialogEvent(this, DialogEventResult.ShowError, "Invalid regular expression.");
                return;
            }

            VerticalPlatform.Core.Data.Entities.SpecificationType specification = new VerticalPlatform.Core.Data.Entities.SpecificationType();
            // This is 0 for a new type and the edited id otherwise, and both cases go to
            // SaveSpecificationType.
            specification.Id = SpecificationTypeId;
            specification.SpecType = txtSpecType.Text.Trim();
            specification.ValidationExpression = txtExpression.Text.Trim();
            specification.SiteId = AdminContext.Current.Site.Id;
            specification.Enabled = chkEnabled.Checked;
            specification.SearchEnabled = chkSearchEnabled.Checked;
            specification.IsVisible = chkIsVisible.Checked;
            specification.IsExpandedView = chkExpandedView.Checked;
            specification.DisplayEmpty = chkDisplayEmpty.Checked;
            specification.AutoTruncateElasticSearch = chkAutoTruncateElasticSearch.Checked;
            try {
                _productService.SaveSpecificationType(specification);
                OnDialogEvent(this, DialogEventResult.Completed, "Specification type '" + specification.SpecType + "' saved.", true);
            } catch (ConstraintException) {
                OnDialogEvent(this, DialogEventResult.ShowError, "Specification type '" + specification.SpecType + "' already exist in the system.");
            } 
        }

        /// <summary>
        /// Runs before the stored values are loaded, so edit mode overwrites these defaults. In add
        /// mode they stay, except the search checkbox, which SetSearchEnabledBySearchProvider sets
        /// afterwards.
        /// </summary>
        public void Reset() {
            txtSpecType.Text = String.Empty;
            txtExpression.Text = String.Empty;
            chkEnabled.Checked = true;
            chkSearchEnabled.Checked = true;
            chkIsVisible.Checked = true;
            chkExpandedView.Checked = false;
            hdnSpecificationTypeId.Value = String.Empty;
            ltlMessage.Text = String.Empty;
        }

        private void SetSpecificationTypeValues() {
            VerticalPlatform.Core.Data.Entities.SpecificationType specificationType = _productService.GetSpecificationType(SpecificationTypeId);

            // An unknown id leaves the form as Reset left it, while the title still reads as an
            // edit.
            if (specificationType != null) {
                txtSpecType.Text = specificationType.SpecType;
                txtExpression.Text = specificationType.ValidationExpression;
                chkEnabled.Checked = specificationType.Enabled;
                chkSearchEnabled.Checked = specificationType.SearchEnabled;
                chkIsVisible.Checked = specificationType.IsVisible;
                chkExpandedView.Checked = specificationType.IsExpandedView;
                chkDisplayEmpty.Checked = specificationType.DisplayEmpty;
                chkAutoTruncateElasticSearch.Checked = specificationType.AutoTruncateElasticSearch; 
            }
        }       

        public override string Title {
            get { return _title; }
        }
    }
}
