<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddSpecificationType" %>
<asp:Literal ID="ltlMessage" runat="server" />
<table class="form">
    <tr><td>Specification Type</td><td><asp:DropDownList ID="ddlSpecType" runat="server" /></td></tr>
    <tr>
        <td>Sort Order</td>
        <td>
            <asp:TextBox ID="txtSortOrder" runat="server" />
            <asp:RequiredFieldValidator ID="rvSortOrder0" runat="server" ControlToValidate="txtSortOrder" ErrorMessage="Please enter a sort order." Display="Dynamic" Enabled="false" />
            <asp:RegularExpressionValidator ID="rvIntSortOrder0" runat="server" ControlToValidate="txtSortOrder" ValidationExpression="^\d+$" ErrorMessage="Sort order must be a number." Display="Dynamic" />
        </td>
    </tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkEnableSpecificationType" runat="server" Checked="true" /></td></tr>
    <tr><td>Show in Matrix</td><td><asp:CheckBox ID="chkShowInMatrix" runat="server" /></td></tr>
    <tr>
        <td>Specification Length</td>
        <td>
            <asp:TextBox ID="txtSpecificationLength" runat="server" />
            <asp:CompareValidator ID="cvSpecificationLength" runat="server" ControlToValidate="txtSpecificationLength" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Length must be a number." Display="Dynamic" />
        </td>
    </tr>
    <tr><td>Display Name</td><td><asp:TextBox ID="txtDisplayName" runat="server" /></td></tr>
    <tr>
        <td>Column Width %</td>
        <td>
            <asp:TextBox ID="columnWidth" runat="server" />
            <asp:RegularExpressionValidator ID="columnWidthValidator" runat="server" ControlToValidate="columnWidth" ValidationExpression="^\d+(\.\d+)?$" ErrorMessage="Width must be a number." Display="Dynamic" />
        </td>
    </tr>
    <tr><td>Show in Compare Page</td><td><asp:CheckBox ID="chkShowInHorizontalMatrix" runat="server" /></td></tr>
</table>
