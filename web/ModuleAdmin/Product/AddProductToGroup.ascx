<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddProductToGroup" %>
<table class="form">
    <tr><td>Compression Group Id</td><td><asp:TextBox ID="txtGroupId" runat="server" /></td></tr>
    <tr><td>Product Id</td><td><asp:TextBox ID="txtProductId" runat="server" /> <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" CausesValidation="false" /></td></tr>
    <tr><td>Products</td><td><asp:ListBox ID="lstProducts" runat="server" Rows="6" /> <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" CausesValidation="false" /></td></tr>
</table>
