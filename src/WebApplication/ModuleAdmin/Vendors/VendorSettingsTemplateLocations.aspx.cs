/*
 * Lets an admin build the list of regions and countries attached to one vendor settings template,
 * working only on in-memory lists held by the shared VendorInfoModel. The template is picked by
 * the "cid" query value. On every request, OnInit fills the drop-downs and OnLoad binds the grid
 * from that template's ModifiedLocations. Add and delete handlers then edit ModifiedLocations and
 * DeletedLocations and rebind. New rows get negative ids; removing a row with a positive id queues
 * an id-only placeholder in DeletedLocations. Validate requires at least one location before
 * OnSave raises the completion event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;


namespace EvlaRix.ModuleAdmin.Vendors
{
	public partial class VendorSettingsTemplateLocations : DialogBase
	{
		#region Private Fields

		private LocationService _locationService = ServiceFactory.CreateService<LocationService>();

		/// <summary>
		/// Caches the parsed "cid" value; stays 0 until a valid integer has been read.
		/// </summary>
		private int _settingsTemplateId;

		#endregion Private Fields

		#region Properties

		public override string Title
		{
			get
			{
				return "Add/Edit Locations";
			}
		}

		/// <summary>
		/// Parses "cid" only while the cached value is 0. A missing or non-integer value returns 0
		/// and is retried on the next access, and a parsed 0 is never cached as found.
		/// </summary>
		private int VendorettingsTemplateId
		{
			get
			{
				string stemplateId = Request.QueryString["cid"];

				int id = 0;

				if (_settingsTemplateId == 0 && !string.IsNullOrEmpty(stemplateId))
				{
					if (int.TryParse(stemplateId, out id))
					{
						_settingsTemplateId = id;
					}
				}

				return _settingsTemplateId;
			}
		}

		/// <summary>
		/// Looks up the entry for the current template on each access and returns null when none
		/// matches, for example when "cid" was invalid and the id is 0.
		/// </summary>
		private VendorSettingsTemplateInformation ModifiedVendorSettingsTemplateInformation
		{
			get
			{
				return VendorInfoModel.ModifiedVendorSettingsTemplateInformationList.FirstOrDefault(t => t.VendorSettingsTemplate.Id == VendorettingsTemplateId);
			}
		}

		/// <summary>
		/// Passes through the matched entry's collection, so edits here change the shared model
		/// directly; null when no entry matches.
		/// </summary>
		private ContentLocationCollection ModifiedLocations
		{
			get
			{
				if (ModifiedVendorSettingsTemplateInformation != null)
				{
					return ModifiedVendorSettingsTemplateInformation.ModifiedLocations;
				}

				return null;
			}
		}

		private ContentLocationCollection DeletedLocations
		{
			get
			{
				if (ModifiedVendorSettingsTemplateInformation != null)
				{
					return ModifiedVendorSettingsTemplateInformation.DeletedLocations;
				}

				return null;
			}
		}

		#endregion Properties

		#region Show List Methods

		/// <summary>
		/// The drop-downs are filled on every request, postbacks included, before view state and
		/// posted selections are applied.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			LoadLocationDropDownLists();
		}

		/// <summary>
		/// OnLoad runs before the click and command handlers, so those handlers call
		/// DisplayLocations again after they change the list.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			DisplayLocations();
		}

		private void LoadLocationDropDownLists()
		{
			// Load list of countries into the drop-down box.
			this.ddlCountry.DataTextField = "Name";
			this.ddlCountry.DataValueField = "Id";
			this.ddlCountry.DataSource = _locationService.GetCountries();
			this.ddlCountry.DataBind();

			// Load list of world regions to the drop-down box.
			_locationService.GetAllRegionsForSite(VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id).OrderBy(r => r.Name).ToList().ForEach(region =>
			{
				// Only entries of type Region are offered. Values are ids in invariant culture,
				// which ValidateLocation parses back with the same culture.
				if (region.Type == RegionType.Region)
				{
					this.ddlRegion.Items.Add(new ListItem(region.Name, region.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				}
			});
		}

		/// <summary>
		/// A null ModifiedLocations binds an empty grid.
		/// </summary>
		private void DisplayLocations()
		{
			this.gvLocation.DataSource = this.ModifiedLocations;
			this.gvLocation.DataBind();
		}

		protected void gvLocation_RowDataBound(object sender, GridViewRowEventArgs e)
		{			
			ContentLocation contentLocation = e.Row.DataItem as ContentLocation;
			// DataItem is not a ContentLocation for header, footer or empty rows, so those rows
			// are skipped.
			if (contentLocation != null)
			{
				// Find the location name label and set the location name.
				var lblLocationName = e.Row.FindControl("lblLocationName") as Label;
				if (lblLocationName != null)
				{
					SetLocationName(lblLocationName, contentLocation.LocationType, contentLocation.LocationId);
				}

				// Set the delete button command argument to be the content location id.
				var lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
				if (lbtnDelete != null)
				{
					lbtnDelete.CommandArgument = contentLocation.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}

		/// <summary>
		/// Location types other than Country, Region and State, and lookups that return null, leave
		/// the label text unchanged.
		/// </summary>
		private void SetLocationName(Label lblLocation, LocationType locationType, int locationId)
		{
			switch (locationType)
			{
				case LocationType.Country:
					Country country = _locationService.GetCountry(locationId);
					if (country != null)
					{
						lblLocation.Text = country.Name;
					}
					break;
				case LocationType.Region:
					Region region = _locationService.GetRegion(locationId);
					if (region != null)
					{
						lblLocation.Text = region.Name;
					}
					break;
				case LocationType.State:
					State state = _locationService.GetState(locationId);
					if (state != null)
					{
						lblLocation.Text = state.Name;
					}
					break;
			}
		}

		#endregion Show List Methods

		#region Event Handler Methods

		protected void gvLocation_RowCommand(object sender, CommandEventArgs e)
		{
			if (e.CommandName == "DeleteLocation")
			{
				int contentLocationId = 0;

				// The argument is the ContentLocation id written into the delete button in
				// gvLocation_RowDataBound.
				if (Int32.TryParse(e.CommandArgument.ToString(), out contentLocationId))
				{
					// Find the object to be removed from the modified list.
					ContentLocation removedLocation = ModifiedLocations.FirstOrDefault(l => l.Id == contentLocationId);
					if (removedLocation != null)
					{
						ModifiedLocations.Remove(removedLocation);
					}

					// Add the object to be removed to the deleted object list only if its id is greater than zero.
					if (contentLocationId > 0)
					{
						// Only the id is set, since a positive id identifies an existing record. A
						// negative id belongs to a row added in this dialog, so removing it from
						// ModifiedLocations is enough.
						ContentLocation deletedLocation = new ContentLocation();
						deletedLocation.Id = contentLocationId;
						DeletedLocations.Add(deletedLocation);
					}

					// Display the list again.
					this.DisplayLocations();
				}
			}
		}

		/// <summary>
		/// If both radio buttons are checked, Region takes precedence. GetContentLocation follows
		/// the same order, so the checked value and the added value agree.
		/// </summary>
		private bool ValidateLocation()
		{
			bool validate = true;

			StringBuilder msgError = new StringBuilder();

			LocationType locationType = LocationType.Region;
			int locationId = 0;
			if (rdbRegion.Checked)
			{
				if (string.IsNullOrEmpty(ddlRegion.SelectedValue))
				{
					msgError.Append("Please select a region. ");
					validate = false;
				}
				else
				{
					locationId = int.Parse(ddlRegion.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
				}

				locationType = LocationType.Region;
			}
			else if (rdbCountry.Checked)
			{
				locationType = LocationType.Country;

				if (string.IsNullOrEmpty(ddlCountry.SelectedValue))
				{
					msgError.Append("Please select a country. ");
					validate = false;
				}
				else
				{
					locationId = int.Parse(ddlCountry.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
				}

				locationType = LocationType.Country;
			}
			else
			{
				msgError.Append("Please select a region or a country. ");
				validate = false;
			}

			// The duplicate check runs only after the selection itself is valid and gives a
			// warning instead of an error.
			if (!validate)
			{
				NotifyHelper.SetMessage(msgError.ToString(), "error");
			}
			else if (locationId > 0 && IsLocationAlreadyAdded(locationType, locationId))
			{
				NotifyHelper.SetMessage("Selected location already added.", "warning");

				validate = false;
			}

			return validate;
		}

		/// <summary>
		/// ValidateLocation has already rejected duplicates of the same type and id, so each added
		/// row is a new location.
		/// </summary>
		protected void btnAddLocation_Click(object sender, EventArgs e)
		{
			if (ValidateLocation())
			{
				ContentLocation newContentLocation = GetContentLocation();

				// Set the new content content to have negative id for new content location record, so if user decides to cancel editing we know which ones to delete.
				if (ModifiedLocations.Count == 0)
				{
					newContentLocation.Id = -1;
				}
				else
				{
					// The id goes one below the smallest id in the list. With existing ids {5,
					// 12}, minId is 5 and the new id is -5. The next add finds -5 and uses -6. An
					// empty list starts at -1.
					int minId = ModifiedLocations.Min(l => l.Id);
					if (minId > 0)
					{
						// This is the first new content location added.
						newContentLocation.Id = -1 * minId;
					}
					else
					{
						// Decrease the id for the new content location.
						newContentLocation.Id = minId - 1;
					}
				}

				ModifiedLocations.Add(newContentLocation);

				DisplayLocations();
			}
		}

		/// <summary>
		/// Matches on both type and id, so country 10 and region 10 count as different locations.
		/// </summary>
		private bool IsLocationAlreadyAdded(LocationType locationType, int locationId)
		{
			bool alreadyAdded = false;

			ContentLocation existingLocation = ModifiedLocations.FirstOrDefault(l => l.LocationType == locationType && l.LocationId == locationId);

			if (existingLocation != null)
			{
				alreadyAdded = true;
			}

			return alreadyAdded;
		}

		/// <summary>
		/// An unparsable selection leaves LocationId at its default. Exclude is read from the
		/// checkbox beside the chosen radio button.
		/// </summary>
		private ContentLocation GetContentLocation()
		{
			ContentLocation contentLocation = new ContentLocation();
			// Check which location type.
			if (rdbRegion.Checked)
			{
				contentLocation.LocationType = LocationType.Region;

				int locationId;
				if (int.TryParse(ddlRegion.SelectedValue, out locationId))
				{
					contentLocation.LocationId = locationId;
				}

				contentLocation.Exclude = chkExcludeRegion.Checked;
			}
			else if (rdbCountry.Checked)
			{
				contentLocation.LocationType = LocationType.Country;

				int locationId;
				if (int.TryParse(ddlCountry.SelectedValue, out locationId))
				{
					contentLocation.LocationId = locationId;
				}

				contentLocation.Exclude = chkExcludeCountry.Checked;
			}

			contentLocation.ContentType = ContentType.VendorSettingsTemplate;
			contentLocation.Enabled = true;
			contentLocation.SiteId = VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id;

			return contentLocation;
		}

		/// <summary>
		/// Blocks the save while the template has no locations left.
		/// </summary>
		public override bool Validate()
		{
			bool validate = true;

			if (this.ModifiedLocations.Count == 0)
			{
				validate = false;

				NotifyHelper.SetMessage("Please add locations.", "error");
			}

			return validate;
		}

		/// <summary>
		/// Only raises the completion event; the edits already sit in the shared model's lists.
		/// </summary>
		public override void OnSave()
		{
			base.OnDialogEvent(this, DialogEventResult.CompletedClientClose, "Locations added successfully.", true);
		}

		#endregion Event Handler Methods
	}
}
