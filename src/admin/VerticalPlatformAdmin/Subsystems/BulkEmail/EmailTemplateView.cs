namespace EvlaRix.ModuleAdmin.BulkEmail
{
    #region Using Directives
    using System;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    #endregion

    /// <summary>
    /// EmailTemplateView class
    /// </summary>
    public class EmailTemplateView : PageBase
    {
        #region :: Constants and (private) fields ::

        /// <summary>
        /// bulkEmail Service field
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        private int _emailTemplateId;

        protected System.Web.UI.WebControls.PlaceHolder phView;
        #endregion

        #region :: Properties ::

        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.BulkEmail; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Select; }
        }

        /// <summary>
        /// Gets the email template Id.
        /// </summary>
        private int EmailTemplateId
        {
            get
            {
                string id = Request.QueryString["eti"];
                int value = 0;

                if ((_emailTemplateId <= 0) && ((!string.IsNullOrEmpty(id)) && Int32.TryParse(id, out value)))
                {
                    _emailTemplateId = value;
                }

                return _emailTemplateId;
            }
        }

        #endregion

        /// <summary>
        /// Raises the System.Web.UI.Page.onpreinit event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            Theme = string.Empty;
        }

        /// <summary>
        /// Raises the System.Web.UI.Control.Load event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            RenderEmailTemplateView();
        }

        /// <summary>
        /// Renders email properties to form 
        /// </summary>
        private void RenderEmailTemplateView()
        {
            if (EmailTemplateId > 0)
            {
                string emailContent = string.Empty;

                try
                {
                    emailContent = _bulkEmailService.ProcessEmailTemplate(EmailTemplateId);                 
                }
                catch (ServiceException ex)
                {
                    emailContent = string.Format("<h1>Template process error.... !</h1><br/><p>{0}</p>", ex.Message);
                    VerticalPlatform.Core.Log.Error(ex, "Template process error.");
                }

                if (!string.IsNullOrEmpty(emailContent))
                {
                    System.Web.UI.WebControls.Literal literal = new System.Web.UI.WebControls.Literal();
                    literal.Text = emailContent;
                    this.phView.Controls.Add(literal);
                }
            }
        }
    }
}
