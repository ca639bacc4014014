<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.AddEditSearchOption" %>
<table class="form">
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Sort order</td><td><asp:TextBox ID="txtSortOrder" runat="server" Text="0" />
        <asp:CompareValidator ID="cvSortOrder" runat="server" ControlToValidate="txtSortOrder" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Sort order must be a number." Display="Dynamic" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
    <tr><td>Parent options</td><td><asp:ListBox ID="lbParentOptions" runat="server" SelectionMode="Multiple" Rows="6" /></td></tr>
</table>
