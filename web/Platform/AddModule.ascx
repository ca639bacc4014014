<%@ Control Language="C#" Inherits="EvlaRix.Platform.AddModule" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
    <tr><th>Control</th><td><asp:TextBox ID="txtPath" runat="server" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabled" runat="server" /></td></tr>
</table>
