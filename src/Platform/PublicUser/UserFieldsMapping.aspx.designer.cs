namespace EvlaRix.Platform.PublicUser
{
    public partial class UserFieldsMapping
    {
        /// <summary>
        /// lnkAddMapping control.
        /// </summary>
        protected global::System.Web.UI.WebControls.HyperLink lnkAddMapping;

        /// <summary>
        /// gvFieldMapping control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvFieldMapping;
    }
}
