namespace EvlaRix.Platform.Media
{
    public partial class ImageManager
    {
        protected global::System.Web.UI.WebControls.Label headerText;

        protected global::System.Web.UI.WebControls.Button cropButton;

        protected global::System.Web.UI.WebControls.Button deleteButton;

        protected global::System.Web.UI.WebControls.TextBox resizeWidth;

        protected global::System.Web.UI.WebControls.TextBox resizeHeight;

        protected global::System.Web.UI.WebControls.Button resizeButton;

        protected global::System.Web.UI.WebControls.TextBox fileName;

        protected global::System.Web.UI.WebControls.Button saveButton;

        protected global::System.Web.UI.WebControls.HyperLink backButton;

        protected global::System.Web.UI.HtmlControls.HtmlImage editedImage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl imageList;

        protected global::System.Web.UI.WebControls.HiddenField cropX;

        protected global::System.Web.UI.WebControls.HiddenField cropY;

        protected global::System.Web.UI.WebControls.HiddenField cropWidth;

        protected global::System.Web.UI.WebControls.HiddenField cropHeight;

        protected global::System.Web.UI.WebControls.HiddenField editingImgUrl;

        protected global::System.Web.UI.WebControls.HiddenField originalImageWidth;

        protected global::System.Web.UI.WebControls.HiddenField originalImageHeight;
    }
}
