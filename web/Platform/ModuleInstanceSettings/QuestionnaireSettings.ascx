<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.QuestionnaireSettings" %>
<table class="form">
    <tr><th>Lead Form Popup</th><td><asp:CheckBox ID="chkLeadFormPopup" runat="server" /><asp:HiddenField ID="hdnLeadFormPopup" runat="server" /></td></tr>
</table>
