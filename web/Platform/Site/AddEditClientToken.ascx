<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddEditClientToken" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="clientName" runat="server" />
        <asp:RequiredFieldValidator ID="clientNameRequiredValidator" runat="server" ControlToValidate="clientName" ErrorMessage="Enter the client's name." Display="Dynamic" /></td></tr>
    <tr><th>E-mail</th><td><asp:TextBox ID="clientEmail" runat="server" />
        <asp:RequiredFieldValidator ID="clientEmailRequiredValidator" runat="server" ControlToValidate="clientEmail" ErrorMessage="Enter the client's e-mail." Display="Dynamic" />
        <asp:CustomValidator ID="clientEmailValidator" runat="server" ControlToValidate="clientEmail" Display="Dynamic" /></td></tr>
    <tr><th>Token</th><td><asp:TextBox ID="clientToken" runat="server" ReadOnly="true" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="clientEnabled" runat="server" /></td></tr>
    <tr><th>Site logo</th><td><asp:CheckBox ID="siteLogo" runat="server" /></td></tr>
</table>
