/*
 * Runs a dialog that edits the locations attached to one lead action of a product or a vendor
 * settings template. Each location is a region or a country and can be marked as excluded. The
 * query string gives the content type, content id and action id, and ContentLeadActionLocationInfo
 * uses them to find or create the matching entry in shared model lists. Every handler reads and
 * changes that entry's ContentLocations list directly. OnLoad fills the dropdowns on the first
 * request and rebinds the grid on every request, and the add and delete handlers change the list
 * and then rebind.
 */
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.ModuleAdmin.Product;
using EvlaRix.ModuleAdmin.Vendors;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix.Controls
{
	/// <summary>
	/// Content Action locations
	/// </summary>
	public class ContentLeadActionLocationControl : DialogBase
	{
		protected System.Web.UI.WebControls.RadioButton rdbRegion;
		protected System.Web.UI.WebControls.DropDownList ddlRegion;
		protected System.Web.UI.WebControls.CheckBox chkExcludeRegion;

		protected System.Web.UI.WebControls.RadioButton rdbCountry;
		protected System.Web.UI.WebControls.DropDownList ddlCountry;
		protected System.Web.UI.WebControls.CheckBox chkExcludeCountry;

		protected System.Web.UI.WebControls.Button btnAddLocation;
		protected System.Web.UI.WebControls.GridView locations;

		/// <summary>
		/// Supplies the country and region lists, the location names shown in the grid and the ids
		/// given to new location entries.
		/// </summary>
		private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

		#region Properties
		public override string Title
		{
			get { return "Add/Edit Action Locations"; }
		}

		public override bool RefreshParentOnClose
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Vendor settings template dialogs get only Save and Cancel. Every other content type
		/// keeps the base class's buttons.
		/// </summary>
		public override DialogButtons Buttons
		{
			get
			{
				if (ContentType == ContentType.VendorSettingsTemplate)
				{
					return DialogButtons.SaveCancel;
				}

				return base.Buttons;
			}
		}

		/// <summary>
		/// A missing or non-numeric ctid yields ContentType.Unknown, and then
		/// ContentLeadActionLocationInfo returns null.
		/// </summary>
		public ContentType ContentType
		{
			get
			{
				var contentType = ContentType.Unknown;
				if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
				{
					int contentId = 0;

					if (int.TryParse(Request.QueryString["ctid"], out contentId))
					{
						contentType = (ContentType)contentId;
					}
				}

				return contentType;
			}
		}

		/// <summary>
		/// Uses int.Parse, so an absent cid gives 0 but a non-numeric one throws FormatException.
		/// ActionId below reads actid the same way.
		/// </summary>
		public int ContentId
		{
			get
			{
				var cid = 0;

				if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
				{
					cid = int.Parse(Request.QueryString["cid"]);
				}

				return cid;
			}
		}

		public int ActionId
		{
			get
			{
				var actionId = 0;

				if (!string.IsNullOrEmpty(Request.QueryString["actid"]))
				{
					actionId = int.Parse(Request.QueryString["actid"]);
				}

				return actionId;
			}
		}

		/// <summary>
		/// Evaluated again on each access. For products it searches the product model list by
		/// action id. If nothing matches, it creates an entry carrying the current action id,
		/// content id and content type and appends it, so later accesses find that same object. For
		/// vendor settings templates, the template whose Id equals ContentId must already be in the
		/// modified list, otherwise the result is null. Any other content type also gives null.
		/// </summary>
		public ContentLeadActionLocationInformation ContentLeadActionLocationInfo
		{
			get
			{
				ContentLeadActionLocationInformation info = null;

				switch (ContentType)
				{
					case ContentType.Product:
						info = ProductTabInformationModel.ProductLeadActionLocationInformation.FirstOrDefault(
							lali => lali.ContentLeadActionLocation.ActionId == ActionId);

						if (info == null)
						{
							info = new ContentLeadActionLocationInformation();
							info.ContentLeadActionLocation.ActionId = this.ActionId;
							info.ContentLeadActionLocation.ContentId = this.ContentId;
							info.ContentLeadActionLocation.ContentType = this.ContentType;

							ProductTabInformationModel.ProductLeadActionLocationInformation.Add(info);
						}
						break;

					case ContentType.VendorSettingsTemplate:
						var vendorSettingTemplate =
							VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(
								vsti => vsti.VendorSettingsTemplate.Id == ContentId);

						if (vendorSettingTemplate != null)
						{
							info = vendorSettingTemplate.VendorSettingsTemplateActionLocationInformation.FirstOrDefault(
							al => al.ContentLeadActionLocation.ActionId == ActionId);

							if (info == null)
							{
								info = new ContentLeadActionLocationInformation();
								info.ContentLeadActionLocation.ActionId = this.ActionId;
								info.ContentLeadActionLocation.ContentId = this.ContentId;
								info.ContentLeadActionLocation.ContentType = this.ContentType;

								vendorSettingTemplate.VendorSettingsTemplateActionLocationInformation.Add(info);
							}
						}
						break;
				}

				return info;
			}
		}
		#endregion
		#region Postback events

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The dropdowns are filled only on the first request. On postbacks their items and
			// selections are restored from view state.
			if (!IsPostBack)
			{
				LoadLocations();
			}

			// ActionId is 0 when actid is absent, so this check passes then too. The grid stays
			// unbound only when no info is found, for example for an unknown content type or a
			// template missing from the modified list.
			if (ActionId >= 0 && ContentLeadActionLocationInfo != null)
			{
				LoadLocationsGrid();
			}
		}

		#endregion

		#region Private Methods

		private void LoadLocationsGrid()
		{
			locations.DataSource = ContentLeadActionLocationInfo.ContentLocations;
			locations.DataBind();
		}

		private void LoadLocations()
		{
			this.ddlCountry.DataTextField = "Name";
			this.ddlCountry.DataValueField = "Id";
			this.ddlCountry.DataSource = this._locationService.GetCountries();
			this.ddlCountry.DataBind();
			
			// Regions for the current site are sorted by name, and their ids are written in
			// invariant culture so ValidateLocation and GetContentLocation can parse them back.
			this._locationService.GetAllRegionsForSite(AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().
				ForEach(r =>
					this.ddlRegion.Items.Add(new ListItem(r.Name, r.Id.ToString(CultureInfo.InvariantCulture))));
		}

		#endregion

		/// <summary>
		/// Shows each row's location name through the service. It also puts the entry's Id in the
		/// delete button's CommandArgument, which locations_RowCommand uses to find the entry to
		/// remove.
		/// </summary>
		protected void locations_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				ContentLocation cl = (ContentLocation)e.Row.DataItem;

				if (cl != null)
				{
					Label lblLocationName = e.Row.FindControl("lblLocationName") as Label;
					if (lblLocationName != null)
					{
						lblLocationName.Text = this._locationService.GetLocationName(cl.LocationType, cl.LocationId);
					}

					LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

					if (lbtnDelete != null)
					{
						lbtnDelete.CommandArgument = cl.Id.ToString(CultureInfo.InvariantCulture);
					}
				}
			}
		}

		/// <summary>
		/// For DeleteLocation, parses the id back from CommandArgument and removes the first entry
		/// with that Id. Every command ends with a rebind so the grid matches the list.
		/// </summary>
		protected void locations_RowCommand(object sender, CommandEventArgs e)
		{
			if (e.CommandName == "DeleteLocation")
			{
				int contentLocationId;

				if (int.TryParse(e.CommandArgument.ToString(), out contentLocationId))
				{
					var contentLocation = this.ContentLeadActionLocationInfo.ContentLocations.
						FirstOrDefault(cl => cl.Id == contentLocationId);

					this.ContentLeadActionLocationInfo.ContentLocations.Remove(contentLocation);
				}
			}

			this.LoadLocationsGrid();
		}

		protected void btnAddLocation_Click(object sender, EventArgs e)
		{
			if (this.ValidateLocation())
			{
				ContentLocation contentLocation = this.GetContentLocation();

				// The id comes from the service, computed over the current list, so the new row
				// has an Id that its delete button can carry.
				contentLocation.Id = this._locationService.GetContentLocationMinId(this.ContentLeadActionLocationInfo.ContentLocations);

				this.ContentLeadActionLocationInfo.ContentLocations.Add(contentLocation);

				this.LoadLocationsGrid();
			}
		}

		/// <summary>
		/// Builds the entry from whichever radio button is checked. LocationId keeps its default if
		/// the selected value does not parse. Exclude comes from the checkbox next to the chosen
		/// list.
		/// </summary>
		private ContentLocation GetContentLocation()
		{
			ContentLocation contentLocation = new ContentLocation();

			if (this.rdbRegion.Checked)
			{
				contentLocation.LocationType = LocationType.Region;

				int locationId;

				if (int.TryParse(ddlRegion.SelectedValue, out locationId))
				{
					contentLocation.LocationId = locationId;
				}

				contentLocation.Exclude = this.chkExcludeRegion.Checked;
			}
			else if (this.rdbCountry.Checked)
			{
				contentLocation.LocationType = LocationType.Country;

				int locationId;

				if (int.TryParse(ddlCountry.SelectedValue, out locationId))
				{
					contentLocation.LocationId = locationId;
				}

				contentLocation.Exclude = this.chkExcludeCountry.Checked;
			}

			contentLocation.ContentType = ContentType.ContentLocation;
			contentLocation.Enabled = true;
			contentLocation.SiteId = AdminContext.Current.Site.Id;

			return contentLocation;
		}

		/// <summary>
		/// Shows one error message for a missing choice. Only when a choice is present with an id
		/// above 0 does it check for duplicates, and a duplicate gives a warning. Example: with
		/// region 7 already listed, choosing region 7 returns false, but country 7 passes because
		/// the type differs.
		/// </summary>
		private bool ValidateLocation()
		{
			bool valid = true;
			StringBuilder msg = new StringBuilder();
			LocationType locationType = LocationType.Region;

			int locationId = 0;

			if (rdbRegion.Checked)
			{
				if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
				{
					msg.Append("Please select a region. ");
					valid = false;
				}
				else
				{
					locationId = int.Parse(ddlRegion.SelectedValue, CultureInfo.InvariantCulture);
				}

				locationType = LocationType.Region;
			}
			else if (rdbCountry.Checked)
			{
				if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
				{
					msg.Append("Please select a country. ");
					valid = false;
				}
				else
				{
					locationId = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
				}

				locationType = LocationType.Country;
			}
			else
			{
				msg.Append("Please select a region or a country. ");
				valid = false;
			}


			if (!valid)
			{
				NotifyHelper.SetMessage(msg.ToString(), "error");
				return false;
			}
			else if (locationId > 0)
			{
				//check if location already exist
				if (this.IsLocationAlreadyAdded(locationType, locationId))
				{
					NotifyHelper.SetMessage("Selected location already added.", "warning");
					valid = false;
				}
			}

			return valid;
		}

		/// <summary>
		/// An entry counts as already added when its type and id match, whatever its Exclude flag
		/// is.
		/// </summary>
		private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
		{
			bool addedAlready = false;

			ContentLocation contentLocation = this.ContentLeadActionLocationInfo.ContentLocations.FirstOrDefault(
				l => l.LocationType == locationType &&
				l.LocationId == locationId);


			if (contentLocation != null)
			{
				addedAlready = true;
			}

			return addedAlready;
		}

		/// <summary>
		/// An empty list, or one with at least one non-excluded entry, is left unchanged. Otherwise
		/// the service's default region is appended as a region entry, with an id from
		/// GetContentLocationMinId. Example: two excluded countries and nothing else become three
		/// entries.
		/// </summary>
		private string SaveContentLocations()
		{
			string saveMessage = string.Empty;

			if (!this.ContentLeadActionLocationInfo.ContentLocations.Any() ||
				 this.ContentLeadActionLocationInfo.ContentLocations.Any(cl => cl.Exclude == false))
			{
				saveMessage = "Action locations added successfully.";
			}
			else
			{
				var region = this._locationService.GetDefaultRegion();

				//add world as all exlcuded locations added
				this.ContentLeadActionLocationInfo.ContentLocations.Add(new ContentLocation()
				{
					LocationType = LocationType.Region,
					LocationId = region.Id,
					ContentType = ContentType.ContentLocation,
					SiteId = AdminContext.Current.Site.Id,
					Id = this._locationService.GetContentLocationMinId(this.ContentLeadActionLocationInfo.ContentLocations)
				});

				saveMessage = "Action locations added successfully. World has been added" +
					" automatically since only exluded regios were present.";
			}

			return saveMessage;
		}

		public override void OnSave()
		{
			base.OnSave();

			// SaveContentLocations runs first and may append the default region. Its message is
			// then passed with true as the final argument, where OnSaveAndContinue passes false.
			this.OnDialogEvent(this, DialogEventResult.Reload, this.SaveContentLocations(), true);
		}

		/// <summary>
		/// The cid dictionary is built before the base call. After the dialog event,
		/// Response.Redirect sends the browser to the vendor settings template action location
		/// popup for the same content id, and by default it ends the current response.
		/// </summary>
		public override void OnSaveAndContinue()
		{
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("cid", this.ContentId.ToString(CultureInfo.InvariantCulture));

			base.OnSaveAndContinue();

			this.OnDialogEvent(this, DialogEventResult.Reload, this.SaveContentLocations(), false);

			Response.Redirect(Navigation.GetPopupNavigationUrl(
				PopupControl.VendorSettingTemplateActionLocation, dic));
		}
	}
}
