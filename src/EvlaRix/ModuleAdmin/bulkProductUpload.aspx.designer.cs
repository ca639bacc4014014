namespace EvlaRix.ModuleAdmin
{
    public partial class bulkProductUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divbatchIds;

        protected global::System.Web.UI.WebControls.Label lblMainMsg;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.CheckBox taskAllUsers;

        protected global::System.Web.UI.WebControls.LinkButton productGridRefresh;

        protected global::System.Web.UI.WebControls.GridView gvBatchIds;

        protected Pager pgTaskList;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divProductDetails;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl exceptionOccuredWrapper;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl exceptionOccured;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl filterProductlist;

        protected global::System.Web.UI.WebControls.DropDownList productRowStatusList;

        protected global::System.Web.UI.WebControls.Button filterButton;

        protected global::System.Web.UI.WebControls.Button showAllProductsButton;

        protected global::System.Web.UI.WebControls.LinkButton lbtnBackToBatchList;

        protected global::System.Web.UI.WebControls.GridView gvUploadProductView;

        protected Pager pgProductList;

        protected global::System.Web.UI.WebControls.GridView gvUploadedModelsView;

        protected Pager pgModelList;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlVendor;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlManuSeller;

        protected global::System.Web.UI.WebControls.Button btnSaveBatch;

        protected global::System.Web.UI.WebControls.Button btnDeleteBatch;

        protected global::System.Web.UI.WebControls.Label lblErrorView;
    }
}
