<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddEditProductSpecification" %>
<table class="form">
    <tr><td><asp:Literal ID="ltlSpecificationTypeLabel" runat="server" Text="Specification Type" /></td><td><asp:DropDownList ID="ddlSpecificationType" runat="server" /></td></tr>
    <tr><td><asp:Literal ID="ltlSpecificationLabel" runat="server" Text="Value" /></td><td><asp:TextBox ID="txtSpecification" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td></tr>
    <tr><td><asp:Literal ID="ltlDisplayOptions" runat="server" Text="Show in Product Detail" /></td><td><asp:CheckBox ID="chkShowInProductDetail" runat="server" /></td></tr>
    <tr>
        <td><asp:Literal ID="sortOrderLiteral" runat="server" Text="Sort Order" /></td>
        <td><asp:TextBox ID="sortOrderTextBox" runat="server" Text="0" />
            <asp:CompareValidator ID="sortOrderNumberValidator" runat="server" ControlToValidate="sortOrderTextBox" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Sort order must be a number." Display="Dynamic" /></td>
    </tr>
    <tr><td><asp:Literal ID="ltlEnableSpecLable" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkSpecEnable" runat="server" Checked="true" /></td></tr>
</table>
