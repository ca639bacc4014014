using System.Web.UI;
using System.Web.UI.WebControls;

namespace VerticalPlatform.Admin.Web.UI.DataControlTypes.Extensions
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the validators of the default validation group inside the control (as Page.Validate() does; a group of its own
        /// belongs to the button that names it) and tells whether all of them are valid.
        /// </summary>
        public static bool ValidateChildren(this Control control)
        {
            bool isValid = true;
            foreach (Control child in control.Controls)
            {
                IValidator validator = child as IValidator;
                BaseValidator baseValidator = child as BaseValidator;
                if (validator != null && (baseValidator == null || string.IsNullOrEmpty(baseValidator.ValidationGroup)))
                {
                    validator.Validate();
                    isValid &= validator.IsValid;
                }

                isValid &= child.ValidateChildren();
            }

            return isValid;
        }
    }
}
