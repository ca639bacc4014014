<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductToProductDetail" %>
<div id="divOuterProduct" runat="server">
<p><asp:HyperLink ID="lnkAddProduct" runat="server" Text="Add Related Product" CssClass="aDialog" /></p>
<asp:GridView ID="gvRelatedProducts" runat="server" EnableViewState="false" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No related products."
    OnRowDataBound="gvRelatedProducts_RowDataBound" OnRowDeleting="gvRelatedProducts_RowDeleting">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><%# Eval("Product.Id") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Product"><ItemTemplate><%# Server.HtmlEncode((string)Eval("Product.Name")) %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><%# Eval("ProductToProduct.SortOrder") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><%# (bool)Eval("ProductToProduct.Enabled") ? "Yes" : "No" %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="Delete" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
</div>
