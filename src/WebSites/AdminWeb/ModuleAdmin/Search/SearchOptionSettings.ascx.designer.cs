namespace EvlaRix.ModuleAdmin.Search
{
    public partial class SearchOptionSettings
    {
        protected global::System.Web.UI.WebControls.DropDownList childOptionsDropDown;
        protected global::System.Web.UI.WebControls.Button addOptionMappingButton;
        protected global::System.Web.UI.WebControls.ListBox childOptionsListBox;
        protected global::System.Web.UI.WebControls.Button deleteOptionMappingButton;
    }
}
