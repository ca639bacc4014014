/*
 * Admin page for editing a bulk email segment's rule. On every load it fills the field-type and
 * operator drop-downs from their enums and checks that the "segid" query value names a segment of
 * the current site. For a valid segment it stores the id in a hidden field and puts the segment
 * name in the title. It also points the back link at the segment list, keeping the "pageInd" page
 * index.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class SegmentRuleEditor : PageBase
    {
        #region Class Variables

        /// <summary>
        /// Used only to look up the segment named in the query string.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        protected Label lblPageTitle;
        protected ScriptManagerProxy smScript;
        protected RadioButton rbtnRegion;
        protected RadioButton rbtnField;
        protected DropDownList ddlFieldType;
        protected RequiredFieldValidator rfvFieldType;
        protected HyperLink lnkBack;
        protected HiddenField hdnSegmentId;
        protected DropDownList ddlOperations;

        #endregion

        #region Properties

        /// <summary>
        /// Together with Operation, this tells PageBase that the page belongs to the BulkEmail
        /// subsystem and performs the View operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmail; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// A missing or non-numeric "pageInd" makes TryParse leave 0, so the back link then goes to
        /// the first page.
        /// </summary>
        private int PagerIndex
        {
            get
            {
                string requestPageInd = Request.QueryString["pageInd"];
                int currentPage = 0;
                int.TryParse(requestPageInd, out currentPage);
                return currentPage;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The lists are filled before InitializeSegment, which may redirect away; the back link is
        /// set last.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.PopulateSegmentTypes();

            this.PopulateOperators();

            this.InitializeSegment();

            lnkBack.NavigateUrl = Navigation.GetSegmentListPageUrl(this.PagerIndex);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each item shows EnumHelper's display name, and its value is the enum's integer written
        /// with the invariant culture, so a posted value parses back to the same operator.
        /// </summary>
        private void PopulateOperators()
        {
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.Equals), ((int)SegmentOperator.Equals).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.NotEquals), ((int)SegmentOperator.NotEquals).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.GreaterThan), ((int)SegmentOperator.GreaterThan).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.GreaterThanOrEqualTo), ((int)SegmentOperator.GreaterThanOrEqualTo).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.LessThan), ((int)SegmentOperator.LessThan).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.LessThanOrEqualTo), ((int)SegmentOperator.LessThanOrEqualTo).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.Like), ((int)SegmentOperator.Like).ToString(CultureInfo.InvariantCulture)));
            ddlOperations.Items.Add(new ListItem(EnumHelper.GetSegmentOperatorName(SegmentOperator.NotLike), ((int)SegmentOperator.NotLike).ToString(CultureInfo.InvariantCulture)));

        }

        private void InitializeSegment()
        {
            string requestSegmentId = Request.QueryString["segid"];
            int segmentId = 0;

            // A missing or non-numeric "segid" skips validation entirely, leaving the hidden field
            // empty and the default title.
            if (int.TryParse(requestSegmentId, out segmentId))
            {
                Segment segment = _bulkEmailService.GetSegment(segmentId);

                // A segment that is not found, or that belongs to another site, sends the user to
                // the segment list without the page index.
                if (segment != null && segment.SiteId == SiteId)
                {
                    hdnSegmentId.Value = segmentId.ToString(CultureInfo.InvariantCulture);
                    lblPageTitle.Text = "Segment Rule Editor - '" + segment.Name + "'";
                }
                else
                {
                    Response.Redirect(Navigation.GetSegmentListPageUrl());
                }
            }
        }



        /// <summary>
        /// Offers the Profile and Dynamic field types, with values encoded the same way as the
        /// operators.
        /// </summary>
        private void PopulateSegmentTypes()
        {
            ddlFieldType.Items.Add(new ListItem(EnumHelper.GetSegmentFieldTypeName(SegmentFieldType.Profile), ((int)SegmentFieldType.Profile).ToString(CultureInfo.InvariantCulture)));
            ddlFieldType.Items.Add(new ListItem(EnumHelper.GetSegmentFieldTypeName(SegmentFieldType.Dynamic), ((int)SegmentFieldType.Dynamic).ToString(CultureInfo.InvariantCulture)));
        }
        #endregion
    }
}
