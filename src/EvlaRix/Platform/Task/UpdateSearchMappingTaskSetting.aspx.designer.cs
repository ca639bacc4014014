namespace EvlaRix.Platform.Task
{
    public partial class UpdateSearchMappingTaskSetting
    {
        protected global::System.Web.UI.WebControls.DropDownList tokenizers;

        protected global::System.Web.UI.WebControls.CheckBox enableSynonyms;
    }
}
