namespace EvlaRix.Platform.PublicUser
{
    public partial class UserFieldOptionsMapping
    {
        /// <summary>
        /// ddlSourceOptions control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlSourceOptions;

        /// <summary>
        /// rfvSourceOptions control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSourceOptions;

        /// <summary>
        /// ddlDestinationOptions control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlDestinationOptions;

        /// <summary>
        /// rfvDestinationOptions control.
        /// </summary>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDestinationOptions;

        /// <summary>
        /// btnAddFieldOptionMapping control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnAddFieldOptionMapping;

        /// <summary>
        /// gvFieldOptionMapping control.
        /// </summary>
        protected global::System.Web.UI.WebControls.GridView gvFieldOptionMapping;
    }
}
