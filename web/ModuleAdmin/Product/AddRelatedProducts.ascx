<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddRelatedProducts" %>
<asp:Label ID="lblMessage" runat="server" />
<table class="form">
    <tr><td><asp:Label ID="lblProductName" runat="server" Text="Product Name" /></td><td><asp:TextBox ID="txtProductName" runat="server" /></td></tr>
    <tr><td><asp:Literal ID="lblProductId" runat="server" Text="Product Id" /></td><td><asp:TextBox ID="txtProductId" runat="server" /></td></tr>
    <tr><td>Sort Order</td><td><asp:TextBox ID="sortOrderTextBox" runat="server" />
        <asp:RequiredFieldValidator ID="sortOrderRequiredValidator" runat="server" ControlToValidate="sortOrderTextBox" ErrorMessage="Please enter a sort order." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="sortOrderIntegerValidator" runat="server" ControlToValidate="sortOrderTextBox" ValidationExpression="^-?\d+$" ErrorMessage="Sort order must be a number." Display="Dynamic" /></td></tr>
    <tr><td><asp:Label ID="lblEnableProduct" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkProductEnabled" runat="server" /></td></tr>
</table>
