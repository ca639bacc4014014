<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductCompression" MasterPageFile="~/MasterPage.master" Title="Product Compression" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" /></h1>
    <table class="form">
        <tr><td>Product Id</td><td><asp:TextBox ID="textProductId" runat="server" /></td></tr>
        <tr><td>Compression Group Id</td><td><asp:TextBox ID="txtGroupId" runat="server" /> <asp:Button ID="btnAddProduct" runat="server" Text="Add Product" OnClick="btnAddProduct_Click" /></td></tr>
    </table>
    <asp:GridView ID="gvGroupProduct" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="Add the products of the group."
        OnRowDataBound="gvGroupProduct_RowDataBound" OnRowCommand="gvGroupProduct_RowCommand">
        <Columns>
            <asp:BoundField DataField="ProductId" HeaderText="Product Id" />
            <asp:TemplateField HeaderText="Product"><ItemTemplate><asp:Label ID="lblProduct" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Group"><ItemTemplate><asp:Label ID="lblProductCompressionGroup" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="DeleteProductCompressionGroupToProduct" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <table class="form">
        <tr><td>Parent Product Id</td><td><asp:TextBox ID="txtParentProductId" runat="server" />
            <asp:Button ID="btnSaveProduct" runat="server" Text="Save with Parent Product" OnClick="btnSaveProduct_Click" />
            <asp:Button ID="btnAddNewProduct" runat="server" Text="Save with a New Parent Product" OnClick="btnAddNewProduct_Click" /></td></tr>
    </table>
</asp:Content>
