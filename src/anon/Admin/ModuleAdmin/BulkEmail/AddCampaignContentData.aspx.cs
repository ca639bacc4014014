/*
 * Runs a dialog page where an admin attaches content items to a bulk-email campaign, grouped by
 * the enabled content groups of the campaign's type. On the first request it reads the campaign id
 * from the query string, fills the group drop-down, registers a client-side content picker, resets
 * the form and binds a repeater whose nested grids list the existing entries per group. Edit and
 * delete commands from those grids either load an entry into the form or remove it. The save
 * button builds an entity from the form, checks its content id against the group's content type
 * and saves it. The id of the entry being edited lives in view state so it survives postbacks, and
 * zero means a new entry.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
	public partial class AddCampaignContentData : DialogBase
	{
		/// <summary>
		/// Re-read from the "cmpid" query value on every load rather than kept in view state; it
		/// stays 0 when the value is missing or not an integer.
		/// </summary>
		private int _campaignId;
		private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
		private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
		/// <summary>
		/// Caches CampaignWorkFlow for the request; null until first read.
		/// </summary>
		private bool? _campaignWorkFlow;

		/// <summary>
		/// Id of the entry loaded for editing, or 0 for a new one. It is kept in view state so an
		/// entry chosen on one postback is still known on the later save postback, and it reads as
		/// 0 when never set.
		/// </summary>
		private int CampaignContentDataId
		{
			get
			{
				int seoUrlHistoryId = 0;

				if (ViewState["CampaignContentDataId"] != null)
				{
					seoUrlHistoryId = Convert.ToInt32(ViewState["CampaignContentDataId"], CultureInfo.InvariantCulture);
				}

				return seoUrlHistoryId;
			}
			set
			{
				ViewState["CampaignContentDataId"] = value;
			}
		}

		/// <summary>
		/// True when the "n" query value is present and non-empty, for example "?n=1". It is worked
		/// out once and then served from the cached field.
		/// </summary>
		private bool CampaignWorkFlow
		{
			get
			{
				if (_campaignWorkFlow == null)
				{
					_campaignWorkFlow = false;

					if (!String.IsNullOrEmpty(Request.QueryString["n"]))
					{
						_campaignWorkFlow = true;
					}
				}

				return _campaignWorkFlow.Value;
			}
		}

		public override string Title
		{
			get
			{
				// Looks the campaign up on every read and falls back to a generic title when none
				// is found.
				Campaign campaign = _bulkEmailService.GetCampaign(_campaignId);
				if (campaign != null)
				{
					return "Add/Edit Content Data - " + campaign.Name;
				}
				else
				{
					return "Add/Edit Campaign Content Data";
				}
			}
		}

		public override DialogButtons Buttons
		{
			get { return DialogButtons.Ok; }
		}

		public override void OnOk()
		{
			// OK only closes the dialog; entries are saved through the save button.
			OnDialogEvent(this, DialogEventResult.Close, String.Empty, true);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string campaignID = Request.QueryString["cmpid"];

			int id = 0;
			if (!String.IsNullOrEmpty(campaignID) && Int32.TryParse(campaignID, out id))
			{
				_campaignId = id;
			}

			// Runs only on the first request, since on postbacks the controls restore their own
			// state. The drop-down must be filled before IntializeContentPicker, which reads its
			// selected value.
			if (!IsPostBack)
			{
				PopulateContentGroups();
				IntializeContentPicker();
				ClearControls();
				PopulateCamaignTypeContentGroups();
			}
		}

		private void PopulateCamaignTypeContentGroups()
		{
			Campaign campaign = _bulkEmailService.GetCampaign(_campaignId);
			CampaignTypeContentGroupCollection contentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);
			// Uses the same enabled-only filter as PopulateContentGroups, so the listed groups
			// match the ones offered in the drop-down.
			var enabledCampaignTypeContentGroups = contentGroups.Where(cg => cg.Enabled);
			rptrCampaignTypeContentGroup.DataSource = enabledCampaignTypeContentGroups;
			rptrCampaignTypeContentGroup.DataBind();
		}

		/// <summary>
		/// Loads the entry named by CampaignContentDataId into the form and does nothing when no
		/// entry is found.
		/// </summary>
		private void DisplayCampaignContentDataValues()
		{
			CampaignContentData campaignContentData = _bulkEmailService.GetCampaignContentData(CampaignContentDataId);

			if (campaignContentData != null)
			{
				VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup contentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);

				if (contentGroup != null)
				{
					ddlContentGroups.SelectedValue = contentGroup.Id.ToString(CultureInfo.InvariantCulture);
				}

				txtContentId.Text = campaignContentData.ContentId.ToString(CultureInfo.CurrentCulture);
				txtSortOrder.Text = campaignContentData.SortOrder.ToString(CultureInfo.CurrentCulture);
				chkEnabled.Checked = campaignContentData.Enabled;

				// Re-registers the picker so it matches the group just selected above.
				IntializeContentPicker();
			}
		}

		/// <summary>
		/// Copies the form into the entity. Id comes from view state, so it is 0 for a new entry
		/// and the edited id otherwise. The int.Parse calls throw on text that is not an integer.
		/// </summary>
		private void PopulateCampaignContentData(CampaignContentData campaignContentData)
		{
			campaignContentData.Id = CampaignContentDataId;
			campaignContentData.CampaignId = _campaignId;
			campaignContentData.CampaignTypeContentGroupId = int.Parse(ddlContentGroups.SelectedValue, CultureInfo.InvariantCulture);
			campaignContentData.ContentId = int.Parse(txtContentId.Text.Trim(), CultureInfo.InvariantCulture);
			campaignContentData.SortOrder = int.Parse(txtSortOrder.Text.Trim(), CultureInfo.InvariantCulture); ;
			campaignContentData.Enabled = chkEnabled.Checked;
		}

		/// <summary>
		/// Each repeater item is one content group. Its label shows the group name with the content
		/// type in bold HTML, and its nested grid lists this campaign's entries in that group. Both
		/// are hidden when the group has no entries.
		/// </summary>
		protected void rptrCampaignTypeContentGroup_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = (VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup)e.Item.DataItem;

			if (campaignTypeContentGroup != null)
			{
				Label lblContentGroup = e.Item.FindControl("lblContentGroup") as Label;
				if (lblContentGroup != null)
				{
					lblContentGroup.Text = campaignTypeContentGroup.Name + " - <strong> " + campaignTypeContentGroup.ContentType.ToString() + "</strong>";
				}

				GridView gvContentGroupCampaigns = e.Item.FindControl("gvCampaignContentData") as GridView;
				if (gvContentGroupCampaigns != null)
				{
					CampaignContentDataCollection campaignContentDatas = _bulkEmailService.GetCampaignContentDataList(_campaignId, campaignTypeContentGroup.Id);

					if (campaignContentDatas.Count > 0)
					{
						gvContentGroupCampaigns.Visible = true;
						lblContentGroup.Visible = true;
						gvContentGroupCampaigns.DataSource = campaignContentDatas;
						gvContentGroupCampaigns.DataBind();
					}
					else
					{
						gvContentGroupCampaigns.Visible = false;
						lblContentGroup.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Resolves each row's display name through its group's content type. Edit and delete links
		/// get the entry id as command argument only when the user holds the matching permission;
		/// otherwise they are disabled.
		/// </summary>
		protected void gvCampaignContentData_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			CampaignContentData campaignContentData = (CampaignContentData)e.Row.DataItem;

			if (campaignContentData != null)
			{
				VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup contentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);

				Label lblContent = e.Row.FindControl("lblContent") as Label;
				if (lblContent != null)
				{
					lblContent.Text = _contentService.GetContentName(contentGroup.ContentType, campaignContentData.ContentId);
				}

				LinkButton lbtnEdit = e.Row.FindControl("lbtnEdit") as LinkButton;
				if (lbtnEdit != null)
				{
					if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
					{
						lbtnEdit.CommandArgument = campaignContentData.Id.ToString(CultureInfo.InvariantCulture);
					}
					else
					{
						lbtnEdit.Enabled = false;
					}
				}

				LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
				if (lbtnDelete != null)
				{
					if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
					{
						lbtnDelete.CommandArgument = campaignContentData.Id.ToString(CultureInfo.InvariantCulture);
					}
					else
					{
						lbtnDelete.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// A command argument that is not an integer is ignored.
		/// </summary>
		protected void gvCampaignContentData_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int id = 0;

			if (Int32.TryParse(e.CommandArgument.ToString(), out id))
			{
				if (e.CommandName == "EditCampaignContentData")
				{
					// Setting the id first makes DisplayCampaignContentDataValues load this entry
					// and makes a later save count as an update.
					CampaignContentDataId = id;
					DisplayCampaignContentDataValues();


					LinkButton lbtnEdit = e.CommandSource as LinkButton;
					if (lbtnEdit != null)
					{
						// Stores the client id of the clicked edit link in the hidden field.
						hdnSelectedRow.Value = lbtnEdit.ClientID;
					}
				}
				else if (e.CommandName == "DeleteCampaignContentData" && AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
				{
					try
					{
						_bulkEmailService.DeleteCampaignContentData(id);
						NotifyHelper.SetMessage("Campaign content data deleted.", "ok");
						// After a delete the lists are rebound and the form reset; on
						// DataException only an error message is set and the form is left as it
						// was.
						PopulateCamaignTypeContentGroups();
						ClearControls();
					}
					catch (DataException)
					{
						NotifyHelper.SetMessage("Campaign content data delete failed.", "error");
					}
				}
			}
		}

		/// <summary>
		/// Fills the drop-down with the enabled groups of the campaign's type, using the group Id
		/// as each item's value.
		/// </summary>
		private void PopulateContentGroups()
		{
			Campaign campaign = _bulkEmailService.GetCampaign(_campaignId);
			CampaignTypeContentGroupCollection contentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);
			var enabledCampaignTypeContentGroups = contentGroups.Where(cg => cg.Enabled);
			ddlContentGroups.DataSource = enabledCampaignTypeContentGroups;
			ddlContentGroups.DataTextField = "Name";
			ddlContentGroups.DataValueField = "Id";
			ddlContentGroups.DataBind();

			// A placeholder with an empty value is appended and selected, so no group is chosen at
			// first; ClearControls selects it again through that empty value.
			ListItem li = ddlContentGroups.Items.FindByText("- Select -");

			if (li == null)
			{
				li = new ListItem("-Select-", string.Empty);
				li.Selected = true;
				ddlContentGroups.Items.Add(li);
			}
		}

		protected void ddlContentGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			IntializeContentPicker();
		}

		/// <summary>
		/// Registers a script only when the drop-down holds a numeric group id, so the placeholder
		/// registers nothing. Articles get the multi-column picker with publishing filters, and
		/// other types get the basic picker with the type name. Both attach to text inputs whose id
		/// contains txtContentId.
		/// </summary>
		private void IntializeContentPicker()
		{
			int id = 0;
			if (Int32.TryParse(ddlContentGroups.SelectedValue, out id))
			{
				VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(id);
				string scriptEncoded = string.Empty;

				if (campaignTypeContentGroup.ContentType == ContentType.Article)
				{
					scriptEncoded = "$(document).ready(function() {var options = { siteId:VP.SiteId, pageIndex:1, pageSize:10, displaySites:true, displayArticleTypes:true, type :'Article', enabled:true, isArticlePublished:true, isArticleCrossPosted:true};" +
						"$(\"input[type=text][id*=txtContentId]\").multiColumnContentPicker(options);});";
				}
				else
				{
					scriptEncoded = "$(document).ready(function() {var options = { siteId: VP.SiteId, currentPage: '1', pageSize: '10',type : '" + campaignTypeContentGroup.ContentType.ToString() + "',enabled:'true'};" +
						"$(\"input[type=text][id*=txtContentId]\").contentPicker(options);});";
				}

				// RegisterStartupScript ignores later registrations with the same type and key, so
				// only the first "ContentPicker" script in a response is emitted.
				this.Page.ClientScript.RegisterStartupScript(typeof(string), "ContentPicker", scriptEncoded, true);
			}
		}

		/// <summary>
		/// Returns the form to the new-entry state: id 0, Enabled checked, placeholder group
		/// selected and no row marked.
		/// </summary>
		private void ClearControls()
		{
			CampaignContentDataId = 0;
			txtContentId.Text = string.Empty;
			txtSortOrder.Text = string.Empty;
			chkEnabled.Checked = true;
			ddlContentGroups.SelectedValue = string.Empty;
			hdnSelectedRow.Value = string.Empty;
		}

		/// <summary>
		/// Saving needs the permission that fits add or update, then the content id must belong to
		/// the group's content type. On success the form is cleared before the lists are rebound.
		/// </summary>
		protected void btnSaveCampaignContentData_Click(object sender, EventArgs e)
		{
			if (IsAutherized())
			{
				CampaignContentData campaignContentData = new CampaignContentData();
				PopulateCampaignContentData(campaignContentData);
				VerticalPlatform.Core.Data.Entities.CampaignTypeContentGroup campaignTypeContentGroup = _bulkEmailService.GetCampaignTypeContentGroup(campaignContentData.CampaignTypeContentGroupId);

				bool isContentIdValid = _contentService.ValidateContentTypeAndContent(campaignTypeContentGroup.ContentType, campaignContentData.ContentId);

				if (isContentIdValid)
				{
					_bulkEmailService.SaveCampaignContentData(campaignContentData);

					OnDialogEvent(this, DialogEventResult.Success, "Campaign content data saved.");

					ClearControls();
					PopulateCamaignTypeContentGroups();
				}
				else
				{
					OnDialogEvent(this, DialogEventResult.Error, "Content id is not matched with content type.");
				}
			}
			else
			{
				OnDialogEvent(this, DialogEventResult.Error, "No enough permission.");
			}
		}

		/// <summary>
		/// Add permission is required when CampaignContentDataId is 0 and Update permission when it
		/// is above 0. For example, editing entry 7 with only Add permission returns false.
		/// </summary>
		private bool IsAutherized()
		{
			bool hasRightPermission = false;

			bool isCampaignUpdateAuthorized = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update);
			bool isCampaignAddAuthorized = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Add);

			if ((isCampaignAddAuthorized && (CampaignContentDataId == 0)) || ((isCampaignUpdateAuthorized) && (CampaignContentDataId > 0)))
				hasRightPermission = true;

			return hasRightPermission;
		}

		protected void btnReset_Click(object sender, EventArgs e)
		{
			ClearControls();
		}

        /// <summary>
        /// The parent page is refreshed on close only in workflow mode.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                if (CampaignWorkFlow)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

		/// <summary>
		/// Workflow mode uses the "campaignWorkFlow" container class; otherwise the base class is
		/// kept.
		/// </summary>
		public override string DialogContainerCssClass
		{
			get 
			{
				if (CampaignWorkFlow)
				{
					return "campaignWorkFlow";
				}
				else
				{
					return base.DialogContainerCssClass;
				}
			}
		}
	}

}
