namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductRatingSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox displayProductRating;

        protected global::System.Web.UI.WebControls.HiddenField hdnDisplayProductRating;

        protected global::System.Web.UI.WebControls.CheckBox citationCountCheck;

        protected global::System.Web.UI.WebControls.HiddenField citationCountHidden;
    }
}
