using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;
using VerticalPlatform.Admin.Web.UI;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
	using Contact = VerticalPlatform.Core.Data.Entities.Contact;

	/// <summary>
	/// This class displays/saves the details of a vendor.
	/// </summary>
	public partial class AddVendor : PageBase
	{
		#region Protected Variables

		/// <summary>
		/// Joins the phone removal queue and the keywords. Child vendor ids use a comma instead.
		/// </summary>
		private const Char Delimiter = '|';
		private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();
		private readonly UserService _userService = ServiceFactory.CreateService<UserService>();
		private readonly ContactService _contactService = ServiceFactory.CreateService<ContactService>();
		private readonly UrlService _urlService = ServiceFactory.CreateService<UrlService>();
		private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
		
		#endregion

		#region Private Variables

		private int _vendorId;
				
		#endregion

		#region Protected Fields

		/// <summary>
		/// Gets the subsystem.
		/// </summary>
		protected override AdminSubsystem Subsystem
		{
			get { return AdminSubsystem.Vendors; }
		}

		/// <summary>
		/// Gets the operation.
		/// </summary>
		protected override AdminOperation Operation
		{
			get { return AdminOperation.Write; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the current specification information collection.
		/// </summary>
		/// <value>The current specification information collection.</value>
		public SpecificationInformationCollection CurrentSpecificationInformationCollection
		{
			get
			{
				// Setting this to null does not leave it null: the next read creates and stores a
				// new empty collection.
				if (Session["AddVendor.CurrentSpecificationCollection"] != null)
				{
					return (SpecificationInformationCollection)Session["AddVendor.CurrentSpecificationCollection"];
				}
				else
				{
					SpecificationInformationCollection specificationCollection = new SpecificationInformationCollection();
					Session["AddVendor.CurrentSpecificationCollection"] = specificationCollection;
					return specificationCollection;
				}
			}
			set
			{
				Session["AddVendor.CurrentSpecificationCollection"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [enable vendor].
		/// </summary>
		/// <value><c>true</c> if [enable vendor]; otherwise, <c>false</c>.</value>
		public bool EnableVendor
		{
			get
			{
				return VendorInfoModel.Vendor.Enabled;
			}
			set
			{
				VendorInfoModel.Vendor.Enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [change vendor associated products].
		/// </summary>
		/// <value><c>true</c> if [change vendor associated products]; otherwise, <c>false</c>.</value>
		public bool ChangeVendorAssociatedProducts
		{
			get
			{
				return VendorInfoModel.ModifyVendorProductStatuses;
			}
			set
			{
				VendorInfoModel.ModifyVendorProductStatuses = value;
			}
		}

		#endregion

		#region Page Event Handlers

		/// <summary>
		/// Raises the <see cref="E:System.Web.UI.Control.Load" /> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs" /> object that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Get the query string
			if (!string.IsNullOrEmpty(Request.QueryString["vid"]))
			{
				// A missing or empty vid leaves _vendorId at 0, which the page treats as a new
				// vendor. A non-numeric vid makes int.Parse throw.
				_vendorId = int.Parse(Request.QueryString["vid"], CultureInfo.InvariantCulture);
			}

			if (!IsPostBack)
			{
				Dictionary<string, string> popupSpecParams = new Dictionary<string, string>();
				popupSpecParams.Add("vid", _vendorId.ToString(CultureInfo.InvariantCulture));
				lnkSpecificationType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSpecification, popupSpecParams);

				// remove references to existing session data.
				RemoveSessionData();
				// The fallback new Vendor() keeps VendorInfoModel.Vendor non-null when no vid is
				// given or the vendor is not found. EnableVendor and LoadVendorStatus read it on
				// every request.
				VendorInfoModel.VendorTabInfo = new VendorTabInformation { Vendor = _productService.GetVendor(_vendorId) ?? new Vendor() };

				// Load the control dropdown lists
				LoadRanks();
				LoadCountries();

				// Load Content's specification collection
				LoadSpecification();

				// This is an existing vendor, get the details and display;
				if (_vendorId > 0)
				{
					fixedUrlRow.Visible = true;
					LoadVendorDetail(_vendorId);
					lblTitle.Text = "Edit Vendor";
					popupSpecParams.Add("ctid", Convert.ToInt32(VerticalPlatform.Core.Data.Entities.ContentType.Vendor).ToString(CultureInfo.InvariantCulture));
					popupSpecParams.Add("cid", _vendorId.ToString(CultureInfo.InvariantCulture));
					lnkAssociate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AssociateContent, popupSpecParams);
				}
				else
				{
					fixedUrlRow.Visible = false;
					lnkAssociate.Visible = false;
					lblTitle.Text = "Add Vendor";
				}
			}
			else
			{
				// A FileUpload holds its bytes only in the request that posted them. Copying the
				// upload to a temporary file on every postback lets the image survive later
				// postbacks, such as adding a phone or keyword. hdnHasImage and hdnImageName then
				// carry the upload forward.
				SaveTemporaryFile();
				DisplayVendorImage();
			}

			// Data bind to the Specification Grid.
			BindToSpecificationGrid();

			LoadVendorStatus();
		}

		#endregion

        #region List Box Associated Methods

        /// <summary>
        /// Determines whether [is item exists] [the specified list box].
        /// </summary>
        /// <param name="listBox">The list box.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// 	<c>true</c> if [is item exists] [the specified list box]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsItemExists(ListBox listBox, string value)
        {
            //Check if the item exists.
            return (listBox.Items.FindByText(value) != null);
        }

        /// <summary>
        /// Determines whether [is item added] [the specified list data item].
        /// </summary>
        /// <param name="listDataItem">The list data item.</param>
        /// <param name="listItemCollection">The list item collection.</param>
        /// <param name="text">if set to <c>true</c> [text].</param>
        /// <returns>
        /// 	<c>true</c> if [is item added] [the specified list data item]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection, bool text)
        {
            ListItem listItem = new ListItem();
            if (text)
            {
                listItem = listItemCollection.FindByText(listDataItem);
            }
            else
            {
                listItem = listItemCollection.FindByValue(listDataItem);
            }

            bool itemFound = false;
            if (listItem != null)
            {
                itemFound = true;
            }

            return itemFound;
        }

        #endregion

		#region Private Methods

		/// <summary>
		/// Loads the vendor detail.
		/// </summary>
		/// <param name="vendorId">The vendor id.</param>
		private void LoadVendorDetail(int vendorId)
		{
			Vendor vendor = _productService.GetVendor(vendorId);
			if (vendor != null)
			{
				txtName.Text = vendor.Name;
				ddlRank.SelectedValue = vendor.Rank.ToString(CultureInfo.InvariantCulture);
				PopulateKeyWordsList(vendor.KeyWords);
                chkHasImage.Checked = vendor.HasImage;
                imgVendor.Visible = vendor.HasImage;

                var mediaService = ServiceFactory.CreateService<MediaService>();
                var path = mediaService.GetContentImage(AdminContext.Current.Site, VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendor.Id);

                // CacheBust makes the browser fetch a newly uploaded image instead of a cached
                // copy at the same path.
                imgVendor.ImageUrl = path.CacheBust();
                imgVendor.BorderColor = System.Drawing.Color.Black;
				imgVendor.BorderWidth = Unit.Pixel(1);
				DisplayVendorParameters(vendorId);

				// Child vendors are listed only for a vendor that has no parent. A vendor that is
				// itself a child has the child section hidden.
				if (vendor.ParentVendorId != null)
				{
					divChildVendorsData.Visible = false;
					divChildVendorsHeading.Visible = false;
				}
				else
				{
					populateChildVendorList(vendorId);
				}

				ContactInformation contactInformation = _contactService.GetContactInformation(ContactEntityType.Vendor, vendorId);
				if (contactInformation.Contact != null)
				{
					hdnContactId.Value = contactInformation.Contact.Id.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					hdnContactId.Value = string.Empty;
				}

				// Only the first address, website and email are shown and edited. The
				// Add*Information methods write back to index 0 only.
				if (contactInformation.Addresses.Count > 0)
				{
					txtAddressLine1.Text = contactInformation.Addresses[0].Address.Address1;
					txtAddressLine2.Text = contactInformation.Addresses[0].Address.Address2;
					txtCity.Text = contactInformation.Addresses[0].Address.City;
					txtState.Text = contactInformation.Addresses[0].Address.State;
					txtZipPostalCode.Text = contactInformation.Addresses[0].Address.PostalCode;

					if (contactInformation.Addresses[0].Address.Country > 0)
					{
						ddlCountry.SelectedValue = contactInformation.Addresses[0].Address.Country.ToString(CultureInfo.InvariantCulture);
					}
				}

				lstPhone.Items.Clear();
				if (contactInformation.Phones.Count > 0)
				{
					foreach (PhoneInformation phone in contactInformation.Phones)
					{
						ListItem listItem = new ListItem(phone.Phone.Number, phone.Phone.Id.ToString(CultureInfo.InvariantCulture));
						lstPhone.Items.Add(listItem);
					}
				}

				txtUrlDisplayName.Text = string.Empty;
				txtUrl.Text = string.Empty;

                FixedUrl fixedUrl = _siteService.GetFixedUrl(VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendor.Id);

                if (fixedUrl != null)
                {
                    txtFixedUrl.Text = fixedUrl.Url;
                }

				if (contactInformation.Websites.Count > 0)
				{
					if (contactInformation.Websites[0].Website.UrlId.HasValue)
					{
						Url url = _urlService.GetUrlByUrlId(contactInformation.Websites[0].Website.UrlId.Value);
						if (url != null)
						{
							txtUrlDisplayName.Text = url.UrlName;
							txtUrl.Text = url.UrlText;
						}
					}
				}
				if (contactInformation.Emails.Count > 0)
				{
					if (contactInformation.Emails[0].Email != null)
					{
						txtEmail.Text = contactInformation.Emails[0].Email.EmailAddress;
					}
				}
			}
		}

		/// <summary>
		/// Displays the vendor parameters.
		/// </summary>
		/// <param name="vendorId">The vendor id.</param>
		private void DisplayVendorParameters(int vendorId)
		{
			VendorParameterCollection vendorParameterCollection = _productService.GetVendorParametersByVendorId(vendorId);

			foreach (VendorParameter vendorParameter in vendorParameterCollection)
			{
				if (vendorParameter.ParameterType == VerticalPlatform.Core.Data.Entities.ParameterType.ShowImageOnVendorMatrixResults)
				{
					SetVendorParameter(vendorParameter, medsImage);
				}
				else if (vendorParameter.ParameterType == VerticalPlatform.Core.Data.Entities.ParameterType.ShowPriceOnVendorMatrixResults)
				{
					SetVendorParameter(vendorParameter, medsPrice);
				}
				else if (vendorParameter.ParameterType == VerticalPlatform.Core.Data.Entities.ParameterType.ShowPopupInformationOnProductSearchResultsPage)
				{
					SetVendorParameter(vendorParameter, medsShowRequestInfo);
				}
				else if (vendorParameter.ParameterType == VerticalPlatform.Core.Data.Entities.ParameterType.DisableAction)
				{
					SetVendorParameter(vendorParameter, medsDisableAction);
				}
				else if (vendorParameter.ParameterType == VerticalPlatform.Core.Data.Entities.ParameterType.ShowRequestInformationLinkInSearchResults)
				{
					SetVendorParameter(vendorParameter, medsShowRequestInformationLink);
				}
			}
		}

		/// <summary>
		/// Sets the vendor parameter.
		/// </summary>
		/// <param name="vendorParameter">The vendor parameter.</param>
		/// <param name="selector">The selector.</param>
		private void SetVendorParameter(VendorParameter vendorParameter, MatrixElementDisplaySelector selector)
		{
			// Enum.Parse accepts either a member name or a numeric string.
			// AddVendorParametersToCollection stores the numeric form of SelectedStatusId. A value
			// that matches neither form throws.
			selector.CurrentStatus = (VerticalPlatform.Core.Data.Entities.DisplayStatus)Enum.Parse(typeof(VerticalPlatform.Core.Data.Entities.DisplayStatus), vendorParameter.ParameterValue);
			selector.ParameterId = vendorParameter.Id;
		}

		/// <summary>
		/// Loads the ranks.
		/// </summary>
		private void LoadRanks()
		{
			foreach (VerticalPlatform.Core.Data.Entities.Rank rank in Enum.GetValues(typeof(VerticalPlatform.Core.Data.Entities.Rank)))
			{
				ddlRank.Items.Add(new ListItem(EnumHelper.GetRankDisplayName(rank, SiteId), ((int)rank).ToString(CultureInfo.InvariantCulture)));
			}

			// Good is the default for a new vendor. LoadVendorDetail replaces it with the stored
			// rank.
			ddlRank.SelectedValue = Convert.ToInt32(VerticalPlatform.Core.Data.Entities.Rank.Good).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Loads the countries.
		/// </summary>
		private void LoadCountries()
		{
			CountryCollection countries = _userService.GetEnabledCountries();
			ddlCountry.DataSource = countries;
			ddlCountry.DataTextField = "Name";
			ddlCountry.DataValueField = "Id";
			ddlCountry.DataBind();

			// The match is case-insensitive on the country name. The stored address country
			// replaces this default only when it is greater than 0.
			Country unitedStates = countries.FirstOrDefault(c => c.Name.ToLowerInvariant() == "united states");
			if (unitedStates != null)
			{
				ddlCountry.SelectedValue = unitedStates.Id.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Handles the Click event of the btnSave control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			PrepareForSave();

			string keywordsStr = string.Empty;

			// Create the vendor object
			Vendor vendor = new Vendor();
			vendor.Id = _vendorId;
			vendor.Name = txtName.Text.Trim();
			// SelectedValue holds the numeric rank value written by LoadRanks. Enum.Parse accepts
			// that numeric string, and the result is cast back to int.
			vendor.Rank = (int)Enum.Parse(typeof(VerticalPlatform.Core.Data.Entities.Rank), ddlRank.SelectedValue);
			vendor.SiteId = AdminContext.Current.Site.Id;
			vendor.HasImage = chkHasImage.Checked;
			// When the list is empty, KeyWords is left at its default on the new Vendor object
			// instead of being set to an empty string.
			if (!string.IsNullOrEmpty((keywordsStr = GetKeywordsString())))
			{
				vendor.KeyWords = keywordsStr;
			}

            VendorParameterCollection vendorParameterCollection = new VendorParameterCollection();
			AddVendorParametersToCollection(vendorParameterCollection, medsImage, VerticalPlatform.Core.Data.Entities.ParameterType.ShowImageOnVendorMatrixResults);
			AddVendorParametersToCollection(vendorParameterCollection, medsPrice, VerticalPlatform.Core.Data.Entities.ParameterType.ShowPriceOnVendorMatrixResults);
			AddVendorParametersToCollection(vendorParameterCollection, medsShowRequestInfo, VerticalPlatform.Core.Data.Entities.ParameterType.ShowPopupInformationOnProductSearchResultsPage);
            AddVendorParametersToCollection(vendorParameterCollection, medsDisableAction, VerticalPlatform.Core.Data.Entities.ParameterType.DisableAction);
			AddVendorParametersToCollection(vendorParameterCollection, medsShowRequestInformationLink, VerticalPlatform.Core.Data.Entities.ParameterType.ShowRequestInformationLinkInSearchResults);

			try
			{
				// new vendor, save first to get the id.
				bool imageSaved = false;
				bool isNewVendor = (vendor.Id == 0) ? true : false;

				// An existing vendor already has an id, so its image can be stored before the
				// vendor record is saved. A new vendor has id 0 here, so its image is handled
				// after SaveVendorInformation. The later block reads vendor.Id again after that
				// call.
				if (!isNewVendor)
				{
                    // If an upload or a pending temporary file exists but "has image" is
                    // unchecked, the temporary file is discarded and nothing is uploaded. With no
                    // new image, checking resize alone regenerates the standard sizes of the
                    // stored image.
                    if (fuVendorImage.HasFile || hdnHasImage.Value == "true") 
                    {
                        if (chkHasImage.Checked)
                        {
                            imageSaved = SaveImage(vendor.Id);
                        }
                        else if (hdnHasImage.Value == "true")
                        {
                            DeleteTemporaryFile();
                        }
                    }
                    else if (chkHasImage.Checked && chkResizeImage.Checked)
                    {
                        imageSaved = SaveImage(vendor.Id);
                    }
				}

				ContactInformation contactInformation = null;
				if (vendor.Id > 0)
				{
					// Delete the phone numbers if removed from database
					if (!string.IsNullOrEmpty(hdnRemovePhoneNumbers.Value))
					{
						// The entries queued by btnRemove_Click are deleted before the contact
						// information is read again. Each entry must parse as an integer phone id.
						string[] phonesArray = hdnRemovePhoneNumbers.Value.Split(Delimiter);

						foreach (string phone in phonesArray)
						{
							_contactService.DeleteContactPhone(Convert.ToInt32(hdnContactId.Value, CultureInfo.InvariantCulture), Convert.ToInt32(phone, CultureInfo.InvariantCulture));
						}
					}

					// Prepare the contact information object.
					contactInformation = _contactService.GetContactInformation(ContactEntityType.Vendor, vendor.Id);
				}

                Url url = null;
                AddContactDetails(ref contactInformation, ref url);

                FixedUrl fixedUrl = GetVendorFixedUrl(vendor.Id);

                _productService.SaveVendorInformation(vendor, vendorParameterCollection, contactInformation, url, fixedUrl, CurrentSpecificationInformationCollection, EnableVendor, ChangeVendorAssociatedProducts, GetChildVendorList(), hdnRemovedChildVendors.Value);

                // Save the image for new vendors now that we (should) have an id.
                if (isNewVendor && (fuVendorImage.HasFile || hdnHasImage.Value == "true"))
                {
                    if (chkHasImage.Checked)
                    {
                        imageSaved = SaveImage(vendor.Id);
                    }
                    else if (hdnHasImage.Value == "true")
                    {
                        DeleteTemporaryFile();
                    }
                }

				if (imageSaved)
				{
					NotifyHelper.SetMessage("Vendor '" + vendor.Name + "' saved.", "ok");
				}
				else
				{
					NotifyHelper.SetMessage("Vendor '" + vendor.Name + "' saved, without vendor image.", "ok");
				}
			}
			catch (VerticalPlatform.Core.Data.ConstraintException cex)
			{
				NotifyHelper.SetMessage("Vendor already exists in the system.", "error");
				Log.Error(cex);
			}
			catch (VerticalPlatform.Core.Data.DataException dbEx)
			{
				NotifyHelper.SetMessage("Vendor save failed.", "error");
				Log.Error(dbEx);
			}
			catch (System.Web.Services.Protocols.SoapException mediaServiceEx)
			{
				NotifyHelper.SetMessage("Vendor save failed.", "error");
				Log.Error(mediaServiceEx);
			}
			// The redirect runs after success and after the three handled exceptions, so the
			// NotifyHelper message is shown on the vendor list. Any other exception skips the
			// redirect.
			Response.Redirect(Navigation.GetVendorListPageUrl());
		}

		/// <summary>
		/// Prepares for save.
		/// </summary>
		private void PrepareForSave()
		{
			foreach (SpecificationInformation specInfo in CurrentSpecificationInformationCollection)
			{
				// reset id to 0, if it is a new spec. else Data service does not add this one.
				if (specInfo.Specification.Id < 0)
				{
					specInfo.Specification.Id = 0;
				}
			}
		}

		/// <summary>
		/// Adds the vendor parameters to collection.
		/// </summary>
		/// <param name="parameterCollection">The parameter collection.</param>
		/// <param name="selector">The selector.</param>
		/// <param name="type">The type.</param>
		private void AddVendorParametersToCollection(VendorParameterCollection parameterCollection, MatrixElementDisplaySelector selector, ParameterType type)
		{
			VendorParameter vendorParameter = new VendorParameter();
			vendorParameter.ParameterType = type;

			// A ParameterId of 0 means the selector was never loaded from a stored parameter. The
			// parameter then keeps its default Id and Enabled, and only stored rows are marked
			// enabled.
			if (selector.ParameterId != 0)
			{
				vendorParameter.Id = selector.ParameterId;
				vendorParameter.Enabled = true;
			}

			vendorParameter.ParameterValue = selector.SelectedStatusId.ToString(CultureInfo.InvariantCulture);
			parameterCollection.Add(vendorParameter);
		}

		/// <summary>
		/// Handles the Click event of the btnCancel control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected void btnCancel_Click(object sender, EventArgs e)
		{
            if (hdnHasImage.Value == "true")
            {
                DeleteTemporaryFile();
            }

			// remove enabled
			Session.Remove("AddVendor.EnableVendor");

			Response.Redirect(Navigation.GetVendorListPageUrl());
		}		

		/// <summary>
		/// Saves the image on the media site.
		/// </summary>
		/// <param name="vendorId">The vendor id.</param>
		private bool SaveImage(int vendorId)
		{
			bool isImageSaved = false;
			string siteCode = AdminContext.Current.Site.Code;

			//create VPMediaService object 
            VpMediaService mediaService = new VpMediaService();
            mediaService.AuthenticationValue = new Authentication() { Token = Configuration.GetMediaSiteAuthToken() };

			using (mediaService)
			{
                // The branches run in priority order: a file posted in this request, then the
                // temporary file from an earlier postback, then only regenerating sizes for an
                // existing vendor. Returns false when no branch uploads anything, which selects
                // the "without vendor image" message.
                if (fuVendorImage.HasFile)
                {
                    // The bytes posted now replace any earlier temporary file, so that file is
                    // removed first. DeleteTemporaryFile sets hdnHasImage to "false", so the
                    // cleanup below does not run a second time.
                    if (hdnHasImage.Value == "true")
                    {
                        DeleteTemporaryFile();
                    }

                    mediaService.UploadContentImage(siteCode, (int)VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendorId, fuVendorImage.FileBytes, chkResizeImage.Checked);
                    isImageSaved = true;
                }
                else if (hdnHasImage.Value == "true")
                {
                    string fileName = hdnImageName.Value;
                    if (IsTemporaryFileName(fileName))
                    {
                        byte[] contentBytes = FileUploadHelper.GetTemporaryFileContents(fileName);
                        mediaService.UploadContentImage(siteCode, (int)VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendorId, contentBytes, chkResizeImage.Checked);
                        isImageSaved = true;
                    }
                }
                else if (vendorId > 0 && chkResizeImage.Checked)
                {
                    mediaService.CreateStandardContentImageSizes(siteCode, (int) VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendorId);
                    isImageSaved = true;
                }
			}

            // The temporary file is removed once its bytes have been sent, or when it is not a
            // usable bare name. This way a pending image is never uploaded twice.
            if (hdnHasImage.Value == "true")
            {
                DeleteTemporaryFile();
            }

			return isImageSaved;
		}

		/// <summary>
		/// Gets the vendor fixed URL.
		/// </summary>
        /// <param name="vendorId">The vendor id.</param>     
		private FixedUrl GetVendorFixedUrl(int vendorId)
		{
            // Get the current fixed URL
            FixedUrl fixedUrl = this._siteService.GetFixedUrl(VerticalPlatform.Core.Data.Entities.ContentType.Vendor, vendorId);

            // A fixed URL text is applied only when one already exists. Otherwise a new entry is
            // built for the "VendorDetail" page with no Url set; for a new vendor, vendorId is
            // still 0 at this point. This matches fixedUrlRow being hidden for new vendors.
            if (fixedUrl == null)
            {
                // Get the vendor detail page id
                int vendorDetailPageId = this._siteService.GetPage(AdminContext.Current.Site.Id, "VendorDetail").Id;

                fixedUrl = new FixedUrl();
                fixedUrl.ContentType = VerticalPlatform.Core.Data.Entities.ContentType.Vendor;
                fixedUrl.ContentId = vendorId;
                fixedUrl.SiteId = AdminContext.Current.Site.Id;
                fixedUrl.PageId = vendorDetailPageId;
                fixedUrl.Enabled = true;
            }
            else
            {
                fixedUrl.Url = txtFixedUrl.Text;
            }

			return fixedUrl;
		}
		
		/// <summary>
		/// Adds the contact details.
		/// </summary>
		/// <param name="contactInformation">The contact information.</param>
		/// <param name="url">The URL.</param>
		private void AddContactDetails(ref ContactInformation contactInformation, ref Url url)
		{
			// For a new vendor, no contact information was loaded, so an empty contact of the
			// vendor entity type is created for the save.
			if (contactInformation == null)
			{
				contactInformation = new ContactInformation();
			}

			if (contactInformation.Contact == null)
			{
				contactInformation.Contact = new Contact();
				contactInformation.Contact.ContactEntityTypeId = ContactEntityType.Vendor;
			}

			AddVendorAddressInformation(contactInformation);
			AddVendorEmailInformation(contactInformation);
			AddVendorPhoneInformation(contactInformation);
			AddVendorWebsiteInformation(contactInformation, ref url);
		}

		/// <summary>
		/// Adds the vendor address information.
		/// </summary>
		/// <param name="contactInformation">The contact information.</param>
		private void AddVendorAddressInformation(ContactInformation contactInformation)
		{
			if (contactInformation.Addresses.Count == 0)
			{
				contactInformation.Addresses.Add(new AddressInformation());
			}

			if (contactInformation.Addresses[0].Address == null)
			{
				contactInformation.Addresses[0].Address = new Address();
			}

			if (contactInformation.Addresses[0].ContactAddress == null)
			{
				contactInformation.Addresses[0].ContactAddress = new ContactAddress();
			}

			contactInformation.Addresses[0].Address.ContactType = VerticalPlatform.Core.Data.Entities.ContactType.Default;
			contactInformation.Addresses[0].Address.Company = string.Empty;
			contactInformation.Addresses[0].Address.Attention = string.Empty;
			contactInformation.Addresses[0].Address.Address1 = txtAddressLine1.Text.Trim();
			contactInformation.Addresses[0].Address.Address2 = txtAddressLine2.Text.Trim();
			contactInformation.Addresses[0].Address.City = txtCity.Text.Trim();
			contactInformation.Addresses[0].Address.State = txtState.Text.Trim();
			contactInformation.Addresses[0].Address.PostalCode = txtZipPostalCode.Text.Trim();
			contactInformation.Addresses[0].Address.Country = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
			contactInformation.Addresses[0].Address.Enabled = true;

			contactInformation.Addresses[0].ContactAddress.IsPrimary = true;
			contactInformation.Addresses[0].ContactAddress.Enabled = true;
		}

		/// <summary>
		/// Adds the vendor phone information.
		/// </summary>
		/// <param name="contactInformation">The contact information.</param>	
		private void AddVendorPhoneInformation(ContactInformation contactInformation)
		{
			foreach (ListItem listItem in lstPhone.Items)
			{
				PhoneInformation phoneInformation = new PhoneInformation();
				phoneInformation.Phone = new Phone();
				string[] phoneValuesArray = listItem.Value.Split('_');
				// For "0_555-1234" this yields id 0, which marks a new phone. For a stored phone
				// "42" there is no '_', so the whole value is the id.
				phoneInformation.Phone.Id = int.Parse(phoneValuesArray[0], CultureInfo.InvariantCulture);
				phoneInformation.Phone.Number = listItem.Text.ToString();
				phoneInformation.Phone.Country = int.Parse(ddlCountry.SelectedValue, CultureInfo.InvariantCulture);
				phoneInformation.Phone.ContactType = VerticalPlatform.Core.Data.Entities.ContactType.Phones;
				phoneInformation.Phone.Enabled = true;
				phoneInformation.ContactPhone = new ContactPhone();
				phoneInformation.ContactPhone.IsPrimary = true;
				phoneInformation.ContactPhone.Enabled = true;
				contactInformation.Phones.Add(phoneInformation);
			}
		}

		/// <summary>
		/// Adds the vendor email information.
		/// </summary>
		/// <param name="contactInformation">The contact information.</param>
		private void AddVendorEmailInformation(ContactInformation contactInformation)
		{
			if (contactInformation.Emails.Count == 0)
			{
				contactInformation.Emails.Add(new EmailInformation());
			}

			if (contactInformation.Emails[0].Email == null)
			{
				contactInformation.Emails[0].Email = new VerticalPlatform.Core.Data.Entities.Email();
			}

			if (contactInformation.Emails[0].ContactEmail == null)
			{
				contactInformation.Emails[0].ContactEmail = new VerticalPlatform.Core.Data.Entities.ContactEmail();
			}

			contactInformation.Emails[0].Email.ContactType = VerticalPlatform.Core.Data.Entities.ContactType.Email;
			contactInformation.Emails[0].Email.EmailAddress = txtEmail.Text;
			contactInformation.Emails[0].Email.Enabled = true;
			contactInformation.Emails[0].ContactEmail.IsPrimary = true;
			contactInformation.Emails[0].ContactEmail.Enabled = true;
		}

		/// <summary>
		/// Adds the vendor website information.
		/// </summary>
		/// <param name="contactInformation">The contact information.</param>
		/// <param name="url">The URL.</param>
		private void AddVendorWebsiteInformation(ContactInformation contactInformation, ref Url url)
		{
			if (contactInformation.Websites.Count == 0)
			{
				contactInformation.Websites.Add(new WebsiteInformation());
			}

			if (contactInformation.Websites[0].Website == null)
			{
				contactInformation.Websites[0].Website = new VerticalPlatform.Core.Data.Entities.Website();
			}
			else
			{
				if (contactInformation.Websites[0].Website.UrlId.HasValue)
				{
					// An existing website link is loaded so the save updates that Url record
					// instead of creating a new one. Its name and text are then overwritten from
					// the form.
					url = _urlService.GetUrlByUrlId(contactInformation.Websites[0].Website.UrlId.Value);
				}
			}

			if (contactInformation.Websites[0].ContactWebsite == null)
			{
				contactInformation.Websites[0].ContactWebsite = new VerticalPlatform.Core.Data.Entities.ContactWebsite();
			}

			if (url == null)
			{
				url = new Url();
			}

			contactInformation.Websites[0].Website.ContactType = VerticalPlatform.Core.Data.Entities.ContactType.Website;
			contactInformation.Websites[0].Website.Enabled = true;
			contactInformation.Websites[0].ContactWebsite.IsPrimary = true;
			contactInformation.Websites[0].ContactWebsite.Enabled = true;

			url.UrlName = txtUrlDisplayName.Text;
			url.UrlText = txtUrl.Text;
			url.UrlTypeId = UrlType.ExternalUrl;
			url.Enabled = true;
		}

		/// <summary>
		/// Handles the Click event of the btnAdd control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected void btnAdd_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(txtPhone.Text) && !IsItemExists(lstPhone, txtPhone.Text.Trim()))
			{
				// New phones get the value "0_" plus the number, for example "0_555-1234". Phones
				// loaded from the database use their plain id, for example "42". The part before
				// '_' is what the save and remove handlers read as the phone id.
				lstPhone.Items.Add(new ListItem(txtPhone.Text.Trim(), "0_" + txtPhone.Text.Trim()));
				txtPhone.Text = string.Empty;
			}
		}

		/// <summary>
		/// Handles the Click event of the btnRemove control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected void btnRemove_Click(object sender, EventArgs e)
		{
			bool newPhoneValue = false;
			if (lstPhone.SelectedItem != null)
			{
				string[] phoneValuesArray = lstPhone.SelectedItem.Value.Split('_');
				// A value starting with "0" was added in this session and was never stored. It is
				// dropped from the list without being queued for deletion.
				if (phoneValuesArray[0] == "0")
				{
					newPhoneValue = true;
				}
			}

			// Stored phones are queued for deletion only when the vendor already has a contact,
			// because the delete needs hdnContactId. The queue is '|'-separated, for example
			// "42|57".
			if (!string.IsNullOrEmpty(hdnContactId.Value) && (lstPhone.SelectedItem != null) && !newPhoneValue)
			{
				if (string.IsNullOrEmpty(hdnRemovePhoneNumbers.Value))
				{
					hdnRemovePhoneNumbers.Value = lstPhone.SelectedItem.Value;
				}
				else
				{
					hdnRemovePhoneNumbers.Value = hdnRemovePhoneNumbers.Value + Delimiter + lstPhone.SelectedItem.Value;
				}
			}

			lstPhone.Items.Remove(lstPhone.SelectedItem);
		}

		/// <summary>
		/// Removes the session data.
		/// </summary>
		private void RemoveSessionData()
		{
			//Clear the current specification information objects
			CurrentSpecificationInformationCollection = null;
		}		

		/// <summary>
		/// Handles the RowDeleting event of the gvSpecifications control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="GridViewDeleteEventArgs" /> instance containing the event data.</param>
		protected void gvSpecifications_RowDeleting(object sender, GridViewDeleteEventArgs e)
		{
			// The row index equals the collection index, because the grid is bound directly to
			// this collection. A stored spec (id > 0) is deleted from the database right away, not
			// when the vendor is saved. An unsaved spec is only removed from the session list.
			SpecificationInformation specInfo = CurrentSpecificationInformationCollection[e.RowIndex];
			if (specInfo.Specification != null)
			{
				int specId = specInfo.Specification.Id;
				if (specId > 0)
				{
					_productService.DeleteSpecification(specId);
				}
			}

			CurrentSpecificationInformationCollection.RemoveAt(e.RowIndex);
			BindToSpecificationGrid();
		}

		/// <summary>
		/// Binds to specification grid.
		/// </summary>
		private void BindToSpecificationGrid()
		{
			gvSpecifications.DataSource = CurrentSpecificationInformationCollection;
			gvSpecifications.DataBind();
		}

		/// <summary>
		/// Loads the specifications detail of the vendor.
		/// </summary>
		private void LoadSpecification()
		{
			if (_vendorId > 0)
			{
				CurrentSpecificationInformationCollection = _productService.GetSpecificationInformation(VerticalPlatform.Core.Data.Entities.ContentType.Vendor, _vendorId);
				BindToSpecificationGrid();
			}
		}

		/// <summary>
		/// Handles the RowDataBound event of the gvSpecifications control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="GridViewRowEventArgs" /> instance containing the event data.</param>
		protected void gvSpecifications_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			SpecificationInformation specInfo = e.Row.DataItem as SpecificationInformation;
			if (specInfo != null)
			{
				CheckBox chkShowInVerticalMatrix = e.Row.FindControl("chkShowInVerticalMatrix") as CheckBox;
				// DisplayOptions is read as bit flags: 1 is the vertical matrix, 4 is service
				// detail, and 8 is vendor detail. For example, a value of 9 checks the first and
				// third boxes. Boxes are only ever set to checked here, starting from a fresh
				// bind.
				if ((specInfo.Specification.DisplayOptions & 1) == 1)
				{
                    chkShowInVerticalMatrix.Checked = true;
				}

				CheckBox chkShowInServiceDetail = e.Row.FindControl("chkShowInServiceDetail") as CheckBox;
				if ((specInfo.Specification.DisplayOptions & 4) == 4)
				{
				    chkShowInServiceDetail.Checked = true;
				}

                CheckBox chkShowInVendorDetail = e.Row.FindControl("showInVendorDetail") as CheckBox;
                if ((specInfo.Specification.DisplayOptions & 8) == 8)
                {
                    chkShowInVendorDetail.Checked = true;
                }

				HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
				if (lnkEdit != null)
				{
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorSpecification, new Dictionary<string, string>() { { "specid", specInfo.Specification.Id.ToString(CultureInfo.InvariantCulture) }, { "spectypeid", specInfo.SpecificationType.Id.ToString(CultureInfo.InvariantCulture) }, { "vid", _vendorId.ToString(CultureInfo.InvariantCulture) } });
				}
			}
		}


		#region Display Image

		/// <summary>
		/// Displays the vendor image.
		/// </summary>
		private void DisplayVendorImage()
		{
			// The preview points at the temporary file only while an upload is pending and its
			// name is a bare file name.
			if (hdnHasImage.Value == "true" && IsTemporaryFileName(hdnImageName.Value))
			{
				string fileName = hdnImageName.Value;
                imgVendor.ImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(fileName);
				imgVendor.Visible = true;
			}
		}

		/// <summary>
		/// Saves the temporary file if needed.
		/// </summary>
		private void SaveTemporaryFile()
		{
			if (fuVendorImage.HasFile && chkHasImage.Checked)
			{
				if (VerticalPlatform.Core.Helpers.PathHelper.IsAllowedImageType(fuVendorImage.FileName))
				{
					string fileName;
					string fileNameExtension = Path.GetExtension(fuVendorImage.FileName);
					// An earlier temporary name is reused only if it is a bare file name with an
					// allowed image type, so a new upload overwrites the same file. Otherwise a
					// new name is made with the extension of the uploaded file.
					if (!IsTemporaryFileName(hdnImageName.Value) || !VerticalPlatform.Core.Helpers.PathHelper.IsAllowedImageType(hdnImageName.Value))
					{
						fileName = FileUploadHelper.GetTemporaryFileName(fileNameExtension);
					}
					else
					{
						fileName = hdnImageName.Value;
					}

               FileUploadHelper.SaveTemporaryFile(fileName, fuVendorImage.FileBytes);
					hdnHasImage.Value = "true";
					hdnImageName.Value = fileName;
				}
			}
		}

		/// <summary>
		/// Deletes the temporary file.
		/// </summary>
		private void DeleteTemporaryFile()
		{
			string fileName = hdnImageName.Value;
			if (IsTemporaryFileName(fileName))
			{
                FileUploadHelper.DeleteTemporaryFile(fileName);
			}
			hdnHasImage.Value = "false";
		}

		/// <summary>
		/// Determines whether the given name is a plain file name without any directory part.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		private static bool IsTemporaryFileName(string fileName)
		{
			// Only a bare file name passes: no invalid file-name characters, no directory part,
			// and not "." or "..". For example, "a1b2.png" passes, but "x/a1b2.png" fails because
			// Path.GetFileName returns "a1b2.png", which differs from the input. Every use of
			// hdnImageName with the temporary-file helpers goes through this check first.
			return !string.IsNullOrEmpty(fileName)
				&& fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
				&& fileName == Path.GetFileName(fileName)
				&& fileName != "."
				&& fileName != "..";
		}

		#endregion

		#region Vendor Enable

		/// <summary>
		/// Loads the status of the vendor.
		/// </summary>
		private void LoadVendorStatus()
		{
			if (EnableVendor)
			{
				lnkEnableDisableVendor.Text = "Disable";
				lnkEnableDisableVendor.ToolTip = "This vendor is currently enabled. Click to disable.";
			}
			else
			{
				lnkEnableDisableVendor.Text = "Enable";
				lnkEnableDisableVendor.ToolTip = "This vendor is currently disabled. Click to enable.";
			}

			SetEnableDisableVendorPopupUrl(_vendorId);
		}

		/// <summary>
		/// Sets the enable disable vendor popup URL.
		/// </summary>
		/// <param name="vendorId">The vendor id.</param>
		private void SetEnableDisableVendorPopupUrl(int vendorId)
		{
            // Enabling and disabling need the Disable operation, separate from the Write operation
            // this page requires. Without it the link is shown but inactive.
            if (AdminContext.IsAuthorized(AdminSubsystem.Vendors, AdminOperation.Disable))
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("vid", vendorId.ToString(CultureInfo.InvariantCulture));
                // Passes the current state as "True" or "False" so the popup knows which way to
                // switch.
                parameters.Add("vendored", EnableVendor.ToString(CultureInfo.InvariantCulture));

                lnkEnableDisableVendor.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EnableDisableVendor, parameters);
            }
            else
            {
                lnkEnableDisableVendor.Enabled = false;
                lnkEnableDisableVendor.CssClass = "disabled";
            }
		}

		#endregion

        #region Keywords

        /// <summary>
        /// Handles the Click event of the btnAddKeyword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnAddKeyword_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtKeywords.Text) && !IsItemExists(lstKeywords, txtKeywords.Text.Trim()))
            {
                lstKeywords.Items.Add(new ListItem(txtKeywords.Text.Trim(), txtKeywords.Text.Trim()));
                txtKeywords.Text = string.Empty;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnRemoveKeyword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnRemoveKeyword_Click(object sender, EventArgs e)
        {
            if (lstKeywords.SelectedItem != null)
            {
                if (string.IsNullOrEmpty(hdnRemovedKeywords.Value))
                {
                    hdnRemovedKeywords.Value = lstKeywords.SelectedItem.Value;
                }
                else
                {
                    hdnRemovedKeywords.Value = hdnRemovedKeywords.Value + Delimiter + lstKeywords.SelectedItem.Value;
                }
            }

            lstKeywords.Items.Remove(lstKeywords.SelectedItem);
        }

        /// <summary>
        /// Gets the keywords string.
        /// </summary>
        /// <returns></returns>
        private string GetKeywordsString()
        {
            string keywordsStr = string.Empty;
            if (lstKeywords.Items.Count != 0)
            {
                foreach (ListItem item in lstKeywords.Items)
                {
                    if (string.IsNullOrEmpty(keywordsStr))
                    {
                        keywordsStr = item.Value.Trim();
                    }
                    else
                    {
                        // Keywords are stored as one '|'-joined string. For example, "pump" and
                        // "valve" give "pump|valve". PopulateKeyWordsList splits on the same
                        // Delimiter.
                        keywordsStr = keywordsStr + Delimiter + item.Value.Trim();
                    }
                }
            }

            return keywordsStr;
        }

        /// <summary>
        /// Populates the key words list.
        /// </summary>
        /// <param name="keywordsStr">The keywords STR.</param>
        private void PopulateKeyWordsList(string keywordsStr)
        {
            if (!string.IsNullOrEmpty(keywordsStr))
            {
                string[] keywordsList = keywordsStr.Split(Delimiter);
                foreach (string listDataItem in keywordsList)
                {
                    lstKeywords.Items.Add(new ListItem(listDataItem, listDataItem));
                }
            }
        }

        #endregion Keywords

        #region Child Vendors

        /// <summary>
        /// Handles the Click event of the btnAddChildVendors control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnAddChildVendors_Click(object sender, EventArgs e)
        {
            string childVendorId = txtChildVendors.Text.Trim();
            int vendorId = 0;
            if (int.TryParse(childVendorId, out vendorId))
            {
                // Duplicates are checked by the vendor id string (value), not by name. Only ids
                // that resolve to an existing vendor are added.
                if (!IsItemAdded(childVendorId, lstChildVendors.Items, false))
                {
                    Vendor vendor = _productService.GetVendor(vendorId);
                    if (vendor != null)
                    {
                        lstChildVendors.Items.Add(new ListItem(vendor.Name, childVendorId));
                        txtChildVendors.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnChildVendorsUp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnChildVendorsUp_Click(object sender, EventArgs e)
        {
            int index = lstChildVendors.SelectedIndex;
            if (index >= 0)
            {
                int reqIndex = index - 1;

                if (reqIndex > -1)
                {
                    // The item is removed and reinserted one place earlier. It keeps its Selected
                    // flag, so repeated clicks keep moving the same item.
                    ListItem item = lstChildVendors.Items[index];
                    lstChildVendors.Items.RemoveAt(index);
                    lstChildVendors.Items.Insert(reqIndex, item);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnChildVendorsDown control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnChildVendorsDown_Click(object sender, EventArgs e)
        {
            int index = lstChildVendors.SelectedIndex;
            if (index >= 0)
            {
                int reqIndex = index + 1;

                if (reqIndex < lstChildVendors.Items.Count)
                {
                    ListItem item = lstChildVendors.Items[index];
                    lstChildVendors.Items.RemoveAt(index);
                    lstChildVendors.Items.Insert(reqIndex, item);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnChildVendorsRemove control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnChildVendorsRemove_Click(object sender, EventArgs e)
        {
            if (lstChildVendors.SelectedIndex != -1)
            {
                if (string.IsNullOrEmpty(hdnRemovedChildVendors.Value))
                {
                    hdnRemovedChildVendors.Value = lstChildVendors.SelectedItem.Value;
                }
                else
                {
                    // Child vendor removals are joined with a comma rather than Delimiter,
                    // matching the format of GetChildVendorList. Both strings go to
                    // SaveVendorInformation.
                    hdnRemovedChildVendors.Value = hdnRemovedChildVendors.Value + "," + lstChildVendors.SelectedItem.Value;
                }

                lstChildVendors.Items.RemoveAt(lstChildVendors.SelectedIndex);
            }
        }

        /// <summary>
        /// Loads the child vendor list.
        /// </summary>
        /// <param name="parentVendorId">The parent vendor id.</param>
        private void populateChildVendorList(int parentVendorId)
        {
            VendorCollection vendorCollection = _productService.GetChildVendorsByParentVendorId(AdminContext.Current.Site.Id, parentVendorId);

            foreach (Vendor vendor in vendorCollection)
            {
                lstChildVendors.Items.Add(new ListItem(vendor.Name, vendor.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Gets the child vendor list.
        /// </summary>
        /// <returns></returns>
        private string GetChildVendorList()
        {
            StringBuilder childVendorIds = new StringBuilder();
            String childVendorIdsStr;
            foreach (ListItem li in lstChildVendors.Items)
            {
                childVendorIds.Append(li.Value);
                childVendorIds.Append(",");
            }
            // Each id is followed by a comma, and the last comma is then removed. For example,
            // items 12 and 7 give "12,7". An empty list gives "".
            childVendorIdsStr = childVendorIds.ToString();
            if (childVendorIdsStr.Length > 1)
            {
                childVendorIdsStr = childVendorIdsStr.Remove(childVendorIdsStr.Length - 1, 1);
            }
            return childVendorIdsStr;
        }

        #endregion

		#endregion
	}
}
