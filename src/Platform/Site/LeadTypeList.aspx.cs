/*
 * Lists a site's lead-type and click-through actions in two grids. For each lead-type row, it
 * wires links to edit the action, design its fields and form, and view the public form and its
 * confirmation template, plus buttons that import a form from the site or application level.
 * OnInit reads the optional ctid and cid query values into _contentType and _contentId, falling
 * back to SubSite and the current site id, and sets the title and the two add links on the first
 * request. OnLoad binds both grids on every request, and the RowDataBound handlers then build each
 * row's URLs. gvLeadTypes_RowCommand runs the chosen import or view command, shows a notice and
 * rebinds the lead-type grid. Most row helpers re-read ctid and cid themselves instead of using
 * the fields.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Globalization;
using System.Text;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using System.Drawing.Imaging;
using VerticalPlatform.Core.Data.Collections;
using System.Transactions;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using EvlaRix.Helpers;

using LinkButton = System.Web.UI.WebControls.LinkButton;
using HyperLink = System.Web.UI.WebControls.HyperLink;
using Core = VerticalPlatform.Core;
using System.Data.Common;

namespace EvlaRix.Platform.Site
{
    public partial class LeadTypeList : PageBase
    {
        /// <summary>
        /// Id of the content item whose lead forms are shown. It is set in OnInit from cid, or to
        /// the current site id when cid is absent, and is paired with _contentType in SetTitle and
        /// in the confirmation-template lookup.
        /// </summary>
        private int _contentId;

        #region Overrides

        /// <summary>
        /// Constant value the base page can read; it does not vary with the query string or the
        /// content type.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Content;
            }
        }

        /// <summary>
        /// Constant like Subsystem; every request to this page reports Edit, whichever command is
        /// run.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        #endregion

        #region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A ctid that is present but not numeric makes int.Parse throw. Any integer is cast to
            // ContentType, since C# enum casts accept numbers with no named member, so such values
            // reach the switch and lookups unchanged.
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
            {
                _contentType = (ContentType)int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
            }

            // When cid is missing, the site id is used, which matches the SubSite default of
            // _contentType. With ctid given but no cid, that content type is combined with the
            // site id.
            if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                _contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
            }
            else
            {
                _contentId = AdminContext.Current.Site.Id;
            }

            // The title and add-link URLs are built only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                SetTitle();
                //Add lead type
                SetAddLeadTypePopupUrl(lnkAddLeadType, 0);
                //Add clickthrough type
                SetAddClickThroughTypePopupUrl(lnkClickthroughType, 0);
            }
        }

        /// <summary>
        /// Builds the label and browser title from the current content item; for SubSite only the
        /// browser title is set and lblTitle is left as it is. For a Product with id 12 named
        /// "Pump", lblTitle becomes "Product - Pump" and Title becomes "Lead type list - Product -
        /// Pump".
        /// </summary>
        private void SetTitle()
        {
            if (_contentType != ContentType.SubSite)
            {
                StringBuilder stringBuilder = new StringBuilder();

                // Only Product, Vendor and Category add text. Any other non-SubSite type, or an id
                // that finds no entity, leaves the builder empty, so the label is blank and the
                // title reads "Lead type list - ".
                switch (_contentType)
                {
                    case ContentType.Product:
                        var productService = ServiceFactory.CreateService<ProductService>();
                        Product product = productService.GetProduct(_contentId);
                        if (product != null)
                        {
                            stringBuilder.Append("Product - " + product.Name);
                        }
                        break;
                    case ContentType.Vendor:
                        // Vendors are looked up through ProductService, the same service type used
                        // for products.
                        var vendorService = ServiceFactory.CreateService<ProductService>();
                        Vendor vendor = vendorService.GetVendor(_contentId);
                        if (vendor != null)
                        {
                            stringBuilder.Append("Vendor - " + vendor.Name);
                        }

                        break;
                    case ContentType.Category:
                        var categoryService = ServiceFactory.CreateService<CategoryService>();
                        Category category = categoryService.GetById(_contentId);
                        if (category != null)
                        {
                            stringBuilder.Append("Category - " + category.Name);
                        }
                        break;

                }

                lblTitle.Text = stringBuilder.ToString();
                Title = "Lead type list - " + stringBuilder.ToString();
            }
            else
            {
                Title = "Lead type list";
            }
        }



        /// <summary>
        /// Both grids are rebound on every request, including postbacks, so rows are rebuilt from
        /// the current actions each time.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadLeadTypes();
            LoadClickThroughTypes();
        }


        /// <summary>
        /// The list is fetched by the current site id only; _contentId does not filter it. Every
        /// content item therefore sees the same set of lead-type actions, and per-item differences
        /// show up only in the row links and the hidden CategoryLeadForm row.
        /// </summary>
        private void LoadLeadTypes()
        {
            ActionCollection leadActions = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.Lead);
            gvLeadTypes.DataSource = leadActions;
            gvLeadTypes.DataBind();
        }

        private void LoadClickThroughTypes()
        {
            // Same site-wide query as LoadLeadTypes, but for ActionType.ClickThrough.
            ActionCollection leadActions = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.ClickThrough);
            gvClickthrough.DataSource = leadActions;
            gvClickthrough.DataBind();
        }
        /// <summary>
        /// Header and footer rows carry no Action as DataItem, so the as-cast yields null and those
        /// rows are skipped.
        /// </summary>
        protected void gvClickthrough_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            Core.Data.Entities.Action action = e.Row.DataItem as Core.Data.Entities.Action;
            if (action != null)
            {
                HyperLink lnkEdit = e.Row.FindControl("lnkEditClickThrough") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // Click-through edit links open the same AddLeadType popup as lead types, with
                    // acttype telling it which kind. Action 7, for example, gives actid=7 plus the
                    // integer value of ClickThrough.
                    parameters.Add("actid", action.Id.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("acttype", ((int)ActionType.ClickThrough).ToString(CultureInfo.InvariantCulture));

                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddLeadType, parameters);
                }
            }
        }

        protected void gvClickthrough_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        /// <summary>
        /// For each lead-type row, either hides the row or fills its links and buttons. Each
        /// control is looked up by ID and left untouched when the row template lacks it.
        /// </summary>
        protected void gvLeadTypes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            Core.Data.Entities.Action action = e.Row.DataItem as Core.Data.Entities.Action;
            if (action != null)
            {
                #region leadtypeslink

                // Zero means no confirmation form was found. It also stays zero when
                // editConfirmationTemplate is missing from the row, which disables the view button
                // below.
                int leadFormId = 0;
                // The action named exactly "CategoryLeadForm" is hidden only when the content type
                // is Product or Vendor; it stays visible for every other content type.
                if (action.Name == "CategoryLeadForm" && (_contentType == ContentType.Product || _contentType == ContentType.Vendor))
                {
                    e.Row.Visible = false;
                }
                else
                {
                    HyperLink lnkEdit = e.Row.FindControl("lnkEditLeadType") as HyperLink;
                    if (lnkEdit != null)
                    {
                        InitializeEditLink(action, lnkEdit);
                    }
                    HyperLink lnkField = e.Row.FindControl("lnkField") as HyperLink;
                    if (lnkField != null)
                    {
                        InitializeFieldLink(action, lnkField);
                    }
                    HyperLink lnkDesign = e.Row.FindControl("lnkDesign") as HyperLink;
                    if (lnkDesign != null)
                    {
                        InitializeDesignLink(action, lnkDesign);
                    }
                    HyperLink lnkDesignForLoggedUsers = e.Row.FindControl("lnkDesignForLoggedUsers") as HyperLink;
                    if (lnkDesignForLoggedUsers != null)
                    {
                        InitializeDesignForLoggedUsersLink(action, lnkDesignForLoggedUsers);
                    }
                    // Direct cast here, unlike the as-casts around it: a control with this ID but
                    // another type throws InvalidCastException instead of being skipped.
                    LinkButton lnkImport = (LinkButton)e.Row.FindControl("lnkImport");
                    if (lnkImport != null)
                    {
                        InitializeImportButton(action, lnkImport);
                    }
                    LinkButton lnkImportForLoggedUsers = e.Row.FindControl("lnkImportForLoggedUsers") as LinkButton;
                    if (lnkImportForLoggedUsers != null)
                    {
                        InitializeImportForLoggedUsersButton(action, lnkImportForLoggedUsers);
                    }
                    HyperLink lnkView = e.Row.FindControl("lnkView") as HyperLink;
                    if (lnkView != null)
                    {
                        InitializeViewLink(action, lnkView);
                    }
                    HyperLink lnkViewForLoggedUsers = e.Row.FindControl("lnkViewForLoggedUsers") as HyperLink;
                    if (lnkViewForLoggedUsers != null)
                    {
                        InitializeViewForLoggedUsersLink(action, lnkViewForLoggedUsers);
                    }

                    //View confirmation template
                    HyperLink editConfirmationTemplate = e.Row.FindControl("editConfirmationTemplate") as HyperLink;
                    if (editConfirmationTemplate != null)
                    {
                        // Unlike the Initialize helpers, this lookup uses the fields set in
                        // OnInit. It tries the standard form first (false flag) and then the
                        // logged-in-user form (true flag). If only a logged-in form with id 42
                        // exists, the edit and view controls both target 42.
                        var leadForm = _leadService.GetLeadForm(action.Id, _contentType, _contentId, false) ;
                        if (leadForm != null)
                        {
                             editConfirmationTemplate.NavigateUrl = Navigation.GetLeadTypeConfirmationEMailDesignerUrl(leadForm.Id);
                        }
                        else
                        {
                            leadForm = _leadService.GetLeadForm(action.Id, _contentType, _contentId, true);
                            if (leadForm != null)
                            {
                                editConfirmationTemplate.NavigateUrl = Navigation.GetLeadTypeConfirmationEMailDesignerUrl(leadForm.Id); ;
                            }
                            else
                            {
                                // With neither form found, the link stays in the row but is
                                // disabled.
                                editConfirmationTemplate.Enabled = false;
                            }
                        }

                        // Kept so the view button in the same row can reuse the id without a
                        // second lookup.
                        leadFormId = leadForm != null ? leadForm.Id : 0;
                    }
                    LinkButton viewConfirmationTemplate = e.Row.FindControl("viewConfirmationTemplate") as LinkButton;
                    if (viewConfirmationTemplate != null)
                    {
                        if (leadFormId > 0)
                        {
                            // The id travels as the command argument to the viewConfirmation
                            // branch of gvLeadTypes_RowCommand.
                            viewConfirmationTemplate.CommandArgument = leadFormId.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            viewConfirmationTemplate.Enabled = false;
                        }
                    }
                }
                #endregion


            }
        }

        /// <summary>
        /// Links to the public page of the logged-in-user form (true flag) for this action, opening
        /// in a new window, and disables the link when no such form exists. It scopes by ctid and
        /// cid only when both are present; otherwise it uses the sub-site level of the current
        /// site.
        /// </summary>
        private void InitializeViewForLoggedUsersLink(Core.Data.Entities.Action leadActions, HyperLink lnkViewForLoggedUsers)
        {
            LeadForm leadForm = null;
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                leadForm = _leadService.GetLeadForm(leadActions.Id, (ContentType)contentType, contentId, true);
            }
            else
            {
                leadForm = _leadService.GetLeadForm(leadActions.Id, ContentType.SubSite, AdminContext.Current.Site.Id, true);
            }
            if (leadForm != null)
            {
                lnkViewForLoggedUsers.Enabled = true;
                lnkViewForLoggedUsers.Target = "_blank";
                string url = Navigation.GetPublicLeadFormPageUrl(leadForm.Id);
                lnkViewForLoggedUsers.NavigateUrl = url;
            }
            else
            {
                lnkViewForLoggedUsers.Enabled = false;
            }
        }

        /// <summary>
        /// Same as InitializeViewForLoggedUsersLink, but looks up the standard form (false flag).
        /// </summary>
        private void InitializeViewLink(Core.Data.Entities.Action leadActions, HyperLink lnkView)
        {
            LeadForm leadForm = null;
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                leadForm = _leadService.GetLeadForm(leadActions.Id, (ContentType)contentType, contentId, false);
            }
            else
            {
                leadForm = _leadService.GetLeadForm(leadActions.Id, ContentType.SubSite, AdminContext.Current.Site.Id, false);
            }
            if (leadForm != null)
            {
                lnkView.Enabled = true;
                lnkView.Target = "_blank";
                string url = Navigation.GetPublicLeadFormPageUrl(leadForm.Id);
                lnkView.NavigateUrl = url;
            }
            else
            {
                lnkView.Enabled = false;
            }
        }

        /// <summary>
        /// Chooses between importing the logged-in-user form from the site level or from the
        /// application level. The site option is offered only when ctid and cid are both present,
        /// the site already has a logged-in form for this action, and ctid is not 5. Every other
        /// case, including a page without ctid or cid, gets the application-level command, and all
        /// branches put the action id in CommandArgument.
        /// </summary>
        private void InitializeImportForLoggedUsersButton(Core.Data.Entities.Action leadActions, LinkButton lnkImportForLoggedUsers)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                LeadForm sitelevelleadForm = _leadService.GetLeadForm(leadActions.Id, ContentType.SubSite, AdminContext.Current.Site.Id, true);
                if (sitelevelleadForm != null && contentType !=5)
                {
                    lnkImportForLoggedUsers.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                    lnkImportForLoggedUsers.CommandName = "ImportFromSiteLogged";
                    lnkImportForLoggedUsers.ToolTip = "Import lead form from site for logged user.";
                    // Returning false from confirm on cancel stops the LinkButton's postback, so
                    // the import runs only after the user accepts.
                    lnkImportForLoggedUsers.OnClientClick = "return confirm('Are you sure you want to import the site level lead form for logged in user?');";
                }
                else
                {
                    lnkImportForLoggedUsers.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                    lnkImportForLoggedUsers.CommandName = "ImportFromApplicationLogged";
                    lnkImportForLoggedUsers.ToolTip = "Import lead form from application level for logged user";
                    lnkImportForLoggedUsers.OnClientClick = "return confirm('Are you sure you want to import the application level lead form for logged in user?');";
                }
            }
            else
            {
                lnkImportForLoggedUsers.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                lnkImportForLoggedUsers.CommandName = "ImportFromApplicationLogged";
                lnkImportForLoggedUsers.ToolTip = "Import lead form from application level for logged user";
                lnkImportForLoggedUsers.OnClientClick = "return confirm('Are you sure you want to import the application level lead form for logged in user?');";
            }
        }

        /// <summary>
        /// Makes the same choice as InitializeImportForLoggedUsersButton, but for the standard form
        /// (false flag). Because ImportFromSite is only assigned when ctid and cid are both
        /// present, its handler parses them directly.
        /// </summary>
        private void InitializeImportButton(Core.Data.Entities.Action leadActions, LinkButton lnkImport)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                LeadForm sitelevelleadForm = _leadService.GetLeadForm(leadActions.Id, ContentType.SubSite, AdminContext.Current.Site.Id, false);
                if (sitelevelleadForm != null && contentType != 5)
                {
                    lnkImport.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                    lnkImport.CommandName = "ImportFromSite";
                    lnkImport.ToolTip = "Import lead form from site.";
                    lnkImport.OnClientClick = "return confirm('Are you sure you want to import the site level lead form?');";
                }
                else
                {
                    lnkImport.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                    lnkImport.CommandName = "ImportFromApplication";
                    lnkImport.ToolTip = "Import lead form from application level";
                    lnkImport.OnClientClick = "return confirm('Are you sure you want to import the application level lead form?');";
                }
            }
            else
            {
                lnkImport.CommandArgument = leadActions.Id.ToString(CultureInfo.InvariantCulture);
                lnkImport.CommandName = "ImportFromApplication";
                lnkImport.ToolTip = "Import lead form from application level";
                lnkImport.OnClientClick = "return confirm('Are you sure you want to import the application level lead form?');";
            }
        }

        /// <summary>
        /// Builds the designer URL for the logged-in-user form, targeting the content item when
        /// both ctid and cid are given and otherwise the sub-site of the current site. Unlike the
        /// view links, it is never disabled, even when no form exists yet.
        /// </summary>
        private void InitializeDesignForLoggedUsersLink(Core.Data.Entities.Action leadActions, HyperLink lnkDesignForLoggedUsers)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                string url = Navigation.GetLeadFormDesignerPageUrl((ContentType)contentType, contentId, leadActions.Id, true);
                lnkDesignForLoggedUsers.NavigateUrl = url;
            }
            else
            {
                string url = Navigation.GetLeadFormDesignerPageUrl(ContentType.SubSite, AdminContext.Current.Site.Id, leadActions.Id, true);
                lnkDesignForLoggedUsers.NavigateUrl = url;
            }
        }

        /// <summary>
        /// Same as InitializeDesignForLoggedUsersLink, with the standard-form flag false.
        /// </summary>
        private void InitializeDesignLink(Core.Data.Entities.Action leadActions, HyperLink lnkDesign)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                string url = Navigation.GetLeadFormDesignerPageUrl((ContentType)contentType, contentId, leadActions.Id, false);
                lnkDesign.NavigateUrl = url;
            }
            else
            {
                string url = Navigation.GetLeadFormDesignerPageUrl(ContentType.SubSite, AdminContext.Current.Site.Id, leadActions.Id, false);
                lnkDesign.NavigateUrl = url;
            }

        }

        /// <summary>
        /// Points the field designer at lead-form fields for this action. It is scoped by ctid and
        /// cid when both are given, and by the sub-site of the current site otherwise.
        /// </summary>
        private void InitializeFieldLink(Core.Data.Entities.Action leadActions, HyperLink lnkField)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                string url = Navigation.GetFieldDesignerUrl(ContentType.LeadForm, (ContentType)contentType, contentId, leadActions.Id);
                lnkField.NavigateUrl = url;
            }
            else
            {
                string url = Navigation.GetFieldDesignerUrl(ContentType.LeadForm, ContentType.SubSite, AdminContext.Current.Site.Id, leadActions.Id);
                lnkField.NavigateUrl = url;
            }
        }

        /// <summary>
        /// Static because it needs only the action. Builds the popup URL from actid and the Lead
        /// action type; action 9, for example, gives actid=9.
        /// </summary>
        private static void InitializeEditLink(Core.Data.Entities.Action leadActions, HyperLink lnkEditLeadType)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("actid", leadActions.Id.ToString(CultureInfo.InvariantCulture));
            parameters.Add("acttype", ((int)ActionType.Lead).ToString(CultureInfo.InvariantCulture));

            lnkEditLeadType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddLeadType, parameters);
        }


        /// <summary>
        /// Dispatches on CommandName; an unrecognised name matches no branch and only rebinds the
        /// grid.
        /// </summary>
        protected void gvLeadTypes_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "viewConfirmation")
            {
                int leadTemplateId;
                // An empty or non-numeric argument makes this branch do nothing.
                if (!string.IsNullOrEmpty(e.CommandArgument.ToString()) && int.TryParse(e.CommandArgument.ToString(), out leadTemplateId))
                {
                    // For lead form 42 this yields VP.LeadTypeList.View('lfid','42');. The script
                    // is registered under a fixed key, so only one such script is emitted per
                    // response.
                    var scBuilder = string.Format(CultureInfo.InvariantCulture, "VP.LeadTypeList.View('{0}','{1}');", "lfid", leadTemplateId.ToString(CultureInfo.InvariantCulture));
                    Page.ClientScript.RegisterStartupScript(typeof(string), "ViewLeadTemplate", scBuilder, true);
                }
                // Returns before LoadLeadTypes, since viewing a template changes no data.
                return;
            }
            else if (e.CommandName == "ImportFromSite")
            {
                // ctid and cid are parsed without checks; the buttons get this command only when
                // both are present.
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                // Passes the site id, the action id from CommandArgument, the target content type
                // and id, and false for the standard form. The next branch passes true for the
                // logged-in-user form.
                _leadService.ImportLeadFormFromSite(AdminContext.Current.Site.Id, Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture), (ContentType)contentType, contentId, false);
                DisplayImportedMessage(false, true);
            }
            else if (e.CommandName == "ImportFromSiteLogged")
            {
                int contentType = int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture);
                int contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                _leadService.ImportLeadFormFromSite(AdminContext.Current.Site.Id, Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture), (ContentType)contentType, contentId, true);
                DisplayImportedMessage(true, true);
            }
            else if (e.CommandName == "ImportFromApplication")
            {
                // The application service is created per command rather than held in a field like
                // _leadService.
                var appService = ServiceFactory.CreateService<ApplicationService>();
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    // The argument order differs from ImportLeadFormFromSite: action id first,
                    // then content type, content id and site id, then the logged-in flag.
                    appService.ImportLeadFormFromApplicationLevel(int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture), (ContentType)int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture), int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture), AdminContext.Current.Site.Id, false);
                    DisplayImportedMessage(false, false);
                }
                else
                {
                    // Without content in the query, the sub-site is the target, so the site id is
                    // passed both as the content id and as the site id.
                    appService.ImportLeadFormFromApplicationLevel(int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture), ContentType.SubSite, AdminContext.Current.Site.Id, AdminContext.Current.Site.Id, false);
                    DisplayImportedMessage(false, false);
                }
            }
            else if (e.CommandName == "ImportFromApplicationLogged")
            {
                var appService = ServiceFactory.CreateService<ApplicationService>();
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    appService.ImportLeadFormFromApplicationLevel(int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture), (ContentType)int.Parse(Request.QueryString["ctid"], CultureInfo.InvariantCulture), int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture), AdminContext.Current.Site.Id, true);
                    DisplayImportedMessage(true, false);
                }
                else
                {
                    appService.ImportLeadFormFromApplicationLevel(int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture), ContentType.SubSite, AdminContext.Current.Site.Id, AdminContext.Current.Site.Id, true);
                    DisplayImportedMessage(true, false);
                }
            }
            // Rebinds after any import so the rows reflect the new form; the click-through grid is
            // not rebound here.
            LoadLeadTypes();
        }

        /// <summary>
        /// Picks one of four fixed messages. forLoggedInUser adds the "for logged in user" wording
        /// and importFromSite chooses site versus application level; (true, false), for example,
        /// gives "Application level lead form imported for logged in user."
        /// </summary>
        private void DisplayImportedMessage(bool forLoggedInUser, bool importFromSite)
        {
            string message = string.Empty;
            if (forLoggedInUser)
            {
                if (importFromSite)
                {
                    message = "Site level lead form imported for logged in user.";
                }
                else
                {
                    message = "Application level lead form imported for logged in user.";
                }
            }
            else
            {
                if (importFromSite)
                {
                    message = "Site level lead form imported.";
                }
                else
                {
                    message = "Application level lead form imported.";
                }
            }
            // "ok" is the message kind passed to NotifyHelper along with the text.
            NotifyHelper.SetMessage(message, "ok");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With leadTypeId 0, as OnInit passes, no ltid is added and the URL carries only acttype.
        /// A positive id would add ltid, whereas the row edit links use actid.
        /// </summary>
        private void SetAddLeadTypePopupUrl(HyperLink linkAddLeadType, int leadTypeId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (leadTypeId > 0)
            {
                parameters.Add("ltid", leadTypeId.ToString(CultureInfo.InvariantCulture));
            }
            parameters.Add("acttype", ((int)ActionType.Lead).ToString(CultureInfo.InvariantCulture));

            linkAddLeadType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddLeadType, parameters);
        }

        /// <summary>
        /// Same pattern for click-through types, except that a positive id adds actid, matching the
        /// row edit links; OnInit passes 0.
        /// </summary>
        private void SetAddClickThroughTypePopupUrl(HyperLink linkClickthroughType, int actionId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            if (actionId > 0)
            {
                parameters.Add("actid", actionId.ToString(CultureInfo.InvariantCulture));
            }
            parameters.Add("acttype", ((int)ActionType.ClickThrough).ToString(CultureInfo.InvariantCulture));

            linkClickthroughType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddLeadType, parameters);
        }
        #endregion

        #region Fields And Properties

        /// <summary>
        /// Created by the field initializer for each page instance, so every request gets its own
        /// service. The grids, row helpers and import handlers all use it.
        /// </summary>
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        /// <summary>
        /// Default when ctid is absent; SetTitle treats SubSite as the case with no item label.
        /// </summary>
        private ContentType _contentType = ContentType.SubSite;

        #endregion
    }
}
