/*
 * Form designer page for review forms that works out the target form from the query string and
 * exposes its ids through public properties. During OnInit it parses ctid and cid into content
 * type and content ids, then asks FormService for the form for that pair and keeps its id. Missing
 * or non-integer values stay 0, and FormId stays 0 when no form is found. OnPreRender registers a
 * startup script, once per page, that sets the client variables redirectUrl and webServiceUrl.
 */
using System;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using Admin = VerticalPlatform.Admin;

namespace EvlaRix.ModuleAdmin.Articles
{
    /// <summary>
    /// Display the form designer
    /// </summary>
    public partial class ReviewFormDesigner : Admin.Web.UI.PageBase
    {
        #region Private Fields

        private FormService _formService = ServiceFactory.CreateService<FormService>();
        private int _contentTypeId;
        private int _contentId;
        private int _formId;

        #endregion

        #region Properties

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Articles; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        //Parsed form id
        public int FormId
        {
            get { return _formId; }
        }

        //Parsed content type id
        public int ContentTypeId
        {
            get { return _contentTypeId; }
        }

        //Parsed content id
        public int ContentId
        {
            get { return _contentId; }
        }

        //Hardcode the content type of review form field to 37
        public int FieldContentTypeId
        {
            // Returns the integer value of ContentType.ReviewFormField, independent of the query
            // string.
            get { return (int)ContentType.ReviewFormField; }
        }

        #endregion

        #region Page Events

        protected override void OnInit( EventArgs e )
        {
            base.OnInit( e );

            //from query string
            PopulatePropertiesFromQueryString();


            // The field designer link is configured only on the first request and opens in a new
            // window.
            if ( !IsPostBack )
            {
                // let us find the link of review field designer and put it in the field link 
                lnkField.NavigateUrl = Navigation.GetFieldDesignerUrl( ContentType.ReviewFormField );
                lnkField.Target = "_blank";
                lnkField.ToolTip = "Add a New Review Form Field";
            }
        }

        /// <summary>
        /// Runs on every request, postbacks included, because the parsed ids live in plain fields
        /// that are not kept between requests.
        /// </summary>
        private void PopulatePropertiesFromQueryString()
        {
            int id;


            //content type id
            string contentTypeIdString = Request.QueryString["ctid"];
            if ( !string.IsNullOrWhiteSpace( contentTypeIdString ) )
            {
                if ( int.TryParse( contentTypeIdString, out id ) )
                {
                    _contentTypeId = id;
                }
            }

            //content id
            string contentIdString = Request.QueryString["cid"];
            if ( !string.IsNullOrWhiteSpace( contentIdString ) )
            {
                if ( int.TryParse( contentIdString, out id ) )
                {
                    _contentId = id;
                }
            }

            //form id
            Form form = _formService.RetrieveForm( (ContentType)_contentTypeId, ContentId );
            // The lookup also runs when both ids are 0; a null result leaves FormId at 0.
            if ( form != null )
            {
                _formId = form.Id;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender( e );

            // The key check stops the script from being registered twice, and ResolveUrl turns the
            // app-relative paths into paths the browser can use.
            if ( !Page.ClientScript.IsStartupScriptRegistered( "SetClientIds" ) )
            {
                string redirectUrl = Navigation.GetReviewTypeListPage();
                string clientScript = "<script>" +
                    "redirectUrl = '" + ResolveUrl( redirectUrl ) + "';" +
                    "webServiceUrl = '" + ResolveUrl( "~/Services/FormService.asmx" ) + "';" +
                    "</script>";
                Page.ClientScript.RegisterStartupScript( typeof( string ), "SetClientIds", clientScript );
            }
        }

        #endregion
    }
}
