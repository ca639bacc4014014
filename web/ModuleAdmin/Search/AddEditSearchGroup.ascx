<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.AddEditSearchGroup" %>
<table class="form">
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
    <tr><td>Prefix</td><td><asp:TextBox ID="txtPrefix" runat="server" /></td></tr>
    <tr><td>Suffix</td><td><asp:TextBox ID="txtSuffix" runat="server" /></td></tr>
    <tr><td>Parent group</td><td><asp:DropDownList ID="ddlParentGroup" runat="server" /></td></tr>
    <tr><td>Add options automatically</td><td><asp:CheckBox ID="chkAddOptionsAutomatically" runat="server" /></td></tr>
    <tr><td>Search enabled</td><td><asp:CheckBox ID="chkSearchEnabled" runat="server" Checked="true" /></td></tr>
    <tr><td>Locked</td><td><asp:CheckBox ID="chkLocked" runat="server" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
</table>
