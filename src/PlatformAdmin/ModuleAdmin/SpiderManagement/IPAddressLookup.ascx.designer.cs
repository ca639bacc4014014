namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPAddressLookup
    {
        protected global::System.Web.UI.WebControls.Label ipAddress;

        protected global::System.Web.UI.WebControls.Label name;

        protected global::System.Web.UI.WebControls.Label website;

        protected global::System.Web.UI.WebControls.Label street;

        protected global::System.Web.UI.WebControls.Label city;

        protected global::System.Web.UI.WebControls.Label regionShort;

        protected global::System.Web.UI.WebControls.Label region;

        protected global::System.Web.UI.WebControls.Label postal;

        protected global::System.Web.UI.WebControls.Label countryShort;

        protected global::System.Web.UI.WebControls.Label country;

        protected global::System.Web.UI.WebControls.Label phone;

        protected global::System.Web.UI.WebControls.Label employees;

        protected global::System.Web.UI.WebControls.Label revenue;

        protected global::System.Web.UI.WebControls.Label sicGroup;

        protected global::System.Web.UI.WebControls.Label category;

        protected global::System.Web.UI.WebControls.Label sicCode;

        protected global::System.Web.UI.WebControls.Label naicsGroup;

        protected global::System.Web.UI.WebControls.Label category2;

        protected global::System.Web.UI.WebControls.Label naicsCode;

        protected global::System.Web.UI.WebControls.Label latitude;

        protected global::System.Web.UI.WebControls.Label longitude;

        protected global::System.Web.UI.WebControls.Label confidence;

        protected global::System.Web.UI.WebControls.Label isISP;

        protected global::System.Web.UI.WebControls.Label isWifi;
    }
}
