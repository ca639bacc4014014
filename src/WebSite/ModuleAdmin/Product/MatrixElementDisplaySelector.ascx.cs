/*
 * Wraps a drop-down of DisplayStatus values for one parameter, identified by a ParameterId that is
 * kept in ViewState across postbacks. OnInit fills the list with each enum name keyed by its
 * integer value, leaving out Inherited when HideInheritedStatus is set. It then applies the
 * default selection, any CurrentStatus already assigned, and the Enabled state. Because the
 * CurrentStatus and Enabled setters also push to the drop-down at once, they may be set before or
 * after OnInit, while HideInheritedStatus only has effect if set before OnInit runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class MatrixElementDisplaySelector : UserControl
    {
        private bool _enabled;
        private DisplayStatus _currentStatus;
        /// <summary>
        /// Set by the CurrentStatus setter, so SetCurrentStatus leaves the default selection alone
        /// until a status has been assigned.
        /// </summary>
        private bool _isCurrentStatusSet;
        public int ParameterId
        {
            get { return Convert.ToInt32(this.ViewState["ParameterId"], CultureInfo.InvariantCulture); }
            set { this.ViewState["ParameterId"] = value; }
        }

        public string GetStatusControlClientId
        {
            get { return ddlStatus.ClientID; }
        }

        public int SelectedStatusId
        {
            // Parses the selected key; the keys are the integer values of DisplayStatus.
            get { return Convert.ToInt32(ddlStatus.SelectedValue, CultureInfo.InvariantCulture); }
        }

        public bool HideInheritedStatus { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                SetEnable();
            }
        }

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

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);            

            var dicStatus = new Dictionary<int, string>();
            foreach (var val in Enum.GetNames(typeof(DisplayStatus)))
            {
                // remove 'Inherited' option when required in the combo.
                if (val == DisplayStatus.Inherited.ToString() && HideInheritedStatus) continue;

                var status = Enum.Parse(typeof(DisplayStatus), val);
                dicStatus.Add((int)status, val);
            }
            ddlStatus.DataSource = dicStatus;
            ddlStatus.DataTextField = "Value";
            ddlStatus.DataValueField = "Key";
            ddlStatus.DataBind();
            SetDefaultValue();
            SetCurrentStatus();
            SetEnable();
        }

        void SetCurrentStatus()
        {
            if (_isCurrentStatusSet)
            {
                var val = (int)CurrentStatus;
                ddlStatus.SelectedValue = val.ToString(CultureInfo.InvariantCulture);
            }
        }

        void SetDefaultValue()
        {
            if (HideInheritedStatus)
            {
                // Inherited is absent from the list when hidden, so All becomes the default
                // instead.
                ddlStatus.SelectedValue = ((int)DisplayStatus.All).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                ddlStatus.SelectedValue = ((int)DisplayStatus.Inherited).ToString(CultureInfo.InvariantCulture);
            }
        }

        void SetEnable()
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
