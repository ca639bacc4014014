<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.LoginRegisterSettings" %>
<table class="form">
    <tr><th>Show Register Link</th><td><asp:CheckBox ID="chkShowRegisterLink" runat="server" /><asp:HiddenField ID="hdnPasswordReset" runat="server" /></td></tr>
    <tr><th>Password Reset</th><td><asp:CheckBox ID="chkPasswordReset" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="hdnShowRegisterLink" runat="server" />
