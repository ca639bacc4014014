using System.Web.UI;

namespace VerticalPlatform.Admin.Web.UI.DataControlTypes.Extensions
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Runs the validators inside the control and tells whether all of them are valid.
        /// </summary>
        public static bool ValidateChildren(this Control control)
        {
            bool isValid = true;
            foreach (Control child in control.Controls)
            {
                IValidator validator = child as IValidator;
                if (validator != null)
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
