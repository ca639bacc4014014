<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditSearchGroup" %>
<table class="form">
    <tr><td>Search group</td><td><asp:DropDownList ID="ddlSearchGroup" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSearchGroup" runat="server" ControlToValidate="ddlSearchGroup" ErrorMessage="Please select a search group." Display="Dynamic" /></td></tr>
    <tr><td>Searchable</td><td><asp:CheckBox ID="chkSearchable" runat="server" /></td></tr>
    <tr><td>Sort order</td><td><asp:TextBox ID="txtSearchSortOrder" runat="server" Text="0" /></td></tr>
    <tr><td>Display name</td><td><asp:TextBox ID="displayNameTextBox" runat="server" /></td></tr>
    <tr><td>Matrix prefix</td><td><asp:TextBox ID="txtMatrixPrefix" runat="server" /></td></tr>
    <tr><td>Matrix suffix</td><td><asp:TextBox ID="txtMatrixSuffix" runat="server" /></td></tr>
    <tr><td>Include all options</td><td><asp:CheckBox ID="chkIncludeAll" runat="server" /></td></tr>
    <tr><td>Expand on load</td><td><asp:CheckBox ID="expandOnLoad" runat="server" /></td></tr>
    <tr><td>Filter search options</td><td><asp:CheckBox ID="filterSearchOptions" runat="server" /></td></tr>
    <tr><td>Send to matrix</td><td><asp:CheckBox ID="sendToMatrix" runat="server" /></td></tr>
    <tr><td>Show in matrix</td><td><asp:CheckBox ID="showInMatrix" runat="server" /></td></tr>
    <tr><td>Show in compare page</td><td><asp:CheckBox ID="showInComparePage" runat="server" /></td></tr>
    <tr><td>Column width</td><td><asp:TextBox ID="columnWidth" runat="server" Text="0" />
        <asp:RequiredFieldValidator ID="columnWidthRequiredValidator" runat="server" ControlToValidate="columnWidth" ErrorMessage="Please enter a width." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="columnWidthRegExValidator" runat="server" ControlToValidate="columnWidth" ValidationExpression="^\d+$" ErrorMessage="The width must be a number." Display="Dynamic" /></td></tr>
</table>
