<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.AddEditVendorSettingsTemplate" %>
<table class="form">
    <tr>
        <td>Name</td>
        <td>
            <asp:TextBox ID="txtSettingsTemplateName" runat="server" Width="300" />
            <asp:RequiredFieldValidator ID="rfvSettingsTemplateName" runat="server" ControlToValidate="txtSettingsTemplateName" ErrorMessage="Please enter a name." Display="Dynamic" />
        </td>
    </tr>
    <tr>
        <td>Sort order</td>
        <td>
            <asp:TextBox ID="txtSortOrder" runat="server" Width="60" />
            <asp:RequiredFieldValidator ID="rfvTxtSortOrder" runat="server" ControlToValidate="txtSortOrder" ErrorMessage="Please enter a sort order." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revSortOrder" runat="server" ControlToValidate="txtSortOrder" ValidationExpression="^\d+$" ErrorMessage="Please enter a positive integer as sort order." Display="Dynamic" />
        </td>
    </tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
    <tr><td>Update all products</td><td><asp:CheckBox ID="chkUpdateAllProducts" runat="server" /></td></tr>
</table>
