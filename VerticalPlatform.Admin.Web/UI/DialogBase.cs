using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.Extensions;
using VerticalPlatform.Admin.Web.Helpers;
using VerticalPlatform.Admin.Web.UI.DataControlTypes;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;

namespace VerticalPlatform.Admin.Web.UI
{
    /// <summary>
    /// Base of the dialogs that ~/DialogHost.aspx hosts. Renders the title, the message and the buttons that Buttons asks for
    /// (btnOk, btnSave, btnSaveAndContinue, btnCancel), runs Validate and then OnOk, OnSave or OnSaveAndContinue, and closes:
    /// inside the modal iframe of Js/PopupDialog.js (url with inframe=1) by a script on window.top, else (a plain page, also
    /// without JavaScript) by a redirect to ParentRedirectUrl, the page that opened the dialog or the home page.
    /// </summary>
    public abstract class DialogBase : UserControl
    {
        private const string ReferrerKey = "DialogReferrer";

        private readonly NotificationPanel _message = new NotificationPanel();
        private readonly Panel _buttonPanel = new ButtonPanel();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnSave = new Button();
        private readonly Button _btnSaveAndContinue = new Button();
        private readonly Button _btnCancel = new Button();
        private readonly StringBuilder _clientCallbacks = new StringBuilder();
        private bool _causedValidation;
        private bool _closed;

        #region Properties

        public abstract string Title { get; }

        public virtual DialogButtons Buttons
        {
            get { return DialogButtons.SaveCancel; }
        }

        public virtual string SaveButtonCaption
        {
            get { return "Save"; }
        }

        public virtual string SaveAndContinueButtonCaption
        {
            get { return "Save and Continue"; }
        }

        /// <summary>
        /// Gets the css class added to the div that holds the dialog.
        /// </summary>
        public virtual string DialogContainerCssClass
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets whether the parent page reloads when the dialog closes (ParentRedirectUrl, when set, goes first).
        /// </summary>
        public virtual bool RefreshParentOnClose
        {
            get { return true; }
        }

        public virtual bool CausesValidationOnOkButtonClick
        {
            get { return true; }
        }

        public virtual bool CausesValidationOnSaveAndContinueButtonClick
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the url (~/ paths too) that the parent page goes to when the dialog closes.
        /// </summary>
        public string ParentRedirectUrl { get; set; }

        private bool ValidatorsPassed
        {
            get { return !_causedValidation || this.Page.IsValid; }
        }

        #endregion

        #region Dialog events

        /// <summary>
        /// Validates the dialog before OnOk, OnSave or OnSaveAndContinue: by default the validators that the button ran.
        /// </summary>
        public virtual bool Validate()
        {
            return this.ValidatorsPassed;
        }

        public virtual void OnOk()
        {
        }

        public virtual void OnSave()
        {
        }

        public virtual void OnSaveAndContinue()
        {
        }

        /// <summary>
        /// Called when the dialog closes: a dialog registers here, with RegisterClientCallbackFunction, what the parent page runs.
        /// </summary>
        public virtual void RegisterClientCallbackFunctionOnDialogClose()
        {
        }

        /// <summary>
        /// Makes the parent page call functionName({key: value, ...}) when the dialog closes in the modal iframe.
        /// </summary>
        protected void RegisterClientCallbackFunction(string functionName, NameValueCollection data)
        {
            _clientCallbacks.Append("window.top.").Append(functionName).Append("({");
            for (int i = 0; i < data.Count; i++)
            {
                if (i > 0)
                {
                    _clientCallbacks.Append(", ");
                }

                _clientCallbacks.Append(HttpUtility.JavaScriptStringEncode(data.GetKey(i), true)).Append(": ");
                _clientCallbacks.Append(HttpUtility.JavaScriptStringEncode(data[i], true));
            }

            _clientCallbacks.Append("});");
        }

        protected void OnDialogEvent(object sender, DialogEventResult result, string message)
        {
            this.OnDialogEvent(sender, result, message, false);
        }

        /// <summary>
        /// Shows the message in the dialog, or closes the dialog and shows the message on the parent page.
        /// </summary>
        protected void OnDialogEvent(object sender, DialogEventResult result, string message, bool closeDialog)
        {
            string messageType = GetMessageType(result);
            if (closeDialog)
            {
                this.Close(message, messageType, false);
            }
            else
            {
                _message.Message = message;
                _message.MessageType = messageType;
            }
        }

        #endregion

        #region Page events

        protected override void OnInit(EventArgs e)
        {
            PageBase.RedirectWhenSignedOut(this.Context);

            _message.ID = "dialogMessage";
            _message.EnableViewState = false;
            this.Controls.AddAt(0, _message);

            _buttonPanel.ID = "dialogButtons";
            _buttonPanel.CssClass = "dialogButtons";
            _buttonPanel.EnableViewState = false;
            this.AddButton(_btnOk, "btnOk", "OK");
            this.AddButton(_btnSave, "btnSave", string.Empty);
            this.AddButton(_btnSaveAndContinue, "btnSaveAndContinue", string.Empty);
            this.AddButton(_btnCancel, "btnCancel", string.Empty);
            _btnCancel.CausesValidation = false;
            this.Controls.Add(_buttonPanel);

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ViewState[ReferrerKey] = this.Request.GetLocalReferrer();
            }

            _btnOk.CausesValidation = this.CausesValidationOnOkButtonClick;
            _btnSaveAndContinue.CausesValidation = this.CausesValidationOnSaveAndContinueButtonClick;
            base.OnLoad(e);
        }

        /// <summary>
        /// A dialog in the modal iframe that redirects (to the next step of its workflow) keeps the page it leads to in the frame.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            if (this.Response.IsRequestBeingRedirected && this.Request.IsInDialogFrame() && !this.Response.RedirectLocation.Contains("inframe=1"))
            {
                this.Response.RedirectLocation += (this.Response.RedirectLocation.Contains("?") ? "&" : "?") + "inframe=1";
            }

            base.OnUnload(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            DialogButtons buttons = this.Buttons;
            _btnOk.Visible = (buttons & DialogButtons.Ok) != 0;
            _btnSave.Visible = (buttons & DialogButtons.Save) != 0;
            _btnSaveAndContinue.Visible = (buttons & DialogButtons.SaveAndContinue) != 0;
            _btnCancel.Visible = (buttons & (DialogButtons.Cancel | DialogButtons.Close)) != 0;
            _btnSave.Text = this.SaveButtonCaption;
            _btnSaveAndContinue.Text = this.SaveAndContinueButtonCaption;
            _btnCancel.Text = (buttons & DialogButtons.Cancel) == 0 ? "Close" : "Cancel";

            // A message that the dialog kept with NotifyHelper while it stays open shows in it, not on a later page.
            if (!_closed && string.IsNullOrEmpty(_message.Message) && SessionMessage.HasMessage)
            {
                _message.Message = SessionMessage.Message;
                _message.MessageType = SessionMessage.MessageType;
                SessionMessage.Clear();
            }

            if (this.Page.Header != null)
            {
                this.Page.Title = HttpUtility.HtmlEncode(this.Title);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("dialog " + this.DialogContainerCssClass).Trim());
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, "dialogTitle");
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "dialogTitle");
            writer.RenderBeginTag(HtmlTextWriterTag.H2);
            writer.WriteEncodedText(this.Title);
            writer.RenderEndTag();
            base.Render(writer);
            writer.RenderEndTag();
        }

        #endregion

        #region Private methods

        private void AddButton(Button button, string id, string text)
        {
            button.ID = id;
            button.Text = text;
            button.Click += this.Button_Click;
            _buttonPanel.Controls.Add(button);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            if (sender == _btnCancel)
            {
                this.Close(string.Empty, string.Empty, true);
                return;
            }

            _causedValidation = ((Button)sender).CausesValidation;
            if (this.ValidatorsPassed && this.Validate())
            {
                if (sender == _btnOk && this.GetType().GetMethod("OnOk").DeclaringType == typeof(DialogBase))
                {
                    // A dialog without an OnOk of its own (it keeps its changes as they are made, or only shows) closes on OK.
                    this.Close(string.Empty, string.Empty, false);
                }
                else if (sender == _btnOk)
                {
                    this.OnOk();
                }
                else if (sender == _btnSave)
                {
                    this.OnSave();
                }
                else
                {
                    this.OnSaveAndContinue();
                }
            }
        }

        /// <summary>
        /// Closes the dialog. In the modal iframe: runs the client callbacks, then sends the parent page to ParentRedirectUrl or
        /// posts it back (RefreshParentOnClose; not on cancel) with the message kept for it in Session, else shows the message there
        /// and closes the modal. As a plain page: keeps the message and redirects to ParentRedirectUrl, the opener or the home page.
        /// </summary>
        private void Close(string message, string messageType, bool isCancel)
        {
            _closed = true;
            this.RegisterClientCallbackFunctionOnDialogClose();

            string redirectUrl = string.IsNullOrEmpty(this.ParentRedirectUrl) ? null : this.Page.ResolveUrl(this.ParentRedirectUrl);
            bool reloadsParent = !isCancel && (redirectUrl != null || this.RefreshParentOnClose);
            bool inFrame = this.Request.IsInDialogFrame();
            if (!string.IsNullOrEmpty(message) && (reloadsParent || !inFrame))
            {
                SessionMessage.Set(message, messageType);
            }

            if (inFrame)
            {
                StringBuilder script = new StringBuilder(_clientCallbacks.ToString());
                if (reloadsParent && redirectUrl != null)
                {
                    script.Append("window.top.location.href = ").Append(HttpUtility.JavaScriptStringEncode(redirectUrl, true)).Append(";");
                }
                else if (reloadsParent)
                {
                    // A postback of the parent page, which keeps what its pages hold in the session until they save (e.g. the
                    // tabs of a category); a page without a form loads again.
                    script.Append("var parentForm = window.top.document.forms[0]; if (parentForm) { parentForm.submit(); } ");
                    script.Append("else { window.top.location.href = window.top.location.pathname + window.top.location.search; }");
                }
                else
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        script.Append("window.top.").Append(SessionMessage.GetShowScript(message, messageType));
                    }

                    script.Append("window.top.VP.PopupDialog.close();");
                }

                this.Page.ClientScript.RegisterStartupScript(typeof(DialogBase), "DialogClose", script.ToString(), true);
            }
            else
            {
                this.Response.Redirect(redirectUrl ?? (this.ViewState[ReferrerKey] as string) ?? this.Page.ResolveUrl("~/Default.aspx"), false);
                this.Context.ApplicationInstance.CompleteRequest();
            }
        }

        private static string GetMessageType(DialogEventResult result)
        {
            switch (result)
            {
                case DialogEventResult.ActionFailed:
                case DialogEventResult.Cancel:
                case DialogEventResult.Error:
                case DialogEventResult.ErrorOccured:
                case DialogEventResult.Exception:
                case DialogEventResult.Faild:
                case DialogEventResult.Failed:
                case DialogEventResult.Failure:
                case DialogEventResult.Invalid:
                case DialogEventResult.OkButtonFailed:
                case DialogEventResult.Rejected:
                case DialogEventResult.Return:
                case DialogEventResult.SaveFailed:
                case DialogEventResult.SaveOperationFailed:
                case DialogEventResult.ShowError:
                case DialogEventResult.Unsuccessful:
                case DialogEventResult.ValidationError:
                case DialogEventResult.ValidationFailed:
                    return "error";
                case DialogEventResult.ErrorIgnored:
                case DialogEventResult.Warning:
                    return "warning";
                case DialogEventResult.Info:
                    return "info";
                default:
                    return "ok";
            }
        }

        #endregion

        #region Task settings

        /// <summary>
        /// Sets the value of the task's named setting, adding the setting when the task has none of the name.
        /// </summary>
        protected void AddSetting(TaskSettingCollection taskSettings, string settingName, string settingValue, int taskId)
        {
            TaskSetting setting = taskSettings.FirstOrDefault(s => s.SettingName == settingName);
            if (setting == null)
            {
                setting = new TaskSetting { SettingName = settingName, TaskId = taskId };
                taskSettings.Add(setting);
            }

            setting.SettingValue = settingValue;
        }

        #endregion

        /// <summary>
        /// The panel of the dialog's buttons: a naming container, so that a dialog may name its own controls btnSave, btnOk ...
        /// </summary>
        private class ButtonPanel : Panel, INamingContainer
        {
        }
    }
}
