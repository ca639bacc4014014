namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ReviewFormSettings
    {
        protected global::System.Web.UI.WebControls.CheckBox createUserForAuthorCheckbox;
        protected global::System.Web.UI.WebControls.HiddenField hiddenCreateUserForAuthor;
    }
}
