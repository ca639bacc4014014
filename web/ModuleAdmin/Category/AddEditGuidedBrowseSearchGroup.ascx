<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditGuidedBrowseSearchGroup" %>
<table class="form">
    <tr><td>Search group</td><td><asp:DropDownList ID="searchGroupList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSearchGroup_SelectedIndexChanged" />
        <asp:RequiredFieldValidator ID="rfvSearchGroup" runat="server" ControlToValidate="searchGroupList" ErrorMessage="Please select a search group." Display="Dynamic" /></td></tr>
    <tr><td>Name</td><td><asp:TextBox ID="searchGroupName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="searchGroupName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="description" runat="server" /></td></tr>
    <tr><td>Prefix</td><td><asp:TextBox ID="prefix" runat="server" /></td></tr>
    <tr><td>Suffix</td><td><asp:TextBox ID="suffix" runat="server" /></td></tr>
    <tr><td>Sort order</td><td><asp:TextBox ID="groupSortOrder" runat="server" Text="0" />
        <asp:RegularExpressionValidator ID="revGuidedBrowseSortOrder" runat="server" ControlToValidate="groupSortOrder" ValidationExpression="^\d+$" ErrorMessage="The sort order must be a number." Display="Dynamic" /></td></tr>
    <tr id="trNavigationLevelDisplay" runat="server"><td>Navigation level</td><td><asp:DropDownList ID="navigationLevel" runat="server" /></td></tr>
    <tr id="trListType" runat="server"><td>List type</td><td><asp:DropDownList ID="listType" runat="server" /></td></tr>
    <tr><td>Include all options</td><td><asp:CheckBox ID="includeAll" runat="server" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="enabled" runat="server" Checked="true" /></td></tr>
</table>
