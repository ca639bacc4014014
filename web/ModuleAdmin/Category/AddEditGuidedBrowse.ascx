<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditGuidedBrowse" %>
<table class="form">
    <tr><td>Name</td><td><asp:TextBox ID="txtGuidedBrowseName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGuidedBrowseName" runat="server" ControlToValidate="txtGuidedBrowseName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Prefix</td><td><asp:TextBox ID="txtGuidedBrowsePrefix" runat="server" /></td></tr>
    <tr><td>Suffix</td><td><asp:TextBox ID="txtGuidedBrowseSuffix" runat="server" /></td></tr>
    <tr><td>Naming rule</td><td><asp:TextBox ID="txtGuidedBrowseNamingRule" runat="server" /></td></tr>
    <tr><td>Page size</td><td><asp:TextBox ID="txtGuidedBrowsePageSize" runat="server" Text="10" />
        <asp:RequiredFieldValidator ID="rfvGuidedBrowsePageSize" runat="server" ControlToValidate="txtGuidedBrowsePageSize" ErrorMessage="Please enter a page size." Display="Dynamic" />
        <asp:CompareValidator ID="cvNumberOfResultsPerPageGreater" runat="server" ControlToValidate="txtGuidedBrowsePageSize" Operator="GreaterThan" Type="Integer" ValueToCompare="0" ErrorMessage="The page size must be above 0." Display="Dynamic" /></td></tr>
    <tr><td>Sort order</td><td><asp:TextBox ID="txtGuidedBrowseSortOrder" runat="server" Text="0" />
        <asp:RegularExpressionValidator ID="revGuidedBrowseSortOrder" runat="server" ControlToValidate="txtGuidedBrowseSortOrder" ValidationExpression="^\d+$" ErrorMessage="The sort order must be a number." Display="Dynamic" /></td></tr>
    <tr><td>Starting method</td><td><asp:DropDownList ID="ddlStartingMethod" runat="server" /></td></tr>
    <tr><td>Include in sitemap</td><td><asp:CheckBox ID="chkIncludeInSitemap" runat="server" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
</table>
