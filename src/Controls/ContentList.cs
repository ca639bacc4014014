/*
 * Renders an autocomplete picker for one content item of a configured type: article, category,
 * product, vendor or file. The chosen id sits in a hidden field, or in a visible id text box when
 * id input is enabled. OnLoad rejects unsupported types, applies the width and enabled state, and
 * registers the script files plus a per-instance startup script that connects the client-side
 * ContentList object to this control's div. Setting SelectedContentId looks up the item's name
 * through the matching service and fills the text boxes, and OnPreRender repeats that so a typed
 * id shows its name.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Web.UI;
using VerticalPlatform.Core.Web.UI.Articles;
using System.Globalization;

namespace EvlaRix.Controls
{
    public class ContentList : UserControl
    {
        #region Fields
        /// <summary>
        /// View state key for Enable, so the enabled state survives postbacks.
        /// </summary>
        private const string EnableKey = "EnableKey";
        /// <summary>
        /// Not kept in view state, so the host must set it on each request. A value of 0 leaves the
        /// text box width untouched.
        /// </summary>
        private int _contentTextWidth;

        protected HtmlGenericControl divContentList;
        protected TextBox txtContentValue;
        protected TextBox txtContentId;
        protected HiddenField hdnContentId;

        #region Services

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private FileService _fileService = ServiceFactory.CreateService<FileService>();
        /// <summary>
        /// The supported content types. OnLoad throws for any other type, and GetContentValue has a
        /// case for each one.
        /// </summary>
        private int[] _lstContentIds = new[] { (int)ContentType.Article, (int)ContentType.Category,(int)ContentType.Product,
            (int)ContentType.Vendor,(int)ContentType.File};

        #endregion

        #endregion

        #region Properties
        public ContentType ControlContentType { get; set; }

        public bool EnableContentIdInput { get; set; }

        /// <summary>
        /// Looks up the name through a service on every read, using the current SelectedContentId.
        /// </summary>
        public string SelectedContentValue
        {
            get
            {
                return GetContentValue(this.SelectedContentId);
            }
        }

        public string SelectedValue
        {
            get
            {
                return txtContentValue.Text.Trim();
            }
        }

        /// <summary>
        /// Read from the hidden field, or from the id text box when EnableContentIdInput is set.
        /// Empty or non-numeric text gives 0. Setting goes through SetValue, which ignores values
        /// of 0 or less.
        /// </summary>
        public int SelectedContentId
        {
            get
            {
                string value = hdnContentId.Value;

                if (this.EnableContentIdInput)
                {
                    value = txtContentId.Text;
                }

                int selectedContentId = 0;

                if (Int32.TryParse(value, out selectedContentId))
                {
                    return selectedContentId;
                }

                return 0;

            }
            set
            {
                this.SetValue(value);
            }
        }

        public int CategoryProductType
        {
            get;
            set;

        }

        /// <summary>
        /// Defaults to true until set. It is applied to both text boxes in OnLoad, so a change made
        /// after OnLoad shows on the next request.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (ViewState[EnableKey] != null)
                {
                    return Convert.ToBoolean(ViewState[EnableKey], CultureInfo.InvariantCulture);
                }

                return true;
            }
            set
            {
                ViewState[EnableKey] = value;
            }
        }

        public int ContentTextWidth
        {
            get
            {
                return _contentTextWidth;
            }
            set
            {
                this._contentTextWidth = value;
            }
        }        

        #endregion

        #region Event Handler
        /// <summary>
        /// Unknown throws first with its own message, and a type outside _lstContentIds throws
        /// next. Scripts are registered on every request, postbacks included.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ControlContentType == ContentType.Unknown)
            {
                throw new ModuleException("Content type is null");
            }

            if (!_lstContentIds.Contains((int)ControlContentType))
            {
                throw new ModuleException("Assigned content type is not available");
            }

            if (this._contentTextWidth != 0)
            {
                this.txtContentValue.Width = this._contentTextWidth;
            }


            RegisterJavaScriptFiles();

            RegisterStartupScript();

            this.EnableDisableControl();
        }

        private void EnableDisableControl()
        {
            this.txtContentValue.Enabled = this.Enable;
            this.txtContentId.Enabled = this.Enable;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The id box is shown only when id input is enabled. In that case a positive id is
            // applied again, so the name box matches the id the user typed.
            this.txtContentId.Visible = this.EnableContentIdInput;

            if (this.EnableContentIdInput)
            {
                if (this.SelectedContentId > 0)
                {
                    this.SetValue(this.SelectedContentId);
                }
            }
        }
        #endregion

        #region Methods

        private void RegisterStartupScript()
        {
            // Prefixing the ClientID gives each instance its own JavaScript variable and script
            // key, so several pickers on one page do not overwrite each other. Example: ClientID
            // ctl00_pick gives the variable Objctl00_pick.
            string uniqueId = "Obj" + this.ClientID;

            string startup = "<script> $(document).ready(function() {" + "var " + uniqueId + " = new VP.Controls.ContentList();" + uniqueId
                    + ".contentTypeId = " + ((int)ControlContentType).ToString(CultureInfo.InvariantCulture) + ";" +
                     uniqueId + ".contentListDivId = '" + divContentList.ClientID + "';" +
                    uniqueId + ".categoryProductType = " + this.CategoryProductType.ToString() + ";" +
                    uniqueId + ".Init();});</script>";

            this.Page.ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "SetMatrixClientVariables" + uniqueId, startup);
        }

        private void RegisterJavaScriptFiles()
        {
            // Includes are keyed by name, so several pickers on one page register each file only
            // once.
            this.Page.ClientScript.RegisterClientScriptInclude("UtilityJs", this.ResolveUrl("~/Js/Utility.js"));
            this.Page.ClientScript.RegisterClientScriptInclude("JsonJs", this.ResolveUrl("~/Js/JQuery/jquery.json-1.3.min.js"));
            this.Page.ClientScript.RegisterClientScriptInclude("UiJs", this.ResolveUrl("~/Js/JQuery/jquery-ui-1.8.13.custom.min.js"));
            this.Page.ClientScript.RegisterClientScriptInclude("ContentListJs", this.ResolveUrl("~/Js/ContentList.js"));
        }

        /// <summary>
        /// Clears the display text, hidden id and typed id together so the three cannot disagree.
        /// </summary>
        public void Reset()
        {
            this.txtContentValue.Text = string.Empty;
            this.hdnContentId.Value = string.Empty;
            this.txtContentId.Text = string.Empty;
        }

        /// <summary>
        /// Clears everything first. It then fills both id fields and the display string only when
        /// the id resolves to a non-empty name, so an id that resolves to nothing leaves all three
        /// empty.
        /// </summary>
        private void SetValue(int contentId)
        {
            if (contentId > 0)
            {
                this.Reset();

                string contentValue = this.GetContentValue(contentId);

                string displayFormat = string.Empty;

                if (!string.IsNullOrEmpty(contentValue))
                {
                    hdnContentId.Value = contentId.ToString(CultureInfo.InvariantCulture);
                    this.txtContentId.Text = contentId.ToString(CultureInfo.InvariantCulture);
                    displayFormat = JqueryAutoCompleteHelper.GetTextBoxDisplayString(contentValue, contentId);
                }

                this.txtContentValue.Text = displayFormat;

            }
        }

        /// <summary>
        /// Picks the service by ControlContentType. Vendors come through the product service and
        /// files report their file name. The result is an empty string when the lookup returns
        /// null.
        /// </summary>
        private string GetContentValue(int contentId)
        {
            string contentValue = string.Empty;

            switch (this.ControlContentType)
            {
                case ContentType.Article:
                    var article = this._articleService.GetArticle(contentId);

                    if (article != null)
                    {
                        contentValue = article.Title;
                    }
                    break;

                case ContentType.Category:
                    var category = this._categoryService.GetById(contentId);

                    if (category != null)
                    {
                        contentValue = category.Name;
                    }
                    break;

                case ContentType.Product:
                    var product = this._productService.GetProduct(contentId);

                    if (product != null)
                    {
                        contentValue = product.Name;
                    }
                    break;

                case ContentType.Vendor:
                    var vendor = this._productService.GetVendor(contentId);

                    if (vendor != null)
                    {
                        contentValue = vendor.Name;
                    }
                    break;

                case ContentType.File:
                    var file = this._fileService.GetFile(contentId);

                    if (file != null)
                    {
                        contentValue = file.FileName;
                    }
                    break;
            }

            return contentValue;
        }

        #endregion
    }
}
