using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin
{
    public partial class MatrixElementDisplaySelector : System.Web.UI.UserControl
    {
        private bool _enabled = false;
        private DisplayStatus _currentStatus;
        private bool _isCurrentStatusSet = false;

        public string GetStatusControlClientId
        {
            get
            {
                return ddlStatus.ClientID;
            }

        }

        public int SelectedStatusId
        {
            get
            {
                int iStatusId = Convert.ToInt32(ddlStatus.SelectedValue, CultureInfo.InvariantCulture);
                return iStatusId;
            }
        }

    

        /// <summary>
        /// Use to hide the inherited parent status from the list
        /// </summary>
        public bool HideInheritedStatus { get; set; }

        /// <summary>
        /// Use to set if control is Enabled or Disabled
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                SetEnable();
            }
        }

        /// <summary>
        /// Use to set the DisplayStatus
        /// </summary>
        public DisplayStatus CurrentStatus
        {
            get
            {
                return _currentStatus;
            }

            set
            {
                _currentStatus = value;
                _isCurrentStatusSet = true;
                SetCurrentStatus();
            }
        }

        public int ParameterId
        {
            get
            {
                int iParameterId = Convert.ToInt32(ViewState["ParameterId"], CultureInfo.InvariantCulture);
                return iParameterId;
            }
            set
            {
                ViewState["ParameterId"] = value;
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Dictionary<int, string> dictDisplayStatus = new Dictionary<int, string>();
                foreach (string strStatus in Enum.GetNames(typeof(DisplayStatus)))
                {
                    if (strStatus != DisplayStatus.InheritedParentStatus.ToString() || !HideInheritedStatus)
                    {
                        int statusNumericValue = (int)Enum.Parse(typeof(DisplayStatus), strStatus);
                        dictDisplayStatus.Add(statusNumericValue, strStatus);
                    }
                }

                ddlStatus.DataSource = dictDisplayStatus;
                ddlStatus.DataTextField = "Value";
                ddlStatus.DataValueField = "Key";
                ddlStatus.DataBind();
                                
                SetDefaultValue(); // If the status does not contain anything
                SetCurrentStatus(); // Set the appropriate display status from the beginning if more data are available
                SetEnable();
            } 
        }

        /// <summary>
        /// Use to set the current status in the combobox
        /// </summary>
        private void SetCurrentStatus()
        {
            if (_isCurrentStatusSet)
            {
                int statusInteger = (int)CurrentStatus;
                ddlStatus.SelectedValue = statusInteger.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Use to set the default status in the combobox
        /// </summary>
        private void SetDefaultValue()
        {
            if (HideInheritedStatus)
            {
                ddlStatus.SelectedValue = ((int)DisplayStatus.Displayed).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ddlStatus.SelectedValue = ((int)DisplayStatus.InheritedParentStatus).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Use to enable and disable control
        /// </summary>
        private void SetEnable()
        {
            if (Enabled)
            {
                ddlStatus.Enabled = true;
            }
            else
            {
                ddlStatus.Enabled = false;
            }            
        }
    }
}
