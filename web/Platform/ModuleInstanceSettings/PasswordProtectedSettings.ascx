<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.PasswordProtectedSettings" %>
<table class="form">
    <tr><th><asp:Label ID="lblTitle" runat="server" Text="Title" /></th><td><asp:TextBox ID="txtTitle" runat="server" /><asp:HiddenField ID="hdnTitle" runat="server" /></td></tr>
    <tr><th><asp:Label ID="lblHtml" runat="server" Text="Message" /></th><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="6" Columns="80" /><asp:HiddenField ID="hdnMessage" runat="server" /></td></tr>
</table>
