/*
 * Admin page that both creates a new site and shows or edits the current one. The mode is chosen
 * on the first load. A "sid" query value selects new-site entry; otherwise the site held in
 * AdminContext is shown read-only until Edit is pressed. HTTP aliases and site parameters are kept
 * in session across postbacks, and aliases are edited through popup links and the grid. Saving
 * builds a Site from the form and hands it, with both session collections, to SiteService. It then
 * uploads any optional images, and for a new site it stores the site in AdminContext, clears
 * session and redirects home.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;
using EvlaRix.VpFileServiceReference;

namespace EvlaRix.Platform.Site
{
    using Site = VerticalPlatform.Core.Data.Entities.Site;

    public partial class AddSite : PageBase
    {
        /// <summary>
        /// Services are created per page object, so each request gets its own. _mediaService is
        /// used only to compute image file names and URLs; uploads go through the separate
        /// VpMediaService client.
        /// </summary>
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        /// <summary>
        /// Set from the sid query value or from AdminContext during the first load. It is a plain
        /// field, not view state, so on a postback it is 0 again and only matters to
        /// SetActionListPopupUrl in that first load.
        /// </summary>
        private int _siteId;


        /// <summary>
        /// Subsystem and Operation tell PageBase which admin area and action this page belongs to.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Site;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        /// <summary>
        /// Aliases live in session under one key so that additions from the alias popup and
        /// deletions in the grid survive postbacks. The getter never returns null: when the key is
        /// missing, or was cleared by assigning null, it creates and stores an empty collection.
        /// </summary>
        public HttpAliasCollection HttpAliasCollection
        {
            get
            {
                if (Session["HttpAliasCollection"] != null)
                {
                    return (HttpAliasCollection)Session["HttpAliasCollection"];
                }
                else
                {
                    HttpAliasCollection newCollection = new HttpAliasCollection();
                    Session["HttpAliasCollection"] = newCollection;
                    return newCollection;
                }
            }
            set
            {
                Session["HttpAliasCollection"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Add/Edit Site";
            // Mode setup runs only on the first request. Postbacks just rebind the alias grid from
            // session, so the grid rows exist when RowCommand reads them.
            if (!IsPostBack)
            {
                //Populate site templates
                PopulateNewSiteTemplates();

                // Load Site Types
                LoadSiteTypes();

                // A non-empty sid selects new-site mode: fields are editable, only Save is shown,
                // there is no image preview and the media URL is prefilled. Without sid the
                // AdminContext site is displayed read-only, so that site must be non-null.
                // LoadSiteTypes runs first because DisplaySiteInformation selects a value in the
                // type list.
                if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    // int.Parse throws when sid is not a whole number.
                    _siteId = int.Parse(Request.QueryString["sid"], CultureInfo.InvariantCulture);
                    lblTitle.Text = "New Site";
                    ComponentEditStatus(true);
                    btnSaveSite.Visible = true;
                    btnEditSite.Visible = false;
                    btnCancelSite.Visible = false;
                    imgSite.Visible = false;
                    SuggestUrl();
                    BindHttpAliasToGrid();
                }
                else
                {
                    lblTitle.Text = "Site Information";
                    DisplaySiteInformation();
                    ComponentEditStatus(false);
                    btnSaveSite.Visible = false;
                    btnEditSite.Visible = true;
                    btnCancelSite.Visible = true;
                    ddlNewSiteTemplates.Enabled = false;
                }

                // Passing null leaves colIndx off the add link, so the popup opens for a new alias
                // instead of an existing row.
                SetHttpAliasPopupUrl(lnkAddHttpAlias, null);
                SetSiteParameterPopupUrl();
                SetActionListPopupUrl();
            }
            else
            {
                BindHttpAliasToGrid();
            }

            // Runs on every request where sid is present, postbacks included. The key check
            // registers the script once per render, so client code reads VP.SiteId as -1 in
            // new-site mode.
            if (!string.IsNullOrEmpty(Request.QueryString["sid"]))
            {
                if (!Page.ClientScript.IsStartupScriptRegistered("VP.AddSiteId"))
                    Page.ClientScript.RegisterStartupScript(typeof (string), "VP.AddSiteId",
                                                            "<script type='text/javascript'>VP.SiteId = -1;</script>");
            }
        }

        /// <summary>
        /// Fills the template list from the file names in App_Data/NewSiteTemplates. Each name
        /// without its extension is split on '-'; the second part becomes the visible text and the
        /// full path the value. For example "01-Basic.xml" shows as "Basic", "a-b-c.xml" shows as
        /// "b", and a name with no '-' is skipped. A missing folder or denied access shows an error
        /// and disables Save.
        /// </summary>
        private void PopulateNewSiteTemplates()
        {
            try
            {
                string[] files = Directory.GetFiles(Server.MapPath("~/App_Data/NewSiteTemplates"));

                foreach (string file in files)
                {
                    string[] fNames = Path.GetFileNameWithoutExtension(file).Split('-');
                    if (fNames.Length > 1)
                    {
                        ddlNewSiteTemplates.Items.Add(new ListItem(fNames[1], file));
                    }
                }
            }
            catch (IOException ex)
            {
                NotifyHelper.SetMessage("Site templates not found.", "error");
                Log.Error(ex.Message);
                btnSaveSite.Enabled = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                NotifyHelper.SetMessage("Does not have the required permission.", "error");
                Log.Error(ex.Message);
                btnSaveSite.Enabled = false;
            }
        }

        /// <summary>
        /// Assigning null removes the stored aliases, so the next read of HttpAliasCollection
        /// creates a fresh empty collection.
        /// </summary>
        private void ClearSessionVariables()
        {
            Session["SiteParameters"] = null;
            HttpAliasCollection = null;
        }

        /// <summary>
        /// Create versus update is decided by whether AdminContext.Current.Site is null, while sid
        /// only controls the compression-group step. When a context site exists, the form values
        /// are written onto that same object.
        /// </summary>
        protected void btnSaveSite_Click(object sender, EventArgs e)
        {
            Site site = null;

            if (AdminContext.Current.Site == null)
            {
                site = new Site();
            }
            else
            {
                site = AdminContext.Current.Site;
            }

            site.Name = txtSiteName.Text.Trim();
            site.Code = txtCode.Text.Trim();
            // The selected value is a site type Id bound by LoadSiteTypes, so it parses as an int.
            site.SiteTypeId = int.Parse(ddlSiteType.SelectedValue, CultureInfo.InvariantCulture);
            site.Theme = string.Empty;
            site.IsHttps = enableHttpsCheckbox.Checked;
            
            // An empty media URL is stored as null. A value made only of spaces passes this check
            // and is trimmed to an empty string.
            if (!String.IsNullOrEmpty(txtMediaUrl.Text))
            {
                site.MediaUrl = txtMediaUrl.Text.Trim();
            }
            else
            {
                site.MediaUrl = null;
            }

            site.Enabled = chkEnabledSite.Checked;

            // Null when no parameters were set in this session; casting null does not throw.
            SiteParameterCollection siteParameterCollection = (SiteParameterCollection)Session["SiteParameters"];

            try
            {
                if (AdminContext.Current.Site == null)
                {
                    //Get selected new site template
                    string templateFileName = ddlNewSiteTemplates.SelectedValue;

                    // The chosen template path goes in with the site, aliases and parameters.
                    // Success is judged afterwards by site.Id becoming positive.
                    _siteService.CreateNewSite(site, HttpAliasCollection, siteParameterCollection, templateFileName);

                    if (site.Id > 0)
                    {
                        VpFileService fileService = new VpFileService();
                        
                        try
                        {
                            // The media folder is named after the site code. A permission failure
                            // here is only logged, and the save still counts as successful.
                            fileService.CreateMediaFolder(site.Code);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            Log.Error(ex);
                        }
                    }
                }
                else
                {
                    _siteService.SaveSite(site, siteParameterCollection, HttpAliasCollection);
                }
            }
            catch (ConstraintException ex)
            {
                // A constraint violation is reported as a duplicate site code and ends the
                // handler. No images are uploaded and the form stays in edit mode.
                NotifyHelper.SetMessage("Site code in use.", "error");
                Log.Error(ex);
                return;
            }
            catch (DataException ex)
            {
                NotifyHelper.SetMessage("Site save failed.", "error");
                Log.Error(ex);
                return;
            }
            catch (SoapException ex)
            {
                // A web-service error is only logged. Control falls through to the site.Id check,
                // which decides success.
                Log.Error(ex);
            }

            // A positive Id signals success for both create and update. Images are saved only
            // after this check because they use the site's Id and code.
            if (site.Id > 0)
            {
                NotifyHelper.SetMessage("Site '" + site.Name + "' saved.", "ok");
                SaveSiteImage(site);
                SaveArticleLinkImage();

                // The default compression group is added only in new-site mode, and before the
                // redirect below.
                if (!String.IsNullOrEmpty(Request.QueryString["sid"]))
                {
                    AddDefaultCompressionGroup(site);
                }
            }
            else
            {
                NotifyHelper.SetMessage("Site save failed.", "error");
                return;
            }

            // Response.Redirect with only a URL ends the response, so for a new site the read-only
            // display below is never reached. Session aliases and parameters are cleared first so
            // the next site starts empty.
            if (AdminContext.Current.Site == null)
            {
                AdminContext.Current.Site = site;
                ClearSessionVariables();
                string url = Navigation.GetHomePageUrl();
                Response.Redirect(url);
            }

            // Update path: reload the saved values and switch back to read-only mode.
            DisplaySiteInformation();
            lblSiteIdDisplay.Visible = true;
            lblSiteId.Visible = true;
            btnSaveSite.Visible = false;
            btnEditSite.Visible = true;
            ComponentEditStatus(false);

            //Repopulate the http alias grid with newly saved aliases
            HttpAliasCollection = _siteService.GetHttpAliasCollectionBySiteId(AdminContext.Current.Site.Id);
            // Reloading from the database gives newly saved aliases their Ids, which the delete
            // command reads from the first grid column.
            BindHttpAliasToGrid();
        }

        /// <summary>
        /// Creates one enabled default compression group, with sort order 1, for the given site. It
        /// is shown in the matrix with product counts and expanded products.
        /// </summary>
        private void AddDefaultCompressionGroup(Site site)
        {
            var pcg = new ProductCompressionGroup();
            var ps = ServiceFactory.CreateService<ProductService>();

            pcg.GroupName = "Default Group";
            pcg.GroupTitle = "Default Group";
            pcg.SiteId = site.Id;
            pcg.ShowInMatrix = true;
            pcg.ShowProductCount = true;
            pcg.ExpandProducts = true;
            pcg.IsDefault = true;
            pcg.Enabled = true;
            pcg.SortOrder = 1;

            ps.SaveProductCompressionGroup(pcg);
        }

        /// <summary>
        /// Returns silently when no file was chosen or PathHelper rejects its extension. The stored
        /// file name comes from MediaService for the site Id and size set. The upload itself uses
        /// the site code, the Site content type and the site Id as base name. HeaderImage changes,
        /// and the site is saved a second time, only after the upload returns. A SOAP failure is
        /// logged and leaves HeaderImage unchanged.
        /// </summary>
        private void SaveSiteImage(Site site)
        {
            if (!fuSiteImage.HasFile) return;
            if (!PathHelper.IsAllowedImageType(fuSiteImage.FileName)) return;

            try
            {
                string fileExtension = Path.GetExtension(fuSiteImage.FileName);
                string fileName = _mediaService.GetContentImageFileName(site.Id,
                                                                        ThumbImagesSize.MidiAndFeaturedAndOriginal,
                                                                        fileExtension);
                VpMediaService mediaService = new VpMediaService();
                mediaService.AuthenticationValue = new VpMediaServiceReference.Authentication { Token = Configuration.GetMediaSiteAuthToken() };
                using (mediaService)
                {
                    mediaService.UploadContentImageWithFileNameAndExtension(site.Code, (int) VerticalPlatform.Core.Data.Entities.ContentType.Site,
                                                                            fuSiteImage.FileBytes,
                                                                            site.Id.ToString(CultureInfo.InvariantCulture),
                                                                            fileExtension, false);
                }

                site.HeaderImage = fileName;
                _siteService.SaveSite(site);
            }
            catch (SoapException ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Reads the site fresh through SiteService using the AdminContext site's Id, so a null
        /// context site fails here. Setting SelectedValue needs the type list already bound. The
        /// aliases loaded here replace whatever the session held.
        /// </summary>
        private void DisplaySiteInformation()
        {
            _siteId = AdminContext.Current.Site.Id;
            Site site = _siteService.GetSite(_siteId);

            lblSiteId.Text = site.Id.ToString(CultureInfo.InvariantCulture);
            txtSiteName.Text = site.Name;
            txtCode.Text = site.Code;
            ddlSiteType.SelectedValue = site.SiteTypeId.ToString(CultureInfo.InvariantCulture);
            txtMediaUrl.Text = site.MediaUrl;

            // With no header image only the alt text is set; ImageUrl keeps its earlier value.
            if (string.IsNullOrEmpty(site.HeaderImage))
            {
                imgSite.AlternateText = "Header image not available";
            }
            else
            {
                imgSite.ImageUrl = _mediaService.GetContentImage(site, VerticalPlatform.Core.Data.Entities.ContentType.Site, site.HeaderImage);
            }

            chkEnabledSite.Checked = site.Enabled;
            enableHttpsCheckbox.Checked = site.IsHttps;

            HttpAliasCollection = _siteService.GetHttpAliasCollectionBySiteId(_siteId);
            BindHttpAliasToGrid();
        }

        /// <summary>
        /// One switch between edit and read-only mode. Inputs, upload boxes and popup links follow
        /// status, while the site id labels appear only in read-only mode.
        /// </summary>
        private void ComponentEditStatus(bool status)
        {
            txtSiteName.Enabled = status;
            txtCode.Enabled = status;
            ddlSiteType.Enabled = status;
            txtMediaUrl.Enabled = status;
            fuSiteImage.Visible = status;
            fuArticleLinkImage.Visible = status;
            chkEnabledSite.Enabled = status;
            enableHttpsCheckbox.Enabled = status;
            lnkAddHttpAlias.Visible = status;
            lnkSiteParameter.Visible = status;
            lnkActionList.Visible = status;
            gvHttpAliasList.Enabled = status;
            lblSiteId.Visible = !status;
            lblSiteIdDisplay.Visible = !status;
        }

        /// <summary>
        /// Clearing session stops aliases and parameters from a cancelled edit from carrying into
        /// the next use of the page.
        /// </summary>
        protected void btnCancelSite_Click(object sender, EventArgs e)
        {
            ClearSessionVariables();
            string url = Navigation.GetHomePageUrl();
            Response.Redirect(url);
        }

        /// <summary>
        /// For each data row, the edit link gets the popup URL with this row's index. The delete
        /// button carries the same index as its CommandArgument, plus a browser confirm that
        /// cancels the postback when declined. Header and footer rows have no HttpAlias data item
        /// and are skipped.
        /// </summary>
        protected void gvHttpAliasList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            HttpAlias alias = e.Row.DataItem as HttpAlias;
            if (alias != null)
            {
                HyperLink linkEditHttpAlias = e.Row.FindControl("lnkEditHttpAlias") as HyperLink;

                if (lnkAddHttpAlias != null)
                {
                    SetHttpAliasPopupUrl(linkEditHttpAlias, e.Row.RowIndex);
                }

                // Set delete alias javascript confirmation
                LinkButton linkDelete = e.Row.FindControl("lbtnDeleteHttpAlias") as LinkButton;
                if (linkDelete != null)
                {
                    linkDelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                    linkDelete.OnClientClick = "return confirm('Are you sure to delete this http alias?')";
                }
            }
        }

        /// <summary>
        /// The grid is bound straight to the session collection, so a grid row index matches the
        /// collection index.
        /// </summary>
        private void BindHttpAliasToGrid()
        {
            gvHttpAliasList.DataSource = HttpAliasCollection;
            gvHttpAliasList.DataBind();
        }

        private void SuggestUrl()
        {
            txtMediaUrl.Text = "http://" + Request.Url.Host + ":" +
                               Request.Url.Port.ToString() + "/Media/";
            chkEnabledSite.Checked = true;
        }

        /// <summary>
        /// Only switches to edit mode; nothing is stored until Save is pressed.
        /// </summary>
        protected void btnEditSite_Click(object sender, EventArgs e)
        {
            btnEditSite.Visible = false;
            btnSaveSite.Visible = true;

            ComponentEditStatus(true);
        }

        /// <summary>
        /// CommandArgument is the row index set in RowDataBound, and it is parsed for every
        /// command, though only DeleteHttpAlias acts on it. The alias at that index is removed from
        /// the session collection. The first cell is read as its Id, and only a positive Id is also
        /// deleted from the database, at once and independent of Save.
        /// </summary>
        protected void gvHttpAliasList_RowCommand(object sender, CommandEventArgs e)
        {
            int index = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
            GridViewRow row = gvHttpAliasList.Rows[index];

            if (e.CommandName == "DeleteHttpAlias")
            {
                int aliasId = int.Parse(row.Cells[0].Text, CultureInfo.InvariantCulture);

                //remove alias from collection
                foreach (HttpAlias tempAlias in HttpAliasCollection)
                {
                    if (tempAlias == HttpAliasCollection[index])
                    {
                        HttpAliasCollection.Remove(tempAlias);
                        break;
                    }
                }

                //delete alias from db
                if (aliasId > 0)
                    _siteService.DeleteHttpAlias(aliasId);

                NotifyHelper.SetMessage("Http alias '" + row.Cells[1].Text + "' deleted.", "ok");

                //rebind grid
                BindHttpAliasToGrid();
            }
        }

        /// <summary>
        /// Uploads the optional file under the code of the AdminContext site with the Article
        /// content type, keeping the uploaded file name. A SOAP failure is only logged.
        /// </summary>
        private void SaveArticleLinkImage()
        {
            if (fuArticleLinkImage.HasFile)
            {
                try
                {
                    VpMediaService mediaService = new VpMediaService();
                    mediaService.AuthenticationValue = new VpMediaServiceReference.Authentication { Token = Configuration.GetMediaSiteAuthToken() };
                    using (mediaService)
                    {
                        mediaService.UploadContentTypeMediaFile(AdminContext.Current.Site.Code, (int) VerticalPlatform.Core.Data.Entities.ContentType.Article,
                                                                fuArticleLinkImage.FileBytes, fuArticleLinkImage.FileName);
                    }
                }
                catch (SoapException ex)
                {
                    Log.Error(ex);
                }
            }
        }

        /// <summary>
        /// With an index, the link opens the popup for that row through colIndx; without one, it
        /// opens in add mode.
        /// </summary>
        private void SetHttpAliasPopupUrl(HyperLink linkEditHttpAlias, int? httpAliasCollectionIndex)
        {
            Dictionary<string, string> paramList = new Dictionary<string, string>();

            if (httpAliasCollectionIndex.HasValue)
            {
                paramList.Add("colIndx", httpAliasCollectionIndex.ToString());
            }

            linkEditHttpAlias.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddHttpAlias, paramList);
        }

        private void SetSiteParameterPopupUrl()
        {
            lnkSiteParameter.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.SiteParameters);
        }

        /// <summary>
        /// The action list link needs a positive site Id, which is set only during the first load;
        /// otherwise the link is disabled.
        /// </summary>
        private void SetActionListPopupUrl()
        {
            if (_siteId > 0)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("ctid", ((int) VerticalPlatform.Core.Data.Entities.ContentType.Site).ToString(CultureInfo.InvariantCulture));
                paramList.Add("cid", _siteId.ToString(CultureInfo.InvariantCulture));
                lnkActionList.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ActionList, paramList);
            }
            else
            {
                lnkActionList.Enabled = false;
            }
        }

        /// <summary>
        /// Binds site types with their names as text and their Ids as values. btnSaveSite_Click
        /// parses these values back, and DisplaySiteInformation selects one of them.
        /// </summary>
        private void LoadSiteTypes()
        {
            SiteTypeCollection decentralizationTypes = _siteService.GetSiteTypeList();
            ddlSiteType.DataSource = decentralizationTypes;
            ddlSiteType.DataTextField = "SiteTypeName";
            ddlSiteType.DataValueField = "Id";
            ddlSiteType.DataBind();
        }
    }
}
