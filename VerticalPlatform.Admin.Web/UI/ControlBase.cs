using System.Web.UI;
using VerticalPlatform.Admin.Web.UI.DataControlTypes.Extensions;

namespace VerticalPlatform.Admin.Web.UI
{
    /// <summary>
    /// Base of the admin user controls that a page validates and saves as one (e.g. the tabs of VendorInfo.aspx).
    /// </summary>
    public abstract class ControlBase : UserControl
    {
        /// <summary>
        /// Validates the control: by default its validators.
        /// </summary>
        public virtual bool Validate()
        {
            return this.ValidateChildren();
        }

        /// <summary>
        /// Saves the control's data; a control that saves nothing keeps this.
        /// </summary>
        public virtual void Save()
        {
        }
    }
}
