/*
 * Builds an editable grid of the parameters that belong to one content item and saves them back.
 * OnInit reads the item id and content type from the query string. The first GET request then
 * scans the string constants of ContentParameterType and keeps those whose value starts with the
 * content type's name without spaces. It merges each with any stored parameter and binds them to
 * gvListItems. On save, Validate checks the help-link URL, and OnSave rebuilds each full parameter
 * name from the row label. OnSave then updates or creates each parameter through ContentService.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web.UI;
using ContentType = VerticalPlatform.Core.Data.Entities.ContentType;

namespace EvlaRix.ModuleAdmin.Content
{
    public partial class ContentParameterSetting : DialogBase
    {
        /// <summary>
        /// Shared by loading and saving, and used to both look up and persist ContentParameter
        /// rows.
        /// </summary>
        private readonly ContentService _contentService = ServiceFactory.CreateService<ContentService>();
        /// <summary>
        /// Both stay at their defaults (0 and the enum's zero value) when the query string values
        /// are missing or not integers.
        /// </summary>
        private int _contentId;
        private ContentType _contentType;
        
        /// <summary>
        /// Lists one row per matching ContentParameterType constant, whether or not a stored value
        /// exists yet, so the user can fill in new parameters.
        /// </summary>
        private void LoadParaeterTypes()
        {
            ContentParameterCollection items = new ContentParameterCollection();
            Type papts = typeof(ContentParameterType);
            // An instance is needed because GetValue is called with it; static fields ignore it.
            object oPts = Activator.CreateInstance(papts);  
            foreach (var cpt in papts.GetFields())
            {
                var value = (string)cpt.GetValue(oPts);
                // Spaces are stripped so the name matches the constant prefix, e.g. a name
                // "Specification Type" gives "SpecificationType".
                var prefix = EnumHelper.GetContentTypeName(_contentType).Replace(" ", string.Empty);
                if (value.StartsWith(prefix, StringComparison.InvariantCulture))
                {
                    // The lookup uses the full constant value, before the prefix is stripped
                    // below.
                    var params1 = _contentService.GetContentParameterByContentIdParameterType(_contentType, _contentId, value);
                    // The constant "SpecificationType.HelpLink" with prefix "SpecificationType"
                    // becomes ".HelpLink" here and "HelpLink" after the next line.
                    value = value.Replace(prefix, string.Empty);
                    value = value.Replace(".", string.Empty);

                    // Items not yet stored get an unsaved placeholder, so the grid still shows an
                    // empty value box for them.
                    if (params1 == null)
                    {
                        params1 = new ContentParameter();
                        params1.ContentTypeId = _contentType;
                        params1.ContentId = _contentId;
                    }

                    // Only the short name is kept for display, and OnSave adds the prefix and dot
                    // back.
                    params1.ContentParameterType = value;
                    items.Add(params1);
                }
            }
            gvListItems.DataSource = items;
            gvListItems.DataBind();
        }

        /// <summary>
        /// Copies each bound ContentParameter into the row's label (short name) and text box
        /// (current value).
        /// </summary>
        protected void gvListItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if(e.Row.RowType == DataControlRowType.DataRow)
            {
                var item = e.Row.DataItem as ContentParameter;
                if (item != null)
                {
                    var lblItemName = e.Row.FindControl("parametertype") as Label;
                    if (lblItemName != null)
                    {
                        lblItemName.Text = item.ContentParameterType;
                    }
                    var txtValue = e.Row.FindControl("parameterVal") as TextBox;
                    if (txtValue != null)
                    {
                        txtValue.Text = item.ContentParameterValue;
                    }
                }
            }
        }

        /// <summary>
        /// Parsing happens in OnInit so both fields are set before OnLoad, Validate and OnSave use
        /// them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            int contentid;
            string contentParam = Request.QueryString["cid"];
            if (int.TryParse(contentParam, out contentid))
            {
                _contentId = contentid;
            }

            int ctype;
            string ctypeParam = Request.QueryString["ctid"];
            if (int.TryParse(ctypeParam, out ctype))
            {
                _contentType = (ContentType)ctype;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The grid is bound only on the first request, so a postback keeps the user's edited
            // text boxes for OnSave to read.
            if (!IsPostBack)
            {
                LoadParaeterTypes();
            }
        }
        
        /// <summary>
        /// Upserts every grid row: it finds the stored parameter by its full name, or creates one,
        /// then overwrites the value (possibly with an empty string) and saves.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

            foreach (GridViewRow row in gvListItems.Rows)
            {
                string parametertype = string.Empty;
                var lblItemName = row.FindControl("parametertype") as Label;
                if (lblItemName != null)
                {
                    // Reverses the stripping done in LoadParaeterTypes, turning "HelpLink" back
                    // into "SpecificationType.HelpLink".
                    parametertype = EnumHelper.GetContentTypeName(_contentType).Replace(" ", string.Empty) + "." + lblItemName.Text;
                }

                string val = string.Empty;
                var txtValue = row.FindControl("parameterVal") as TextBox;
                if (txtValue != null)
                {
                    val = txtValue.Text;
                }
                var param = _contentService.GetContentParameterByContentIdParameterType(_contentType, _contentId, parametertype);
                if (param == null)
                {
                    param = new ContentParameter();
                    param.ContentTypeId = _contentType;
                    param.ContentId = _contentId;
                    param.ContentParameterType = parametertype;
                }
                param.ContentParameterValue = val;
                _contentService.SaveContentParameter(param);
            }
            // Signals the dialog with a Yes result once every row has been saved.
            OnDialogEvent(this, DialogEventResult.Yes, "Parameters saved successfully", true);
        }

        public override string Title
        {
            get
            {
                return "Add Content Parameter Settings";
            }
        }

        /// <summary>
        /// Only the SpecificationType.HelpLink row is checked. An empty value passes, and any other
        /// value must be a well-formed absolute URI.
        /// </summary>
        public override bool Validate()
        {
            bool baseVal = base.Validate();
            foreach (GridViewRow row in gvListItems.Rows)
            {
                var lblItemName = row.FindControl("parametertype") as Label;
                var txtValue = row.FindControl("parameterVal") as TextBox;

                string parametertype = EnumHelper.GetContentTypeName(_contentType).Replace(" ", string.Empty) + "." + lblItemName.Text;
                string val = txtValue.Text;

                if (parametertype == "SpecificationType.HelpLink")
                {
                    if(!string.IsNullOrWhiteSpace(val) && !Uri.IsWellFormedUriString(txtValue.Text, UriKind.Absolute))
                    {
                        // The loop keeps going after a failure, so every invalid row adds its own
                        // error message.
                        baseVal = false;
                        string message = "Please enter a valid url for " + lblItemName.Text;
                        NotifyHelper.SetMessage(message, "error");
                    }
                }
            }
            return baseVal;
        }
    }
}
