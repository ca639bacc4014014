<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductSpecification" %>
<p><asp:HyperLink ID="lnkAddSpecification" runat="server" Text="Add Specification" CssClass="aDialog" /></p>
<asp:GridView ID="gvProductRelatedSpecification" runat="server" EnableViewState="false" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No specifications."
    OnRowDataBound="gvProductRelatedSpecification_RowDataBound" OnRowCommand="gvProductRelatedSpecification_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Type Id"><ItemTemplate><asp:Literal ID="ltlSpecificationTypeId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><asp:Literal ID="ltlSpecificationType" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Value"><ItemTemplate><asp:Literal ID="ltlSpecification" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Literal ID="sortOrderLiteral" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Product Detail"><ItemTemplate><asp:CheckBox ID="chkShowInProductDetail" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lbtnEditSpecification" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemoveSpecification" runat="server" Text="Remove" CommandName="RemoveSpecification" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
