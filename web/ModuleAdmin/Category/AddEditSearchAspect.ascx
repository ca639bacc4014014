<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditSearchAspect" %>
<table class="form">
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Prefix</td><td><asp:TextBox ID="txtPrefix" runat="server" /></td></tr>
    <tr><td>Suffix</td><td><asp:TextBox ID="txtSuffix" runat="server" /></td></tr>
</table>
