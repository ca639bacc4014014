/*
 * Runs a dialog page that either creates a bulk-email segment or edits the one chosen by the
 * "segid" query string value. The title and the lock on the type list are set on every load. Only
 * on the first load is the type list filled and an existing segment's fields copied into the
 * controls. Changing the type turns the capped checkbox on or off. Saving builds a new Segment
 * from the controls, passes it to the bulk email service and reports the outcome through the
 * dialog event.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddSegment : DialogBase
    {
        #region Members
        /// <summary>
        /// One service instance per page, used both to load the segment and to save it.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        private string _title;
        /// <summary>
        /// Caches the parsed query string id; 0 means nothing was parsed, which the page treats as
        /// add mode.
        /// </summary>
        private int _segmentId;
        #endregion

        #region Proprieties
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return _title;
            }
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// OnLoad event.
        /// </summary>
        /// <param name="e">EventArgs e.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs on postbacks too, so the title and the type lock survive a type change or a
            // save; on the first load of an edit this means GetSegment is called twice.
            SetProperties();
            if (!IsPostBack)
            {
                // The items are added only on the first load and kept by view state afterwards;
                // without this guard every postback would append three more items.
                PopulateSegmentTypes();
                LoadSegment();
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Populates the segment types.
        /// </summary>
        private void PopulateSegmentTypes()
        {
            // Each value is the enum's integer as invariant text, which OnSave and the change
            // handler parse back with int.TryParse.
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Dynamic), ((int)SegmentType.Dynamic).ToString(CultureInfo.InvariantCulture)));
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Static), ((int)SegmentType.Static).ToString(CultureInfo.InvariantCulture)));
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.StaticTemplate), ((int)SegmentType.StaticTemplate).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Loads the segment.
        /// </summary>
        private void LoadSegment()
        {
            if (SegmentId > 0)
            {
                var segment = _bulkEmailService.GetSegment(SegmentId);
                txtName.Text = segment.Name;
                ddlSegmentTypes.SelectedValue = ((int)segment.Type).ToString(CultureInfo.InvariantCulture);
                chkCappedApplicable.Checked = segment.CappedApplicable;

                // This only enables the checkbox; nothing here disables it for a StaticTemplate
                // segment.
                if (segment.Type == SegmentType.Static || segment.Type == SegmentType.Dynamic)
                {
                    chkCappedApplicable.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        private void SetProperties()
        {
            if (SegmentId > 0)
            {
                var segment = _bulkEmailService.GetSegment(SegmentId);
                _title = "Edit Segment - " + segment.Name;
                // The type cannot change once a segment exists, so an edit saves with the type
                // loaded into the list.
                ddlSegmentTypes.Enabled = false;
            }
            else
            {
                _title = "Add Segment";
                ddlSegmentTypes.Enabled = true;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the segment id.
        /// </summary>
        /// <value>The segment id.</value>
        private int SegmentId
        {
            get
            {
                var id = Request.QueryString["segid"];
                int segmentId = 0;
                // An empty, non-numeric or zero "segid" leaves 0. For example, "segid=abc" fails
                // TryParse and the page shows "Add Segment". A nonzero value is cached and never
                // reparsed. A negative value such as "-5" is cached, but every SegmentId > 0 check
                // still treats it as add mode.
                if (_segmentId == 0 && !string.IsNullOrEmpty(id) && int.TryParse(id, out segmentId))
                {
                    _segmentId = segmentId;
                }

                return _segmentId;
            }
        }
        #endregion

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            int segmentType = 0;

            if (int.TryParse(ddlSegmentTypes.SelectedValue, out segmentType))
            {
                var segment = new Segment();
                // The Id is set only in edit mode; when adding, it keeps the Segment default.
                if (SegmentId > 0)
                {
                    segment.Id = SegmentId;
                }

                segment.Name = txtName.Text.Trim();
                segment.Type = (SegmentType)segmentType;
                // The site comes from the current admin context, not from the stored segment.
                segment.SiteId = AdminContext.Current.Site.Id;
                segment.CappedApplicable = chkCappedApplicable.Checked;

                try
                {
                    _bulkEmailService.SaveSegment(segment);
                    OnDialogEvent(this, DialogEventResult.Save, "Segment '" + txtName.Text.Trim() + "' save successfully.", true);
                }
                catch (DataException ex)
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Segment '" + txtName.Text.Trim() + "' save failed.", false);
                    Log.Error(ex);
                }
            }
            else
            {
                // Reached when the selected value is not a parsable integer.
                OnDialogEvent(this, DialogEventResult.Error, "Please select valid segment type..", false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [refresh parent on close].
        /// </summary>
        /// <value><c>true</c> if [refresh parent on close]; otherwise, <c>false</c>.</value>
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlSegmentTypes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void ddlSegmentTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            int segmentType = 0;
            if (int.TryParse(ddlSegmentTypes.SelectedValue, out segmentType))
            {
                // Static and Dynamic allow capping and default it to checked. Any other type
                // clears and disables the box, so it saves as not capped.
                if (segmentType == (int)SegmentType.Static || segmentType == (int)SegmentType.Dynamic)
                {
                    chkCappedApplicable.Enabled = true;
                    chkCappedApplicable.Checked = true;
                }
                else
                {
                    chkCappedApplicable.Checked = false;
                    chkCappedApplicable.Enabled = false;
                }
            }
        }
    }
}
