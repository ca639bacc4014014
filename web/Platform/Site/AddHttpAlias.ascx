<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddHttpAlias" %>
<table class="form">
    <tr><th>Alias</th><td><asp:TextBox ID="txtHttpAliasName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvHttpAlias" runat="server" ControlToValidate="txtHttpAliasName" ErrorMessage="Enter the host name." Display="Dynamic" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnableHttpAlias" runat="server" /></td></tr>
    <tr><th>Primary</th><td><asp:CheckBox ID="chkIsPrimary" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
